/*
 * Loads every item-related spreadsheet asset once at startup into in-memory catalogs, then answers
 * lookups and random draws against them. Awake creates the empty per-class, per-grade and shop
 * collections and then calls Load. Load runs each table loader in a fixed order and stops at the
 * first one that returns false. Each loader reads rows through an ExcelReader and picks text
 * columns by Settings.instance._lenguage. It parses grade and type strings, then files the item
 * into its category dictionary and into every shop list its prices qualify it for. The getters
 * later copy items out, filter shop lists, or make weighted and uniform random draws.
 */
using UnityEngine;
using Ralratia;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Singleton-style component: instance points to the most recently awakened copy. The object
/// survives scene loads but is deactivated right after loading, so its data stays reachable through
/// instance while its GameObject is inactive.
/// </summary>
public class ItemManager : MonoBehaviour
{
	/// <summary>
	/// Despite its name, this becomes true only after Load has finished every table successfully.
	/// Load checks it to skip re-reading, and it stays false if any loader returns false.
	/// </summary>
	public bool IsLoading;
	/// <summary>
	/// Spreadsheet assets assigned in the Inspector, each parsed by one loader below. If
	/// ExcelReader.LoadAsset cannot read one of them, that loader returns false and Load stops
	/// there.
	/// </summary>
	public TextAsset EquipItemInfoAsset;
	public TextAsset AccessaryItemInfoAsset;
	public TextAsset SetItemInfoAsset;
	public TextAsset EquipItemEnchantRateAsset;
	public TextAsset MagicStoneInfoAsset;
	public TextAsset MagicStoneReferenceInfoAsset;
	public TextAsset RewardBoxInfoAsset;
	public TextAsset EnchantScrollInfoAsset;
	public TextAsset KeyInfoAsset;
	public TextAsset SoulShotInfoAsset;
	public TextAsset RebirthInfoAsset;
	public TextAsset TicketInfoAsset;
	public TextAsset DropItemInfoAsset;
	public TextAsset ItemEffectAsset;
	public TextAsset RewardBoxProbabitityAsset;
	public TextAsset RewardBoxGroupAsset;
	public TextAsset BuyLevelPriceAsset;
	public TextAsset ValueAsset;
	
	/// <summary>
	/// Master catalog with one dictionary per category, keyed by item ID. Load adds each category's
	/// dictionary just before calling its loader. Loaders insert with Dictionary.Add, so a repeated
	/// item ID within one category throws during loading. Lookups by ID scan every category in
	/// turn.
	/// </summary>
	private Dictionary<ItemCatagory, Dictionary<int, Item>> _itemInfos = new Dictionary<ItemCatagory, Dictionary<int, Item>>();
	
    
    /// <summary>
    /// Keys of _itemInfos. There is no accessory, set or drop entry: accessories are filed under
    /// whatever category AccessaryItem reports, and sets and drops live in their own collections.
    /// </summary>
    public enum ItemCatagory
	{
		EquipItem,
		MagicStone,
		RewardBox,
		EnchantScroll,
		Key,
        Rebirth,
        Ticket,
		SoulShot
	}
	
	public const int MaxMagicStoneSlot = 3;
	
	/// <summary>
	/// Gold-priced shop lists for normal-grade equipment, split by class and then by part. Only
	/// rows with a positive gold price are filed here. The same object may also appear in
	/// EquipCashItems when its cash price is positive too.
	/// </summary>
	public Dictionary<ClassType, Dictionary<EquipItem.EquipPartType, List<Item>>> EquipNormalItems { get; private set; }
	/// <summary>
	/// Gold-priced equipment of the higher grades, split by class only, with no part level.
	/// LoadEquipItem fills these from rows whose grade matches and whose gold price is positive.
	/// </summary>
	public Dictionary<ClassType, List<Item>> EquipMagicItems { get; private set; }
	public Dictionary<ClassType, List<Item>> EquipRareItems { get; private set; }
	public Dictionary<ClassType, List<Item>> EquipUniqueItems { get; private set; }
	public Dictionary<ClassType, List<Item>> EquipLegendaryItems { get; private set; }
	/// <summary>
	/// Cash-priced equipment by class and part, filled from every equip row with a positive cash
	/// price regardless of grade.
	/// </summary>
	public Dictionary<ClassType, Dictionary<EquipItem.EquipPartType, List<Item>>> EquipCashItems { get; private set; }

	/// <summary>
	/// Accessory shop lists are flat lists shared by all classes, unlike equipment, because every
	/// accessory is loaded with ClassType.All.
	/// </summary>
	public List<Item> AccessaryCashItems { get; private set; }
	public List<Item> AccessaryMagicItems { get; private set; }
	public List<Item> AccessaryRareItems { get; private set; }
	public List<Item> AccessaryUniqueItems { get; private set; }
	public List<Item> AccessaryLegendaryItems { get; private set; }
	public List<Item> AccessaryNormalItems { get; private set; }

	/// <summary>
	/// The index is the enchant level: the first data row of the rate table becomes level 0. Its
	/// Count also sets how many enchant-cost column groups LoadEquipItem reads per row, so this
	/// list must be filled first.
	/// </summary>
	public List<ItemEnchantRate> ItemEnchantRates = new List<ItemEnchantRate>();
	
	/// <summary>
	/// Set packages per class, in table row order. GetSetItem indexes into these lists, so row
	/// order in the table defines each package's number.
	/// </summary>
	private Dictionary<ClassType, List<CharacterPrice>> SetItems;
	
	/// <summary>
	/// Shop lists for non-equipment items, filled by the rebirth, magic stone, enchant scroll,
	/// reward box, soul shot and ticket loaders; the key loader adds nothing here. The cash list
	/// takes rows with a positive cash price and the normal list takes rows with a positive gold
	/// price.
	/// </summary>
	public List<Item> EtcCashItems { get; private set; }
	public List<Item> EtcNormalItems { get; private set; }

	/// <summary>
	/// Drop definitions keyed by their ID column; a repeated ID throws on Add.
	/// </summary>
	public Dictionary<int, DropItemData> DropItems { get; private set; }

	/// <summary>
	/// Magic stone reference rows keyed by InfoID, filled by LoadMagicStoneReference.
	/// </summary>
	public Dictionary<int, MagicStoneReference> MagicStoneReferences { get; private set; }

	/// <summary>
	/// Random effect pool. GetItemEffectData picks from it uniformly or by index, and
	/// GetItemEffectNum finds the first index of a type.
	/// </summary>
	public List<ItemEffectData> ItemEffects = new List<ItemEffectData>();

	/// <summary>
	/// Weighted reward tables, mapping a box item ID to the entries GetRewardItem draws from.
	/// Several rows with the same box ID append to one list.
	/// </summary>
	public Dictionary<int, List<RewardBoxRateData>> RewardBoxProbabilitys { get; private set; }

	/// <summary>
	/// Maps a group ID to member item IDs. When a drawn reward entry's ItemId is a key here,
	/// GetRewardGroupItem replaces it with a uniform pick from that list.
	/// </summary>
	public Dictionary<int, List<int>> RewardBoxGroups = new Dictionary<int, List<int>>();
	/// <summary>
	/// Indexed by level through GetLevelPrice; the first data row is index 0.
	/// </summary>
	public List<LevelValue> LevelPrices = new List<LevelValue>();

    /// <summary>
    /// Indexed through GetItemValue; the first data row is index 0.
    /// </summary>
    public List<CashValue> CashValues = new List<CashValue>();

	/// <summary>
	/// Set in Awake, so other code cannot use it before this component has awakened. A second
	/// instance's Awake would overwrite it.
	/// </summary>
	public static ItemManager instance = null;
	#region MonoBehaviour functions

