/*
 * Builds shop item lists from ItemManager through a singleton that survives scene loads. Refresh
 * rolls a random party character and a rarity tier to pick one limited equipment item, and
 * RefreshAccessary draws up to five random accessories unlocked by the highest stage reached; both
 * keep their picks in fields. GetItem assembles a category's list from cash items, level-filtered
 * normal items and those picks, so the picks appear only after the refresh methods have run.
 */
using UnityEngine;
using System;
using System.Linq;
using Ralratia;

public class ShopManager : MonoBehaviour {

	public static ShopManager instance;
	
	public enum ShopCatagory
	{
		CashItem,
		Weapon,
		Helmet,
		Armor,
		Shield,
		Set,
		Accessary,
		Etc
	}
	
	/// <summary>
	/// Deactivating the GameObject stops its per-frame callbacks, but instance stays set for direct
	/// calls.
	/// </summary>
	private void Awake(){
		instance = this;
		useGUILayout = false;		
		DontDestroyOnLoad(this);
		gameObject.SetActive(false);
	}
	
	public EquipItem _equipOnlyNow;
	
	public System.Collections.Generic.List<Item> _accessaryOnlyNow = new System.Collections.Generic.List<Item>();
	
	/// <summary>
	/// Cumulative thresholds on a 0–99 roll: below 40 magic, below 70 rare; only the first two set
	/// a threshold, and any roll from their sum upward picks unique. A roll of 55 picks rare.
	/// </summary>
	public int OnlyNowMagicitemRatio = 40;
	public int OnlyNowRareitemRatio = 30;
	public int OnlyNowUniqueitemRatio = 20;
	public int OnlyNowLegendaryitemRatio = 10;

	public void Refresh(){
		// Integer Random.Range excludes the upper bound, so the index runs 0 to PartyCount-1.
		int characterIndex = UnityEngine.Random.Range(0, MyInfo.instance.PartyCount);
		Character character = MyInfo.instance.GetPartyCharacter(characterIndex);
		int num = UnityEngine.Random.Range(0,100);
		
		int charLevel = character.CurrentLevel + 1;
		
		_equipOnlyNow = null;
		
		int sum = OnlyNowMagicitemRatio;
		if(num < sum)
		{
			foreach(Item item in ItemManager.instance.EquipMagicItems[character.ID])
			{
				if(item.ItemLV <= charLevel)
				{
					// Items up to one level above the character qualify; with <=, a later item of
					// equal level replaces an earlier one, so the last highest-level match wins,
					// and a non-EquipItem becomes null through as.
					if(_equipOnlyNow == null || _equipOnlyNow.ItemLV <= item.ItemLV)
						_equipOnlyNow = item as EquipItem;
				}
			}
		}
		else
		{
			sum += OnlyNowRareitemRatio;
			if(num < sum)
			{
				foreach(Item item in ItemManager.instance.EquipRareItems[character.ID])
				{
					if(item.ItemLV <= charLevel)
					{
						if(_equipOnlyNow == null || _equipOnlyNow.ItemLV <= item.ItemLV )
							_equipOnlyNow = item as EquipItem;
					}
				}
				return;
			}
			else
			{
				foreach(Item item in ItemManager.instance.EquipUniqueItems[character.ID])
				{
					if(item.ItemLV <= charLevel)
					{
						if(_equipOnlyNow == null || _equipOnlyNow.ItemLV <= item.ItemLV )
							_equipOnlyNow = item as EquipItem;
					}
				}
			}
		}

		RefreshAccessary();
	}
	
	public void RefreshAccessary(){
		_accessaryOnlyNow.Clear();
		
		System.Collections.Generic.List<Item> accessaryOnlyNow = new System.Collections.Generic.List<Item>();
		
		// Area 3 stage 4 gives 34, so accessories with ItemLV up to 34 from the magic, rare and
		// unique lists qualify.
		int stage = MyInfo.instance.HightestPlayArea * 10 + MyInfo.instance.HightestPlayStage;
		
		var accessaryArray = from item in ItemManager.instance.AccessaryMagicItems.Cast<Item>()
			where item.ItemLV <= stage
				select item;
		accessaryOnlyNow.AddRange(accessaryArray);
		var accessaryArray2 = from item in ItemManager.instance.AccessaryRareItems.Cast<Item>()
			where item.ItemLV <= stage
				select item;
		accessaryOnlyNow.AddRange(accessaryArray2);
		var accessaryArray3 = from item in ItemManager.instance.AccessaryUniqueItems.Cast<Item>()
			where item.ItemLV <= stage
				select item;
		accessaryOnlyNow.AddRange(accessaryArray3);

		// Each pick leaves the pool, so none repeats; with fewer than five eligible, all are
		// taken.
		for(int i = 0 ;i < 5 && accessaryOnlyNow.Count > 0; i++)
		{
			int index = UnityEngine.Random.Range(0,accessaryOnlyNow.Count);
			var item = accessaryOnlyNow[index];
			accessaryOnlyNow.Remove(item);
			_accessaryOnlyNow.Add(item);
		}
	}
	
