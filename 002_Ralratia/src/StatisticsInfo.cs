/*
 * Keeps a persistent record of player statistics: per-stage and per-dungeon counters, per-class
 * enchant results, gold and cash earned and spent, purchase counts per item, and inventory
 * purchases. Awake builds every record object and seeds every dictionary with fixed keys. Start
 * then calls Init once, which either writes a fresh file through InitInfo or fills those same
 * objects from disk through LoadInfo. Game code reaches the public Get_, Use_, Add and Buy methods
 * through the static instance; each updates counters, and most end by calling SaveInfo. SaveInfo
 * serializes the whole state into one byte buffer and hands it to FileManager. SaveInfo and
 * LoadInfo share one positional binary layout, so they must change together, field for field and
 * in the same order.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Ralratia;

/// <summary>
/// Kept alive across scene loads by Awake. Most mutating methods rewrite the whole file, so each
/// counter change is on disk before the call returns. The exceptions are the five
/// Use_Cash_Open_Box_N helpers, which leave saving to their dispatcher.
/// </summary>
public class StatisticsInfo : MonoBehaviour {

	/// <summary>
	/// Set in Awake, so it is valid for any caller that runs after this component's Awake. A later
	/// copy of the component would overwrite it.
	/// </summary>
	static public StatisticsInfo instance = null;

	#region 자료구조

	/// <summary>
	/// Counters for one stage slot. Each record takes seven bytes in the save layout: four single
	/// bytes, a two-byte ClearTime, then ClearLevel.
	/// </summary>
	public class StatisticsStageInfo
	{
		public byte PlayCnt;
		public byte ClearCnt;
		public byte RebirthCnt;
		public byte ContinueCnt;
		/// <summary>
		/// Written only on the first clear, from PlayTime, so it holds the whole hours between file
		/// creation and that first clear.
		/// </summary>
		public short ClearTime;
		/// <summary>
		/// Also captured on the first clear, from MyInfo.instance.SumLevel cast to a byte.
		/// </summary>
		public byte ClearLevel;

		public StatisticsStageInfo()
		{
			PlayCnt = 0;
			ClearCnt = 0;
			RebirthCnt = 0;
			ContinueCnt = 0;
			ClearTime = 0;
			ClearLevel = 0;
		}
	}

	/// <summary>
	/// The value is stored as the very first byte of the save file. InitInfo sets it to 1 for a new
	/// file.
	/// </summary>
	public byte SendHour
	{
		get
		{
			return _sendhour;
		}
		set
		{
			_sendhour = value;
		}
	}

	/// <summary>
	/// Occupies the four bytes right after SendHour in the layout. InitInfo starts it at 0.
	/// </summary>
	public int LastSendHour
	{
		get
		{
			return _lastsendhour;
		}
		set
		{
			_lastsendhour = value;
		}
	}

	/// <summary>
	/// One instance per class, held in CharacterInfos. Type is never written to the file; LoadInfo
	/// reassigns records by enumeration position instead. With 10-entry item arrays and 12 skill
	/// slots, each record takes 80 bytes in the layout.
	/// </summary>
	public class StatisticsCharacterInfo
	{
		public ClassType Type;
		/// <summary>
		/// Stored as a byte flag: 1 means opened, 0 means closed. Awake opens three classes and
		/// CharacterOpen sets it to 1 later.
		/// </summary>
		public byte IsOpen;
		public byte Open_Level;
		/// <summary>
		/// Summed by AddLevelCash, which casts the added amount to short before adding.
		/// </summary>
		public short Use_level_Cash;
		/// <summary>
		/// Like the other per-character tallies, this short counter is raised only while it is
		/// below 255, so in practice it tops out at 255.
		/// </summary>
		public short Use_Scroll_Item_Enchant_Cnt;
		public short NotUse_Scroll_Item_Enchant_Cnt;
		/// <summary>
		/// Gold and scroll totals are plain sums with no cap; AddItemEncantCnt adds every attempt's
		/// cost here.
		/// </summary>
		public int Use_Item_Enchant_Gold;
		public int Use_Item_Enchant_Scroll;
		public short Success_Item_Enchant_Cnt;
		public short Fail_Item_Enchant_Cnt;
		public byte Destroy_Cnt;
		public byte Repair_Cnt;
		public short Use_Scroll_Skill_Enchant_Cnt;
		public short NotUse_Scroll_Skill_Enchant_Cnt;
		public int Use_Skill_Enchant_Gold;
		public int Use_Skill_Enchant_Scroll;
		public short Success_Skill_Enchant_Cnt;
		public short Fail_Skill_Enchant_Cnt;


		/// <summary>
		/// Indexed by the item tier computed in AddItemEncantCnt (0 to 9). Each slot keeps the
		/// highest compressed enchant level seen for that tier and part.
		/// </summary>
		public byte[] Weapon_Lv;
		public byte[] Helmat_Lv;
		public byte[] Armor_Lv;
		/// <summary>
		/// Indexed by skill number minus one, so the 12 slots cover skill numbers 1 to 12.
		/// </summary>
		public byte[] Skill_Lv;

		/// <summary>
		/// Field initializers run before the constructor body, so these sizes are already set when
		/// the arrays are allocated below. Changing them changes the per-character byte count in
		/// the save layout.
		/// </summary>
		public byte itemcnt = 10;
		public byte skillcnt = 12;

		public StatisticsCharacterInfo()
		{
			IsOpen = 0;
			Open_Level = 0;
			Use_level_Cash = 0;
			Use_Scroll_Item_Enchant_Cnt = 0;
			NotUse_Scroll_Item_Enchant_Cnt = 0;
			Use_Item_Enchant_Gold = 0;
			Use_Item_Enchant_Scroll = 0;
			Success_Item_Enchant_Cnt = 0;
			Fail_Item_Enchant_Cnt = 0;
			Destroy_Cnt = 0;
			Repair_Cnt = 0;
			Use_Scroll_Skill_Enchant_Cnt = 0;
			NotUse_Scroll_Skill_Enchant_Cnt = 0;
			Use_Skill_Enchant_Gold = 0;
			Use_Skill_Enchant_Scroll = 0;
			Success_Skill_Enchant_Cnt = 0;
			Fail_Skill_Enchant_Cnt = 0;
			// The three equipment arrays share itemcnt (10 slots), and Skill_Lv uses skillcnt (12
			// slots). SaveInfo and LoadInfo walk each array's Length, so the layout follows these
			// sizes.
			Weapon_Lv = new byte[itemcnt];
			Helmat_Lv = new byte[itemcnt];
			Armor_Lv = new byte[itemcnt];
			for (int i = 0; i < itemcnt; i++)
			{
				Weapon_Lv[i] = 0;
				Helmat_Lv[i] = 0;
				Armor_Lv[i] = 0;
			}
			Skill_Lv = new byte[skillcnt];
			for (int i = 0; i < skillcnt; i++)
			{
				Skill_Lv[i] = 0;
			}
		}
	}

	/// <summary>
	/// One record per dungeon, indexed by dungeon number. Each takes three bytes in the layout, in
	/// the order ContinueCnt, RebirthCnt, ClearLevel.
	/// </summary>
	public class StatisticsDungeonInfo
	{
		public byte RebirthCnt;
		public byte ContinueCnt;
		/// <summary>
		/// Set once, on the first SetDungeonClear for that dungeon. While it is 0 the dungeon
		/// counts as not yet recorded as cleared.
		/// </summary>
		public byte ClearLevel;

		public StatisticsDungeonInfo()
		{
			RebirthCnt = 0;
			ContinueCnt = 0;
			ClearLevel = 0;
		}
	}

	/// <summary>
	/// Every Get_ field is paired with Get_Gold_Total, and every Use_ field with Use_Gold_Total, by
	/// the matching methods below. Each total is therefore the sum of its category calls, with
	/// Collect_Gold_Buy subtracting from the use total.
	/// </summary>
	public class StatisticsGoldInfo
	{
		public int Get_Gold_Stage;
		public int Get_Gold_Dungeon;
		public int Get_Gold_PvP;
		public int Get_Gold_Buy;
		public int Get_Gold_Etc;
		/// <summary>
		/// Grown by every Get_Gold_* method, alongside that method's own category counter.
		/// </summary>
		public int Get_Gold_Total;
		public int Use_Gold_Item_Enchant;
		public int Use_Gold_Buy_Item_Scroll;
		public int Use_Gold_Skill_Enchant;
		public int Use_Gold_Buy_Skill_Scroll;
		public int Use_Gold_Open_Box;
		public int Use_Gold_Buy_Item;
		public int Use_Gold_Etc;
		/// <summary>
		/// Grown by every Use_Gold_* method and by Use_Gold_Buy_Item. It is reduced only by
		/// Collect_Gold_Buy.
		/// </summary>
		public int Use_Gold_Total;

		public StatisticsGoldInfo()
		{
			Get_Gold_Stage = 0;
			Get_Gold_Dungeon = 0;
			Get_Gold_PvP = 0;
			Get_Gold_Buy = 0;
			Get_Gold_Etc = 0;
			Get_Gold_Total = 0;
			Use_Gold_Item_Enchant = 0;
			Use_Gold_Buy_Item_Scroll = 0;
			Use_Gold_Skill_Enchant = 0;
			Use_Gold_Buy_Skill_Scroll = 0;
			Use_Gold_Open_Box = 0;
			Use_Gold_Buy_Item = 0;
			Use_Gold_Etc = 0;
			Use_Gold_Total = 0;
		}
	}
	/// <summary>
	/// All fourteen fields are four-byte ints, written to the layout in declaration order right
	/// after the three header fields.
	/// </summary>
	public class StatisticsCashInfo
	{
		public int Get_Cash_Buy;
		public int Get_Cash_Etc;
		public int Get_Cash_Total;
		public int Use_Cash_Buy_Item_Scroll;
		public int Use_Cash_Buy_Skill_Scroll;
		/// <summary>
		/// Five buckets chosen in Use_Cash_Open_Box by itemlv / 10: levels 0–9 go to bucket 0,
		/// 10–19 to bucket 1, 20–29 to bucket 2, 30–39 to bucket 3, and everything from 40 up to
		/// bucket 4.
		/// </summary>
		public int Use_Cash_Open_Box_0;
		public int Use_Cash_Open_Box_1;
		public int Use_Cash_Open_Box_2;
		public int Use_Cash_Open_Box_3;
		public int Use_Cash_Open_Box_4;
		public int Use_Cash_Buy_Item;
		/// <summary>
		/// Summed by Use_Cash_Buy_Inven, which also counts the purchase per inventory type in
		/// InvenInfos.
		/// </summary>
		public int Use_Cash_Buy_Inven;
		public int Use_Cash_Etc;
		public int Use_Cash_Total;

		public StatisticsCashInfo()
		{
			Get_Cash_Buy = 0;
			Get_Cash_Etc = 0;
			Get_Cash_Total = 0;
			Use_Cash_Buy_Item_Scroll = 0;
			Use_Cash_Buy_Skill_Scroll = 0;
			Use_Cash_Open_Box_0 = 0;
			Use_Cash_Open_Box_1 = 0;
			Use_Cash_Open_Box_2 = 0;
			Use_Cash_Open_Box_3 = 0;
			Use_Cash_Open_Box_4 = 0;
			Use_Cash_Buy_Item = 0;
			Use_Cash_Buy_Inven = 0;
			Use_Cash_Etc = 0;
			Use_Cash_Total = 0;
		}
	}
	/// <summary>
	/// Per-tier enchant counters for tiers 0 to 8, one instance each in EnchantInfos. Each array is
	/// indexed by enchant level 0 to 10. The three 11-byte arrays make 33 bytes per tier in the
	/// layout.
	/// </summary>
	public class StatisticsEnchantInfo
	{
		public byte[] EnchantCnt;
		public byte[] UseScrollCnt;
		public byte[] RepairCnt;

		/// <summary>
		/// Eleven slots, so index 10 stays valid: the enchant methods clamp levels above 10 down to
		/// 10 before indexing.
		/// </summary>
		public byte itemcnt = 11;

		public StatisticsEnchantInfo()
		{
			EnchantCnt = new byte[itemcnt];
			UseScrollCnt = new byte[itemcnt];
			RepairCnt = new byte[itemcnt];

			for (int i = 0; i < itemcnt; i++)
			{
				EnchantCnt[i] = 0;
				UseScrollCnt[i] = 0;
				RepairCnt[i] = 0;
			}
		}
	}
	/// <summary>
	/// Extra-detailed counters used only for tier 9, the top item tier computed by the enchant and
	/// repair methods. Like the other enchant arrays, these are indexed by enchant level 0 to 10.
	/// </summary>
	public class StatisticsLv9EnchantInfo
	{
		public byte[] EnchantCnt;
		public byte[] UseScrollCnt;
		public byte[] NotUseScrollCnt;
		/// <summary>
		/// UseGold and UseScroll are int arrays in memory, but each entry takes only two bytes in
		/// the file layout, and LoadInfo reads them back with ToInt16.
		/// </summary>
		public int[] UseGold;
		public int[] UseScroll;
		public byte[] SuccessCnt;
		public byte[] FailCnt;
		public byte[] DestroyCnt;
		public byte[] RepairCnt;

		public byte itemcnt = 11;

		public StatisticsLv9EnchantInfo()
		{
			EnchantCnt = new byte[itemcnt];
			UseScrollCnt = new byte[itemcnt];
			NotUseScrollCnt = new byte[itemcnt];
			UseGold = new int[itemcnt];
			UseScroll = new int[itemcnt];
			SuccessCnt = new byte[itemcnt];
			FailCnt = new byte[itemcnt];
			DestroyCnt = new byte[itemcnt];
			RepairCnt = new byte[itemcnt];

			for (int i = 0; i < itemcnt; i++)
			{
				EnchantCnt[i] = 0;
				UseScrollCnt[i] = 0;
				NotUseScrollCnt[i] = 0;
				UseGold[i] = 0;
				UseScroll[i] = 0;
				SuccessCnt[i] = 0;
				FailCnt[i] = 0;
				DestroyCnt[i] = 0;
				RepairCnt[i] = 0;
			}
		}
	}

	/// <summary>
	/// Purchase counts for gold purchases, keyed by category and then by item ID. Awake seeds the
	/// categories and IDs. BuyGoldItem counts only IDs already present, so unseeded IDs go
	/// uncounted.
	/// </summary>
	public Dictionary<ItemManager.ItemCatagory, Dictionary<int, short>> Buy_Gold_Items = new Dictionary<ItemManager.ItemCatagory, Dictionary<int, short>>();

	/// <summary>
	/// Thirty-three accessory IDs are seeded in Awake. Counts are single bytes and stop at 255.
	/// </summary>
	public Dictionary<int, byte> Buy_Gold_Accessary_Items = new Dictionary<int, byte>();

	/// <summary>
	/// Purchase counts for gold equipment, keyed by class, then part, then an integer key. Awake
	/// seeds keys 0 to 7, and BuyGoldItem uses the item tier as that key.
	/// </summary>
	public Dictionary<ClassType, Dictionary<EquipItem.EquipPartType, Dictionary<int, byte>>> Buy_Gold_EquipItems = new Dictionary<ClassType, Dictionary<EquipItem.EquipPartType, Dictionary<int, byte>>>();

	/// <summary>
	/// Cash purchase counts per category and item ID. Unlike the gold version, BuyCashItem adds an
	/// unseen ID with count 1, so this structure can grow beyond its seeded entries.
	/// </summary>
	public Dictionary<ItemManager.ItemCatagory, Dictionary<int, short>> Buy_Cash_Items = new Dictionary<ItemManager.ItemCatagory, Dictionary<int, short>>();

	public Dictionary<int, byte> Buy_Cash_Accessary_Items = new Dictionary<int, byte>();

	/// <summary>
	/// Same shape as Buy_Gold_EquipItems, but seeded with keys 8 and 9 only, so only tier 8 and 9
	/// cash purchases are counted.
	/// </summary>
	public Dictionary<ClassType, Dictionary<EquipItem.EquipPartType, Dictionary<int, byte>>> Buy_Cash_EquipItems = new Dictionary<ClassType, Dictionary<EquipItem.EquipPartType, Dictionary<int, byte>>>();

	/// <summary>
	/// Counts cash inventory expansions per inventory type. The seven seeded types take the last
	/// seven bytes of the save layout, in a fixed order.
	/// </summary>
	public Dictionary<MyInfo.InventoryType, byte> InvenInfos = new Dictionary<MyInfo.InventoryType, byte>();

	/// <summary>
	/// Fifty slots indexed by area * 10 + stage. The Add*Stage* methods reject stage values of 10
	/// or more, so with 50 slots the indexes cover areas 0 to 4.
	/// </summary>
	public StatisticsStageInfo[] StageInfos = new StatisticsStageInfo[50];

	/// <summary>
	/// Indexed directly by dungeon number. The dungeon methods ignore any number of 10 or more.
	/// </summary>
	public StatisticsDungeonInfo[] DungeonInfos = new StatisticsDungeonInfo[10];

	/// <summary>
	/// Filled in Awake in a fixed insertion sequence. SaveInfo and LoadInfo both walk it by
	/// enumeration, so the per-character blocks in the file follow that sequence.
	/// </summary>
	public Dictionary<ClassType, StatisticsCharacterInfo> CharacterInfos = new Dictionary<ClassType, StatisticsCharacterInfo>();

	public StatisticsCashInfo CashInfo = new StatisticsCashInfo();

	public StatisticsGoldInfo GoldInfo = new StatisticsGoldInfo();

	/// <summary>
	/// Tiers 0 to 8 live here. Tier 9 goes to Lv9EnchantInfos instead, and the enchant and repair
	/// methods record nothing for tiers above 9.
	/// </summary>
	public StatisticsEnchantInfo[] EnchantInfos = new StatisticsEnchantInfo[9];

	public StatisticsLv9EnchantInfo Lv9EnchantInfos = new StatisticsLv9EnchantInfo();

	/// <summary>
	/// Converts now into whole hours since DateTime.MinValue, in local time, and subtracts the
	/// stored base hour. In the shown code the base is set only by InitInfo and LoadInfo. Example:
	/// a base of 17000000 read at hour 17000005 yields 5.
	/// </summary>
	public int PlayTime
	{
		get
		{
			int nowTime = (int)(DateTime.Now.Ticks / TimeSpan.TicksPerHour);
			int time = nowTime - _playTime;
			return time;
		}
		// Takes an absolute hour count, not a duration; InitInfo passes the current hour so the
		// getter starts from 0.
		set
		{
			_playTime = value;
		}
	}
	/// <summary>
	/// Encodes the highest area and stage reached as one number. In hard mode the area is shifted
	/// by 5 before encoding.
	/// </summary>
	public byte Stage
	{
		get
		{
			byte area = MyInfo.instance.HightestPlayArea;
			byte stage = MyInfo.instance.HightestPlayStage;

			if (MyInfo.instance.HardMode > 0)
			{
				// Example: highest area 2, stage 3, in hard mode gives area 7, so the result is 7
				// * 10 + 3 = 73. The same values in normal mode give 23.
				area += 5;
			}
			// The cast to byte wraps any result above 255; area and stage values are used exactly
			// as MyInfo reports them.
			byte total = (byte)(area * 10 + stage);
			return total;
		}
	}

	/// <summary>
	/// Read-only pass-through of MyInfo's PvP point total; it is not stored in the statistics file.
	/// </summary>
	public int WinPoint
	{
		get
		{
			return MyInfo.instance.PvPPoint;
		}
	}

	#endregion

	/// <summary>
	/// The file name handed to every FileManager call. Start sets it, so calls made before Start
	/// pass null.
	/// </summary>
	private string Path;

	byte _sendhour;
	int _lastsendhour;
	int _playTime;

	/// <summary>
	/// Makes Init a one-shot: a second call returns before touching the file.
	/// </summary>
	bool bInit = false;
	/// <summary>
	/// Reused output buffer for every save. Only the first Current bytes are handed to FileManager,
	/// so stale bytes past that point are never written.
	/// </summary>
	byte[] Savedata;

	/// <summary>
	/// Creates every record and seeds every dictionary key before Start's Init runs. LoadInfo only
	/// overwrites existing objects and looks up existing keys, so anything not built here cannot be
	/// restored from the file.
	/// </summary>
	void Awake()
	{

		instance = this;
		// Turns off Unity's GUILayout pass for this component, since it draws no GUI.
		useGUILayout = false;
		// Keeps this component, and so the singleton and its counters, alive across scene changes.
		DontDestroyOnLoad(this);

		bInit = false;
		// Five thousand bytes comfortably exceeds the 3314 bytes the layout needs when only the
		// seeded entries exist.
		Savedata = new byte[5000];

		// Replaces every slot with a fresh record. The explicit zero assignments repeat what the
		// constructor already did.
		for (int i = 0; i < StageInfos.Length; i++)
		{
			StatisticsStageInfo info = new StatisticsStageInfo();
			info.ClearCnt = 0;
			info.ClearLevel = 0;
			info.ClearTime = 0;
			info.ContinueCnt = 0;
			info.PlayCnt = 0;
			info.RebirthCnt = 0;
			StageInfos[i] = info;
		}
		for (int i = 0; i < DungeonInfos.Length; i++)
		{
			StatisticsDungeonInfo info = new StatisticsDungeonInfo();
			info.ClearLevel = 0;
			info.ContinueCnt = 0;
			info.RebirthCnt = 0;
			DungeonInfos[i] = info;
		}
		// One StatisticsEnchantInfo per tier 0 to 8. Each record's arrays come from its
		// constructor with 11 zeroed slots.
		for (int i = 0; i < EnchantInfos.Length; i++)
		{
			StatisticsEnchantInfo info = new StatisticsEnchantInfo();
			for (int j = 0; j < info.EnchantCnt.Length; j++)
			{
				info.EnchantCnt[j] = 0;
			}
			for (int j = 0; j < info.RepairCnt.Length; j++)
			{
				info.RepairCnt[j] = 0;
			}
			for (int j = 0; j < info.UseScrollCnt.Length; j++)
			{
				info.UseScrollCnt[j] = 0;
			}
			EnchantInfos[i] = info;
		}

		for (int i = 0; i < Lv9EnchantInfos.DestroyCnt.Length; i++)
		{
			Lv9EnchantInfos.DestroyCnt[i] = 0;
		}
		for (int i = 0; i < Lv9EnchantInfos.EnchantCnt.Length; i++)
		{
			Lv9EnchantInfos.EnchantCnt[i] = 0;
		}
		for (int i = 0; i < Lv9EnchantInfos.FailCnt.Length; i++)
		{
			Lv9EnchantInfos.FailCnt[i] = 0;
		}
		for (int i = 0; i < Lv9EnchantInfos.NotUseScrollCnt.Length; i++)
		{
			Lv9EnchantInfos.NotUseScrollCnt[i] = 0;
		}
		for (int i = 0; i < Lv9EnchantInfos.RepairCnt.Length; i++)
		{
			Lv9EnchantInfos.RepairCnt[i] = 0;
		}
		for (int i = 0; i < Lv9EnchantInfos.SuccessCnt.Length; i++)
		{
			Lv9EnchantInfos.SuccessCnt[i] = 0;
		}
		for (int i = 0; i < Lv9EnchantInfos.UseGold.Length; i++)
		{
			Lv9EnchantInfos.UseGold[i] = 0;
		}
		for (int i = 0; i < Lv9EnchantInfos.UseScroll.Length; i++)
		{
			Lv9EnchantInfos.UseScroll[i] = 0;
		}
		for (int i = 0; i < Lv9EnchantInfos.UseScrollCnt.Length; i++)
		{
			Lv9EnchantInfos.UseScrollCnt[i] = 0;
		}

		//캐릭터 저장 정보 초기화

		StatisticsCharacterInfo KnightInfo = new StatisticsCharacterInfo();
		// Characters are added in the order Knight, TempleKnight, Barbarian, Archer, Hunter,
		// Assassin, Saint, Mage. The save layout stores their blocks in that order, so inserting
		// or reordering a class here shifts every later block.
		KnightInfo.Type = ClassType.Knight;
		// Knight, Saint and Mage start open (IsOpen 1); the other five start closed until
		// CharacterOpen runs.
		KnightInfo.IsOpen = 1;
		KnightInfo.Open_Level = 0;
		for (int i = 0; i < KnightInfo.Weapon_Lv.Length; i++)
		{
			KnightInfo.Weapon_Lv[i] = 0;
		}
		for (int i = 0; i < KnightInfo.Helmat_Lv.Length; i++)
		{
			KnightInfo.Helmat_Lv[i] = 0;
		}
		for (int i = 0; i < KnightInfo.Armor_Lv.Length; i++)
		{
			KnightInfo.Armor_Lv[i] = 0;
		}
		CharacterInfos.Add(ClassType.Knight, KnightInfo);

		StatisticsCharacterInfo TempleKnightInfo = new StatisticsCharacterInfo();
		TempleKnightInfo.Type = ClassType.TempleKnight;
		TempleKnightInfo.IsOpen = 0;
		TempleKnightInfo.Open_Level = 0;
		for (int i = 0; i < TempleKnightInfo.Weapon_Lv.Length; i++)
		{
			TempleKnightInfo.Weapon_Lv[i] = 0;
		}
		for (int i = 0; i < TempleKnightInfo.Helmat_Lv.Length; i++)
		{
			TempleKnightInfo.Helmat_Lv[i] = 0;
		}
		for (int i = 0; i < TempleKnightInfo.Armor_Lv.Length; i++)
		{
			TempleKnightInfo.Armor_Lv[i] = 0;
		}
		CharacterInfos.Add(ClassType.TempleKnight, TempleKnightInfo);

		StatisticsCharacterInfo BarbarianInfo = new StatisticsCharacterInfo();
		BarbarianInfo.Type = ClassType.Barbarian;
		BarbarianInfo.IsOpen = 0;
		BarbarianInfo.Open_Level = 0;
		for (int i = 0; i < BarbarianInfo.Weapon_Lv.Length; i++)
		{
			BarbarianInfo.Weapon_Lv[i] = 0;
		}
		for (int i = 0; i < BarbarianInfo.Helmat_Lv.Length; i++)
		{
			BarbarianInfo.Helmat_Lv[i] = 0;
		}
		for (int i = 0; i < BarbarianInfo.Armor_Lv.Length; i++)
		{
			BarbarianInfo.Armor_Lv[i] = 0;
		}
		CharacterInfos.Add(ClassType.Barbarian, BarbarianInfo);

		StatisticsCharacterInfo ArcherInfo = new StatisticsCharacterInfo();
		ArcherInfo.Type = ClassType.Archer;
		ArcherInfo.IsOpen = 0;
		ArcherInfo.Open_Level = 0;
		for (int i = 0; i < ArcherInfo.Weapon_Lv.Length; i++)
		{
			ArcherInfo.Weapon_Lv[i] = 0;
		}
		for (int i = 0; i < ArcherInfo.Helmat_Lv.Length; i++)
		{
			ArcherInfo.Helmat_Lv[i] = 0;
		}
		for (int i = 0; i < ArcherInfo.Armor_Lv.Length; i++)
		{
			ArcherInfo.Armor_Lv[i] = 0;
		}
		CharacterInfos.Add(ClassType.Archer, ArcherInfo);

		StatisticsCharacterInfo ArcherWileInfo = new StatisticsCharacterInfo();
		ArcherWileInfo.Type = ClassType.Hunter;
		ArcherWileInfo.IsOpen = 0;
		ArcherWileInfo.Open_Level = 0;
		for (int i = 0; i < ArcherWileInfo.Weapon_Lv.Length; i++)
		{
			ArcherWileInfo.Weapon_Lv[i] = 0;
		}
		for (int i = 0; i < ArcherWileInfo.Helmat_Lv.Length; i++)
		{
			ArcherWileInfo.Helmat_Lv[i] = 0;
		}
		for (int i = 0; i < ArcherWileInfo.Armor_Lv.Length; i++)
		{
			ArcherWileInfo.Armor_Lv[i] = 0;
		}
		CharacterInfos.Add(ClassType.Hunter, ArcherWileInfo);

		StatisticsCharacterInfo SniperInfo = new StatisticsCharacterInfo();
		SniperInfo.Type = ClassType.Assassin;
		SniperInfo.IsOpen = 0;
		SniperInfo.Open_Level = 0;
		for (int i = 0; i < SniperInfo.Weapon_Lv.Length; i++)
		{
			SniperInfo.Weapon_Lv[i] = 0;
		}
		for (int i = 0; i < SniperInfo.Helmat_Lv.Length; i++)
		{
			SniperInfo.Helmat_Lv[i] = 0;
		}
		for (int i = 0; i < SniperInfo.Armor_Lv.Length; i++)
		{
			SniperInfo.Armor_Lv[i] = 0;
		}
		CharacterInfos.Add(ClassType.Assassin, SniperInfo);

		StatisticsCharacterInfo SaintInfo = new StatisticsCharacterInfo();
		SaintInfo.Type = ClassType.Saint;
		SaintInfo.IsOpen = 1;
		SaintInfo.Open_Level = 0;
		for (int i = 0; i < SaintInfo.Weapon_Lv.Length; i++)
		{
			SaintInfo.Weapon_Lv[i] = 0;
		}
		for (int i = 0; i < SaintInfo.Helmat_Lv.Length; i++)
		{
			SaintInfo.Helmat_Lv[i] = 0;
		}
		for (int i = 0; i < SaintInfo.Armor_Lv.Length; i++)
		{
			SaintInfo.Armor_Lv[i] = 0;
		}
		CharacterInfos.Add(ClassType.Saint, SaintInfo);

		StatisticsCharacterInfo MageInfo = new StatisticsCharacterInfo();
		MageInfo.Type = ClassType.Mage;
		MageInfo.IsOpen = 1;
		MageInfo.Open_Level = 0;
		for (int i = 0; i < MageInfo.Weapon_Lv.Length; i++)
		{
			MageInfo.Weapon_Lv[i] = 0;
		}
		for (int i = 0; i < MageInfo.Helmat_Lv.Length; i++)
		{
			MageInfo.Helmat_Lv[i] = 0;
		}
		for (int i = 0; i < MageInfo.Armor_Lv.Length; i++)
		{
			MageInfo.Armor_Lv[i] = 0;
		}
		CharacterInfos.Add(ClassType.Mage, MageInfo);

		//구매 정보 초기화

		Dictionary<int, short> MagicStone = new Dictionary<int, short>();
		// The IDs seeded here decide which gold purchases are counted. Their number also fixes how
		// many six-byte entries LoadInfo reads for each category.
		Buy_Gold_Items.Add(ItemManager.ItemCatagory.MagicStone, MagicStone);
		Buy_Gold_Items[ItemManager.ItemCatagory.MagicStone].Add(501, 0);
		Buy_Gold_Items[ItemManager.ItemCatagory.MagicStone].Add(502, 0);
		Buy_Gold_Items[ItemManager.ItemCatagory.MagicStone].Add(503, 0);

		Dictionary<int, short> Enchant = new Dictionary<int, short>();
		Buy_Gold_Items.Add(ItemManager.ItemCatagory.EnchantScroll, Enchant);
		Buy_Gold_Items[ItemManager.ItemCatagory.EnchantScroll].Add(600, 0);
		Buy_Gold_Items[ItemManager.ItemCatagory.EnchantScroll].Add(609, 0);
		Buy_Gold_Items[ItemManager.ItemCatagory.EnchantScroll].Add(699, 0);
		Buy_Gold_Items[ItemManager.ItemCatagory.EnchantScroll].Add(700, 0);
		Buy_Gold_Items[ItemManager.ItemCatagory.EnchantScroll].Add(709, 0);
		Buy_Gold_Items[ItemManager.ItemCatagory.EnchantScroll].Add(799, 0);

		Dictionary<int, short> Ticket = new Dictionary<int, short>();
		Buy_Gold_Items.Add(ItemManager.ItemCatagory.Ticket, Ticket);
		Buy_Gold_Items[ItemManager.ItemCatagory.Ticket].Add(200, 0);
		Buy_Gold_Items[ItemManager.ItemCatagory.Ticket].Add(204, 0);
		Buy_Gold_Items[ItemManager.ItemCatagory.Ticket].Add(209, 0);


		Dictionary<int, short> Key = new Dictionary<int, short>();
		Buy_Gold_Items.Add(ItemManager.ItemCatagory.Key, Key);
		Buy_Gold_Items[ItemManager.ItemCatagory.Key].Add(101, 0);
		Buy_Gold_Items[ItemManager.ItemCatagory.Key].Add(102, 0);
		Buy_Gold_Items[ItemManager.ItemCatagory.Key].Add(103, 0);
		Buy_Gold_Items[ItemManager.ItemCatagory.Key].Add(104, 0);
		Buy_Gold_Items[ItemManager.ItemCatagory.Key].Add(105, 0);


		// Thirty-three accessory IDs for gold purchases; each becomes a five-byte entry in the
		// layout.
		Buy_Gold_Accessary_Items.Add(9011, 0);
		Buy_Gold_Accessary_Items.Add(9012, 0);
		Buy_Gold_Accessary_Items.Add(9013, 0);
		Buy_Gold_Accessary_Items.Add(9021, 0);
		Buy_Gold_Accessary_Items.Add(9022, 0);
		Buy_Gold_Accessary_Items.Add(9023, 0);
		Buy_Gold_Accessary_Items.Add(9031, 0);
		Buy_Gold_Accessary_Items.Add(9032, 0);
		Buy_Gold_Accessary_Items.Add(9033, 0);
		Buy_Gold_Accessary_Items.Add(9041, 0);
		Buy_Gold_Accessary_Items.Add(9042, 0);
		Buy_Gold_Accessary_Items.Add(9043, 0);
		Buy_Gold_Accessary_Items.Add(9051, 0);
		Buy_Gold_Accessary_Items.Add(9052, 0);
		Buy_Gold_Accessary_Items.Add(9053, 0);
		Buy_Gold_Accessary_Items.Add(9061, 0);
		Buy_Gold_Accessary_Items.Add(9062, 0);
		Buy_Gold_Accessary_Items.Add(9063, 0);
		Buy_Gold_Accessary_Items.Add(9071, 0);
		Buy_Gold_Accessary_Items.Add(9072, 0);
		Buy_Gold_Accessary_Items.Add(9073, 0);
		Buy_Gold_Accessary_Items.Add(9081, 0);
		Buy_Gold_Accessary_Items.Add(9082, 0);
		Buy_Gold_Accessary_Items.Add(9083, 0);
		Buy_Gold_Accessary_Items.Add(9091, 0);
		Buy_Gold_Accessary_Items.Add(9092, 0);
		Buy_Gold_Accessary_Items.Add(9093, 0);
		Buy_Gold_Accessary_Items.Add(9101, 0);
		Buy_Gold_Accessary_Items.Add(9102, 0);
		Buy_Gold_Accessary_Items.Add(9103, 0);
		Buy_Gold_Accessary_Items.Add(9111, 0);
		Buy_Gold_Accessary_Items.Add(9112, 0);
		Buy_Gold_Accessary_Items.Add(9113, 0);


		// Knight and TempleKnight get a Shield part as well as Weapon, Helmet and Armor; the other
		// six classes get only the three. That makes 26 part dictionaries in all.
		Dictionary<EquipItem.EquipPartType, Dictionary<int, byte>> KnightPart = new Dictionary<EquipItem.EquipPartType, Dictionary<int, byte>>();
		Dictionary<int, byte> KnightWeapon = new Dictionary<int, byte>();
		Dictionary<int, byte> KnightHelmet = new Dictionary<int, byte>();
		Dictionary<int, byte> KnightArmor = new Dictionary<int, byte>();
		Dictionary<int, byte> KnightShield = new Dictionary<int, byte>();
		KnightPart.Add(EquipItem.EquipPartType.Weapon, KnightWeapon);
		KnightPart.Add(EquipItem.EquipPartType.Helmet, KnightHelmet);
		KnightPart.Add(EquipItem.EquipPartType.Armor, KnightArmor);
		KnightPart.Add(EquipItem.EquipPartType.Shield, KnightShield);
		Buy_Gold_EquipItems.Add(ClassType.Knight, KnightPart);

		Dictionary<EquipItem.EquipPartType, Dictionary<int, byte>> TempleKnightPart = new Dictionary<EquipItem.EquipPartType, Dictionary<int, byte>>();
		Dictionary<int, byte> TempleKnightWeapon = new Dictionary<int, byte>();
		Dictionary<int, byte> TempleKnightHelmet = new Dictionary<int, byte>();
		Dictionary<int, byte> TempleKnightArmor = new Dictionary<int, byte>();
		Dictionary<int, byte> TempleKnightShield = new Dictionary<int, byte>();
		TempleKnightPart.Add(EquipItem.EquipPartType.Weapon, TempleKnightWeapon);
		TempleKnightPart.Add(EquipItem.EquipPartType.Helmet, TempleKnightHelmet);
		TempleKnightPart.Add(EquipItem.EquipPartType.Armor, TempleKnightArmor);
		TempleKnightPart.Add(EquipItem.EquipPartType.Shield, TempleKnightShield);
		Buy_Gold_EquipItems.Add(ClassType.TempleKnight, TempleKnightPart);

		Dictionary<EquipItem.EquipPartType, Dictionary<int, byte>> BarbarianPart = new Dictionary<EquipItem.EquipPartType, Dictionary<int, byte>>();
		Dictionary<int, byte> BarbarianWeapon = new Dictionary<int, byte>();
		Dictionary<int, byte> BarbarianHelmet = new Dictionary<int, byte>();
		Dictionary<int, byte> BarbarianArmor = new Dictionary<int, byte>();
		BarbarianPart.Add(EquipItem.EquipPartType.Weapon, BarbarianWeapon);
		BarbarianPart.Add(EquipItem.EquipPartType.Helmet, BarbarianHelmet);
		BarbarianPart.Add(EquipItem.EquipPartType.Armor, BarbarianArmor);
		Buy_Gold_EquipItems.Add(ClassType.Barbarian, BarbarianPart);

		Dictionary<EquipItem.EquipPartType, Dictionary<int, byte>> ArcherPart = new Dictionary<EquipItem.EquipPartType, Dictionary<int, byte>>();
		Dictionary<int, byte> ArcherWeapon = new Dictionary<int, byte>();
		Dictionary<int, byte> ArcherHelmet = new Dictionary<int, byte>();
		Dictionary<int, byte> ArcherArmor = new Dictionary<int, byte>();
		ArcherPart.Add(EquipItem.EquipPartType.Weapon, ArcherWeapon);
		ArcherPart.Add(EquipItem.EquipPartType.Helmet, ArcherHelmet);
		ArcherPart.Add(EquipItem.EquipPartType.Armor, ArcherArmor);
		Buy_Gold_EquipItems.Add(ClassType.Archer, ArcherPart);

		Dictionary<EquipItem.EquipPartType, Dictionary<int, byte>> HunterPart = new Dictionary<EquipItem.EquipPartType, Dictionary<int, byte>>();
		Dictionary<int, byte> HunterWeapon = new Dictionary<int, byte>();
		Dictionary<int, byte> HunterHelmet = new Dictionary<int, byte>();
		Dictionary<int, byte> HunterArmor = new Dictionary<int, byte>();
		HunterPart.Add(EquipItem.EquipPartType.Weapon, HunterWeapon);
		HunterPart.Add(EquipItem.EquipPartType.Helmet, HunterHelmet);
		HunterPart.Add(EquipItem.EquipPartType.Armor, HunterArmor);
		Buy_Gold_EquipItems.Add(ClassType.Hunter, HunterPart);

		Dictionary<EquipItem.EquipPartType, Dictionary<int, byte>> SniperPart = new Dictionary<EquipItem.EquipPartType, Dictionary<int, byte>>();
		Dictionary<int, byte> SniperWeapon = new Dictionary<int, byte>();
		Dictionary<int, byte> SniperHelmet = new Dictionary<int, byte>();
		Dictionary<int, byte> SniperArmor = new Dictionary<int, byte>();
		SniperPart.Add(EquipItem.EquipPartType.Weapon, SniperWeapon);
		SniperPart.Add(EquipItem.EquipPartType.Helmet, SniperHelmet);
		SniperPart.Add(EquipItem.EquipPartType.Armor, SniperArmor);
		Buy_Gold_EquipItems.Add(ClassType.Assassin, SniperPart);

		Dictionary<EquipItem.EquipPartType, Dictionary<int, byte>> SaintPart = new Dictionary<EquipItem.EquipPartType, Dictionary<int, byte>>();
		Dictionary<int, byte> SaintWeapon = new Dictionary<int, byte>();
		Dictionary<int, byte> SaintHelmet = new Dictionary<int, byte>();
		Dictionary<int, byte> SaintArmor = new Dictionary<int, byte>();
		SaintPart.Add(EquipItem.EquipPartType.Weapon, SaintWeapon);
		SaintPart.Add(EquipItem.EquipPartType.Helmet, SaintHelmet);
		SaintPart.Add(EquipItem.EquipPartType.Armor, SaintArmor);
		Buy_Gold_EquipItems.Add(ClassType.Saint, SaintPart);

		Dictionary<EquipItem.EquipPartType, Dictionary<int, byte>> MagePart = new Dictionary<EquipItem.EquipPartType, Dictionary<int, byte>>();
		Dictionary<int, byte> MageWeapon = new Dictionary<int, byte>();
		Dictionary<int, byte> MageHelmet = new Dictionary<int, byte>();
		Dictionary<int, byte> MageArmor = new Dictionary<int, byte>();
		MagePart.Add(EquipItem.EquipPartType.Weapon, MageWeapon);
		MagePart.Add(EquipItem.EquipPartType.Helmet, MageHelmet);
		MagePart.Add(EquipItem.EquipPartType.Armor, MageArmor);
		Buy_Gold_EquipItems.Add(ClassType.Mage, MagePart);

		// Seeds keys 0 through 7 in each of the 26 gold part dictionaries. BuyGoldItem matches
		// these keys against the item tier, so only tiers 0–7 are counted for gold.
		for (int i = 0; i < 8; i++)
		{
			Buy_Gold_EquipItems[ClassType.Knight][EquipItem.EquipPartType.Weapon].Add(i, 0);
			Buy_Gold_EquipItems[ClassType.Knight][EquipItem.EquipPartType.Helmet].Add(i, 0);
			Buy_Gold_EquipItems[ClassType.Knight][EquipItem.EquipPartType.Armor].Add(i, 0);
			Buy_Gold_EquipItems[ClassType.Knight][EquipItem.EquipPartType.Shield].Add(i, 0);
			Buy_Gold_EquipItems[ClassType.TempleKnight][EquipItem.EquipPartType.Weapon].Add(i, 0);
			Buy_Gold_EquipItems[ClassType.TempleKnight][EquipItem.EquipPartType.Helmet].Add(i, 0);
			Buy_Gold_EquipItems[ClassType.TempleKnight][EquipItem.EquipPartType.Armor].Add(i, 0);
			Buy_Gold_EquipItems[ClassType.TempleKnight][EquipItem.EquipPartType.Shield].Add(i, 0);
			Buy_Gold_EquipItems[ClassType.Barbarian][EquipItem.EquipPartType.Weapon].Add(i, 0);
			Buy_Gold_EquipItems[ClassType.Barbarian][EquipItem.EquipPartType.Helmet].Add(i, 0);
			Buy_Gold_EquipItems[ClassType.Barbarian][EquipItem.EquipPartType.Armor].Add(i, 0);
			Buy_Gold_EquipItems[ClassType.Assassin][EquipItem.EquipPartType.Weapon].Add(i, 0);
			Buy_Gold_EquipItems[ClassType.Assassin][EquipItem.EquipPartType.Helmet].Add(i, 0);
			Buy_Gold_EquipItems[ClassType.Assassin][EquipItem.EquipPartType.Armor].Add(i, 0);
			Buy_Gold_EquipItems[ClassType.Archer][EquipItem.EquipPartType.Weapon].Add(i, 0);
			Buy_Gold_EquipItems[ClassType.Archer][EquipItem.EquipPartType.Helmet].Add(i, 0);
			Buy_Gold_EquipItems[ClassType.Archer][EquipItem.EquipPartType.Armor].Add(i, 0);
			Buy_Gold_EquipItems[ClassType.Hunter][EquipItem.EquipPartType.Weapon].Add(i, 0);
			Buy_Gold_EquipItems[ClassType.Hunter][EquipItem.EquipPartType.Helmet].Add(i, 0);
			Buy_Gold_EquipItems[ClassType.Hunter][EquipItem.EquipPartType.Armor].Add(i, 0);
			Buy_Gold_EquipItems[ClassType.Saint][EquipItem.EquipPartType.Weapon].Add(i, 0);
			Buy_Gold_EquipItems[ClassType.Saint][EquipItem.EquipPartType.Helmet].Add(i, 0);
			Buy_Gold_EquipItems[ClassType.Saint][EquipItem.EquipPartType.Armor].Add(i, 0);
			Buy_Gold_EquipItems[ClassType.Mage][EquipItem.EquipPartType.Weapon].Add(i, 0);
			Buy_Gold_EquipItems[ClassType.Mage][EquipItem.EquipPartType.Helmet].Add(i, 0);
			Buy_Gold_EquipItems[ClassType.Mage][EquipItem.EquipPartType.Armor].Add(i, 0);
		}




		// Cash categories are seeded separately from the gold ones. Their entries are saved after
		// all the gold purchase data.
		Dictionary<int, short> SoulShot = new Dictionary<int, short>();
		Buy_Cash_Items.Add(ItemManager.ItemCatagory.SoulShot, SoulShot);
		Buy_Cash_Items[ItemManager.ItemCatagory.SoulShot].Add(359, 0);
		Buy_Cash_Items[ItemManager.ItemCatagory.SoulShot].Add(334, 0);
		Buy_Cash_Items[ItemManager.ItemCatagory.SoulShot].Add(309, 0);
		Buy_Cash_Items[ItemManager.ItemCatagory.SoulShot].Add(384, 0);

		Dictionary<int, short> Cash_MagicStone = new Dictionary<int, short>();
		Buy_Cash_Items.Add(ItemManager.ItemCatagory.MagicStone, Cash_MagicStone);
		Buy_Cash_Items[ItemManager.ItemCatagory.MagicStone].Add(501, 0);
		Buy_Cash_Items[ItemManager.ItemCatagory.MagicStone].Add(502, 0);
		Buy_Cash_Items[ItemManager.ItemCatagory.MagicStone].Add(503, 0);

		Dictionary<int, short> Cash_Enchant = new Dictionary<int, short>();
		Buy_Cash_Items.Add(ItemManager.ItemCatagory.EnchantScroll, Cash_Enchant);
		Buy_Cash_Items[ItemManager.ItemCatagory.EnchantScroll].Add(600, 0);
		Buy_Cash_Items[ItemManager.ItemCatagory.EnchantScroll].Add(609, 0);
		Buy_Cash_Items[ItemManager.ItemCatagory.EnchantScroll].Add(699, 0);
		Buy_Cash_Items[ItemManager.ItemCatagory.EnchantScroll].Add(700, 0);
		Buy_Cash_Items[ItemManager.ItemCatagory.EnchantScroll].Add(709, 0);
		Buy_Cash_Items[ItemManager.ItemCatagory.EnchantScroll].Add(799, 0);

		Dictionary<int, short> Cash_Ticket = new Dictionary<int, short>();
		Buy_Cash_Items.Add(ItemManager.ItemCatagory.Ticket, Cash_Ticket);
		Buy_Cash_Items[ItemManager.ItemCatagory.Ticket].Add(200, 0);
		Buy_Cash_Items[ItemManager.ItemCatagory.Ticket].Add(204, 0);
		Buy_Cash_Items[ItemManager.ItemCatagory.Ticket].Add(209, 0);
		Buy_Cash_Items[ItemManager.ItemCatagory.Ticket].Add(409, 0);

		Dictionary<int, short> GoldBox = new Dictionary<int, short>();
		Buy_Cash_Items.Add(ItemManager.ItemCatagory.RewardBox, GoldBox);
		Buy_Cash_Items[ItemManager.ItemCatagory.RewardBox].Add(121, 0);
		Buy_Cash_Items[ItemManager.ItemCatagory.RewardBox].Add(122, 0);
		Buy_Cash_Items[ItemManager.ItemCatagory.RewardBox].Add(123, 0);
		Buy_Cash_Items[ItemManager.ItemCatagory.RewardBox].Add(124, 0);

		// Eleven cash accessory IDs; these are separate from the gold accessory list.
		Buy_Cash_Accessary_Items.Add(9014, 0);
		Buy_Cash_Accessary_Items.Add(9024, 0);
		Buy_Cash_Accessary_Items.Add(9034, 0);
		Buy_Cash_Accessary_Items.Add(9044, 0);
		Buy_Cash_Accessary_Items.Add(9054, 0);
		Buy_Cash_Accessary_Items.Add(9064, 0);
		Buy_Cash_Accessary_Items.Add(9074, 0);
		Buy_Cash_Accessary_Items.Add(9084, 0);
		Buy_Cash_Accessary_Items.Add(9094, 0);
		Buy_Cash_Accessary_Items.Add(9104, 0);
		Buy_Cash_Accessary_Items.Add(9114, 0);

		Dictionary<EquipItem.EquipPartType, Dictionary<int, byte>> Cash_KnightPart = new Dictionary<EquipItem.EquipPartType, Dictionary<int, byte>>();
		Dictionary<int, byte> Cash_KnightWeapon = new Dictionary<int, byte>();
		Dictionary<int, byte> Cash_KnightHelmet = new Dictionary<int, byte>();
		Dictionary<int, byte> Cash_KnightArmor = new Dictionary<int, byte>();
		Dictionary<int, byte> Cash_KnightShield = new Dictionary<int, byte>();
		Cash_KnightPart.Add(EquipItem.EquipPartType.Weapon, Cash_KnightWeapon);
		Cash_KnightPart.Add(EquipItem.EquipPartType.Helmet, Cash_KnightHelmet);
		Cash_KnightPart.Add(EquipItem.EquipPartType.Armor, Cash_KnightArmor);
		Cash_KnightPart.Add(EquipItem.EquipPartType.Shield, Cash_KnightShield);
		Buy_Cash_EquipItems.Add(ClassType.Knight, Cash_KnightPart);

		Dictionary<EquipItem.EquipPartType, Dictionary<int, byte>> Cash_TempleKnightPart = new Dictionary<EquipItem.EquipPartType, Dictionary<int, byte>>();
		Dictionary<int, byte> Cash_TempleKnightWeapon = new Dictionary<int, byte>();
		Dictionary<int, byte> Cash_TempleKnightHelmet = new Dictionary<int, byte>();
		Dictionary<int, byte> Cash_TempleKnightArmor = new Dictionary<int, byte>();
		Dictionary<int, byte> Cash_TempleKnightShield = new Dictionary<int, byte>();
		Cash_TempleKnightPart.Add(EquipItem.EquipPartType.Weapon, Cash_TempleKnightWeapon);
		Cash_TempleKnightPart.Add(EquipItem.EquipPartType.Helmet, Cash_TempleKnightHelmet);
		Cash_TempleKnightPart.Add(EquipItem.EquipPartType.Armor, Cash_TempleKnightArmor);
		Cash_TempleKnightPart.Add(EquipItem.EquipPartType.Shield, Cash_TempleKnightShield);
		Buy_Cash_EquipItems.Add(ClassType.TempleKnight, Cash_TempleKnightPart);

		Dictionary<EquipItem.EquipPartType, Dictionary<int, byte>> Cash_BarbarianPart = new Dictionary<EquipItem.EquipPartType, Dictionary<int, byte>>();
		Dictionary<int, byte> Cash_BarbarianWeapon = new Dictionary<int, byte>();
		Dictionary<int, byte> Cash_BarbarianHelmet = new Dictionary<int, byte>();
		Dictionary<int, byte> Cash_BarbarianArmor = new Dictionary<int, byte>();
		Cash_BarbarianPart.Add(EquipItem.EquipPartType.Weapon, Cash_BarbarianWeapon);
		Cash_BarbarianPart.Add(EquipItem.EquipPartType.Helmet, Cash_BarbarianHelmet);
		Cash_BarbarianPart.Add(EquipItem.EquipPartType.Armor, Cash_BarbarianArmor);
		Buy_Cash_EquipItems.Add(ClassType.Barbarian, Cash_BarbarianPart);

		Dictionary<EquipItem.EquipPartType, Dictionary<int, byte>> Cash_ArcherPart = new Dictionary<EquipItem.EquipPartType, Dictionary<int, byte>>();
		Dictionary<int, byte> Cash_ArcherWeapon = new Dictionary<int, byte>();
		Dictionary<int, byte> Cash_ArcherHelmet = new Dictionary<int, byte>();
		Dictionary<int, byte> Cash_ArcherArmor = new Dictionary<int, byte>();
		Cash_ArcherPart.Add(EquipItem.EquipPartType.Weapon, Cash_ArcherWeapon);
		Cash_ArcherPart.Add(EquipItem.EquipPartType.Helmet, Cash_ArcherHelmet);
		Cash_ArcherPart.Add(EquipItem.EquipPartType.Armor, Cash_ArcherArmor);
		Buy_Cash_EquipItems.Add(ClassType.Archer, Cash_ArcherPart);

		Dictionary<EquipItem.EquipPartType, Dictionary<int, byte>> Cash_HunterPart = new Dictionary<EquipItem.EquipPartType, Dictionary<int, byte>>();
		Dictionary<int, byte> Cash_HunterWeapon = new Dictionary<int, byte>();
		Dictionary<int, byte> Cash_HunterHelmet = new Dictionary<int, byte>();
		Dictionary<int, byte> Cash_HunterArmor = new Dictionary<int, byte>();
		Cash_HunterPart.Add(EquipItem.EquipPartType.Weapon, Cash_HunterWeapon);
		Cash_HunterPart.Add(EquipItem.EquipPartType.Helmet, Cash_HunterHelmet);
		Cash_HunterPart.Add(EquipItem.EquipPartType.Armor, Cash_HunterArmor);
		Buy_Cash_EquipItems.Add(ClassType.Hunter, Cash_HunterPart);

		Dictionary<EquipItem.EquipPartType, Dictionary<int, byte>> Cash_SniperPart = new Dictionary<EquipItem.EquipPartType, Dictionary<int, byte>>();
		Dictionary<int, byte> Cash_SniperWeapon = new Dictionary<int, byte>();
		Dictionary<int, byte> Cash_SniperHelmet = new Dictionary<int, byte>();
		Dictionary<int, byte> Cash_SniperArmor = new Dictionary<int, byte>();
		Cash_SniperPart.Add(EquipItem.EquipPartType.Weapon, Cash_SniperWeapon);
		Cash_SniperPart.Add(EquipItem.EquipPartType.Helmet, Cash_SniperHelmet);
		Cash_SniperPart.Add(EquipItem.EquipPartType.Armor, Cash_SniperArmor);
		Buy_Cash_EquipItems.Add(ClassType.Assassin, Cash_SniperPart);

		Dictionary<EquipItem.EquipPartType, Dictionary<int, byte>> Cash_SaintPart = new Dictionary<EquipItem.EquipPartType, Dictionary<int, byte>>();
		Dictionary<int, byte> Cash_SaintWeapon = new Dictionary<int, byte>();
		Dictionary<int, byte> Cash_SaintHelmet = new Dictionary<int, byte>();
		Dictionary<int, byte> Cash_SaintArmor = new Dictionary<int, byte>();
		Cash_SaintPart.Add(EquipItem.EquipPartType.Weapon, Cash_SaintWeapon);
		Cash_SaintPart.Add(EquipItem.EquipPartType.Helmet, Cash_SaintHelmet);
		Cash_SaintPart.Add(EquipItem.EquipPartType.Armor, Cash_SaintArmor);
		Buy_Cash_EquipItems.Add(ClassType.Saint, Cash_SaintPart);

		Dictionary<EquipItem.EquipPartType, Dictionary<int, byte>> Cash_MagePart = new Dictionary<EquipItem.EquipPartType, Dictionary<int, byte>>();
		Dictionary<int, byte> Cash_MageWeapon = new Dictionary<int, byte>();
		Dictionary<int, byte> Cash_MageHelmet = new Dictionary<int, byte>();
		Dictionary<int, byte> Cash_MageArmor = new Dictionary<int, byte>();
		Cash_MagePart.Add(EquipItem.EquipPartType.Weapon, Cash_MageWeapon);
		Cash_MagePart.Add(EquipItem.EquipPartType.Helmet, Cash_MageHelmet);
		Cash_MagePart.Add(EquipItem.EquipPartType.Armor, Cash_MageArmor);
		Buy_Cash_EquipItems.Add(ClassType.Mage, Cash_MagePart);

		// Cash equipment uses keys 8 and 9 only, matching the tiers BuyCashItem computes for the
		// top item levels.
		for (int j = 8; j < 10; j++)
		{
			Buy_Cash_EquipItems[ClassType.Knight][EquipItem.EquipPartType.Weapon].Add(j, 0);
			Buy_Cash_EquipItems[ClassType.Knight][EquipItem.EquipPartType.Helmet].Add(j, 0);
			Buy_Cash_EquipItems[ClassType.Knight][EquipItem.EquipPartType.Armor].Add(j, 0);
			Buy_Cash_EquipItems[ClassType.Knight][EquipItem.EquipPartType.Shield].Add(j, 0);
			Buy_Cash_EquipItems[ClassType.TempleKnight][EquipItem.EquipPartType.Weapon].Add(j, 0);
			Buy_Cash_EquipItems[ClassType.TempleKnight][EquipItem.EquipPartType.Helmet].Add(j, 0);
			Buy_Cash_EquipItems[ClassType.TempleKnight][EquipItem.EquipPartType.Armor].Add(j, 0);
			Buy_Cash_EquipItems[ClassType.TempleKnight][EquipItem.EquipPartType.Shield].Add(j, 0);
			Buy_Cash_EquipItems[ClassType.Barbarian][EquipItem.EquipPartType.Weapon].Add(j, 0);
			Buy_Cash_EquipItems[ClassType.Barbarian][EquipItem.EquipPartType.Helmet].Add(j, 0);
			Buy_Cash_EquipItems[ClassType.Barbarian][EquipItem.EquipPartType.Armor].Add(j, 0);
			Buy_Cash_EquipItems[ClassType.Assassin][EquipItem.EquipPartType.Weapon].Add(j, 0);
			Buy_Cash_EquipItems[ClassType.Assassin][EquipItem.EquipPartType.Helmet].Add(j, 0);
			Buy_Cash_EquipItems[ClassType.Assassin][EquipItem.EquipPartType.Armor].Add(j, 0);
			Buy_Cash_EquipItems[ClassType.Archer][EquipItem.EquipPartType.Weapon].Add(j, 0);
			Buy_Cash_EquipItems[ClassType.Archer][EquipItem.EquipPartType.Helmet].Add(j, 0);
			Buy_Cash_EquipItems[ClassType.Archer][EquipItem.EquipPartType.Armor].Add(j, 0);
			Buy_Cash_EquipItems[ClassType.Hunter][EquipItem.EquipPartType.Weapon].Add(j, 0);
			Buy_Cash_EquipItems[ClassType.Hunter][EquipItem.EquipPartType.Helmet].Add(j, 0);
			Buy_Cash_EquipItems[ClassType.Hunter][EquipItem.EquipPartType.Armor].Add(j, 0);
			Buy_Cash_EquipItems[ClassType.Saint][EquipItem.EquipPartType.Weapon].Add(j, 0);
			Buy_Cash_EquipItems[ClassType.Saint][EquipItem.EquipPartType.Helmet].Add(j, 0);
			Buy_Cash_EquipItems[ClassType.Saint][EquipItem.EquipPartType.Armor].Add(j, 0);
			Buy_Cash_EquipItems[ClassType.Mage][EquipItem.EquipPartType.Weapon].Add(j, 0);
			Buy_Cash_EquipItems[ClassType.Mage][EquipItem.EquipPartType.Helmet].Add(j, 0);
			Buy_Cash_EquipItems[ClassType.Mage][EquipItem.EquipPartType.Armor].Add(j, 0);
		}

		//소지 정보 초기화

		InvenInfos.Add(MyInfo.InventoryType.Weapon, 0);
		// All seven inventory types start at 0. Their order here matches the fixed order SaveInfo
		// and LoadInfo use for the closing seven bytes.
		InvenInfos.Add(MyInfo.InventoryType.Helmet, 0);
		InvenInfos.Add(MyInfo.InventoryType.Armor, 0);
		InvenInfos.Add(MyInfo.InventoryType.Shield, 0);
		InvenInfos.Add(MyInfo.InventoryType.Accessary, 0);
		InvenInfos.Add(MyInfo.InventoryType.Etc, 0);
		InvenInfos.Add(MyInfo.InventoryType.RewardBox, 0);
	}

	/// <summary>
	/// Unity calls this after Awake, so every record exists before Init decides between a fresh
	/// file and loading.
	/// </summary>
	public void Start()
	{
		if (Settings.instance._emulater)
		{
			Path = "Statistics";
		}
		else
		{
			Path = "Statistics";
		}
		Init();
		// Deactivates the GameObject once loading is done. The component's public methods stay
		// callable through instance, because they are ordinary C# calls.
		gameObject.active = false;
	}

	/// <summary>
	/// 파일이 존재하는가?
	/// </summary>
	/// <returns></returns>
	public bool IsFileExist()
	{
		// Asks FileManager about the same Path used for saving and loading.
		return FileManager.instance.IsFileExists(Path);
	}
	/// <summary>
	/// 데이터 초기화
	/// </summary>
	public void Init()
	{
		// Marks the flag before any file work, so even a load that throws is not retried by a
		// later call.
		if (bInit == false)
			bInit = true;
		else
			return;

		// A missing file means first run: InitInfo creates and saves defaults. Otherwise LoadInfo
		// overwrites the in-memory values with the file's contents, replacing anything changed
		// before Init ran.
		if (!FileManager.instance.IsFileExists(Path))
		{
			InitInfo();
		}
		else
		{
			LoadInfo();
		}
	}

	/// <summary>
	/// Sets the header fields, fixes the play-time base hour at now, and saves immediately. The
	/// file then exists, so the next Init takes the load branch.
	/// </summary>
	void InitInfo()
	{
		SendHour = 1;
		LastSendHour = 0;
		// Passes the absolute current hour, so the PlayTime getter measures elapsed hours from
		// this moment.
		PlayTime = (int)(DateTime.Now.Ticks / TimeSpan.TicksPerHour);
		SaveInfo();
	}

	/// <summary>
	/// Reads fields back in exactly the sequence SaveInfo writes them, advancing Current by each
	/// field's size. With only seeded entries, the data ends at byte 3314, inside this 4500-byte
	/// buffer.
	/// </summary>
	void LoadInfo()
	{
		byte[] data = new byte[4500];

		int Current = 0;
		// After loading, the header is read first: one byte for SendHour, then two four-byte ints,
		// LastSendHour and the play-time base. BitConverter reads in the machine's byte order, the
		// same order SaveInfo wrote.
		FileManager.instance.Load(Path, data);

		//sendHour
		_sendhour = data[Current];
		Current += sizeof(byte);
		//lastsendhour
		_lastsendhour = BitConverter.ToInt32(data, Current);
		Current += sizeof(int);
		//PlayTime
		_playTime = BitConverter.ToInt32(data, Current);
		Current += sizeof(int);
		//CashInfo
		CashInfo.Get_Cash_Buy = BitConverter.ToInt32(data, Current);
		// The fourteen cash ints follow from offset 9, and then the fourteen gold ints from offset
		// 65. Both groups use declaration order.
		Current += sizeof(int);
		CashInfo.Get_Cash_Etc = BitConverter.ToInt32(data, Current);
		Current += sizeof(int);
		CashInfo.Get_Cash_Total = BitConverter.ToInt32(data, Current);
		Current += sizeof(int);
		CashInfo.Use_Cash_Buy_Item_Scroll = BitConverter.ToInt32(data, Current);
		Current += sizeof(int);
		CashInfo.Use_Cash_Buy_Skill_Scroll = BitConverter.ToInt32(data, Current);
		Current += sizeof(int);
		CashInfo.Use_Cash_Open_Box_0 = BitConverter.ToInt32(data, Current);
		Current += sizeof(int);
		CashInfo.Use_Cash_Open_Box_1 = BitConverter.ToInt32(data, Current);
		Current += sizeof(int);
		CashInfo.Use_Cash_Open_Box_2 = BitConverter.ToInt32(data, Current);
		Current += sizeof(int);
		CashInfo.Use_Cash_Open_Box_3 = BitConverter.ToInt32(data, Current);
		Current += sizeof(int);
		CashInfo.Use_Cash_Open_Box_4 = BitConverter.ToInt32(data, Current);
		Current += sizeof(int);
		CashInfo.Use_Cash_Buy_Item = BitConverter.ToInt32(data, Current);
		Current += sizeof(int);
		CashInfo.Use_Cash_Buy_Inven = BitConverter.ToInt32(data, Current);
		Current += sizeof(int);
		CashInfo.Use_Cash_Etc = BitConverter.ToInt32(data, Current);
		Current += sizeof(int);
		CashInfo.Use_Cash_Total = BitConverter.ToInt32(data, Current);
		Current += sizeof(int);
		//GoldInfo 
		GoldInfo.Get_Gold_Stage = BitConverter.ToInt32(data, Current);
		Current += sizeof(int);
		GoldInfo.Get_Gold_Dungeon = BitConverter.ToInt32(data, Current);
		Current += sizeof(int);
		GoldInfo.Get_Gold_PvP = BitConverter.ToInt32(data, Current);
		Current += sizeof(int);
		GoldInfo.Get_Gold_Buy = BitConverter.ToInt32(data, Current);
		Current += sizeof(int);
		GoldInfo.Get_Gold_Etc = BitConverter.ToInt32(data, Current);
		Current += sizeof(int);
		GoldInfo.Get_Gold_Total = BitConverter.ToInt32(data, Current);
		Current += sizeof(int);
		GoldInfo.Use_Gold_Item_Enchant = BitConverter.ToInt32(data, Current);
		Current += sizeof(int);
		GoldInfo.Use_Gold_Buy_Item_Scroll = BitConverter.ToInt32(data, Current);
		Current += sizeof(int);
		GoldInfo.Use_Gold_Skill_Enchant = BitConverter.ToInt32(data, Current);
		Current += sizeof(int);
		GoldInfo.Use_Gold_Buy_Skill_Scroll = BitConverter.ToInt32(data, Current);
		Current += sizeof(int);
		GoldInfo.Use_Gold_Open_Box = BitConverter.ToInt32(data, Current);
		Current += sizeof(int);
		GoldInfo.Use_Gold_Buy_Item = BitConverter.ToInt32(data, Current);
		Current += sizeof(int);
		GoldInfo.Use_Gold_Etc = BitConverter.ToInt32(data, Current);
		Current += sizeof(int);
		GoldInfo.Use_Gold_Total = BitConverter.ToInt32(data, Current);
		Current += sizeof(int);
		//StageInfo
		int index = 0;
		// Stage records start at offset 121 and take seven bytes each: 50 records make 350 bytes.
		// Each record's fields are filled in place, so the objects made in Awake must exist.
		foreach (StatisticsStageInfo info in StageInfos)
		{
			info.PlayCnt = data[Current];
			Current++;
			info.ClearCnt = data[Current];
			Current++;
			info.RebirthCnt = data[Current];
			Current++;
			info.ContinueCnt = data[Current];
			Current++;
			info.ClearTime = BitConverter.ToInt16(data, Current);
			Current += sizeof(short);
			info.ClearLevel = data[Current];
			Current++;
			index++;
		}
		//Dungeon Info
		index = 0;
		// Dungeon records start at offset 471, three bytes each, read in the order ContinueCnt,
		// RebirthCnt, ClearLevel to match SaveInfo.
		foreach (StatisticsDungeonInfo info in DungeonInfos)
		{
			info.ContinueCnt = data[Current];
			Current++;
			info.RebirthCnt = data[Current];
			Current++;
			info.ClearLevel = data[Current];
			Current++;
			index++;
		}
		//CharacterInfo
		index = 0;
		// Character blocks start at offset 501. They are assigned by enumeration position, not by
		// a stored class, so the Nth block goes to the Nth class the dictionary yields.
		foreach (StatisticsCharacterInfo info in CharacterInfos.Values)
		{
			info.IsOpen = data[Current];
			Current++;
			info.Open_Level = data[Current];
			Current++;
			info.Use_level_Cash = BitConverter.ToInt16(data, Current);
			Current += sizeof(short);
			info.Use_Scroll_Item_Enchant_Cnt = BitConverter.ToInt16(data, Current);
			Current += sizeof(short);
			info.NotUse_Scroll_Item_Enchant_Cnt = BitConverter.ToInt16(data, Current);
			Current += sizeof(short);
			info.Use_Item_Enchant_Gold = BitConverter.ToInt32(data, Current);
			Current += sizeof(int);
			info.Use_Item_Enchant_Scroll = BitConverter.ToInt32(data, Current);
			Current += sizeof(int);
			info.Success_Item_Enchant_Cnt = BitConverter.ToInt16(data, Current);
			Current += sizeof(short);
			info.Fail_Item_Enchant_Cnt = BitConverter.ToInt16(data, Current);
			Current += sizeof(short);
			info.Destroy_Cnt = data[Current];
			Current++;
			info.Repair_Cnt = data[Current];
			Current++;
			info.Use_Scroll_Skill_Enchant_Cnt = BitConverter.ToInt16(data, Current);
			Current += sizeof(short);
			info.NotUse_Scroll_Skill_Enchant_Cnt = BitConverter.ToInt16(data, Current);
			Current += sizeof(short);
			info.Use_Skill_Enchant_Gold = BitConverter.ToInt32(data, Current);
			Current += sizeof(int);
			info.Use_Skill_Enchant_Scroll = BitConverter.ToInt32(data, Current);
			Current += sizeof(int);
			info.Success_Skill_Enchant_Cnt = BitConverter.ToInt16(data, Current);
			Current += sizeof(short);
			info.Fail_Skill_Enchant_Cnt = BitConverter.ToInt16(data, Current);
			Current += sizeof(short);
			int idx2 = 0;
			// Array lengths come from the record's own fields (10 for item parts, 12 for skills).
			// These lengths, not constants, decide how many bytes each loop consumes.
			for (int i = 0; i < info.Weapon_Lv.Length; i++)
			{
				info.Weapon_Lv[i] = data[Current];
				Current++;
				idx2++;
			}
			idx2 = 0;
			for (int i = 0; i < info.Helmat_Lv.Length; i++)
			{
				info.Helmat_Lv[i] = data[Current];
				Current++;
				idx2++;
			}
			idx2 = 0;
			for (int i = 0; i < info.Armor_Lv.Length; i++)
			{
				info.Armor_Lv[i] = data[Current];
				Current++;
				idx2++;
			}
			idx2 = 0;
			for (int i = 0; i < info.Skill_Lv.Length; i++)
			{
				info.Skill_Lv[i] = data[Current];
				Current++;
				idx2++;
			}
			index++;
		}
		//인챈트정보
		foreach(StatisticsEnchantInfo info in EnchantInfos)
		{
			// Enchant tiers begin at offset 1141: 9 tiers times 33 bytes, with EnchantCnt,
			// UseScrollCnt and RepairCnt in that order within each tier.
			index = 0;
			for (; index < info.EnchantCnt.Length; index++)
			{
				info.EnchantCnt[index] = data[Current];
				Current++;
			}
			index = 0;
			for (; index < info.UseScrollCnt.Length; index++)
			{
				info.UseScrollCnt[index] = data[Current];
				Current++;
			}
			index = 0;
			for (; index < info.RepairCnt.Length; index++)
			{
				info.RepairCnt[index] = data[Current];
				Current++;
			}
		}

		// The tier-9 block starts at offset 1438 and takes 121 bytes. Single-byte counters and
		// two-byte gold and scroll entries appear in the same order SaveInfo uses.
		index = 0;
		for (; index < Lv9EnchantInfos.EnchantCnt.Length; index++)
		{
			Lv9EnchantInfos.EnchantCnt[index] = data[Current];
			Current++;
		}
		index = 0;
		for (; index < Lv9EnchantInfos.UseScrollCnt.Length; index++)
		{
			Lv9EnchantInfos.UseScrollCnt[index] = data[Current];
			Current++;
		}
		index = 0;
		for (; index < Lv9EnchantInfos.NotUseScrollCnt.Length; index++)
		{
			Lv9EnchantInfos.NotUseScrollCnt[index] = data[Current];
			Current++;
		}
		index = 0;
		for (; index < Lv9EnchantInfos.UseGold.Length; index++)
		{
			// Two bytes are read per entry and widened into the int array.
			Lv9EnchantInfos.UseGold[index] = BitConverter.ToInt16(data, Current);
			Current += sizeof(short);
		}
		index = 0;
		for (; index < Lv9EnchantInfos.UseScroll.Length; index++)
		{
			Lv9EnchantInfos.UseScroll[index] = BitConverter.ToInt16(data, Current);
			Current += sizeof(short);
		}
		index = 0;
		for (; index < Lv9EnchantInfos.SuccessCnt.Length; index++)
		{
			Lv9EnchantInfos.SuccessCnt[index] = data[Current];
			Current++;
		}
		index = 0;
		for (; index < Lv9EnchantInfos.FailCnt.Length; index++)
		{
			Lv9EnchantInfos.FailCnt[index] = data[Current];
			Current++;
		}
		index = 0;
		for (; index < Lv9EnchantInfos.DestroyCnt.Length; index++)
		{
			Lv9EnchantInfos.DestroyCnt[index] = data[Current];
			Current++;
		}
		index = 0;
		for (; index < Lv9EnchantInfos.RepairCnt.Length; index++)
		{
			Lv9EnchantInfos.RepairCnt[index] = data[Current];
			Current++;
		}

		//구매 정보
		//골드
		foreach (KeyValuePair<ItemManager.ItemCatagory, Dictionary<int, short>> kpair in Buy_Gold_Items)
		{
			// Each entry is a four-byte ID followed by a two-byte count. The loop runs once per
			// seeded key, and each count is stored under the ID read from the file, not by
			// position.
			Dictionary<int, short> dict = kpair.Value;

			index = 0;
			for (; index < dict.Count; index++)
			{
				int ID = BitConverter.ToInt32(data, Current);
				Current += sizeof(int);
				if (dict.ContainsKey(ID) == true)
				{
					dict[ID] = BitConverter.ToInt16(data, Current);
					Current += sizeof(short);
				}
				else
				{
					Current += sizeof(int);
				}
			}
		}

		// Accessory entries are a four-byte ID followed by a one-byte count; the loop runs once
		// per seeded accessory ID.
		index = 0;
		for (; index < Buy_Gold_Accessary_Items.Count; index++)
		{
			int ID = BitConverter.ToInt32(data, Current);
			Current += sizeof(int);
			if (Buy_Gold_Accessary_Items.ContainsKey(ID) == true)
			{
				Buy_Gold_Accessary_Items[ID] = data[Current];
				Current++;
			}
		}

		// Walks classes, then parts, in enumeration order. It reads one five-byte entry per seeded
		// key in each part dictionary.
		foreach (KeyValuePair<ClassType, Dictionary<EquipItem.EquipPartType, Dictionary<int, byte>>> kpair in Buy_Gold_EquipItems)
		{
			Dictionary<EquipItem.EquipPartType, Dictionary<int, byte>> equipPart = kpair.Value;

			foreach (KeyValuePair<EquipItem.EquipPartType, Dictionary<int, byte>> kpair_Part in equipPart)
			{
				Dictionary<int, byte> dict = kpair_Part.Value;

				index = 0;
				for (; index < dict.Count; index++)
				{
					int ID = BitConverter.ToInt32(data, Current);
					Current += sizeof(int);
					if (dict.ContainsKey(ID) == true)
					{
						dict[ID] = data[Current];
						Current++;
					}
					else
					{
						Current += sizeof(int);
					}
				}
			}
		}

		// Cash item entries mirror the gold ones, with a four-byte ID and a two-byte count. They
		// start after the gold equipment block, at offset 2866 for the seeded layout.
		foreach (KeyValuePair<ItemManager.ItemCatagory, Dictionary<int, short>> kpair in Buy_Cash_Items)
		{
			Dictionary<int, short> dict = kpair.Value;
			index = 0;
			for (; index < dict.Count; index++)
			{
				int ID = BitConverter.ToInt32(data, Current);
				Current += sizeof(int);
				if (dict.ContainsKey(ID) == true)
				{
					dict[ID] = BitConverter.ToInt16(data, Current);
					Current += sizeof(short);
				}
				else
				{
					Current += sizeof(int);
				}
			}
		}

		// Cash accessory entries use the same five-byte form as the gold ones.
		index = 0;
		for (; index < Buy_Cash_Accessary_Items.Count; index++)
		{
			int ID = BitConverter.ToInt32(data, Current);
			Current += sizeof(int);
			if (Buy_Cash_Accessary_Items.ContainsKey(ID) == true)
			{
				Buy_Cash_Accessary_Items[ID] = data[Current];
				Current++;
			}
		}

		// Cash equipment entries, five bytes each, come right before the inventory bytes.
		foreach (KeyValuePair<ClassType, Dictionary<EquipItem.EquipPartType, Dictionary<int, byte>>> kpair in Buy_Cash_EquipItems)
		{
			Dictionary<EquipItem.EquipPartType, Dictionary<int, byte>> dic = kpair.Value;

			foreach (KeyValuePair<EquipItem.EquipPartType, Dictionary<int, byte>> kpair_Part in dic)
			{
				Dictionary<int, byte> dict = kpair_Part.Value;

				index = 0;
				for (; index < dict.Count; index++)
				{
					int ID = BitConverter.ToInt32(data, Current);
					Current += sizeof(int);
					if (dict.ContainsKey(ID) == true)
					{
						dict[ID] = data[Current];
						Current++;
					}
					else
					{
						Current += sizeof(int);
					}
				}
			}
		}

		//인벤 사용 정보
		byte value = data[Current];
		Current++;
		// The final seven bytes are inventory purchase counts, in the fixed order Weapon, Helmet,
		// Armor, Shield, Accessary, Etc, RewardBox.
		InvenInfos[MyInfo.InventoryType.Weapon] = value;

		value = data[Current];
		Current++;
		InvenInfos[MyInfo.InventoryType.Helmet] = value;

		value = data[Current];
		Current++;
		InvenInfos[MyInfo.InventoryType.Armor] = value;

		value = data[Current];
		Current++;
		InvenInfos[MyInfo.InventoryType.Shield] = value;

		value = data[Current];
		Current++;
		InvenInfos[MyInfo.InventoryType.Accessary] = value;

		value = data[Current];
		Current++;
		InvenInfos[MyInfo.InventoryType.Etc] = value;

		value = data[Current];
		Current++;
		InvenInfos[MyInfo.InventoryType.RewardBox] = value;
	}

	/// <summary>
	/// Rebuilds the whole file image in Savedata on every call. Current is the write cursor, and
	/// its final value is the byte length passed to FileManager.
	/// </summary>
	void SaveInfo()
	{
		// Header first: the SendHour byte, the LastSendHour int, then the play-time base hour read
		// from _playTime directly, not the elapsed PlayTime getter.
		int Current = 0;

		//sendhour
		Savedata[Current] = SendHour;
		Current += sizeof(byte);
		//lastsendhour
		BitConverter.GetBytes(LastSendHour).CopyTo(Savedata, Current);
		Current += sizeof(int);
		//playTime
		BitConverter.GetBytes(_playTime).CopyTo(Savedata, Current);
		Current += sizeof(int);
		//충전한캐쉬
		BitConverter.GetBytes(CashInfo.Get_Cash_Buy).CopyTo(Savedata, Current);
		Current += sizeof(int);
		//기타이유(이벤트)
		BitConverter.GetBytes(CashInfo.Get_Cash_Etc).CopyTo(Savedata, Current);
		Current += sizeof(int);
		//총량
		BitConverter.GetBytes(CashInfo.Get_Cash_Total).CopyTo(Savedata, Current);
		Current += sizeof(int);
		//인챈트주문서구매에사용
		BitConverter.GetBytes(CashInfo.Use_Cash_Buy_Item_Scroll).CopyTo(Savedata, Current);
		Current += sizeof(int);
		//스킬주문서구매에사용
		BitConverter.GetBytes(CashInfo.Use_Cash_Buy_Skill_Scroll).CopyTo(Savedata, Current);
		Current += sizeof(int);
		BitConverter.GetBytes(CashInfo.Use_Cash_Open_Box_0).CopyTo(Savedata, Current);
		Current += sizeof(int);
		BitConverter.GetBytes(CashInfo.Use_Cash_Open_Box_1).CopyTo(Savedata, Current);
		Current += sizeof(int);
		BitConverter.GetBytes(CashInfo.Use_Cash_Open_Box_2).CopyTo(Savedata, Current);
		Current += sizeof(int);
		BitConverter.GetBytes(CashInfo.Use_Cash_Open_Box_3).CopyTo(Savedata, Current);
		Current += sizeof(int);
		BitConverter.GetBytes(CashInfo.Use_Cash_Open_Box_4).CopyTo(Savedata, Current);
		Current += sizeof(int);
		//일반아이템(기타)
		BitConverter.GetBytes(CashInfo.Use_Cash_Buy_Item).CopyTo(Savedata, Current);
		Current += sizeof(int);
		//인벤구입에사용
		BitConverter.GetBytes(CashInfo.Use_Cash_Buy_Inven).CopyTo(Savedata, Current);
		Current += sizeof(int);
		//기타
		BitConverter.GetBytes(CashInfo.Use_Cash_Etc).CopyTo(Savedata, Current);
		Current += sizeof(int);
		//총량
		BitConverter.GetBytes(CashInfo.Use_Cash_Total).CopyTo(Savedata, Current);
		Current += sizeof(int);
		//스테이지에서 얻은 골드
		BitConverter.GetBytes(GoldInfo.Get_Gold_Stage).CopyTo(Savedata, Current);
		Current += sizeof(int);
		//던전에서 얻은 골드
		BitConverter.GetBytes(GoldInfo.Get_Gold_Dungeon).CopyTo(Savedata, Current);
		Current += sizeof(int);
		//대전에서 얻은 골드
		BitConverter.GetBytes(GoldInfo.Get_Gold_PvP).CopyTo(Savedata, Current);
		Current += sizeof(int);
		//구입하기 골드
		BitConverter.GetBytes(GoldInfo.Get_Gold_Buy).CopyTo(Savedata, Current);
		Current += sizeof(int);
		//기타
		BitConverter.GetBytes(GoldInfo.Get_Gold_Etc).CopyTo(Savedata, Current);
		Current += sizeof(int);
		//토탈
		BitConverter.GetBytes(GoldInfo.Get_Gold_Total).CopyTo(Savedata, Current);
		Current += sizeof(int);
		//무기인챈트
		BitConverter.GetBytes(GoldInfo.Use_Gold_Item_Enchant).CopyTo(Savedata, Current);
		Current += sizeof(int);
		//인첸주문서구매
		BitConverter.GetBytes(GoldInfo.Use_Gold_Buy_Item_Scroll).CopyTo(Savedata, Current);
		Current += sizeof(int);
		//스킬인첸트
		BitConverter.GetBytes(GoldInfo.Use_Gold_Skill_Enchant).CopyTo(Savedata, Current);
		Current += sizeof(int);
		//스킬주문서
		BitConverter.GetBytes(GoldInfo.Use_Gold_Buy_Skill_Scroll).CopyTo(Savedata, Current);
		Current += sizeof(int);
		//상자열기
		BitConverter.GetBytes(GoldInfo.Use_Gold_Open_Box).CopyTo(Savedata, Current);
		Current += sizeof(int);
		//기타아이템
		BitConverter.GetBytes(GoldInfo.Use_Gold_Buy_Item).CopyTo(Savedata, Current);
		Current += sizeof(int);
		//기타
		BitConverter.GetBytes(GoldInfo.Use_Gold_Etc).CopyTo(Savedata, Current);
		Current += sizeof(int);
		//모두
		BitConverter.GetBytes(GoldInfo.Use_Gold_Total).CopyTo(Savedata, Current);
		Current += sizeof(int);

		// Seven bytes per stage record. ClearTime is written through GetBytes(short), so it takes
		// two bytes.
		int index = 0;
		foreach (StatisticsStageInfo info in StageInfos)
		{
			Savedata[Current] = info.PlayCnt;
			Current++;
			Savedata[Current] = info.ClearCnt;
			Current++;
			Savedata[Current] = info.RebirthCnt;
			Current++;
			Savedata[Current] = info.ContinueCnt;
			Current++;
			BitConverter.GetBytes(info.ClearTime).CopyTo(Savedata, Current);
			Current += sizeof(short);
			Savedata[Current] = info.ClearLevel;
			Current++;
			index++;
		}

		index = 0;
		foreach (StatisticsDungeonInfo info in DungeonInfos)
		{
			Savedata[Current] = info.ContinueCnt;
			Current++;
			Savedata[Current] = info.RebirthCnt;
			Current++;
			Savedata[Current] = info.ClearLevel;
			Current++;
			index++;
		}

		// Writes the eight character blocks in dictionary enumeration order; LoadInfo relies on
		// walking Values in that same order.
		foreach (KeyValuePair<ClassType, StatisticsCharacterInfo> kpair in CharacterInfos)
		{
			Savedata[Current] = kpair.Value.IsOpen;
			Current++;
			Savedata[Current] = kpair.Value.Open_Level;
			Current++;
			BitConverter.GetBytes(kpair.Value.Use_level_Cash).CopyTo(Savedata, Current);
			Current += sizeof(short);
			BitConverter.GetBytes(kpair.Value.Use_Scroll_Item_Enchant_Cnt).CopyTo(Savedata, Current);
			Current += sizeof(short);
			BitConverter.GetBytes(kpair.Value.NotUse_Scroll_Item_Enchant_Cnt).CopyTo(Savedata, Current);
			Current += sizeof(short);
			BitConverter.GetBytes(kpair.Value.Use_Item_Enchant_Gold).CopyTo(Savedata, Current);
			Current += sizeof(int);
			BitConverter.GetBytes(kpair.Value.Use_Item_Enchant_Scroll).CopyTo(Savedata, Current);
			Current += sizeof(int);
			BitConverter.GetBytes(kpair.Value.Success_Item_Enchant_Cnt).CopyTo(Savedata, Current);
			Current += sizeof(short);
			BitConverter.GetBytes(kpair.Value.Fail_Item_Enchant_Cnt).CopyTo(Savedata, Current);
			Current += sizeof(short);
			Savedata[Current] = kpair.Value.Destroy_Cnt;
			Current++;
			Savedata[Current] = kpair.Value.Repair_Cnt;
			Current++;
			BitConverter.GetBytes(kpair.Value.Use_Scroll_Skill_Enchant_Cnt).CopyTo(Savedata, Current);
			Current += sizeof(short);
			BitConverter.GetBytes(kpair.Value.NotUse_Scroll_Skill_Enchant_Cnt).CopyTo(Savedata, Current);
			Current += sizeof(short);
			BitConverter.GetBytes(kpair.Value.Use_Skill_Enchant_Gold).CopyTo(Savedata, Current);
			Current += sizeof(int);
			BitConverter.GetBytes(kpair.Value.Use_Skill_Enchant_Scroll).CopyTo(Savedata, Current);
			Current += sizeof(int);
			BitConverter.GetBytes(kpair.Value.Success_Skill_Enchant_Cnt).CopyTo(Savedata, Current);
			Current += sizeof(short);
			BitConverter.GetBytes(kpair.Value.Fail_Skill_Enchant_Cnt).CopyTo(Savedata, Current);
			Current += sizeof(short);

			index = 0;
			foreach (byte value in kpair.Value.Weapon_Lv)
			{
				Savedata[Current] = value;
				Current++;
				index++;
			}
			index = 0;
			foreach (byte value in kpair.Value.Helmat_Lv)
			{
				Savedata[Current] = value;
				Current++;
				index++;
			}
			index = 0;
			foreach (byte value in kpair.Value.Armor_Lv)
			{
				Savedata[Current] = value;
				Current++;
				index++;
			}
			index = 0;
			foreach (byte value in kpair.Value.Skill_Lv)
			{
				Savedata[Current] = value;
				Current++;
				index++;
			}
		}
		// EnchantCnt, UseScrollCnt, RepairCnt for each of the nine tiers, 33 bytes per tier.
		foreach (StatisticsEnchantInfo info in EnchantInfos)
		{
			index = 0;
			foreach (byte value in info.EnchantCnt)
			{
				Savedata[Current] = value;
				Current++;
				index++;
			}
			index = 0;
			foreach (byte value in info.UseScrollCnt)
			{
				Savedata[Current] = value;
				Current++;
				index++;
			}

			index = 0;
			foreach (byte value in info.RepairCnt)
			{
				Savedata[Current] = value;
				Current++;
				index++;
			}
		}

		// The tier-9 arrays follow, in the order LoadInfo reads them.
		index = 0;
		foreach (byte value in Lv9EnchantInfos.EnchantCnt)
		{
			Savedata[Current] = value;
			Current++;
			index++;
		}
		index = 0;
		foreach (byte value in Lv9EnchantInfos.UseScrollCnt)
		{
			Savedata[Current] = value;
			Current++;
			index++;
		}
		index = 0;
		foreach (byte value in Lv9EnchantInfos.NotUseScrollCnt)
		{
			Savedata[Current] = value;
			Current++;
			index++;
		}
		index = 0;
		foreach (int value in Lv9EnchantInfos.UseGold)
		{
			//가져올때 Short -> List에 넣을때도 Short으로 넣을거임(걍 양이 적으니까)
			BitConverter.GetBytes(value).CopyTo(Savedata, Current);
			Current += sizeof(short);
			index++;
		}
		index = 0;
		foreach (int value in Lv9EnchantInfos.UseScroll)
		{
			//가져올때 Short -> List에 넣을때도 Short으로 넣을거임(걍 양이 적으니까)
			BitConverter.GetBytes(value).CopyTo(Savedata, Current);
			Current += sizeof(short);
			index++;
		}
		index = 0;
		foreach (byte value in Lv9EnchantInfos.SuccessCnt)
		{
			Savedata[Current] = value;
			Current++;
			index++;
		}
		index = 0;
		foreach (byte value in Lv9EnchantInfos.FailCnt)
		{
			Savedata[Current] = value;
			Current++;
			index++;
		}
		index = 0;
		foreach (byte value in Lv9EnchantInfos.DestroyCnt)
		{
			Savedata[Current] = value;
			Current++;
			index++;
		}
		index = 0;
		foreach (byte value in Lv9EnchantInfos.RepairCnt)
		{
			Savedata[Current] = value;
			Current++;
			index++;
		}

		//구매정보
		//골드
		foreach (KeyValuePair<ItemManager.ItemCatagory, Dictionary<int, short>> kpair in Buy_Gold_Items)
		{
			// Writes every entry currently in each category, including any added at run time, as a
			// four-byte ID plus a two-byte count.
			Dictionary<int, short> dict = kpair.Value;

			foreach (KeyValuePair<int, short> item in dict)
			{
				BitConverter.GetBytes(item.Key).CopyTo(Savedata, Current);
				Current += sizeof(int);
				BitConverter.GetBytes(item.Value).CopyTo(Savedata, Current);
				Current += sizeof(short);
			}
		}
		// Each accessory becomes a four-byte ID plus a one-byte count.
		foreach (KeyValuePair<int, byte> kpair in Buy_Gold_Accessary_Items)
		{
			BitConverter.GetBytes(kpair.Key).CopyTo(Savedata, Current);
			Current += sizeof(int);
			Savedata[Current] = kpair.Value;
			Current++;
		}
		// Class, part and key nesting matches the loops LoadInfo uses to read this section back.
		foreach (KeyValuePair<ClassType, Dictionary<EquipItem.EquipPartType, Dictionary<int, byte>>> kpair in Buy_Gold_EquipItems)
		{
			Dictionary<EquipItem.EquipPartType, Dictionary<int, byte>> dic = kpair.Value;

			foreach (KeyValuePair<EquipItem.EquipPartType, Dictionary<int, byte>> kpair_int in dic)
			{
				Dictionary<int, byte> dict = kpair_int.Value;
				foreach (KeyValuePair<int, byte> item in dict)
				{
					BitConverter.GetBytes(item.Key).CopyTo(Savedata, Current);
					Current += sizeof(int);
					Savedata[Current] = item.Value;
					Current++;
				}
			}
		}

		//캐쉬
		foreach (KeyValuePair<ItemManager.ItemCatagory, Dictionary<int, short>> kpair in Buy_Cash_Items)
		{
			// The cash section begins after all gold purchase data.
			Dictionary<int, short> dict = kpair.Value;

			foreach (KeyValuePair<int, short> item in dict)
			{
				BitConverter.GetBytes(item.Key).CopyTo(Savedata, Current);
				Current += sizeof(int);
				BitConverter.GetBytes(item.Value).CopyTo(Savedata, Current);
				Current += sizeof(short);
			}
		}

		// Cash accessories use the same five-byte entry form as the gold ones.
		foreach (KeyValuePair<int, byte> kpair in Buy_Cash_Accessary_Items)
		{
			BitConverter.GetBytes(kpair.Key).CopyTo(Savedata, Current);
			Current += sizeof(int);
			Savedata[Current] = kpair.Value;
			Current++;
		}

		// The last dictionary section before the seven inventory bytes.
		foreach (KeyValuePair<ClassType, Dictionary<EquipItem.EquipPartType, Dictionary<int, byte>>> kpair in Buy_Cash_EquipItems)
		{
			Dictionary<EquipItem.EquipPartType, Dictionary<int, byte>> dic = kpair.Value;

			foreach (KeyValuePair<EquipItem.EquipPartType, Dictionary<int, byte>> kpair_int in dic)
			{
				Dictionary<int, byte> dict = kpair_int.Value;
				foreach (KeyValuePair<int, byte> item in dict)
				{
					BitConverter.GetBytes(item.Key).CopyTo(Savedata, Current);
					Current += sizeof(int);
					Savedata[Current] = item.Value;
					Current++;
				}
			}
		}


		//인벤 정보
		Savedata[Current] = InvenInfos[MyInfo.InventoryType.Weapon];
		Current += 1;

		Savedata[Current] = InvenInfos[MyInfo.InventoryType.Helmet];
		Current += 1;

		Savedata[Current] = InvenInfos[MyInfo.InventoryType.Armor];
		Current += 1;

		Savedata[Current] = InvenInfos[MyInfo.InventoryType.Shield];
		Current += 1;

		Savedata[Current] = InvenInfos[MyInfo.InventoryType.Accessary];
		Current += 1;

		Savedata[Current] = InvenInfos[MyInfo.InventoryType.Etc];
		Current += 1;

		Savedata[Current] = InvenInfos[MyInfo.InventoryType.RewardBox];
		Current += 1;

		// The seven inventory counts above were written in the fixed type order LoadInfo expects.
		// Only the Current bytes actually filled are saved, so the file length tracks the layout.
		FileManager.instance.Save(Path, Savedata, Current);
	}

	#region 획득시 저장
	/// <summary>
	/// 스테이지 획득체크
	/// </summary>
	/// <param name="val"></param>
	public void Get_Gold_Stage(int val)
	{
		// Every Get_Gold_* method follows the same pattern: add to its own category and to
		// Get_Gold_Total, then save the file.
		GoldInfo.Get_Gold_Stage += val;
		GoldInfo.Get_Gold_Total += val;
		SaveInfo();
	}

	/// <summary>
	/// 던전 획득체크
	/// </summary>
	/// <param name="val"></param>
	public void Get_Gold_Dungeon(int val)
	{
		// Dungeon earnings are tallied separately from stage earnings, but both add to the same
		// total.
		GoldInfo.Get_Gold_Dungeon += val;
		GoldInfo.Get_Gold_Total += val;
		SaveInfo();
	}

	/// <summary>
	/// 대전 획득체크
	/// </summary>
	/// <param name="val"></param>
	public void Get_Gold_PvP(int val)
	{
		// PvP gold also adds to Get_Gold_Total, keeping that total equal to the sum of all
		// category calls.
		GoldInfo.Get_Gold_PvP += val;
		GoldInfo.Get_Gold_Total += val;
		SaveInfo();
	}

	/// <summary>
	/// 추가 구입으로 획득
	/// </summary>
	/// <param name="val"></param>
	public void Get_Gold_Buy(int val)
	{
		// Buy gold goes into its own category, separate from stage, dungeon and PvP earnings, and
		// into the shared total.
		GoldInfo.Get_Gold_Buy += val;
		GoldInfo.Get_Gold_Total += val;
		SaveInfo();
	}

	/// <summary>
	/// 기타 획득체크
	/// </summary>
	/// <param name="val"></param>
	public void Get_Gold_Etc(int val)
	{
		// The catch-all earning category also feeds the shared total.
		GoldInfo.Get_Gold_Etc += val;
		GoldInfo.Get_Gold_Total += val;
		SaveInfo();
	}
	#endregion

	#region 사용시 저장
	/// <summary>
	/// 아이템 강화사용
	/// </summary>
	/// <param name="val"></param>
	public void Use_Gold_Item_Enchant(int val)
	{
		// Spending methods mirror the earning ones: add to the category, add to Use_Gold_Total,
		// then save.
		GoldInfo.Use_Gold_Item_Enchant += val;
		GoldInfo.Use_Gold_Total += val;
		SaveInfo();
	}

	/// <summary>
	///아이템 강화주문서 구입하기
	/// </summary>
	/// <param name="val"></param>
	public void Use_Gold_Buy_Item_Scroll(int val)
	{
		// The scroll-purchase category is also raised by Use_Gold_Buy_Item when an item-target
		// scroll is bought.
		GoldInfo.Use_Gold_Buy_Item_Scroll += val;
		GoldInfo.Use_Gold_Total += val;
		SaveInfo();
	}

	/// <summary>
	///스킬 강화사용
	/// </summary>
	/// <param name="val"></param>
	public void Use_Gold_Skill_Enchant(int val)
	{
		// Skill enchant spending adds to its own category and to Use_Gold_Total.
		GoldInfo.Use_Gold_Skill_Enchant += val;
		GoldInfo.Use_Gold_Total += val;
		SaveInfo();
	}

	/// <summary>
	///스킬 강화주문서 구입하기
	/// </summary>
	/// <param name="val"></param>
	public void Use_Gold_Buy_Skill_Scroll(int val)
	{
		// Use_Gold_Buy_Item also raises this category for scrolls whose target is not Item.
		GoldInfo.Use_Gold_Buy_Skill_Scroll += val;
		GoldInfo.Use_Gold_Total += val;
		SaveInfo();
	}

	/// <summary>
	/// 상자열기
	/// </summary>
	/// <param name="val"></param>
	public void Use_Gold_Open_Box(int val)
	{
		// Box-opening spending adds to its own category and to Use_Gold_Total.
		GoldInfo.Use_Gold_Open_Box += val;
		GoldInfo.Use_Gold_Total += val;
		SaveInfo();
	}
	/// <summary>
	/// 구입하기
	/// </summary>
	/// <param name="val"></param>
	public void Collect_Gold_Buy(int val)
	{
		// Only Use_Gold_Total is lowered; no category counter changes. Example: a total of 500 and
		// val 120 leaves 380.
		GoldInfo.Use_Gold_Total -= val;
		SaveInfo();
	}
	/// <summary>
	///아이템 구입
	/// </summary>
	/// <param name="item"></param>
	public void Use_Gold_Buy_Item(Item item)
	{
		//추가하기
		BuyGoldItem(item);

		// Enchant scrolls aimed at items are billed as item scrolls. Every other scroll
		// target is billed as a skill scroll.
		if (item.Catagory == ItemManager.ItemCatagory.EnchantScroll)
		{
			if ((item as EnchantScroll).Target == EnchantScroll.TargetType.Item)
			{
				GoldInfo.Use_Gold_Buy_Item_Scroll += item.GoldPrice;
			}
			else
			{
				GoldInfo.Use_Gold_Buy_Skill_Scroll += item.GoldPrice;
			}
		}
		else
		{
			// Any non-scroll purchase adds its GoldPrice to the general item category.
			GoldInfo.Use_Gold_Buy_Item += item.GoldPrice;
		}

		// Equipment purchases are also counted per item ID. Accessories go to the flat accessory
		// map, other parts to the class and part map; IDs that were not seeded are skipped.
		if (item.Catagory == ItemManager.ItemCatagory.EquipItem)
		{
			EquipItem item22 = item as EquipItem;
			if (item22.EquipPart == EquipItem.EquipPartType.Accessary)
			{
				if (Buy_Gold_Accessary_Items.ContainsKey(item.ItemID))
				{
					if (Buy_Gold_Accessary_Items[item.ItemID] < 255)
						Buy_Gold_Accessary_Items[item.ItemID]++;
				}
			}
			else
			{
				if (Buy_Gold_EquipItems.ContainsKey(item22.EquipClass) == true)
				{
					if (Buy_Gold_EquipItems[item22.EquipClass].ContainsKey(item22.EquipPart) == true)
					{
						if (Buy_Gold_EquipItems[item22.EquipClass][item22.EquipPart].ContainsKey(item.ItemID) == true)
						{
							if (Buy_Gold_EquipItems[item22.EquipClass][item22.EquipPart][item.ItemID] < 255)
							{
								Buy_Gold_EquipItems[item22.EquipClass][item22.EquipPart][item.ItemID]++;
							}
						}
					}
				}
			}
		}
		// The full GoldPrice is added to the total once, whichever category it was billed to.
		// BuyGoldItem may already have saved once before this final save.
		GoldInfo.Use_Gold_Total += item.GoldPrice;
		SaveInfo();
	}

	/// <summary>
	/// 기타사용
	/// </summary>
	/// <param name="val"></param>
	public void Use_Gold_Etc(int val)
	{
		// Catch-all spending adds to its own category and to Use_Gold_Total.
		GoldInfo.Use_Gold_Etc += val;
		GoldInfo.Use_Gold_Total += val;
		SaveInfo();
	}

	/// <summary>
	/// 충전
	/// </summary>
	/// <param name="val"></param>
	public void Get_Cash_Buy(int val)
	{
		// Cash methods mirror the gold ones: add to the category, add to Get_Cash_Total or
		// Use_Cash_Total, then save.
		CashInfo.Get_Cash_Buy += val;
		CashInfo.Get_Cash_Total += val;
		SaveInfo();
	}

	/// <summary>
	/// 기타 획득(?)
	/// </summary>
	/// <param name="val"></param>
	public void Get_Cash_Etc(int val)
	{
		// Any non-purchase cash income goes here and into Get_Cash_Total.
		CashInfo.Get_Cash_Etc += val;
		CashInfo.Get_Cash_Total += val;
		SaveInfo();
	}

	/// <summary>
	/// 주문서 구입사용
	/// </summary>
	/// <param name="val"></param>
	public void Use_Cash_Buy_Item_Scroll(int val)
	{
		// Called directly for item-scroll cash spending; Use_Cash_Buy_Item also raises this
		// category.
		CashInfo.Use_Cash_Buy_Item_Scroll += val;
		CashInfo.Use_Cash_Total += val;
		SaveInfo();
	}

	/// <summary>
	/// 주문서 구입사용
	/// </summary>
	/// <param name="val"></param>
	public void Use_Cash_Buy_Skill_Scroll(int val)
	{
		// The skill-scroll counterpart, also raised by Use_Cash_Buy_Item for scrolls whose target
		// is not Item.
		CashInfo.Use_Cash_Buy_Skill_Scroll += val;
		CashInfo.Use_Cash_Total += val;
		SaveInfo();
	}

	/// <summary>
	/// 보물함 열기
	/// </summary>
	/// <param name="val"></param>
	public void Use_Cash_Open_Box(int itemlv, int val)
	{
		// Integer division picks the bucket. Example: itemlv 25 gives 2, itemlv 47 gives 4, and
		// any level of 40 or more falls to bucket 4.
		int lv = itemlv / 10;
		if (lv == 0)
		{
			Use_Cash_Open_Box_0(val);
		}
		else if (lv == 1)
		{
			Use_Cash_Open_Box_1(val);
		}
		else if (lv == 2)
		{
			Use_Cash_Open_Box_2(val);
		}
		else if (lv == 3)
		{
			Use_Cash_Open_Box_3(val);
		}
		else
			Use_Cash_Open_Box_4(val);
		// The bucket helpers do not save, so this single save covers whichever one ran.
		SaveInfo();
	}

	public void Use_Cash_Open_Box_0(int val)
	{
		// Each bucket helper adds val to its bucket and to Use_Cash_Total but writes nothing to
		// disk; callers using these directly must save separately.
		CashInfo.Use_Cash_Open_Box_0 += val;
		CashInfo.Use_Cash_Total += val;
	}

	public void Use_Cash_Open_Box_1(int val)
	{
		CashInfo.Use_Cash_Open_Box_1 += val;
		CashInfo.Use_Cash_Total += val;
	}

	public void Use_Cash_Open_Box_2(int val)
	{
		CashInfo.Use_Cash_Open_Box_2 += val;
		CashInfo.Use_Cash_Total += val;
	}

	public void Use_Cash_Open_Box_3(int val)
	{
		CashInfo.Use_Cash_Open_Box_3 += val;
		CashInfo.Use_Cash_Total += val;
	}

	public void Use_Cash_Open_Box_4(int val)
	{
		CashInfo.Use_Cash_Open_Box_4 += val;
		CashInfo.Use_Cash_Total += val;
	}

	/// <summary>
	/// 상점 아이템 구입
	/// </summary>
	/// <param name="val"></param>
	public void Use_Cash_Buy_Item(Item item, int val)
	{
		//추가하기
		BuyCashItem(item);

		// Uses the same scroll split as the gold version, but it bills the passed val rather than
		// the item's price.
		if (item.Catagory == ItemManager.ItemCatagory.EnchantScroll)
		{
			if ((item as EnchantScroll).Target == EnchantScroll.TargetType.Item)
			{
				CashInfo.Use_Cash_Buy_Item_Scroll += val;
			}
			else
			{
				CashInfo.Use_Cash_Buy_Skill_Scroll += val;
			}
		}
		else
		{
			CashInfo.Use_Cash_Buy_Item += val;
		}

		// Counts equipment purchases per item ID in the cash maps. IDs missing at any level are
		// skipped, and counts stop at 255.
		if (item.Catagory == ItemManager.ItemCatagory.EquipItem)
		{
			EquipItem item22 = item as EquipItem;
			if (item22.EquipPart == EquipItem.EquipPartType.Accessary)
			{
				if (Buy_Cash_Accessary_Items.ContainsKey(item.ItemID))
				{
					if (Buy_Cash_Accessary_Items[item.ItemID] < 255)
						Buy_Cash_Accessary_Items[item.ItemID]++;
				}
			}
			else
			{
				if (Buy_Cash_EquipItems.ContainsKey(item22.EquipClass) == true)
				{
					if (Buy_Cash_EquipItems[item22.EquipClass].ContainsKey(item22.EquipPart) == true)
					{
						if (Buy_Cash_EquipItems[item22.EquipClass][item22.EquipPart].ContainsKey(item.ItemID) == true)
						{
							if (Buy_Cash_EquipItems[item22.EquipClass][item22.EquipPart][item.ItemID] < 255)
							{
								Buy_Cash_EquipItems[item22.EquipClass][item22.EquipPart][item.ItemID]++;
							}
						}
					}
				}
			}
		}
		// Adds val to the cash total once, after the category was chosen.
		CashInfo.Use_Cash_Total += val;
		SaveInfo();
	}

	/// <summary>
	/// 캐릭터 인벤 구입
	/// </summary>
	/// <param name="val"></param>
	public void Use_Cash_Buy_Inven(MyInfo.InventoryType type, int val)
	{
		// An unknown inventory type still has its cash recorded below; only the per-type count is
		// skipped.
		if (InvenInfos.ContainsKey(type))
		{
			if (InvenInfos[type] < 255)
				InvenInfos[type]++;
		}

		CashInfo.Use_Cash_Buy_Inven += val;
		CashInfo.Use_Cash_Total += val;
		SaveInfo();
	}

	/// <summary>
	/// 기타 사용
	/// </summary>
	/// <param name="val"></param>
	public void Use_Cash_Etc(int val)
	{
		// Catch-all cash spending adds to its own category and to Use_Cash_Total.
		CashInfo.Use_Cash_Etc += val;
		CashInfo.Use_Cash_Total += val;
		SaveInfo();
	}
	#endregion

	#region 스테이지 저장
	/// <summary>
	/// 스테이지 플레이 횟수 증가
	/// </summary>
	public void AddStagePalyCnt()
	{
		// Stage counters are recorded only in normal mode; hard-mode play leaves StageInfos
		// untouched.
		if (MyInfo.instance.HardMode < 1)
		{
			byte area = MyInfo.instance.SelectArea;
			byte stage = MyInfo.instance.SelectStage;

			// A stage value of 10 or more would run into the next area's slots, so it is rejected.
			if (stage >= 10)
			{
				return;
			}

			// Example: area 2, stage 7 gives slot 27. With 50 slots, areas 0 to 4 fit.
			byte index = (byte)(area * 10 + stage);

			// The save happens only when the counter actually changed, so a full counter costs no
			// file write.
			if (StageInfos[index].PlayCnt < 255)
			{
				StageInfos[index].PlayCnt++;
				SaveInfo();
			}
		}
	}

	/// <summary>
	/// 스테이지 클리어 횟수 증가
	/// </summary>
	public void AddStageClearCnt()
	{
		if (MyInfo.instance.HardMode < 1)
		{
			byte area = MyInfo.instance.SelectArea;
			byte stage = MyInfo.instance.SelectStage;

			if (stage >= 10)
			{
				return;
			}

			byte index = (byte)(area * 10 + stage);

			// On the first clear, the elapsed play hours and the character level sum are captured
			// once. Later clears leave them as they are.
			if (StageInfos[index].ClearCnt == 0)
			{
				// Stores the hours since file creation, as the PlayTime getter computes them.
				StageInfos[index].ClearTime = (short)PlayTime;
				StageInfos[index].ClearLevel = (byte)MyInfo.instance.SumLevel;
			}
			if (StageInfos[index].ClearCnt < 255)
			{
				StageInfos[index].ClearCnt++;
				SaveInfo();
			}
		}
	}

	/// <summary>
	/// 스테이지 리버스 횟수 증가
	/// </summary>
	public void AddStageRebirthcnt()
	{
		// Uses the same normal-mode check and slot formula as the play and clear counters.
		if (MyInfo.instance.HardMode < 1)
		{
			byte area = MyInfo.instance.SelectArea;
			byte stage = MyInfo.instance.SelectStage;

			if (stage >= 10)
			{
				return;
			}

			byte index = (byte)(area * 10 + stage);

			if (StageInfos[index].RebirthCnt < 255)
			{
				StageInfos[index].RebirthCnt++;
				SaveInfo();
			}

		}
	}

	/// <summary>
	/// 스테이지 컨티뉴 횟수 증가
	/// </summary>
	public void AddStageContinuecnt()
	{
		// Counted per stage slot, capped at 255, and saved only on change.
		if (MyInfo.instance.HardMode < 1)
		{
			byte area = MyInfo.instance.SelectArea;
			byte stage = MyInfo.instance.SelectStage;

			if (stage >= 10)
			{
				return;
			}

			byte index = (byte)(area * 10 + stage);

			if (StageInfos[index].ContinueCnt < 255)
			{
				StageInfos[index].ContinueCnt++;
				SaveInfo();
			}
		}
	}
	#endregion

	#region 던전 저장
	/// <summary>
	/// 던전 완료
	/// </summary>
	/// <param name="num"></param>
	public void SetDungeonClear(int num)
	{
		// Numbers of 10 or more are ignored; the first clear level is kept and later clears change
		// nothing.
		if (num < DungeonInfos.Length)
		{
			if (DungeonInfos[num].ClearLevel == 0)
			{
				// Captures the summed character level at the moment of the first recorded clear.
				DungeonInfos[num].ClearLevel = (byte)MyInfo.instance.SumLevel;
				SaveInfo();
			}
		}
	}
	/// <summary>
	/// 던전 리버스 횟수 증가
	/// </summary>
	public void AddDungeonRebirthcnt(int num)
	{
		// Counts rebirths per dungeon, up to 255, saving only when the count moves.
		if (num < DungeonInfos.Length)
		{
			if (DungeonInfos[num].RebirthCnt < 255)
			{
				DungeonInfos[num].RebirthCnt++;
				SaveInfo();
			}
		}
	}

	/// <summary>
	/// 던전 컨티뉴 횟수 증가
	/// </summary>
	public void AddDungeonContinuecnt(int num)
	{
		// Counts continues per dungeon, with the same bound and cap as rebirths.
		if (num < DungeonInfos.Length)
		{
			if (DungeonInfos[num].ContinueCnt < 255)
			{
				DungeonInfos[num].ContinueCnt++;
				SaveInfo();
			}
		}
	}
	#endregion
	#region 캐릭터 인첸트, 리버스
	/// <summary>
	/// 캐릭터 오픈
	/// </summary>
	public void CharacterOpen(ClassType classtype, byte level)
	{
		// Ignores classes missing from CharacterInfos. Calling it again overwrites Open_Level with
		// the new level.
		if (CharacterInfos.ContainsKey(classtype))
		{
			CharacterInfos[classtype].IsOpen = 1;
			CharacterInfos[classtype].Open_Level = level;
			SaveInfo();
		}
	}

	/// <summary>
	/// 캐릭터 레벨업 다이아몬드 증가
	/// </summary>
	public void AddLevelCash(ClassType classtype, int cash)
	{
		if (CharacterInfos.ContainsKey(classtype))
		{
			// The amount is cast to short before being added. Unknown classes are ignored without
			// saving.
			CharacterInfos[classtype].Use_level_Cash += (short)cash;
			SaveInfo();
		}
	}

	/// <summary>
	/// 장비 인첸트 시도
	/// </summary>
	/// <param name="scrollcnt"></param>
	/// <param name="result"></param>
	public void AddItemEncantCnt(ClassType classtype, EquipItem item, int scrollcnt, int gold, byte result)
	{
		// Records one equipment enchant attempt. result 0 counts as success, 1 as failure, and any
		// other value as destruction. The adjusted level indexes the per-tier counters, and a
		// compressed form updates the character's best level per part.
		if (CharacterInfos.ContainsKey(classtype))
		{
			// 어떤레벨 아이템 인지 찾음
			int chacheindex;
			// Tier index: levels 0–6 map to themselves, and level 7 or more maps to 1 + level / 7.
			// Example: ItemLV 21 gives 1 + 3 = 4, and ItemLV 56 gives 9.
			if (item.ItemLV < 7)
				chacheindex = item.ItemLV;
			else
				chacheindex = 1 + item.ItemLV / 7;

			int enchantlv = item.EnchantLV;
			// A success without scrolls raises the recorded level by one, a failure lowers it by
			// one, and other cases keep the item's current EnchantLV.
			if (result == 0 && scrollcnt <= 0)
			{
				enchantlv++;
			}
			else if (result == 1)
			{
				enchantlv--;
			}

			// Levels above 10 are capped so they fit the 11-slot per-level arrays.
			if (enchantlv > 10)
			{
				enchantlv = 10;
			}

			//각 대장간 아이템 쓴 회수 증가
			if (chacheindex < 9)
			{
				// Tiers 0–8 count attempts in EnchantInfos; tier 9 uses the detailed Lv9 record,
				// which also sums gold and scrolls per level.
				if (EnchantInfos[chacheindex].EnchantCnt[enchantlv] < 255)
				{
					EnchantInfos[chacheindex].EnchantCnt[enchantlv]++;
				}
			}
			else if (chacheindex == 9)
			{
				if (Lv9EnchantInfos.EnchantCnt[enchantlv] < 255)
				{
					Lv9EnchantInfos.EnchantCnt[enchantlv]++;
				}
				Lv9EnchantInfos.UseGold[enchantlv] += gold;
				Lv9EnchantInfos.UseScroll[enchantlv] += scrollcnt;
			}

			// A positive scrollcnt counts as a scroll-assisted attempt; zero or less counts as an
			// unassisted one.
			if (scrollcnt > 0)
			{
				if (CharacterInfos[classtype].Use_Scroll_Item_Enchant_Cnt < 255)
				{
					CharacterInfos[classtype].Use_Scroll_Item_Enchant_Cnt++;
				}
				if (chacheindex < 9)
				{
					if (EnchantInfos[chacheindex].UseScrollCnt[enchantlv] < 255)
					{
						EnchantInfos[chacheindex].UseScrollCnt[enchantlv]++;
					}
				}
				else if (chacheindex == 9)
				{
					//사용회수 증가
					if (Lv9EnchantInfos.UseScrollCnt[enchantlv] < 255)
					{
						Lv9EnchantInfos.UseScrollCnt[enchantlv]++;
					}
				}
			}
			else
			{
				// Per-level unassisted counts exist only for tier 9; lower tiers keep only the
				// character-wide tally.
				if (CharacterInfos[classtype].NotUse_Scroll_Item_Enchant_Cnt < 255)
				{
					CharacterInfos[classtype].NotUse_Scroll_Item_Enchant_Cnt++;
				}
				if (chacheindex == 9)
				{
					//미사용회수 증가
					if (Lv9EnchantInfos.NotUseScrollCnt[enchantlv] < 255)
					{
						Lv9EnchantInfos.NotUseScrollCnt[enchantlv]++;
					}
				}
			}

			// The outcome counters follow the same tier rule: always per character, and per level
			// only for tier 9.
			if (result == 0)
			{
				if (CharacterInfos[classtype].Success_Item_Enchant_Cnt < 255)
				{
					CharacterInfos[classtype].Success_Item_Enchant_Cnt++;
				}
				if (chacheindex == 9)
				{
					//성공회수 증가
					if (Lv9EnchantInfos.SuccessCnt[enchantlv] < 255)
					{
						Lv9EnchantInfos.SuccessCnt[enchantlv]++;
					}
				}
			}
			else if (result == 1)
			{
				if (CharacterInfos[classtype].Fail_Item_Enchant_Cnt < 255)
				{
					CharacterInfos[classtype].Fail_Item_Enchant_Cnt++;
				}
				if (chacheindex == 9)
				{
					//실패회수 증가
					if (Lv9EnchantInfos.FailCnt[enchantlv] < 255)
					{
						Lv9EnchantInfos.FailCnt[enchantlv]++;
					}
				}
			}
			else
			{
				if (CharacterInfos[classtype].Destroy_Cnt < 255)
				{
					CharacterInfos[classtype].Destroy_Cnt++;
				}
				if (chacheindex == 9)
				{
					//파괴회수 증가
					if (Lv9EnchantInfos.DestroyCnt[enchantlv] < 255)
					{
						Lv9EnchantInfos.DestroyCnt[enchantlv]++;
					}
				}
			}

			//둘다 사용회수 증가
			CharacterInfos[classtype].Use_Item_Enchant_Gold += gold;
			// Gold and scroll totals are summed for every attempt, whatever the outcome.
			CharacterInfos[classtype].Use_Item_Enchant_Scroll += scrollcnt;

			//인챈레벨 체크
			if (0 < enchantlv && enchantlv < 3)
			{
				// Compresses the level before storing it: 1–2 become 1, 3 or more drop by one, and
				// 0 stays 0. Example: level 6 is stored as 5.
				enchantlv = 1;
			}
			else if (3 <= enchantlv)
			{
				enchantlv--;
			}

			//타입체크
			if (item.EquipPart == EquipItem.EquipPartType.Weapon)
			{
				// Keeps only the highest compressed level seen per tier. Parts other than Weapon,
				// Helmet and Armor update nothing here.
				if (enchantlv > CharacterInfos[classtype].Weapon_Lv[chacheindex])
				{
					CharacterInfos[classtype].Weapon_Lv[chacheindex] = (byte)enchantlv;
				}
			}
			else if (item.EquipPart == EquipItem.EquipPartType.Helmet)
			{
				if (enchantlv > CharacterInfos[classtype].Helmat_Lv[chacheindex])
				{
					CharacterInfos[classtype].Helmat_Lv[chacheindex] = (byte)enchantlv;
				}
			}
			else if (item.EquipPart == EquipItem.EquipPartType.Armor)
			{
				if (enchantlv > CharacterInfos[classtype].Armor_Lv[chacheindex])
				{
					CharacterInfos[classtype].Armor_Lv[chacheindex] = (byte)enchantlv;
				}
			}
			// One save covers every counter touched above.
			SaveInfo();
		}
	}

	/// <summary>
	/// 장비 리페어 시도
	/// </summary>
	/// <param name="parttype"></param>
	/// <param name="enchantlv"></param>
	public void AddRepairCnt(ClassType classtype, EquipItem.EquipPartType parttype, int ltemlevel, byte enchantlv)
	{
		// Records a repair. It uses the same tier formula as AddItemEncantCnt but makes no level
		// adjustment and no part check.
		if (CharacterInfos.ContainsKey(classtype))
		{
			int cachecnt;
			// Example: ltemlevel 14 gives tier 1 + 14 / 7 = 3.
			if (ltemlevel < 7)
				cachecnt = ltemlevel;
			else
				cachecnt = 1 + ltemlevel / 7;

			byte tempenchantlv = enchantlv;
			// Caps at 10 for the 11-slot per-level repair arrays.
			if (tempenchantlv > 10)
			{
				tempenchantlv = 10;
			}

			if (CharacterInfos[classtype].Repair_Cnt < 255)
			{
				CharacterInfos[classtype].Repair_Cnt++;
			}
			// Tiers 0–8 count in EnchantInfos, tier 9 in Lv9EnchantInfos, and higher tiers only in
			// the character-wide Repair_Cnt.
			if (cachecnt < 9)
			{
				if (EnchantInfos[cachecnt].RepairCnt[tempenchantlv] < 255)
				{
					EnchantInfos[cachecnt].RepairCnt[tempenchantlv]++;
				}
			}
			else if (cachecnt == 9)
			{
				if (Lv9EnchantInfos.RepairCnt[tempenchantlv] < 255)
				{
					Lv9EnchantInfos.RepairCnt[tempenchantlv]++;
				}
			}
			//타입체크는 안함
			SaveInfo();
		}
	}

	/// <summary>
	/// 스킬 인첸트 시도
	/// </summary>
	public void AddSkillEncantCnt(ClassType classtype, int skillnum, byte enchantlv, int scrollcnt, int gold, byte result)
	{
		// Records a skill enchant attempt. It adjusts the level like the equipment version, but
		// any non-zero result counts as failure.
		if (CharacterInfos.ContainsKey(classtype))
		{
			// Example: enchantlv 4 with success and no scrolls is stored as 5; with result 1 it is
			// stored as 3.
			if (result == 0 && scrollcnt <= 0)
			{
				enchantlv++;
			}
			else if (result == 1)
			{
				enchantlv--;
			}
			// Scroll-assisted and unassisted attempts are tallied separately per class.
			if (scrollcnt > 0)
			{
				if (CharacterInfos[classtype].Use_Scroll_Skill_Enchant_Cnt < 255)
				{
					CharacterInfos[classtype].Use_Scroll_Skill_Enchant_Cnt++;
				}
			}
			else
			{
				if (CharacterInfos[classtype].NotUse_Scroll_Skill_Enchant_Cnt < 255)
				{
					CharacterInfos[classtype].NotUse_Scroll_Skill_Enchant_Cnt++;
				}
			}

			// Only result 0 is a success here; every other value, including the destroy code, goes
			// to the failure counter.
			if (result == 0)
			{
				if (CharacterInfos[classtype].Success_Skill_Enchant_Cnt < 255)
				{
					CharacterInfos[classtype].Success_Skill_Enchant_Cnt++;
				}

			}
			else
			{
				if (CharacterInfos[classtype].Fail_Skill_Enchant_Cnt < 255)
				{
					CharacterInfos[classtype].Fail_Skill_Enchant_Cnt++;
				}
			}
			//둘다 사용회수 증가
			CharacterInfos[classtype].Use_Skill_Enchant_Gold += gold;
			// Costs are summed for every attempt regardless of outcome.
			CharacterInfos[classtype].Use_Skill_Enchant_Scroll += scrollcnt;

			// skillnum is one-based, so skill 1 lands in slot 0 and skill 12 in slot 11. The
			// adjusted level overwrites the slot rather than keeping a maximum.
			CharacterInfos[classtype].Skill_Lv[skillnum - 1] = enchantlv;
			SaveInfo();
		}
	}


	/// <summary>
	/// 골드로 아이템 구입
	/// </summary>
	/// <param name="item"></param>
	public void BuyGoldItem(Item item)
	{
		// Non-accessory equipment is counted by tier under its class and part; everything else is
		// counted by category and item ID.
		if (item.Catagory == ItemManager.ItemCatagory.EquipItem && (item as EquipItem).EquipPart != EquipItem.EquipPartType.Accessary)
		{
			EquipItem item22 = item as EquipItem;
			if (Buy_Gold_EquipItems.ContainsKey(item22.EquipClass) == true)
			{
				if (Buy_Gold_EquipItems[item22.EquipClass].ContainsKey(item22.EquipPart) == true)
				{
					int chache;
					// Same tier formula as the enchant methods. Example: ItemLV 28 gives 1 + 4 =
					// 5.
					if (item.ItemLV < 7)
						chache = item.ItemLV;
					else
						chache = 1 + item.ItemLV / 7;
					// The gold part dictionaries hold only keys 0–7, so higher tiers go uncounted
					// here.
					if (Buy_Gold_EquipItems[item22.EquipClass][item22.EquipPart].ContainsKey(chache) == true)
					{
						if (Buy_Gold_EquipItems[item22.EquipClass][item22.EquipPart][chache] < 255)
						{
							Buy_Gold_EquipItems[item22.EquipClass][item22.EquipPart][chache]++;
							SaveInfo();
						}
					}
				}
			}
		}
		else
		{
			// Category and ID must both be seeded; otherwise nothing is counted and nothing is
			// saved.
			if (Buy_Gold_Items.ContainsKey(item.Catagory) == true)
			{
				if (Buy_Gold_Items[item.Catagory].ContainsKey(item.ItemID) == true)
				{
					// Counters here stop at 255.
					if (Buy_Gold_Items[item.Catagory][item.ItemID] < 255)
					{
						Buy_Gold_Items[item.Catagory][item.ItemID]++;
						SaveInfo();
					}
				}
			}
		}
	}

	/// <summary>
	/// 캐쉬로 아이템 구입
	/// </summary>
	/// <param name="item"></param>
	public void BuyCashItem(Item item)
	{
		// Mirrors BuyGoldItem for cash purchases, except that unseen non-equipment IDs are added
		// instead of skipped.
		if (item.Catagory == ItemManager.ItemCatagory.EquipItem && (item as EquipItem).EquipPart != EquipItem.EquipPartType.Accessary)
		{
			EquipItem item22 = item as EquipItem;
			if (Buy_Cash_EquipItems.ContainsKey(item22.EquipClass) == true)
			{
				if (Buy_Cash_EquipItems[item22.EquipClass].ContainsKey(item22.EquipPart) == true)
				{
					int chache;
					if (item.ItemLV < 7)
						chache = item.ItemLV;
					else
						chache = 1 + item.ItemLV / 7;
					// The cash part dictionaries hold only keys 8 and 9, so only tiers 8 and 9 are
					// counted.
					if (Buy_Cash_EquipItems[item22.EquipClass][item22.EquipPart].ContainsKey(chache) == true)
					{
						if (Buy_Cash_EquipItems[item22.EquipClass][item22.EquipPart][chache] < 255)
						{
							Buy_Cash_EquipItems[item22.EquipClass][item22.EquipPart][chache]++;
							SaveInfo();
						}
					}
				}
			}
		}
		else
		{
			// A category that was not seeded is skipped entirely; only IDs within seeded
			// categories can be added.
			if (Buy_Cash_Items.ContainsKey(item.Catagory))
			{
				int[] keys = new int[Buy_Cash_Items[item.Catagory].Count];
				Buy_Cash_Items[item.Catagory].Keys.CopyTo(keys, 0);

				if (Buy_Cash_Items[item.Catagory].ContainsKey(item.ItemID) == true)
				{
					if (Buy_Cash_Items[item.Catagory][item.ItemID] < 255)
					{
						Buy_Cash_Items[item.Catagory][item.ItemID]++;
						SaveInfo();
					}
				}
				else
				{
					// A new ID starts at count 1 and is written by SaveInfo along with the seeded
					// entries, which lengthens that category's section of the file.
					Buy_Cash_Items[item.Catagory].Add(item.ItemID, 1);
					SaveInfo();
				}
			}
		}
	}
	#endregion

}