	/// <summary>
	/// Builds every collection before calling Load, because the loaders index and add into these
	/// collections without creating them. After loading, the GameObject is deactivated;
	/// DontDestroyOnLoad keeps it across scene changes.
	/// </summary>
	void Awake()
	{
		instance = this;
		
		// Turns off Unity's OnGUI layout pass for this component.
		useGUILayout = false;
		DontDestroyOnLoad(this);
		
		// Every playable class gets all four parts up front because LoadEquipItem indexes
		// [class][part] directly and never creates missing keys. An equip row with a positive gold
		// or cash price must therefore name one of these eight classes and four parts.
		EquipNormalItems = new Dictionary<ClassType/*Class*/, Dictionary<EquipItem.EquipPartType/*PartType*/, List<Item>>>()
	    {
	        {ClassType.Knight, new Dictionary<EquipItem.EquipPartType, List<Item>>()
	                           {
		        						{EquipItem.EquipPartType.Armor, new List<Item>()},
		        						{EquipItem.EquipPartType.Helmet, new List<Item>()},
		        						{EquipItem.EquipPartType.Shield, new List<Item>()},
		        						{EquipItem.EquipPartType.Weapon, new List<Item>()}
		        					}
            },
            
	        {ClassType.Assassin, new Dictionary<EquipItem.EquipPartType, List<Item>>()
	                            {
		        						{EquipItem.EquipPartType.Armor, new List<Item>()},
		        						{EquipItem.EquipPartType.Helmet, new List<Item>()},
		        						{EquipItem.EquipPartType.Shield, new List<Item>()},
		        						{EquipItem.EquipPartType.Weapon, new List<Item>()}
		        					 }
            },
            
            {ClassType.Barbarian, new Dictionary<EquipItem.EquipPartType, List<Item>>()
	                              {
		        						{EquipItem.EquipPartType.Armor, new List<Item>()},
		        						{EquipItem.EquipPartType.Helmet, new List<Item>()},
		        						{EquipItem.EquipPartType.Shield, new List<Item>()},
		        						{EquipItem.EquipPartType.Weapon, new List<Item>()}
		        					  }
            },
            
            {ClassType.Hunter, new Dictionary<EquipItem.EquipPartType, List<Item>>()
	                              {
		        						{EquipItem.EquipPartType.Armor, new List<Item>()},
		        						{EquipItem.EquipPartType.Helmet, new List<Item>()},
		        						{EquipItem.EquipPartType.Shield, new List<Item>()},
		        						{EquipItem.EquipPartType.Weapon, new List<Item>()}
		        					  }
            },
            
            {ClassType.Archer, new Dictionary<EquipItem.EquipPartType, List<Item>>()
	                             {
		        						{EquipItem.EquipPartType.Armor, new List<Item>()},
		        						{EquipItem.EquipPartType.Helmet, new List<Item>()},
		        						{EquipItem.EquipPartType.Shield, new List<Item>()},
		        						{EquipItem.EquipPartType.Weapon, new List<Item>()}
		        					 }
            },
            
            {ClassType.Mage, new Dictionary<EquipItem.EquipPartType, List<Item>>()
	                            {
		        						{EquipItem.EquipPartType.Armor, new List<Item>()},
		        						{EquipItem.EquipPartType.Helmet, new List<Item>()},
		        						{EquipItem.EquipPartType.Shield, new List<Item>()},
		        						{EquipItem.EquipPartType.Weapon, new List<Item>()}
		        					 }
            },
            
            {ClassType.Saint, new Dictionary<EquipItem.EquipPartType, List<Item>>()
	                              {
		        						{EquipItem.EquipPartType.Armor, new List<Item>()},
		        						{EquipItem.EquipPartType.Helmet, new List<Item>()},
		        						{EquipItem.EquipPartType.Shield, new List<Item>()},
		        						{EquipItem.EquipPartType.Weapon, new List<Item>()}
		        					  }
            },
            
            {ClassType.TempleKnight, new Dictionary<EquipItem.EquipPartType, List<Item>>()
	                                    {
		        						{EquipItem.EquipPartType.Armor, new List<Item>()},
		        						{EquipItem.EquipPartType.Helmet, new List<Item>()},
		        						{EquipItem.EquipPartType.Shield, new List<Item>()},
		        						{EquipItem.EquipPartType.Weapon, new List<Item>()}
		        					 }
            }
        };
        
        // Same eight classes as above; grades above normal are kept per class only, not per part.
        EquipMagicItems = new Dictionary<ClassType, List<Item>>()
        {
            {ClassType.Archer, new List<Item>()},
            {ClassType.Assassin, new List<Item>()},
            {ClassType.Barbarian, new List<Item>()},
            {ClassType.Hunter, new List<Item>()},
            {ClassType.Knight, new List<Item>()},
            {ClassType.Mage, new List<Item>()},
            {ClassType.Saint, new List<Item>()},
            {ClassType.TempleKnight, new List<Item>()}
        };
        
        EquipRareItems = new Dictionary<ClassType, List<Item>>()
        {
            {ClassType.Archer, new List<Item>()},
            {ClassType.Assassin, new List<Item>()},
            {ClassType.Barbarian, new List<Item>()},
            {ClassType.Hunter, new List<Item>()},
            {ClassType.Knight, new List<Item>()},
            {ClassType.Mage, new List<Item>()},
            {ClassType.Saint, new List<Item>()},
            {ClassType.TempleKnight, new List<Item>()}
        };
        
        EquipUniqueItems = new Dictionary<ClassType, List<Item>>()
        {
            {ClassType.Archer, new List<Item>()},
            {ClassType.Assassin, new List<Item>()},
            {ClassType.Barbarian, new List<Item>()},
            {ClassType.Hunter, new List<Item>()},
            {ClassType.Knight, new List<Item>()},
            {ClassType.Mage, new List<Item>()},
            {ClassType.Saint, new List<Item>()},
            {ClassType.TempleKnight, new List<Item>()}
        };
        
        EquipLegendaryItems = new Dictionary<ClassType, List<Item>>()
        {
            {ClassType.Archer, new List<Item>()},
            {ClassType.Assassin, new List<Item>()},
            {ClassType.Barbarian, new List<Item>()},
            {ClassType.Hunter, new List<Item>()},
            {ClassType.Knight, new List<Item>()},
            {ClassType.Mage, new List<Item>()},
            {ClassType.Saint, new List<Item>()},
            {ClassType.TempleKnight, new List<Item>()}
        };


        // Mirror of EquipNormalItems for cash sales, with identical class and part keys.
        EquipCashItems = new Dictionary<ClassType/*Class*/, Dictionary<EquipItem.EquipPartType/*PartType*/, List<Item>>>()
	    {
	        {ClassType.Knight, new Dictionary<EquipItem.EquipPartType, List<Item>>()
	                           {
		        						{EquipItem.EquipPartType.Armor, new List<Item>()},
		        						{EquipItem.EquipPartType.Helmet, new List<Item>()},
		        						{EquipItem.EquipPartType.Shield, new List<Item>()},
		        						{EquipItem.EquipPartType.Weapon, new List<Item>()}
		        					}
            },
            
	        {ClassType.Assassin, new Dictionary<EquipItem.EquipPartType, List<Item>>()
	                            {
		        						{EquipItem.EquipPartType.Armor, new List<Item>()},
		        						{EquipItem.EquipPartType.Helmet, new List<Item>()},
		        						{EquipItem.EquipPartType.Shield, new List<Item>()},
		        						{EquipItem.EquipPartType.Weapon, new List<Item>()}
		        					 }
            },
            
            {ClassType.Barbarian, new Dictionary<EquipItem.EquipPartType, List<Item>>()
	                              {
		        						{EquipItem.EquipPartType.Armor, new List<Item>()},
		        						{EquipItem.EquipPartType.Helmet, new List<Item>()},
		        						{EquipItem.EquipPartType.Shield, new List<Item>()},
		        						{EquipItem.EquipPartType.Weapon, new List<Item>()}
		        					}
            },
            
            {ClassType.Hunter, new Dictionary<EquipItem.EquipPartType, List<Item>>()
	                              {
		        						{EquipItem.EquipPartType.Armor, new List<Item>()},
		        						{EquipItem.EquipPartType.Helmet, new List<Item>()},
		        						{EquipItem.EquipPartType.Shield, new List<Item>()},
		        						{EquipItem.EquipPartType.Weapon, new List<Item>()}
		        					}
            },
            
            {ClassType.Archer, new Dictionary<EquipItem.EquipPartType, List<Item>>()
	                             {
		        						{EquipItem.EquipPartType.Armor, new List<Item>()},
		        						{EquipItem.EquipPartType.Helmet, new List<Item>()},
		        						{EquipItem.EquipPartType.Shield, new List<Item>()},
		        						{EquipItem.EquipPartType.Weapon, new List<Item>()}
		        					}
            },
            
            {ClassType.Mage, new Dictionary<EquipItem.EquipPartType, List<Item>>()
	                            {
		        						{EquipItem.EquipPartType.Armor, new List<Item>()},
		        						{EquipItem.EquipPartType.Helmet, new List<Item>()},
		        						{EquipItem.EquipPartType.Shield, new List<Item>()},
		        						{EquipItem.EquipPartType.Weapon, new List<Item>()}
		        					}
            },
            
            {ClassType.Saint, new Dictionary<EquipItem.EquipPartType, List<Item>>()
	                              {
		        						{EquipItem.EquipPartType.Armor, new List<Item>()},
		        						{EquipItem.EquipPartType.Helmet, new List<Item>()},
		        						{EquipItem.EquipPartType.Shield, new List<Item>()},
		        						{EquipItem.EquipPartType.Weapon, new List<Item>()}
		        					}
            },
            
            {ClassType.TempleKnight, new Dictionary<EquipItem.EquipPartType, List<Item>>()
	                                    {
		        						{EquipItem.EquipPartType.Armor, new List<Item>()},
		        						{EquipItem.EquipPartType.Helmet, new List<Item>()},
		        						{EquipItem.EquipPartType.Shield, new List<Item>()},
		        						{EquipItem.EquipPartType.Weapon, new List<Item>()}
		        					}
            }
        };
        
        AccessaryCashItems = new List<Item>();
        AccessaryNormalItems = new List<Item>();
        AccessaryMagicItems = new List<Item>();
        AccessaryRareItems = new List<Item>();
        AccessaryUniqueItems = new List<Item>();
        AccessaryLegendaryItems = new List<Item>();
        
        // Class keys are added lazily by LoadSetItem, so a class without set rows has no key and
        // GetSetItems returns null for it.
        SetItems = new Dictionary<ClassType, List<CharacterPrice>>();
        
        EtcCashItems = new List<Item>();
	
		EtcNormalItems = new List<Item>();

        DropItems = new Dictionary<int, DropItemData>();

        MagicStoneReferences = new Dictionary<int, MagicStoneReference>();

        RewardBoxProbabilitys = new Dictionary<int, List<RewardBoxRateData>>();

        LevelPrices = new List<LevelValue>();
		
		// Load runs synchronously inside Awake and its bool result is not checked here. A failed
		// table leaves IsLoading false and the catalogs filled only up to the failing loader.
		Load();
		
		// Deactivated after loading; instance and the loaded collections remain reachable from
		// other scripts.
		gameObject.SetActive(false);
	}
	#endregion

	/// <summary>
	/// Returns the live category dictionary, not a copy, so editing its items changes the shared
	/// templates. The indexer throws KeyNotFoundException for a category Load never added, for
	/// example after loading stopped early.
	/// </summary>
	public Dictionary<int, Item> GetItemFromCatagory(ItemCatagory catagory)
	{
		return _itemInfos[catagory];
	}

	/// <summary>
	/// Searches each category dictionary in turn and returns a copy of the first match, so callers
	/// can change the result without touching the template. Returns null when no category holds the
	/// ID; GetRewardItem also ends here with ID 0 when its draw picks no entry.
	/// </summary>
	public Item GetItem(int id)
	{
		foreach (KeyValuePair<ItemCatagory, Dictionary<int, Item>> iter in _itemInfos)
		{
			if (iter.Value.ContainsKey(id))
			{
				return iter.Value[id].Copy();
			}
		}

		return null;
	}
	
	/// <summary>
	/// Builds a new list over the stored magic stone objects themselves; unlike GetItem, no copies
	/// are made.
	/// </summary>
	public List<Item> GetMagicStone()
    {
        List<Item> list = new List<Item>(_itemInfos[ItemCatagory.MagicStone].Values);
        return list;
    }

    /// <summary>
    /// Keeps only tickets with a positive CashIndex, in the dictionary's enumeration order.
    /// Cast&lt;Item&gt;() leaves the element type unchanged here.
    /// </summary>
    public List<Item> GetTicket()
    {
        List<Item> list = new List<Item>(_itemInfos[ItemCatagory.Ticket].Values);

        IEnumerable<Item> query = from item in list.Cast<Item>()
                                  where item.CashIndex > 0
                                  select item;

        return new List<Item>(query);
    }
	
	public List<Item> GetEnchantScroll(EnchantScroll.TargetType targetType)
    {
        List<Item> list = new List<Item>(_itemInfos[ItemCatagory.EnchantScroll].Values);

        // Keeps scrolls of the requested target and sorts them by the integer value of their
        // grade, highest first. OrderByDescending is a stable sort, so scrolls of equal grade keep
        // their dictionary enumeration order.
        IOrderedEnumerable<Item> query0 = from item in list.Cast<Item>()
                                    where (item as EnchantScroll).Target == targetType
                                    orderby (int)item.ItemGrade descending
                                    select item;

        // The cash filter runs after sorting; Where preserves the sorted order, so the result is
        // still grade-descending.
        IEnumerable<Item> query = from item in query0.Cast<Item>()
                                  where item.CashIndex > 0
                                  select item;
        
        return new List<Item>(query);
    }
	
	/// <summary>
	/// The list position equals the table row number minus one. There is no range check, so level
	/// must be from 0 to LevelPrices.Count - 1.
	/// </summary>
	public LevelValue GetLevelPrice(int level)
	{
		return LevelPrices[level];
	}

	// Item Info Load ----------------------------------------