	/// <summary>
	/// partyIndex is read only for Set; equipment categories loop over the whole party.
	/// </summary>
	public System.Collections.Generic.List<Item> GetItem(int partyIndex,ShopCatagory category)
	{
		System.Collections.Generic.List<Item> items = new System.Collections.Generic.List<Item>();
		
		switch(category)
		{
			case ShopCatagory.CashItem:
				var result = from item in ItemManager.instance.EtcCashItems.Cast<Item>()
						orderby item.ItemLV descending
							select item;
				items.AddRange(result);
				break;
			case ShopCatagory.Etc:
				items.AddRange(ItemManager.instance.EtcNormalItems);
				break;
			case ShopCatagory.Accessary:
				items.AddRange(ItemManager.instance.AccessaryCashItems);
				items.AddRange(_accessaryOnlyNow);
				break;
			case ShopCatagory.Set:
				Character character = MyInfo.instance.GetPartyCharacter(partyIndex);
				System.Collections.Generic.List<CharacterPrice> characterPrices = ItemManager.instance.GetSetItems(character.ID);
				var result2 = from item in characterPrices.Cast<CharacterPrice>()
							  orderby item.Price descending
							  select item as Item;
				items.AddRange(result2);
				break;
			// Only Weapon, Helmet, Armor and Shield reach here, so the Armor start value just
			// satisfies definite assignment.
			default:
			{
				EquipItem.EquipPartType type = EquipItem.EquipPartType.Armor;
				switch(category)
				{
					case ShopCatagory.Armor:
						type = EquipItem.EquipPartType.Armor;break;
					case ShopCatagory.Helmet:
						type = EquipItem.EquipPartType.Helmet;break;
					case ShopCatagory.Shield:
						type = EquipItem.EquipPartType.Shield;break;
					case ShopCatagory.Weapon:
						type = EquipItem.EquipPartType.Weapon;break;
				}
				System.Collections.Generic.List<Item> normalItems = new System.Collections.Generic.List<Item>();

				int num = 0;
				
				for(int i = 0;i < MyInfo.instance.PartyCount;i++)
				{
					num = 0;
					normalItems.Clear();
					Character character1 = MyInfo.instance.GetPartyCharacter(i);
					int charLevel = character1.CurrentLevel + 1;
					
					// Per character: every cash item for the part, then the limited item if class
					// and part match, then normal items until num reaches 2, counting the limited
					// item.
					var cashResult = from item in ItemManager.instance.EquipCashItems[character1.ID][type].Cast<Item>()
									orderby item.ItemLV descending
									select item;
					items.AddRange(cashResult);
	
					var normalResult = from item in ItemManager.instance.EquipNormalItems[character1.ID][type].Cast<Item>()
						where item.ItemLV <= charLevel
							orderby item.ItemLV descending
							select item;
					normalItems.AddRange(normalResult);
										
					if(_equipOnlyNow != null && _equipOnlyNow.EquipClass == character1.ID && _equipOnlyNow.EquipPart == type)
					{
						items.Add(_equipOnlyNow);
						num++;
					}
				
					for(int j = 0; j < normalItems.Count;j++)
					{
						// Normals at or above the limited item's level are skipped: limited 10
						// with normals 12, 9, 7 adds 10, skips 12, adds 9, then stops.
						if(_equipOnlyNow != null && _equipOnlyNow.EquipClass == character1.ID && _equipOnlyNow.EquipPart == type && _equipOnlyNow.ItemLV <= normalItems[j].ItemLV)
						{
							continue;
						}
						items.Add(normalItems[j]);
						num++;
						
						if(num >= 2)
						{
							break;
						}
					}
				}
				break;
			}
		}
		
		return items;
	}
}