	public bool Load()
	{
		// Load completes at most once: after success IsLoading is true and later calls return true
		// without re-reading. Enchant rates load first because LoadEquipItem reads one column
		// group per rate row. Each category dictionary is added right before its loader, because
		// the loaders insert into _itemInfos[data.Catagory]. Any loader returning false stops the
		// sequence immediately.
		if (IsLoading == false)
		{
		    // Load Item Enchant Data
			if (LoadEquipItemEnchantRate() == false)
				return false;
			
			// Load Equip Item Information
			_itemInfos.Add(ItemCatagory.EquipItem, new Dictionary<int, Item>());
			// LoadAccessaryItem and LoadSetItem follow without adding a category. Accessories go
			// into an existing dictionary chosen by their own Catagory, and sets go only to
			// SetItems.
			if (LoadEquipItem() == false)
				return false;
				
			// Load Accessary Item Information
			if (LoadAccessaryItem() == false)
				return false;

            // Load Character Set Price Information
            if (LoadSetItem() == false)
                return false;

            // Load Rebirth Information
            _itemInfos.Add(ItemCatagory.Rebirth, new Dictionary<int, Item>());
            if (LoadRebirth() == false) 
                return false;
				
			// Load Soul Shot Information
			_itemInfos.Add(ItemCatagory.SoulShot, new Dictionary<int, Item>());
			if (LoadSoulShot() == false)
				return false;
			
            // Load Magic Stone Information
           
            if (LoadMagicStoneReference() == false) 
                return false;
				
			// LoadMagicStoneReference fills only MagicStoneReferences and needs no category
			// dictionary. The magic stone category is added only after that step succeeds.
			_itemInfos.Add(ItemCatagory.MagicStone, new Dictionary<int, Item>());
			if (LoadMagicStone() == false)
				return false;
			
			// Load Reward Box Information
			_itemInfos.Add(ItemCatagory.RewardBox, new Dictionary<int, Item>());
			if (LoadRewardBox() == false)
				return false;
				
			// Load Enchange Scroll Information
			_itemInfos.Add(ItemCatagory.EnchantScroll, new Dictionary<int, Item>());
			if (LoadEnchantScroll() == false)
				return false;
				
			// Load Key Information
			_itemInfos.Add(ItemCatagory.Key, new Dictionary<int, Item>());
			if (LoadKey() == false)
				return false;

            // Load Ticket Information
            _itemInfos.Add(ItemCatagory.Ticket, new Dictionary<int, Item>());
            if (LoadTicket() == false)
                return false;
			
			// Load Drop Item Info
			if (LoadDropItems() == false)
				return false;
				
			// Load ItemEffect Info
			if (LoadItemEffect() == false)
				return false;

            // Load RewardBoxProbabitity Info
            if (LoadRewardBoxProbabitity() == false)
                return false;

            // Load RewardBoxGroup Info
            if (LoadRewardBoxGroup() == false)
                return false;
				
			// Level prices and cash values are plain lists loaded last; nothing earlier in the
			// sequence reads them.
			if (LoadLevelPrice() == false)
				return false;
			
			
			if (LoadValue() == false)
				return false;
				
			// Reached only when every loader returned true.
			IsLoading = true;
		}
		
		return IsLoading;
	}

    /// <summary>
    /// Reads enchant rates from columns 1 to 3; column 0 is not read. Each data row appends one
    /// level, so the first data row becomes level 0.
    /// </summary>
    public bool LoadEquipItemEnchantRate()
    {
        ExcelReader reader = new ExcelReader();
        if (reader.LoadAsset(EquipItemEnchantRateAsset) == false)
        {
            Debug.Log("No Item enchant data");
            return false;
        }

        // Settings.instance must already exist when this runs; every loader reads its debug flag,
        // and most also read its language.
        if (Settings.instance.DebugInfo.ItemManagerDebug)
            Debug.Log("=============== Loading Item Enchant Data ===============");

        // Row 0 is not read. The debug output prints row + 1 as a 1-based row number.
        for (int row = 1; row < reader.RowsCount; ++row)
        {
            ItemEnchantRate data = new ItemEnchantRate();
            int cell = 1;

            data.SucessRate = reader.GetInt(row, cell++);
            data.FailRate = reader.GetInt(row, cell++);
            data.DestroyRate = reader.GetInt(row, cell++);
            
            ItemEnchantRates.Add(data);

            if (Settings.instance.DebugInfo.ItemManagerDebug)
                Debug.Log("Row " + (row + 1) + ", SucessRate = " + data.SucessRate + ", FailRate = " + data.FailRate + ", DastroyRate = " + data.DestroyRate + "\n");
        }

        return true;
    }

	/// <summary>
	/// Parses each equip row into an EquipItem and files it into the shop lists and the catalog.
	/// Columns: 0 ID, 1 to 5 names, 6 to 10 scripts, 11 icon, 12 level, 13 grade, 14 cash price, 15
	/// cash index, 16 gold price, 17 sell price, 18 band, 19 to 27 three effect triples. Then 28
	/// part, 29 class, 30 initial equip, 31 MsSlot, 32 to 35 DMG, DR, DMGUp and DRUp, and from 36
	/// one group of four per enchant level. Any unknown string logs the 1-based row and aborts the
	/// whole load.
	/// </summary>
	public bool LoadEquipItem()
	{
		ExcelReader reader = new ExcelReader();
		if (reader.LoadAsset(EquipItemInfoAsset) == false)
		{
			Debug.Log("No equip item info table");
			return false;
		}

		if (Settings.instance.DebugInfo.ItemManagerDebug)
			Debug.Log("=============== Loading Equip Item Info Table ===============");
		
		// Starts at row 2, so this table has two unread leading rows while the other tables have
		// one.
		for (int row = 2; row < reader.RowsCount; ++row)
		{
			EquipItem data = new EquipItem();
			
			data.ItemID = reader.GetInt(row, 0);
			// Name column by language: KOR 1, JAP 3, CHN 4, TWN 5, and any other language 2.
			// Script columns follow the same order five columns later: 6, 8, 9, 10, else 7. The
			// other loaders use this same scheme.
			if (Settings.instance._lenguage == Lengauge.KOR)
			    data.Name = reader.GetString(row, 1);
			else if (Settings.instance._lenguage == Lengauge.JAP)
			    data.Name = reader.GetString(row, 3);
			else if (Settings.instance._lenguage == Lengauge.CHN)
			    data.Name = reader.GetString(row, 4);
			else if (Settings.instance._lenguage == Lengauge.TWN)
			    data.Name = reader.GetString(row, 5);
			else
			    data.Name = reader.GetString(row, 2);
			    
			if (Settings.instance._lenguage == Lengauge.KOR)
			    data.Script = reader.GetString(row, 6);
			else if (Settings.instance._lenguage == Lengauge.JAP)
			    data.Script = reader.GetString(row, 8);
			else if (Settings.instance._lenguage == Lengauge.CHN)
			    data.Script = reader.GetString(row, 9);
			else if (Settings.instance._lenguage == Lengauge.TWN)
			    data.Script = reader.GetString(row, 10);
			else
			    data.Script = reader.GetString(row, 7);
			    
			data.Icon = reader.GetString(row, 11);
			data.ItemLV = reader.GetInt(row, 12);
			
			// String matches are exact and case-sensitive; an unrecognised part ends the load with
			// false.
			string equipPart = reader.GetString(row, 28);
			switch (equipPart)
			{
			    case "Weapon": data.EquipPart = EquipItem.EquipPartType.Weapon; break;
			    case "Shield": data.EquipPart = EquipItem.EquipPartType.Shield; break;
			    case "Helmet": data.EquipPart = EquipItem.EquipPartType.Helmet; break;
			    case "Armor": data.EquipPart = EquipItem.EquipPartType.Armor; break;
			    default:
			        Debug.Log("Error! Row " + (row + 1) +" : Equip Item Info Invalid EquipPart - " + equipPart);
			        return false;
			}
			
			// This table spells the class 'Temple Knight' with a space, while the set table
			// expects 'TempleKnight'.
			string equipClass = reader.GetString(row, 29);
			switch (equipClass)
			{
			    case "Knight": data.EquipClass = ClassType.Knight; break;
			    case "Temple Knight": data.EquipClass = ClassType.TempleKnight; break;
			    case "Assassin": data.EquipClass = ClassType.Assassin; break;
			    case "Barbarian": data.EquipClass = ClassType.Barbarian; break;
			    case "Archer": data.EquipClass = ClassType.Archer; break;
			    case "Hunter": data.EquipClass = ClassType.Hunter; break;
			    case "Mage": data.EquipClass = ClassType.Mage; break;
			    case "Saint": data.EquipClass = ClassType.Saint; break;
			    case "All": data.EquipClass = ClassType.All; break;
			    default:
			        Debug.Log("Error! Row " + (row + 1) +" : Equip Item Info Invalid EquipClass - " + equipClass);
			        return false;
			}
			
			// Accepts the same class strings as the class column, plus 'None'.
			string initialEquip = reader.GetString(row, 30);
			switch (initialEquip)
			{
			    case "None": data.InitialEquip = ClassType.None; break;
			    case "Knight": data.InitialEquip = ClassType.Knight; break;
			    case "Temple Knight": data.InitialEquip = ClassType.TempleKnight; break;
			    case "Assassin": data.InitialEquip = ClassType.Assassin; break;
			    case "Barbarian": data.InitialEquip = ClassType.Barbarian; break;
			    case "Archer": data.InitialEquip = ClassType.Archer; break;
			    case "Hunter": data.InitialEquip = ClassType.Hunter; break;
			    case "Mage": data.InitialEquip = ClassType.Mage; break;
			    case "Saint": data.InitialEquip = ClassType.Saint; break;
			    case "All": data.InitialEquip = ClassType.All; break;
			    default:
			        Debug.Log("Error! Row " + (row + 1) +" : Equip Item Info Invalid InitialEquip - " + initialEquip);
			        return false;
			}

			// The item is listed before CashIndex and the later fields are read. Because the list
			// holds a reference to the same object, those later assignments still show through the
			// list.
			data.CashPrice = reader.GetInt(row, 14);
			if (data.CashPrice > 0)
				EquipCashItems[data.EquipClass][data.EquipPart].Add(data);
			data.CashIndex = reader.GetInt(row, 15);
			
			data.GoldPrice = reader.GetInt(row, 16);
			
			// Grade is parsed after the prices because each grade branch checks GoldPrice to
			// decide whether the item enters that grade's gold list. For example, a Rare Mage row
			// with gold price 500 goes into EquipRareItems[Mage]. With gold price 0 it enters no
			// gold list but is still registered in the catalog.
			string itemGrade = reader.GetString(row, 13);
			switch (itemGrade)
			{
			    case "Normal":
			        data.ItemGrade = ItemGradeType.Normal;
			        if (data.GoldPrice > 0)
			            EquipNormalItems[data.EquipClass][data.EquipPart].Add(data);
			        break;
			        
			    case "Magic":
			        data.ItemGrade = ItemGradeType.Magic;
			        if (data.GoldPrice > 0)
			            EquipMagicItems[data.EquipClass].Add(data);
			        break;
			        
			    case "Rare":
			        data.ItemGrade = ItemGradeType.Rare;
			        if (data.GoldPrice > 0)
			            EquipRareItems[data.EquipClass].Add(data);
			        break;
			        
			    case "Unique":
			        data.ItemGrade = ItemGradeType.Unique;
			        if (data.GoldPrice > 0)
			            EquipUniqueItems[data.EquipClass].Add(data);
			        break;
			        
			    case "Legendary":
			        data.ItemGrade = ItemGradeType.Legendary;
			        if (data.GoldPrice > 0)
			            EquipLegendaryItems[data.EquipClass].Add(data);
			        break;
			        
			    default:
			        Debug.Log("Error! Row " + (row + 1) +" : Equip Item Info Invalid ItemGrade - " + itemGrade);
			        return false;
			}
			
			data.SellPrice = reader.GetInt(row, 17);
			data.Band = reader.GetInt(row, 18);
			
 			// Equipment never stacks and starts at enchant level 0.
 			data.BundleCount = 1;
 			
 			data.EnchantLV = 0;
			
			// Three effect slots. Slot i reads columns 19 + 3i (type), 20 + 3i (value type) and 21
			// + 3i (value), so slot 2 uses 25, 26 and 27. Equipment effect types may only be
			// 'Null' or 'Random'.
			data.EffectDatas = new ItemEffectData[3];
			
			for (int i = 0; i < 3; ++i)
			{
    			string effectType = reader.GetString(row, 19 + (i * 3));
    			switch (effectType)
    			{
    			    case "Null": data.EffectDatas[i].EffectType = ItemEffectType.Null; break;
    			    case "Random": data.EffectDatas[i].EffectType = ItemEffectType.Random; break;
    			    default:
    			        Debug.Log("Error! Row " + (row + 1) +" : Equip Item Info Invalid EffectType - " + effectType);
    			        return false;
    			}
    			
    			string effectValueType = reader.GetString(row, 20 + (i * 3));
    			switch (effectValueType)
    			{
    			    case "Percentage": data.EffectDatas[i].EffectValueType = ItemEffectValueType.Percentage; break;
    			    case "Value": data.EffectDatas[i].EffectValueType = ItemEffectValueType.Value; break;
    			    default:
    			        Debug.Log("Error! Row " + (row + 1) +" : Equip Item Info Invalid EffectValueType - " + effectValueType);
    			        return false;
    			}
    			
    			data.EffectDatas[i].EffectValue = reader.GetInt(row, 21 + (i * 3));
			}
			
			data.MsSlot = reader.GetInt(row, 31);

			data.DMG = reader.GetInt(row, 32);
			data.DR = reader.GetInt(row, 33);
			data.DMGUp = reader.GetInt(row, 34);
			data.DRUp = reader.GetInt(row, 35);
			// One group of four columns per enchant level, starting at 36. Level 0 reads 36 to 39,
			// level 1 reads 40 to 43, and level n reads 36 + 4n to 39 + 4n. The number of levels
			// is ItemEnchantRates.Count, so an empty rate table means no groups are read.
			int col = 36;
			for(int enchantLV =0 ; enchantLV < GetItemEnchantMax(); enchantLV++)
			{
				ItemEnchantData itemEnchantData = new ItemEnchantData();

				itemEnchantData.GoldPrice = reader.GetInt(row, col);
				itemEnchantData.UseScrollCount = reader.GetInt(row, col+1);
				itemEnchantData.CashPrice = reader.GetInt(row, col+2);
				itemEnchantData.CashIndex = reader.GetInt(row, col+3);
				
				data.ItemEnchantDatas.Add(itemEnchantData);
				col+=4;
			}
			
			data.Destroy = false;
			
			// Keyed by ItemID. A repeated ID within the category throws from Dictionary.Add and
			// leaves Load as an exception rather than a false result.
			_itemInfos[data.Catagory].Add(data.ItemID, data);

            if (Settings.instance.DebugInfo.ItemManagerDebug)
			    Debug.Log("Row " + (row + 1) + ", ItemID = " + data.ItemID + " Name = " + data.Name + "\n" + data.DebugString);
		}
		
		return true;
	}

	/// <summary>
	/// Same layout as LoadEquipItem for columns 0 to 18, but reading starts at row 1. Part, class
	/// and initial equip are fixed instead of read. The single effect at columns 19 to 21 must be
	/// one of the eleven stat types in the switch below.
	/// </summary>
	public bool LoadAccessaryItem()
	{
		ExcelReader reader = new ExcelReader();
		if (reader.LoadAsset(AccessaryItemInfoAsset) == false)
		{
			Debug.Log("No equip item info table");
			return false;
		}

		if (Settings.instance.DebugInfo.ItemManagerDebug)
			Debug.Log("=============== Loading Accessary Item Info Table ===============");
		
		for (int row = 1; row < reader.RowsCount; ++row)
		{
			AccessaryItem data = new AccessaryItem();
			
			data.ItemID = reader.GetInt(row, 0);
			if (Settings.instance._lenguage == Lengauge.KOR)
			    data.Name = reader.GetString(row, 1);
			else if (Settings.instance._lenguage == Lengauge.JAP)
			    data.Name = reader.GetString(row, 3);
			else if (Settings.instance._lenguage == Lengauge.CHN)
			    data.Name = reader.GetString(row, 4);
			else if (Settings.instance._lenguage == Lengauge.TWN)
			    data.Name = reader.GetString(row, 5);
			else
			    data.Name = reader.GetString(row, 2);
			    
			if (Settings.instance._lenguage == Lengauge.KOR)
			    data.Script = reader.GetString(row, 6);
			else if (Settings.instance._lenguage == Lengauge.JAP)
			    data.Script = reader.GetString(row, 8);
			else if (Settings.instance._lenguage == Lengauge.CHN)
			    data.Script = reader.GetString(row, 9);
			else if (Settings.instance._lenguage == Lengauge.TWN)
			    data.Script = reader.GetString(row, 10);
			else
			    data.Script = reader.GetString(row, 7);
			    
			data.Icon = reader.GetString(row, 11);
			data.ItemLV = reader.GetInt(row, 12);
			
			data.EquipPart = EquipItem.EquipPartType.Accessary;
			data.EquipClass = ClassType.All;
			data.InitialEquip = ClassType.None;
			
			// Cash and gold listings go to flat accessory lists; an accessory with both prices
			// positive appears in the cash list and in its grade's gold list.
			data.CashPrice = reader.GetInt(row, 14);
			if (data.CashPrice > 0)
				AccessaryCashItems.Add(data);
			data.CashIndex = reader.GetInt(row, 15);
			
			data.GoldPrice = reader.GetInt(row, 16);
			
			string itemGrade = reader.GetString(row, 13);
			switch (itemGrade)
			{
			    case "Normal":
			        data.ItemGrade = ItemGradeType.Normal;
			        if (data.GoldPrice > 0)
			            AccessaryNormalItems.Add(data);
			        break;
			        
			    case "Magic":
			        data.ItemGrade = ItemGradeType.Magic;
			        if (data.GoldPrice > 0)
			            AccessaryMagicItems.Add(data);
			        break;
			        
			    case "Rare":
			        data.ItemGrade = ItemGradeType.Rare;
			        if (data.GoldPrice > 0)
			            AccessaryRareItems.Add(data);
			        break;
			        
			    case "Unique":
			        data.ItemGrade = ItemGradeType.Unique;
			        if (data.GoldPrice > 0)
			            AccessaryUniqueItems.Add(data);
			        break;
			        
			    case "Legendary":
			        data.ItemGrade = ItemGradeType.Legendary;
			        if (data.GoldPrice > 0)
			            AccessaryLegendaryItems.Add(data);
			        break;
			        
			    default:
			        Debug.Log("Error! Row " + (row + 1) +" : Equip Item Info Invalid ItemGrade - " + itemGrade);
			        return false;
			}
			
			data.SellPrice = reader.GetInt(row, 17);
			data.Band = reader.GetInt(row, 18);
			
 			data.BundleCount = 1;
			
			data.EffectDatas = new ItemEffectData[1];
			
			string effectType = reader.GetString(row, 19);
			switch (effectType)
			{
			    case "EXP": data.EffectDatas[0].EffectType = ItemEffectType.EXP; break;
			    case "Gold": data.EffectDatas[0].EffectType = ItemEffectType.Gold; break;
			    case "DMG": data.EffectDatas[0].EffectType = ItemEffectType.DMG; break;
			    case "DR": data.EffectDatas[0].EffectType = ItemEffectType.DR; break;
			    case "HP": data.EffectDatas[0].EffectType = ItemEffectType.HP; break;
			    case "Evasion": data.EffectDatas[0].EffectType = ItemEffectType.Evasion; break;
			    case "Vampire": data.EffectDatas[0].EffectType = ItemEffectType.Vampire; break;
			    case "CriticalRate": data.EffectDatas[0].EffectType = ItemEffectType.CriticalRate; break;
				case "CriticalDMG": data.EffectDatas[0].EffectType = ItemEffectType.CriticalDMG; break;
				case "Regeneration": data.EffectDatas[0].EffectType = ItemEffectType.Regeneration; break;
				case "Reflect": data.EffectDatas[0].EffectType = ItemEffectType.Reflect; break;
				default:
			        Debug.Log("Error! Row " + (row + 1) +" : Equip Item Info Invalid EffectType - " + effectType);
			        return false;
			}
			
			string effectValueType = reader.GetString(row, 20);
			switch (effectValueType)
			{
			    case "Percentage": data.EffectDatas[0].EffectValueType = ItemEffectValueType.Percentage; break;
			    case "Value": data.EffectDatas[0].EffectValueType = ItemEffectValueType.Value; break;
			    default:
			        Debug.Log("Error! Row " + (row + 1) +" : Equip Item Info Invalid EffectValueType - " + effectValueType);
			        return false;
			}
			
			data.EffectDatas[0].EffectValue = reader.GetInt(row, 21);
			
			// Registered in the category its Catagory property reports. ItemCatagory has no
			// accessory entry, so this must be a category Load has already added.
			_itemInfos[data.Catagory].Add(data.ItemID, data);

            if (Settings.instance.DebugInfo.ItemManagerDebug)
			    Debug.Log("Row " + (row + 1) + ", ItemID = " + data.ItemID + " Name = " + data.Name + "\n" + data.DebugString);
		}
		
		return true;
	}

    /// <summary>
    /// Reads set packages per class. Columns: 0 class, 1 price type ('Cash' or 'Game Money'), 2
    /// price, 3 index, 4 to 7 weapon, helmet, armor and shield IDs, 8 enchant, 9 icon. The
    /// localized name block starts at column 10 and the localized script block at column 15.
    /// </summary>
    public bool LoadSetItem()
    {
        ExcelReader reader = new ExcelReader();
        if (reader.LoadAsset(SetItemInfoAsset) == false)
        {
            Debug.Log("No character price table");
            return false;
        }

        if (Settings.instance.DebugInfo.ItemManagerDebug)
            Debug.Log("=============== Loading Character Price Table ===============");

        for (int row = 1; row < reader.RowsCount; ++row)
        {
            int col = 0;

            CharacterPrice data = new CharacterPrice();

            string classID = reader.GetString(row, col++);
            ClassType classType;
            switch (classID)
            {
                case "Knight": classType = ClassType.Knight; break;
                case "TempleKnight": classType = ClassType.TempleKnight; break;
                case "Assassin": classType = ClassType.Assassin; break;
                case "Barbarian": classType = ClassType.Barbarian; break;
                case "Archer": classType = ClassType.Archer; break;
                case "Hunter": classType = ClassType.Hunter; break;
                case "Mage": classType = ClassType.Mage; break;
                case "Saint": classType = ClassType.Saint; break;
                default:
                    Debug.Log("Error! Row " + (row + 1) + " : Character Info Invalid Class ID - " + classID);
                    return false;
            }

            // The class list is created on the first row for that class, and later rows append in
            // table order.
            if (SetItems.ContainsKey(classType) == false)
            {
                List<CharacterPrice> list = new List<CharacterPrice>();
                SetItems.Add(classType, list);
            }

            string priceType = reader.GetString(row, col++);
            BuyPriceType bpriceType;
            switch (priceType)
            {
                case "Cash": bpriceType = BuyPriceType.Cash; break;
                case "Game Money": bpriceType = BuyPriceType.Gold; break;
                default:
                    Debug.Log("Error! Row " + (row + 1) + " : Invalid Character PriceType - " + priceType);
                    return false;
            }

            data.PriceType = bpriceType;
            data.Price = reader.GetInt(row, col++);
            data.Index = reader.GetInt(row, col++);
            data.WeaponID = reader.GetInt(row, col++);
            data.HelmetID = reader.GetInt(row, col++);
            data.ArmorID = reader.GetInt(row, col++);
            data.ShieldID = reader.GetInt(row, col++);
            data.Enchant = reader.GetInt(row, col++);
            data.Icon = reader.GetString(row, col++);

            // After the icon, col is 10. The offsets pick the name column: KOR 10, other languages
            // 11, JAP 12, CHN 13, TWN 14, in the same language order the item tables use.
            if (Settings.instance._lenguage == Lengauge.JAP)
            {
                col += 2;
            }
            else if (Settings.instance._lenguage == Lengauge.CHN)
            {
                col += 3;
            }
            else if (Settings.instance._lenguage == Lengauge.TWN)
            {
                col += 4;
            }
            else if (Settings.instance._lenguage != Lengauge.KOR)
            {
                col += 1;
            }
            data.Name = reader.GetString(row, col++);
            // Resets to the fixed start of the script block, so the script column is 15 for KOR,
            // 16 for other languages, 17 JAP, 18 CHN and 19 TWN.
            col = 15;
            if (Settings.instance._lenguage == Lengauge.JAP)
            {
                col += 2;
            }
            else if (Settings.instance._lenguage == Lengauge.CHN)
            {
                col += 3;
            }
            else if (Settings.instance._lenguage == Lengauge.TWN)
            {
                col += 4;
            }
            else if (Settings.instance._lenguage != Lengauge.KOR)
            {
                col += 1;
            }
            data.Script = reader.GetString(row, col++);

            // Marked with the RewardBox category, although set packages are stored only in
            // SetItems and never in _itemInfos.
            data.Catagory = ItemCatagory.RewardBox;

            if (Settings.instance.DebugInfo.ItemManagerDebug)
                Debug.Log("Row " + (row + 1) + ", Class = " + classType
                                               + "\nPriceType = " + bpriceType
                                               + "\nPrice = " + data.Price
                                               + "Index = " + data.Index
                                               + "\nWeaponID = " + data.WeaponID
                                               + "\nHelmetID = " + data.HelmetID
                                               + "\nArmorID = " + data.ArmorID
                                               + "\nShieldID = " + data.ShieldID
                                               + "\nSetName = " + data.Name
                                               + "\nEnchant = " + data.Enchant);

            SetItems[classType].Add(data);
        }

        return true;
    }

    /// <summary>
    /// Rebirth rows use the common columns 0 to 18 plus a stack size in column 19, and are listed
    /// in the etc shop lists according to their prices.
    /// </summary>
    public bool LoadRebirth()
    {
        ExcelReader reader = new ExcelReader();
        if (reader.LoadAsset(RebirthInfoAsset) == false)
        {
            Debug.Log("No Rebirth info table");
            return false;
        }

        if (Settings.instance.DebugInfo.ItemManagerDebug)
            Debug.Log("=============== Loading Rebirth Info Table ===============");

        for (int row = 1; row < reader.RowsCount; ++row)
        {
            Rebirth data = new Rebirth();

            data.ItemID = reader.GetInt(row, 0);
            if (Settings.instance._lenguage == Lengauge.KOR)
                data.Name = reader.GetString(row, 1);
            else if (Settings.instance._lenguage == Lengauge.JAP)
                data.Name = reader.GetString(row, 3);
            else if (Settings.instance._lenguage == Lengauge.CHN)
                data.Name = reader.GetString(row, 4);
            else if (Settings.instance._lenguage == Lengauge.TWN)
                data.Name = reader.GetString(row, 5);
            else
                data.Name = reader.GetString(row, 2);

            if (Settings.instance._lenguage == Lengauge.KOR)
                data.Script = reader.GetString(row, 6);
            else if (Settings.instance._lenguage == Lengauge.JAP)
                data.Script = reader.GetString(row, 8);
            else if (Settings.instance._lenguage == Lengauge.CHN)
                data.Script = reader.GetString(row, 9);
            else if (Settings.instance._lenguage == Lengauge.TWN)
                data.Script = reader.GetString(row, 10);
            else
                data.Script = reader.GetString(row, 7);

            data.Icon = reader.GetString(row, 11);
            data.ItemLV = reader.GetInt(row, 12);

            // An unknown grade aborts the whole load.
            string itemGrade = reader.GetString(row, 13);
            if (itemGrade == "Normal")
            {
                data.ItemGrade = ItemGradeType.Normal;
            }
            else if (itemGrade == "Magic")
            {
                data.ItemGrade = ItemGradeType.Magic;
            }
            else if (itemGrade == "Rare")
            {
                data.ItemGrade = ItemGradeType.Rare;
            }
            else if (itemGrade == "Unique")
            {
                data.ItemGrade = ItemGradeType.Unique;
            }
            else if (itemGrade == "Legendary")
            {
                data.ItemGrade = ItemGradeType.Legendary;
            }
            else
            {
                Debug.Log("Error! Row " + (row + 1) + " : Use Item Info Invalid ItemGrade - " + itemGrade);
                return false;
            }

            data.CashPrice = reader.GetInt(row, 14);
            if (data.CashPrice > 0)
                EtcCashItems.Add(data);
            data.CashIndex = reader.GetInt(row, 15);

            data.GoldPrice = reader.GetInt(row, 16);
            // An item with both prices positive appears in both etc lists.
            if (data.GoldPrice > 0)
                EtcNormalItems.Add(data);

            data.SellPrice = reader.GetInt(row, 17);
            data.Band = reader.GetInt(row, 18);

            data.BundleCount = reader.GetInt(row, 19);

            // Keyed by ItemID; a duplicate within the Rebirth category throws.
            _itemInfos[data.Catagory].Add(data.ItemID, data);

            if (Settings.instance.DebugInfo.ItemManagerDebug)
                Debug.Log("Row " + (row + 1) + ", ItemID = " + data.ItemID + " Name = " + data.Name + "\n" + data.DebugString);
        }

        return true;
    }

	/// <summary>
	/// Reads name and script from the same language columns, the icon at 11 and three rate values
	/// at 12 to 14, keyed by InfoID. These entries are not items and go into no shop list or
	/// category.
	/// </summary>
	public bool LoadMagicStoneReference()
	{
		ExcelReader reader = new ExcelReader();
		if (reader.LoadAsset(MagicStoneReferenceInfoAsset) == false)
		{
			Debug.Log("No magic stone reference info table");
			return false;
		}

		if (Settings.instance.DebugInfo.ItemManagerDebug)
			Debug.Log("=============== Loading Magic Stone Reference Info Table ===============");
		
		for (int row = 1; row < reader.RowsCount; ++row)
		{
			MagicStoneReference data = new MagicStoneReference();
			
			data.InfoID = reader.GetInt(row, 0);
			if (Settings.instance._lenguage == Lengauge.KOR)
			    data.Name = reader.GetString(row, 1);
			else if (Settings.instance._lenguage == Lengauge.JAP)
			    data.Name = reader.GetString(row, 3);
			else if (Settings.instance._lenguage == Lengauge.CHN)
			    data.Name = reader.GetString(row, 4);
			else if (Settings.instance._lenguage == Lengauge.TWN)
			    data.Name = reader.GetString(row, 5);
			else
			    data.Name = reader.GetString(row, 2);
			    
			if (Settings.instance._lenguage == Lengauge.KOR)
			    data.Script = reader.GetString(row, 6);
			else if (Settings.instance._lenguage == Lengauge.JAP)
			    data.Script = reader.GetString(row, 8);
			else if (Settings.instance._lenguage == Lengauge.CHN)
			    data.Script = reader.GetString(row, 9);
			else if (Settings.instance._lenguage == Lengauge.TWN)
			    data.Script = reader.GetString(row, 10);
			else
			    data.Script = reader.GetString(row, 7);
			    
			data.Icon = reader.GetString(row, 11);
			
			data.CriticalRate = reader.GetInt(row, 12);
			data.EvasionRate = reader.GetInt(row, 13);
			data.VampireVal = reader.GetInt(row, 14);

			MagicStoneReferences.Add(data.InfoID, data);

            if (Settings.instance.DebugInfo.ItemManagerDebug)
			    Debug.Log("Row " + (row + 1) + ", InfoID = " + data.InfoID + " Name = " + data.Name + "\n" + data.DebugString);
		}
		
		return true;
	}

	public bool LoadMagicStone()
	{
		ExcelReader reader = new ExcelReader();
		if (reader.LoadAsset(MagicStoneInfoAsset) == false)
		{
			Debug.Log("No magic stone info table");
			return false;
		}

		if (Settings.instance.DebugInfo.ItemManagerDebug)
			Debug.Log("=============== Loading Magic Stone Info Table ===============");
		
		for (int row = 1; row < reader.RowsCount; ++row)
		{
			MagicStone data = new MagicStone();
			
			data.ItemID = reader.GetInt(row, 0);
			// An ID of 0 or less ends the loop and returns true, so no rows after it are read.
			if (data.ItemID <= 0)
				return true;
			if (Settings.instance._lenguage == Lengauge.KOR)
			    data.Name = reader.GetString(row, 1);
			else if (Settings.instance._lenguage == Lengauge.JAP)
			    data.Name = reader.GetString(row, 3);
			else if (Settings.instance._lenguage == Lengauge.CHN)
			    data.Name = reader.GetString(row, 4);
			else if (Settings.instance._lenguage == Lengauge.TWN)
			    data.Name = reader.GetString(row, 5);
			else
			    data.Name = reader.GetString(row, 2);
			    
			if (Settings.instance._lenguage == Lengauge.KOR)
			    data.Script = reader.GetString(row, 6);
			else if (Settings.instance._lenguage == Lengauge.JAP)
			    data.Script = reader.GetString(row, 8);
			else if (Settings.instance._lenguage == Lengauge.CHN)
			    data.Script = reader.GetString(row, 9);
			else if (Settings.instance._lenguage == Lengauge.TWN)
			    data.Script = reader.GetString(row, 10);
			else
			    data.Script = reader.GetString(row, 7);
			    
			data.Icon = reader.GetString(row, 11);
			
			data.ItemLV = reader.GetInt(row, 12);
			
			string itemGrade = reader.GetString(row, 13);
			if (itemGrade == "Normal")
			{
			    data.ItemGrade = ItemGradeType.Normal;
			}
			else if (itemGrade == "Magic")
			{
			    data.ItemGrade = ItemGradeType.Magic;
			}
			else if (itemGrade == "Rare")
			{
			    data.ItemGrade = ItemGradeType.Rare;
			}
			else if (itemGrade == "Unique")
			{
			    data.ItemGrade = ItemGradeType.Unique;
			}
			else if (itemGrade == "Legendary")
			{
			    data.ItemGrade = ItemGradeType.Legendary;
			}
			else
			{
			    Debug.Log("Error! Row " + (row + 1) +" : Magic Stone Info Invalid ItemGrade - " + itemGrade);
			    return false;
			}
			
			data.CashPrice = reader.GetInt(row, 14);
			if (data.CashPrice > 0)
				EtcCashItems.Add(data);
			data.CashIndex = reader.GetInt(row, 15);
			
			data.GoldPrice = reader.GetInt(row, 16);
			if (data.GoldPrice > 0)
				EtcNormalItems.Add(data);
			
			data.SellPrice = reader.GetInt(row, 17);
			data.Band = reader.GetInt(row, 18);
			
			// Magic stones never stack.
			data.BundleCount = 1;
			
			// The length of Candidates is fixed by the MagicStone type; entry i reads column 19 +
			// i.
			for (int i = 0; i < data.Candidates.Length; ++i)
			{
			    data.Candidates[i] = reader.GetInt(row, 19 + i);
			}
			
			_itemInfos[data.Catagory].Add(data.ItemID, data);

            if (Settings.instance.DebugInfo.ItemManagerDebug)
			    Debug.Log("Row " + (row + 1) + ", ItemID = " + data.ItemID + " Name = " + data.Name + "\n" + data.DebugString);
		}
		
		return true;
	}

	/// <summary>
	/// Enchant scrolls read their stack size from column 19 and a target from column 20, either
	/// 'Item' or 'Skill'. GetEnchantScroll later filters on that target.
	/// </summary>
	public bool LoadEnchantScroll()
	{
		ExcelReader reader = new ExcelReader();
		if (reader.LoadAsset(EnchantScrollInfoAsset) == false)
		{
			Debug.Log("No enchant scroll info table");
			return false;
		}

		if (Settings.instance.DebugInfo.ItemManagerDebug)
			Debug.Log("=============== Loading Enchant Scroll Info Table ===============");
		
		for (int row = 1; row < reader.RowsCount; ++row)
		{
			EnchantScroll data = new EnchantScroll();
			
			data.ItemID = reader.GetInt(row, 0);
			if (Settings.instance._lenguage == Lengauge.KOR)
			    data.Name = reader.GetString(row, 1);
			else if (Settings.instance._lenguage == Lengauge.JAP)
			    data.Name = reader.GetString(row, 3);
			else if (Settings.instance._lenguage == Lengauge.CHN)
			    data.Name = reader.GetString(row, 4);
			else if (Settings.instance._lenguage == Lengauge.TWN)
			    data.Name = reader.GetString(row, 5);
			else
			    data.Name = reader.GetString(row, 2);
			    
			if (Settings.instance._lenguage == Lengauge.KOR)
			    data.Script = reader.GetString(row, 6);
			else if (Settings.instance._lenguage == Lengauge.JAP)
			    data.Script = reader.GetString(row, 8);
			else if (Settings.instance._lenguage == Lengauge.CHN)
			    data.Script = reader.GetString(row, 9);
			else if (Settings.instance._lenguage == Lengauge.TWN)
			    data.Script = reader.GetString(row, 10);
			else
			    data.Script = reader.GetString(row, 7);
			    
			data.Icon = reader.GetString(row, 11);
			
			data.ItemLV = reader.GetInt(row, 12);
			
			string itemGrade = reader.GetString(row, 13);
			if (itemGrade == "Normal")
			{
			    data.ItemGrade = ItemGradeType.Normal;
			}
			else if (itemGrade == "Magic")
			{
			    data.ItemGrade = ItemGradeType.Magic;
			}
			else if (itemGrade == "Rare")
			{
			    data.ItemGrade = ItemGradeType.Rare;
			}
			else if (itemGrade == "Unique")
			{
			    data.ItemGrade = ItemGradeType.Unique;
			}
			else if (itemGrade == "Legendary")
			{
			    data.ItemGrade = ItemGradeType.Legendary;
			}
			else
			{
			    Debug.Log("Error! Row " + (row + 1) +" : Enchant Scroll Info Invalid ItemGrade - " + itemGrade);
			    return false;
			}
			
			data.CashPrice = reader.GetInt(row, 14);
			if (data.CashPrice > 0)
				EtcCashItems.Add(data);
			data.CashIndex = reader.GetInt(row, 15);
			
			data.GoldPrice = reader.GetInt(row, 16);
			if (data.GoldPrice > 0)
				EtcNormalItems.Add(data);
			
			data.SellPrice = reader.GetInt(row, 17);
			data.Band = reader.GetInt(row, 18);
			
			data.BundleCount = reader.GetInt(row, 19);
			
			string target = reader.GetString(row, 20);
			if (target == "Item")
			{
			    data.Target = EnchantScroll.TargetType.Item;
			}
			else if (target == "Skill")
			{
			    data.Target = EnchantScroll.TargetType.Skill;
			}
			else
			{
			    Debug.Log("Error! Row " + (row + 1) +" : Enchant Scroll Info Invalid Target - " + target);
			    return false;
			}
			
			_itemInfos[data.Catagory].Add(data.ItemID, data);

            if (Settings.instance.DebugInfo.ItemManagerDebug)
			    Debug.Log("Row " + (row + 1) + ", ItemID = " + data.ItemID + " Name = " + data.Name + "\n" + data.DebugString);
		}
		
		return true;
	}

	/// <summary>
	/// Reward boxes never stack, and column 19 is stored as KeyID. What a box can yield is not read
	/// here; it comes from the probability and group tables loaded later.
	/// </summary>
	public bool LoadRewardBox()
	{
		ExcelReader reader = new ExcelReader();
		if (reader.LoadAsset(RewardBoxInfoAsset) == false)
		{
			Debug.Log("No reward box info table");
			return false;
		}

		if (Settings.instance.DebugInfo.ItemManagerDebug)
			Debug.Log("=============== Loading Reward Box Info Table ===============");
		
		for (int row = 1; row < reader.RowsCount; ++row)
		{
			RewardBox data = new RewardBox();
			
			data.ItemID = reader.GetInt(row, 0);
			if (Settings.instance._lenguage == Lengauge.KOR)
			    data.Name = reader.GetString(row, 1);
			else if (Settings.instance._lenguage == Lengauge.JAP)
			    data.Name = reader.GetString(row, 3);
			else if (Settings.instance._lenguage == Lengauge.CHN)
			    data.Name = reader.GetString(row, 4);
			else if (Settings.instance._lenguage == Lengauge.TWN)
			    data.Name = reader.GetString(row, 5);
			else
			    data.Name = reader.GetString(row, 2);
			    
			if (Settings.instance._lenguage == Lengauge.KOR)
			    data.Script = reader.GetString(row, 6);
			else if (Settings.instance._lenguage == Lengauge.JAP)
			    data.Script = reader.GetString(row, 8);
			else if (Settings.instance._lenguage == Lengauge.CHN)
			    data.Script = reader.GetString(row, 9);
			else if (Settings.instance._lenguage == Lengauge.TWN)
			    data.Script = reader.GetString(row, 10);
			else
			    data.Script = reader.GetString(row, 7);
			    
			data.Icon = reader.GetString(row, 11);
			
			data.ItemLV = reader.GetInt(row, 12);

		    string itemGrade = reader.GetString(row, 13);
		    switch (itemGrade)
    		{
    		    case "Normal":
    		        data.ItemGrade = ItemGradeType.Normal;
    		        break;
    		        
    		    case "Magic":
    		        data.ItemGrade = ItemGradeType.Magic;
    		        break;
    		        
    		    case "Rare":
    		        data.ItemGrade = ItemGradeType.Rare;
    		        break;
    		        
    		    case "Unique":
    		        data.ItemGrade = ItemGradeType.Unique;
    		        break;
    		        
    		    case "Legendary":
    		        data.ItemGrade = ItemGradeType.Legendary;
    		        break;
    		        
    		    default:
    		        // Unlike the other loaders, an unknown grade here returns false without
    		        // logging a message.
    		        return false;
    		}
			
			data.CashPrice = reader.GetInt(row, 14);
			if (data.CashPrice > 0)
				EtcCashItems.Add(data);
			data.CashIndex = reader.GetInt(row, 15);
			
			data.GoldPrice = reader.GetInt(row, 16);
			if (data.GoldPrice > 0)
				EtcNormalItems.Add(data);
			
			data.SellPrice = reader.GetInt(row, 17);
			data.Band = reader.GetInt(row, 18);
			
			data.BundleCount = 1;
			
			data.KeyID = reader.GetInt(row, 19);
			
			_itemInfos[data.Catagory].Add(data.ItemID, data);

            if (Settings.instance.DebugInfo.ItemManagerDebug)
			    Debug.Log("Row " + (row + 1) + ", ItemID = " + data.ItemID + " Name = " + data.Name + "\n" + data.DebugString);
		}
		
		return true;
	}

	/// <summary>
	/// Key items are registered only in the Key category. Their prices are read, but they enter no
	/// shop list. GetKeyItem retrieves them.
	/// </summary>
	public bool LoadKey()
	{
		ExcelReader reader = new ExcelReader();
		if (reader.LoadAsset(KeyInfoAsset) == false)
		{
			Debug.Log("No key info table");
			return false;
		}

		if (Settings.instance.DebugInfo.ItemManagerDebug)
			Debug.Log("=============== Loading Key Info Table ===============");
		
		for (int row = 1; row < reader.RowsCount; ++row)
		{
			Key data = new Key();
			
			data.ItemID = reader.GetInt(row, 0);
			if (Settings.instance._lenguage == Lengauge.KOR)
			    data.Name = reader.GetString(row, 1);
			else if (Settings.instance._lenguage == Lengauge.JAP)
			    data.Name = reader.GetString(row, 3);
			else if (Settings.instance._lenguage == Lengauge.CHN)
			    data.Name = reader.GetString(row, 4);
			else if (Settings.instance._lenguage == Lengauge.TWN)
			    data.Name = reader.GetString(row, 5);
			else
			    data.Name = reader.GetString(row, 2);
			    
			if (Settings.instance._lenguage == Lengauge.KOR)
			    data.Script = reader.GetString(row, 6);
			else if (Settings.instance._lenguage == Lengauge.JAP)
			    data.Script = reader.GetString(row, 8);
			else if (Settings.instance._lenguage == Lengauge.CHN)
			    data.Script = reader.GetString(row, 9);
			else if (Settings.instance._lenguage == Lengauge.TWN)
			    data.Script = reader.GetString(row, 10);
			else
			    data.Script = reader.GetString(row, 7);
			    
			data.Icon = reader.GetString(row, 11);
			
			data.ItemLV = reader.GetInt(row, 12);
			
			string itemGrade = reader.GetString(row, 13);
			if (itemGrade == "Normal")
			{
			    data.ItemGrade = ItemGradeType.Normal;
			}
			else if (itemGrade == "Magic")
			{
			    data.ItemGrade = ItemGradeType.Magic;
			}
			else if (itemGrade == "Rare")
			{
			    data.ItemGrade = ItemGradeType.Rare;
			}
			else if (itemGrade == "Unique")
			{
			    data.ItemGrade = ItemGradeType.Unique;
			}
			else if (itemGrade == "Legendary")
			{
			    data.ItemGrade = ItemGradeType.Legendary;
			}
			else
			{
			    Debug.Log("Error! Row " + (row + 1) +" : Key Info Invalid ItemGrade - " + itemGrade);
			    return false;
			}
			
			data.CashPrice = reader.GetInt(row, 14);
			
			data.CashIndex = reader.GetInt(row, 15);
			
			data.GoldPrice = reader.GetInt(row, 16);
			
			data.SellPrice = reader.GetInt(row, 17);
			data.Band = reader.GetInt(row, 18);
			
			data.BundleCount = reader.GetInt(row, 19);
			
			_itemInfos[data.Catagory].Add(data.ItemID, data);

            if (Settings.instance.DebugInfo.ItemManagerDebug)
			    Debug.Log("Row " + (row + 1) + ", ItemID = " + data.ItemID + " Name = " + data.Name + "\n" + data.DebugString);
		}
		
		return true;
	}

	/// <summary>
	/// Soul shots add a stack size at column 19 and a DMG value at column 20 to the common layout.
	/// </summary>
	public bool LoadSoulShot()
	{
		ExcelReader reader = new ExcelReader();
		if (reader.LoadAsset(SoulShotInfoAsset) == false)
		{
			Debug.Log("No SoulShot info table");
			return false;
		}

		if (Settings.instance.DebugInfo.ItemManagerDebug)
			Debug.Log("=============== Loading SoulShot Info Table ===============");
		
		for (int row = 1; row < reader.RowsCount; ++row)
		{
			SoulShot data = new SoulShot();
			
			data.ItemID = reader.GetInt(row, 0);
			if (Settings.instance._lenguage == Lengauge.KOR)
			    data.Name = reader.GetString(row, 1);
			else if (Settings.instance._lenguage == Lengauge.JAP)
			    data.Name = reader.GetString(row, 3);
			else if (Settings.instance._lenguage == Lengauge.CHN)
			    data.Name = reader.GetString(row, 4);
			else if (Settings.instance._lenguage == Lengauge.TWN)
			    data.Name = reader.GetString(row, 5);
			else
			    data.Name = reader.GetString(row, 2);
			    
			if (Settings.instance._lenguage == Lengauge.KOR)
			    data.Script = reader.GetString(row, 6);
			else if (Settings.instance._lenguage == Lengauge.JAP)
			    data.Script = reader.GetString(row, 8);
			else if (Settings.instance._lenguage == Lengauge.CHN)
			    data.Script = reader.GetString(row, 9);
			else if (Settings.instance._lenguage == Lengauge.TWN)
			    data.Script = reader.GetString(row, 10);
			else
			    data.Script = reader.GetString(row, 7);
			    
			data.Icon = reader.GetString(row, 11);
			
			data.ItemLV = reader.GetInt(row, 12);
			
			string itemGrade = reader.GetString(row, 13);
			switch (itemGrade)
			{
			    case "Normal":
			        data.ItemGrade = ItemGradeType.Normal;
			        break;
			        
			    case "Magic":
			        data.ItemGrade = ItemGradeType.Magic;
			        break;
			        
			    case "Rare":
			        data.ItemGrade = ItemGradeType.Rare;
			        break;
			        
			    case "Unique":
			        data.ItemGrade = ItemGradeType.Unique;
			        break;
			        
			    case "Legendary":
			        data.ItemGrade = ItemGradeType.Legendary;
			        break;
			        
			    default:
			        Debug.Log("Error! Row " + (row + 1) +" : Use Item Info Invalid ItemGrade - " + itemGrade);
			        return false;
			}
			
			data.CashPrice = reader.GetInt(row, 14);
			if (data.CashPrice > 0)
				EtcCashItems.Add(data);
			data.CashIndex = reader.GetInt(row, 15);
			
			data.GoldPrice = reader.GetInt(row, 16);
			if (data.GoldPrice > 0)
				EtcNormalItems.Add(data);
			
			data.SellPrice = reader.GetInt(row, 17);
			data.Band = reader.GetInt(row, 18);
			
			data.BundleCount = reader.GetInt(row, 19);
			
			data.DMG = reader.GetInt(row, 20);
			
			_itemInfos[data.Catagory].Add(data.ItemID, data);

            if (Settings.instance.DebugInfo.ItemManagerDebug)
			    Debug.Log("Row " + (row + 1) + ", ItemID = " + data.ItemID + " Name = " + data.Name + "\n" + data.DebugString);
		}
		
		return true;
	}

    /// <summary>
    /// Tickets follow the rebirth layout. GetTicket later lists those with a positive CashIndex.
    /// </summary>
    public bool LoadTicket()
    {
        ExcelReader reader = new ExcelReader();
        if (reader.LoadAsset(TicketInfoAsset) == false)
        {
            Debug.Log("No Ticket info table");
            return false;
        }

        if (Settings.instance.DebugInfo.ItemManagerDebug)
            Debug.Log("=============== Loading Ticket Info Table ===============");

        for (int row = 1; row < reader.RowsCount; ++row)
        {
            Ticket data = new Ticket();

            data.ItemID = reader.GetInt(row, 0);
            if (Settings.instance._lenguage == Lengauge.KOR)
                data.Name = reader.GetString(row, 1);
            else if (Settings.instance._lenguage == Lengauge.JAP)
                data.Name = reader.GetString(row, 3);
            else if (Settings.instance._lenguage == Lengauge.CHN)
                data.Name = reader.GetString(row, 4);
            else if (Settings.instance._lenguage == Lengauge.TWN)
                data.Name = reader.GetString(row, 5);
            else
                data.Name = reader.GetString(row, 2);

            if (Settings.instance._lenguage == Lengauge.KOR)
                data.Script = reader.GetString(row, 6);
            else if (Settings.instance._lenguage == Lengauge.JAP)
                data.Script = reader.GetString(row, 8);
            else if (Settings.instance._lenguage == Lengauge.CHN)
                data.Script = reader.GetString(row, 9);
            else if (Settings.instance._lenguage == Lengauge.TWN)
                data.Script = reader.GetString(row, 10);
            else
                data.Script = reader.GetString(row, 7);

            data.Icon = reader.GetString(row, 11);

            data.ItemLV = reader.GetInt(row, 12);

            string itemGrade = reader.GetString(row, 13);
            if (itemGrade == "Normal")
            {
                data.ItemGrade = ItemGradeType.Normal;
            }
            else if (itemGrade == "Magic")
            {
                data.ItemGrade = ItemGradeType.Magic;
            }
            else if (itemGrade == "Rare")
            {
                data.ItemGrade = ItemGradeType.Rare;
            }
            else if (itemGrade == "Unique")
            {
                data.ItemGrade = ItemGradeType.Unique;
            }
            else if (itemGrade == "Legendary")
            {
                data.ItemGrade = ItemGradeType.Legendary;
            }
            else
            {
                Debug.Log("Error! Row " + (row + 1) + " : Use Item Info Invalid ItemGrade - " + itemGrade);
                return false;
            }

            data.CashPrice = reader.GetInt(row, 14);
            if (data.CashPrice > 0)
                EtcCashItems.Add(data);
            data.CashIndex = reader.GetInt(row, 15);

            data.GoldPrice = reader.GetInt(row, 16);
            if (data.GoldPrice > 0)
                EtcNormalItems.Add(data);

            data.SellPrice = reader.GetInt(row, 17);
            data.Band = reader.GetInt(row, 18);

            data.BundleCount = reader.GetInt(row, 19);

            _itemInfos[data.Catagory].Add(data.ItemID, data);

            if (Settings.instance.DebugInfo.ItemManagerDebug)
                Debug.Log("Row " + (row + 1) + ", ItemID = " + data.ItemID + " Name = " + data.Name + "\n" + data.DebugString);
        }

        return true;
    }

	/// <summary>
	/// Drop rows: column 0 ID, 1 type kept as raw text, 3 apply timing, 4 prefab name; column 2 is
	/// not read. Timing must be exactly lowercase 'instant' or 'clear'.
	/// </summary>
	public bool LoadDropItems()
	{
		ExcelReader reader = new ExcelReader();
		if (reader.LoadAsset(DropItemInfoAsset) == false)
		{
			Debug.Log("No drop item info table");
			return false;
		}

		if (Settings.instance.DebugInfo.ItemManagerDebug)
			Debug.Log("=============== Loading Drop Item Info Table ===============");
			
		for (int row = 1; row < reader.RowsCount; ++row)
		{
			DropItemData data = new DropItemData();
			
			data.ID = reader.GetInt(row, 0);
			data.Type = reader.GetString(row, 1);
			
			string applyTiming = reader.GetString(row, 3);
			if (applyTiming == "instant")
			    data.ApplyTiming = DropItemData.ApplyTimingType.Instant;
			else if (applyTiming == "clear")
			    data.ApplyTiming = DropItemData.ApplyTimingType.Clear;
			else
			    {
			        Debug.Log("Error! Row " + (row + 1) + " : Drop Item Info Invalid ApplyTiming - " + applyTiming);
			        return false;
			    }
			    
			data.Prefab = reader.GetString(row, 4);
			
			// A repeated drop ID throws from Dictionary.Add.
			DropItems.Add(data.ID, data);

            if (Settings.instance.DebugInfo.ItemManagerDebug)
                Debug.Log("Row " + (row + 1) + ", ItemID = " + data.ID + "\n" + data.DebugString);
		}
		
		return true;
	}

	/// <summary>
	/// Builds the random effect pool. Columns: 1 effect type, 2 value type, 3 value, then display
	/// formats at 4 (KOR), 5 (other), 6 (JAP), 7 (CHN) and 8 (TWN); column 0 is not read.
	/// </summary>
	public bool LoadItemEffect()
	{
		ExcelReader reader = new ExcelReader();		
		if ( reader.LoadAsset( ItemEffectAsset ) == false ) 
		{
			Debug.Log( "No ItemEffect data" );
			return false;
		}
		
		if (Settings.instance.DebugInfo.ItemManagerDebug)
			Debug.Log( "=============== Loading ItemEffect Table ===============" );
		
		for ( int row = 1; row < reader.RowsCount; ++row )
		{
			ItemEffectData data = new ItemEffectData();
			
			string eff_type = reader.GetString( row, 1 );
			switch( eff_type )
			{
			    case "EXP": data.EffectType = ItemEffectType.EXP; break;
			    case "Gold": data.EffectType = ItemEffectType.Gold; break;
			    case "DMG": data.EffectType = ItemEffectType.DMG; break;
			    case "DR": data.EffectType = ItemEffectType.DR; break;
			    case "HP": data.EffectType = ItemEffectType.HP; break;
			    case "Evasion": data.EffectType = ItemEffectType.Evasion; break;
			    case "Vampire": data.EffectType = ItemEffectType.Vampire; break;
			    case "CriticalRate": data.EffectType = ItemEffectType.CriticalRate; break;
				case "CriticalDMG": data.EffectType = ItemEffectType.CriticalDMG; break;
				case "Regeneration": data.EffectType = ItemEffectType.Regeneration; break;
				case "Reflect": data.EffectType = ItemEffectType.Reflect; break;
				// An empty type ends loading and returns true, so rows after the first blank type
				// are not read.
				case "": return true;
				default:
			        Debug.Log("Error! Row " + (row + 1) +" : Equip Item Info Invalid EffectType - " + eff_type);
			        return false;
			}
			
			string eff_type_val = reader.GetString( row, 2 );
			switch( eff_type_val )
			{
			    case "Percentage": data.EffectValueType = ItemEffectValueType.Percentage; break;
			    case "Value": data.EffectValueType = ItemEffectValueType.Value; break;
			    default:
			        Debug.Log("Error! Row " + (row + 1) +" : Equip Item Info Invalid EffectValueType - " + eff_type_val);
			        return false;
			}
			
			data.EffectValue = reader.GetInt( row, 3 );
			
			// Display
			string infoFormat;
			if (Settings.instance._lenguage == Lengauge.KOR)
				infoFormat = reader.GetString( row, 4 );
			else if (Settings.instance._lenguage == Lengauge.JAP)
			    infoFormat = reader.GetString( row, 6 );
			else if (Settings.instance._lenguage == Lengauge.CHN)
			    infoFormat = reader.GetString( row, 7 );
			else if (Settings.instance._lenguage == Lengauge.TWN)
			    infoFormat = reader.GetString( row, 8 );
			else
			    infoFormat = reader.GetString( row, 5 );
			// The value is baked into the text once, at load time: a format of '+{0}%' with value
			// 15 gives '+15%'. A format naming an argument index above 0 would throw
			// FormatException.
			data.EffectInfo = string.Format(infoFormat, data.EffectValue);
			
			ItemEffects.Add( data );
			
			if (Settings.instance.DebugInfo.ItemManagerDebug)
			    Debug.Log( "Row " + (row + 1) + ", EffectType = " + eff_type + "\nEffectValueType = " + eff_type_val + "\nEffectValue = " + data.EffectValue );
		}
		
		return true;
	}

    // Reward Box Probability
    private bool LoadRewardBoxProbabitity()
    {
        ExcelReader reader = new ExcelReader();
        if (reader.LoadAsset(RewardBoxProbabitityAsset) == false)
        {
            Debug.Log("No RewardBoxProbabitity table");
            return false;
        }

        if (Settings.instance.DebugInfo.ItemManagerDebug)
            Debug.Log("=============== Loading RewardBoxProbabitity Table ===============");

        // Row layout: column 0 box ID, column 1 a name that is skipped, then 31 triples of item
        // ID, rate and sound. Triple i reads columns 2 + 3i to 4 + 3i, so the last one reads 92 to
        // 94. Triples with an ID of 0 or less are dropped, and rows sharing a box ID append to one
        // list.
        for (int row = 1; row < reader.RowsCount; ++row)
        {
            int cell = 0;

            int itemid = reader.GetInt(row, cell++);
            if (RewardBoxProbabilitys.ContainsKey(itemid) == false)
            {
                List<RewardBoxRateData> dataList = new List<RewardBoxRateData>();
                RewardBoxProbabilitys.Add(itemid, dataList);
            }
			cell++;//name

            RewardBoxRateData data = new RewardBoxRateData();

            for (int i = 0; i < 31; ++i)
            {
                data.ItemId = reader.GetInt(row, cell++);
                data.Rate = reader.GetInt(row, cell++);
                // The cast keeps the low eight bits, so values above 255 wrap.
                data.Sound = (byte)reader.GetInt(row, cell++);

                if (data.ItemId > 0)
                {
                    RewardBoxProbabilitys[itemid].Add(data);

                    if (Settings.instance.DebugInfo.ItemManagerDebug)
                        Debug.Log("Row " + (row + 1) + ", ItemID = (" + data.ItemId + ") : Probability = (" + data.Rate + ")Sound = (" + data.Sound + ")\n");
                }
            }
        }

        return true;
    }

    // Reward Box Group
    private bool LoadRewardBoxGroup()
    {
        ExcelReader reader = new ExcelReader();
        if (reader.LoadAsset(RewardBoxGroupAsset) == false)
        {
            Debug.Log("No RewardBoxGroup table");
            return false;
        }

        if (Settings.instance.DebugInfo.ItemManagerDebug)
            Debug.Log("=============== Loading RewardBoxGroup Table ===============");

        // Column 0 is the group ID and columns 1 to 104 hold member IDs. Non-positive cells are
        // skipped, and rows with the same group ID extend one list.
        for (int row = 1; row < reader.RowsCount; ++row)
        {
            int cell = 0;

            int itemid = reader.GetInt(row, cell++);
            if (RewardBoxGroups.ContainsKey(itemid) == false)
            {
                List<int> dataList = new List<int>();
                RewardBoxGroups.Add(itemid, dataList);
            }

            int data;

            for (int i = 0; i < 104; ++i)
            {

                data = reader.GetInt(row, cell++);

                if (data > 0)
                {
                    RewardBoxGroups[itemid].Add(data);
                }
            }
        }

        return true;
    }

	/// <summary>
	/// Columns 1 and 2 become Price and Index; column 0 is not read. The list position, not any
	/// level column, decides which level a row serves.
	/// </summary>
	public bool LoadLevelPrice()
	{
		ExcelReader reader = new ExcelReader();
		if (reader.LoadAsset(BuyLevelPriceAsset) == false)
		{
			Debug.Log("No levelupprice table");
			return false;
		}

		if (Settings.instance.DebugInfo.ItemManagerDebug)
			Debug.Log("=============== Loading LevelUpPrice Table ===============");
		
		for (int row = 1; row < reader.RowsCount; ++row)
		{
			LevelValue data = new LevelValue();
			
		    data.Price = reader.GetInt(row, 1);
		    data.Index = reader.GetInt(row, 2);
		    
			LevelPrices.Add(data);

            if (Settings.instance.DebugInfo.ItemManagerDebug)
			    Debug.Log("Row " + (row + 1) + ", Price = " + data.Price + ", Index" + data.Index);
		}
		
		
		return true;
	}

    /// <summary>
    /// Columns 2 and 3 become Price and Index; columns 0 and 1 are not read. The list position is
    /// the lookup key for GetItemValue.
    /// </summary>
    public bool LoadValue()
    {
        ExcelReader reader = new ExcelReader();
        if (reader.LoadAsset(ValueAsset) == false)
        {
            Debug.Log("No Value table");
            return false;
        }

        if (Settings.instance.DebugInfo.ItemManagerDebug)
            Debug.Log("=============== Loading Value Table ===============");

        for (int row = 1; row < reader.RowsCount; ++row)
        {
            CashValue data = new CashValue();
			
            data.Price = reader.GetInt(row, 2);
            data.Index = reader.GetInt(row, 3);
			
            CashValues.Add(data);

            if (Settings.instance.DebugInfo.ItemManagerDebug)
                Debug.Log("Row " + (row + 1) + ", Price = " + data.Price + ", Index = " + data.Index);
        }


        return true;
    }

    /// <summary>
    /// No range check; val must be from 0 to CashValues.Count - 1.
    /// </summary>
    public CashValue GetItemValue(int val)
    {
        return CashValues[val];
    }

    /// <summary>
    /// Returns -1 for a class with no set rows. A class that has a key always has at least one
    /// entry, because the key is created by the first row for that class.
    /// </summary>
    public int GetSetItemCount(ClassType id)
    {
        if (SetItems.ContainsKey(id))
            return SetItems[id].Count;

        return -1;
    }

    /// <summary>
    /// Returns the stored list itself, not a copy, or null for a class with no rows.
    /// </summary>
    public List<CharacterPrice> GetSetItems(ClassType id)
    {
        if( SetItems.ContainsKey( id ) )
			return SetItems[id];
		
		return null;
    }

    /// <summary>
    /// Only the upper bound is checked. num must be non-negative, and the class must have set rows,
    /// because the class lookup has no ContainsKey guard.
    /// </summary>
    public CharacterPrice GetSetItem(ClassType id, int num)
    {
        if (num < SetItems[id].Count)
            return SetItems[id][num];

        return null;
    }
	
	/// <summary>
	/// Number of enchant levels, equal to the rate table's data row count; valid levels run from 0
	/// to this value minus 1.
	/// </summary>
	public int GetItemEnchantMax()
	{
		return ItemEnchantRates.Count;
	}
	
	public ItemEnchantRate GetItemEnchantRate(int level)
	{
		return ItemEnchantRates[level];
	}

	/// <summary>
	/// Integer Random.Range excludes its upper bound, so rnd runs from 0 to Count - 1 and every
	/// effect has an equal chance. The pool must not be empty.
	/// </summary>
	public ItemEffectData GetItemEffectData()
	{
	    int rnd = Random.Range(0, ItemEffects.Count);
	    return ItemEffects[rnd];
	}

	public int GetMaxItemEffectCnt()
	{
		return ItemEffects.Count;
	}

	public ItemEffectData GetItemEffectData(int num)
	{
	    return ItemEffects[num];
	}
	
	/// <summary>
	/// Returns the index of the first effect with this type, or -1 when none matches; later entries
	/// of the same type are never returned.
	/// </summary>
	public int GetItemEffectNum(ItemEffectType type)
	{
		for (int i = 0; i < ItemEffects.Count; ++i)
		{
			if (ItemEffects[i].EffectType == type)
				return i;
		}
		return -1;
	}

	/// <summary>
	/// Weighted draw: rnd is 1 to 999 because integer Random.Range excludes its maximum. Rates add
	/// up in list order until the running total reaches rnd. With rates 500, 300 and 200, rnd 650
	/// passes 500 and stops at 800, picking the second entry. If the rates sum to less than rnd, no
	/// entry is picked and itemId stays 0. A box ID without a rate table returns null.
	/// </summary>
	public Item GetRewardItem(int id)
	{
		if (RewardBoxProbabilitys.ContainsKey(id))
		{
			List<RewardBoxRateData> rates = RewardBoxProbabilitys[id];
			int rnd = Random.Range(1, 1000);
			int total = 0;
			
			int itemId = 0;
			foreach (RewardBoxRateData data in rates)
			{
				total += data.Rate;
				
				if (rnd <= total)
				{
				    // A drawn ID that names a reward group is resolved to one random member, so a
				    // single rate entry can stand for a whole group.
				    if (RewardBoxGroups.ContainsKey(data.ItemId) == true)
					{
					    itemId = GetRewardGroupItem( data.ItemId );
					}
					else
					{
					    itemId = data.ItemId;
					}
					
					// The sound is played only for the chosen entry; SFXManager receives that
					// entry's Sound value plus 8 as its index.
					SFXManager.instance.Play( ( 8 + data.Sound ), false );
					break;
				}
			}

			// Goes through GetItem, so the caller receives a copy, or null when the ID is in no
			// category.
			return GetItem(itemId);
		}
		
		return null;
	}
	
	/// <summary>
	/// Scans the Key category for a matching ItemID and returns a copy, or null when there is none.
	/// Entries are keyed by their ItemID, so this gives the same result as a direct lookup.
	/// </summary>
	public Item GetKeyItem(int itemid)
	{
		Dictionary<int, Item> catagory = _itemInfos[ItemCatagory.Key];
		foreach( KeyValuePair<int, Item> iter in catagory )
		{
		    if( iter.Value.ItemID == itemid )
			    return iter.Value.Copy();
		}
		
		return null;
	}

    /// <summary>
    /// Returns the first rebirth item with a positive cash price, in dictionary enumeration order.
    /// It returns the stored instance rather than a copy, so changes by the caller alter the
    /// catalog entry.
    /// </summary>
    public Item GetRebirthItem()
    {
        Dictionary<int, Item> catagory = _itemInfos[ItemCatagory.Rebirth];
        foreach( KeyValuePair<int, Item> iter in catagory )
        {
            if( iter.Value.CashPrice > 0 )
                return iter.Value;
        }

        return null;
    }
	
	/// <summary>
	/// Uniform pick from the group's member list. num must be a group key and its list must hold at
	/// least one ID, because Random.Range(0, 0) returns 0 and indexing an empty list throws.
	/// </summary>
	public int GetRewardGroupItem(int num)
	{
	    int random = Random.Range(0, RewardBoxGroups[num].Count);
	    return RewardBoxGroups[num][random];
	}
}
