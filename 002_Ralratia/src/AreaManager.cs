/*
 * Builds the game's area, stage, phase and special-reward data from four spreadsheet assets, and
 * rebuilds the phases of one stage from a server packet. Load reads the tables in a fixed order.
 * Areas come first, because stage rows are appended to areas by index, and stages come next,
 * because phase rows index into them. Phases follow, resolving monsters through
 * MonsterManager.instance, and rewards come last. Results live in _areas and Reward and are
 * reached through the static instance and the two indexers. SetPhaseInfo fills the separate
 * Dungeon stage and leaves the table-loaded areas untouched.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

using Ralratia;

public class AreaManager : MonoBehaviour
{
	/// <summary>
	/// Areas in table row order. Index 0 is the first data row of the area table, and stage and
	/// phase rows address an area by their 1-based area number minus one.
	/// </summary>
	private List<Area> _areas = new List<Area>();
	public TextAsset AreaAsset;
	public TextAsset StageAsset;
	public TextAsset PhaseAsset;
	public TextAsset RewardAsset;

	
	/// <summary>
	/// Set to true only after all four tables load without a false return; while it is true, Load
	/// returns at once without rereading anything.
	/// </summary>
	public bool IsLoading = false;
	
	/// <summary>
	/// Set in Awake; Stage.GetSpacialReward reaches the Reward list through it.
	/// </summary>
	public static AreaManager instance = null;

	/// <summary>
	/// Stage filled only by SetPhaseInfo from a server packet, kept apart from the stages in
	/// _areas.
	/// </summary>
	public Stage Dungeon = new Stage();
	
	//Spacial Reward
	public List<SpacialReward> Reward = new List<SpacialReward>();
			
	///////////////////////////////////////////////////////////////////////
	// Property
	///////////////////////////////////////////////////////////////////////
	public int AreaCount { get { return _areas.Count; } }
	
	public Area this[int areaIndex] { get { return _areas[areaIndex]; } }

	/// <summary>
	/// Both indices are 0-based; an index out of range throws from the underlying List.
	/// </summary>
	public Stage this[int areaIndex, int stageIndex] { get { return _areas[areaIndex][stageIndex]; } }

	///////////////////////////////////////////////////////////////////////
	// Member Function
	///////////////////////////////////////////////////////////////////////
	void Awake()
	{	
		instance = this;
		useGUILayout = false;
		// DontDestroyOnLoad keeps the manager and its loaded tables alive across scene changes.
		DontDestroyOnLoad(this);		
	}

	/// <summary>
	/// Loading here rather than in Awake relies on Unity calling Start after the Awake methods of
	/// objects in the scene; MonsterManager fills its table in its Awake, and LoadPhaseInfo looks
	/// monsters up there.
	/// </summary>
	void Start ()	
	{
		Load();
		// The object is deactivated after loading; the data stay reachable through instance.
		gameObject.active = false;
	}

	/// <summary>
	/// Returns false at the first table that fails and leaves IsLoading false; tables read before
	/// the failure keep the rows they added.
	/// </summary>
	public bool Load()
	{
		if(!IsLoading)
		{			
			//Load Area
			if(!LoadAreaInfo())
				return false;
	
			//Load Stage
			if(!LoadStageInfo())
				return false;
	
			//Load Phase
			if(!LoadPhaseInfo())
				return false;
			
			//Load Special Reward
			if(!LoadRewardInfo())
				return false;
			IsLoading = true;
		}
		return IsLoading;
	}
	
	public bool LoadAreaInfo()
	{
		ExcelReader reader = new ExcelReader();
		if(!reader.LoadAsset(AreaAsset))
		{
			Debug.Log("No area table");
			return false;
		}


		if(Settings.instance.DebugInfo.AreaManagerDebug) Debug.Log("=============== Loading Area Table ===============");

		// Row 0 is skipped as the header, and each later row becomes one area.
		for(int row = 1; row < reader.RowsCount; row++)
		{
			Area area = new Area();
			// The name column depends on the language: KOR reads column 1, JAP 3, CHN 4, TWN 5,
			// and any other language 2.
			if( Settings.instance._lenguage == Lengauge.KOR)
			{
				area.Name = reader.GetString(row, 1);
			}
			else if( Settings.instance._lenguage == Lengauge.JAP)
			{
				area.Name = reader.GetString(row, 3);
			}
			else if( Settings.instance._lenguage == Lengauge.CHN)
			{
				area.Name = reader.GetString(row, 4);
			}
			else if( Settings.instance._lenguage == Lengauge.TWN)
			{
				area.Name = reader.GetString(row, 5);
			}else{
				area.Name = reader.GetString(row, 2);
			}
			_areas.Add(area);

			if(Settings.instance.DebugInfo.AreaManagerDebug) Debug.Log("Row " + (row + 1) + ", Area = " + _areas.Count + "\n" + area.DebugString);
		}
		return true;
	}
	
	public bool LoadStageInfo()
	{
		ExcelReader reader = new ExcelReader();
		if(!reader.LoadAsset(StageAsset))
		{
			return false;
		}						

		if(Settings.instance.DebugInfo.AreaManagerDebug) Debug.Log("=============== Loading Stage Table ===============");

		// Rows 0 to 2 are skipped; stage data start at row index 3.
		for(int row = 3; row < reader.RowsCount; row++)
		{
			//Area Number
			int areaNumber = reader.GetInt(row, 1) - 1;
			// An area cell of 0 gives -1 and the row is skipped. Any other value must name an area
			// that is already loaded, or the list indexing below throws.
			if(areaNumber == -1)
			{
				continue;
			}
			
			//Stage will appended to Area specialed by areanumber			
			
			Stage stage = new Stage();		
			
			// Difficulty
			string difficulty = reader.GetString(row, 4);
			// Unknown difficulty text aborts the whole stage load, so the loader produces only
			// these four of the enum's values.
			switch(difficulty)
			{
				case "Normal": stage.Difficulty = Stage.DifficultyType.Normal; break;
				case "Hard": stage.Difficulty = Stage.DifficultyType.Hard; break;
				case "Extra": stage.Difficulty = Stage.DifficultyType.Extra; break;
				case "Extra Hard": stage.Difficulty = Stage.DifficultyType.Extra_Hard; break;
				default: 
					Debug.Log("Error! Row " + (row + 1) + " : Stage Info Invalid Difficulty - "  + difficulty); 
					return false;
			}

			// StandardLevel
			stage.StandardLevel = reader.GetInt(row, 5);
			
			// Exp
			stage.Exp = reader.GetInt(row, 6);
			
			// Gold
			stage.Gold = reader.GetInt(row, 7);
			
			// Exp Repeate
			stage.Exp_Repeat = reader.GetInt(row, 8);

			// Gold Repeate
			stage.Gold_Repeat = reader.GetInt(row, 9);
						
			// Cash Reward
			stage.CashRewardIndex = reader.GetInt(row, 10);
			
			// Condition
			string condition = reader.GetString(row, 11);
			// Unlike difficulty, unrecognized condition text falls back to None instead of
			// failing.
			switch(condition)
			{
				case "Include Knight": stage.Condition = StageCondition.Include_Knight; break;
				case "Include Saint": stage.Condition = StageCondition.Include_Saint; break;
				case "Include Barbarian": stage.Condition = StageCondition.Include_Barbarian; break;
				case "Include Assassin": stage.Condition = StageCondition.Include_Assassin; break;
				case "Include Hunter": stage.Condition = StageCondition.Include_Hunter; break;
				case "Include Archer": stage.Condition = StageCondition.Include_Archer; break;
				case "Include Mage": stage.Condition = StageCondition.Include_Mage; break;
				case "Include Temple Knight": stage.Condition = StageCondition.Include_TempleKnight; break;
				case "Except Knight": stage.Condition = StageCondition.Except_Knight; break;
				case "Except Saint": stage.Condition = StageCondition.Except_Saint; break;
				case "Except Barbarian": stage.Condition = StageCondition.Except_Barbarian; break;
				case "Except Assassin": stage.Condition = StageCondition.Except_Assassin; break;
				case "Except Hunter": stage.Condition = StageCondition.Except_Hunter; break;
				case "Except Archer": stage.Condition = StageCondition.Except_Archer; break;
				case "Except Mage": stage.Condition = StageCondition.Except_Mage; break;
				case "Except Temple Knight": stage.Condition = StageCondition.Except_TempleKnight; break;
				case "Limit 1": stage.Condition = StageCondition.Limit_1; break;
				case "Limit 2": stage.Condition = StageCondition.Limit_2; break;
				case "Limit 3": stage.Condition = StageCondition.Limit_3; break;
				case "Limit 4": stage.Condition = StageCondition.Limit_4; break;								
				default: stage.Condition = StageCondition.None; break;
			}

			// KillNum
			stage.KillNum = reader.GetInt(row, 12);
			
			// Spacial Reward Table ID
			stage.Item_Spacial = reader.GetInt(row, 13);

			// Background Name
			stage.BG_Name = reader.GetString(row, 14);
			
			// Tip
			if( Settings.instance._lenguage == Lengauge.KOR)
			{
				// The tip columns follow the same language order as the area names: KOR reads 15,
				// JAP 17, CHN 18, TWN 19, and any other language 16.
				stage.Tip = reader.GetString(row, 15);
			}
			else if( Settings.instance._lenguage == Lengauge.JAP)
			{
				stage.Tip = reader.GetString(row, 17);
			}
			else if( Settings.instance._lenguage == Lengauge.CHN)
			{
				stage.Tip = reader.GetString(row, 18);
			}
			else if( Settings.instance._lenguage == Lengauge.TWN)
			{
				stage.Tip = reader.GetString(row, 19);
			}else{
				stage.Tip = reader.GetString(row, 16);
			}

			// The normal and competition item IDs are not read from the table and start at -1.
			stage.Item_Normal = -1;
			stage.Item_Competition = -1;
			
			// Stages are appended in row order, so a stage's index in its area is its position
			// among that area's rows. MaxStageCount is then reset to the new count, so after
			// loading it equals the number of stages in the area.
			_areas[areaNumber].StageList.Add(stage);
			
			// MaxStage 처리
			_areas[areaNumber].MaxStageCount = _areas[areaNumber].StageCount;

			if(Settings.instance.DebugInfo.AreaManagerDebug) Debug.Log("Row " + (row + 1) + ", Area = " + (areaNumber + 1) + ", Stage = " + _areas[areaNumber].StageList.Count + ", BG = " + stage.BG_Name + ", Script = " + stage.Tip +  "\n" + stage.DebugString);
		}
		return true;
	}
	public bool LoadRewardInfo()
	{
		ExcelReader reader = new ExcelReader();

		if(!reader.LoadAsset(RewardAsset))
		{
			return false;
		}
		// Reward rows start at index 3. Each row reads the item ID from column 1 and the bundle
		// count from column 3. It then reads four ID/rate pairs at columns 4/6, 7/9, 10/12 and
		// 13/15, because col skips one column after each ID.
		for(int row = 3; row < reader.RowsCount; row++)
		{
			SpacialReward reward = new SpacialReward();
			int col = 1;
			reward.ItemID = reader.GetInt(row, col);
			col += 2;
			reward.BundleCount = reader.GetInt(row, col);
			col++;
			
			if(Settings.instance.DebugInfo.AreaManagerDebug) Debug.Log("Row " + (row + 1) + ", ItemID = " + reward.ItemID + ", BundleCount = " + reward.BundleCount);
			
			// Every reward gets exactly four repeat entries, whatever the cells hold.
			for(byte i = 0; i < 4; i++)
			{
				ExtraReward repeatReward = new ExtraReward();
				repeatReward.ItemID = reader.GetInt(row, col);
				col += 2;
				// The cast to byte keeps only the low 8 bits, so a rate of 300 would be stored as
				// 44.
				repeatReward.Rate = (byte)reader.GetInt(row, col);
				col++;
						
				reward.RepeatReward.Add(repeatReward);

				if(Settings.instance.DebugInfo.AreaManagerDebug) Debug.Log("Repeat ItemID = " + repeatReward.ItemID + ", Repeat Rate = " + repeatReward.Rate);
			}
			Reward.Add(reward);
		}
		return true;	
	}
	
	public bool LoadPhaseInfo()
	{
		ExcelReader reader = new ExcelReader();
		if(!reader.LoadAsset(PhaseAsset))
		{
			Debug.Log("No phase table");
			return false;
		}

		if(Settings.instance.DebugInfo.AreaManagerDebug) Debug.Log("=============== Loading Phase Table(" + reader.RowsCount + ")===============");		
		
		// Phase rows start after one header row. Each row adds one monster entry to a phase of an
		// existing stage, so the stage table must be loaded first.
		for(int row = 1; row < reader.RowsCount; row++)
		{
			////////////////////////////////////////////////////////////
			//Shared between stages specialed by AreaNum
						
			//Area Number
			int areaNumber = reader.GetInt(row, 0) - 1;
			
			//Stage Number	
			int stageNumber = reader.GetInt(row, 1) - 1;
			
			//Phase Number
			int phaseNumber = reader.GetInt(row, 3) - 1;
			
			////////////////////////////////////////////////////////////
			//Shared betwwen phase specailed by Phase Number		
			Phase phase;

			//If not exist create new phase
			if(_areas[areaNumber][stageNumber].PhaseCount <= phaseNumber)			
			{
				// Only one phase is appended, and only when the number is past the current count,
				// so rows must introduce phases as 1, 2, 3 and so on for the number to match the
				// list position. With two phases, number 3 appends index 2, while number 2 reuses
				// index 1.
				phase = new Phase();
				_areas[areaNumber][stageNumber].PhaseList.Add(phase);
			}
			else
			{
				phase = _areas[areaNumber][stageNumber][phaseNumber];
			}
			
			////////////////////////////////////////////////////////////
			//Monster
			MonsterInfo monsterInfo = new MonsterInfo();						
			
			//Monster
			string _id = reader.GetString(row, 4);
			// Monster IDs resolve through MonsterManager, whose table must already be loaded; an
			// unknown ID logs the sheet row and stops the phase load.
			monsterInfo.Monster = MonsterManager.instance.GetMonster(_id);
			if(monsterInfo.Monster == null)
			{
				Debug.Log(string.Format("[{0}] MonsterID {1} can't find!", (row+1), _id));
				return false;
			}
			
			///////////////////////////////////////////////////////////
			//MonsterInfo Member

			// Weights
			monsterInfo.HP_Weight = 0f;
			// The weights stay 0 for table data; only SetPhaseInfo sets them, from a packet.
			monsterInfo.DR_Weight = 0f;
			monsterInfo.DMG_Weight = 0f;

			//Spawn Range
			string spawnRange = reader.GetString(row, 5);			
			// Both word orders are accepted for the outside ranges; any text not listed aborts the
			// load.
			if(spawnRange=="OutSideLeft" || spawnRange=="LeftOutSide")
			{
				monsterInfo.SpawnRange = MonsterInfo.SpawnRangeType.OutsideLeft;
			}
			else if(spawnRange=="OutSideRight" || spawnRange=="RightOutSide")
			{
				monsterInfo.SpawnRange = MonsterInfo.SpawnRangeType.OutsideRight;
			}
			else if(spawnRange == "SideLeft")
			{
				monsterInfo.SpawnRange = MonsterInfo.SpawnRangeType.SideLeft;
			}
			else if(spawnRange == "SideRight")
			{
				monsterInfo.SpawnRange = MonsterInfo.SpawnRangeType.SideRight;
			}
			else if (spawnRange == "CenterLeft")
			{
				monsterInfo.SpawnRange = MonsterInfo.SpawnRangeType.CenterLeft;
			}
			else if (spawnRange == "CenterRight")
			{
				monsterInfo.SpawnRange = MonsterInfo.SpawnRangeType.CenterRight;
			}
			else if(spawnRange == "CenterDown")
			{
				monsterInfo.SpawnRange = MonsterInfo.SpawnRangeType.CenterDown;
			}
			else
			{
				Debug.Log("Error! Row " + (row + 1) + " : Monster Info Invalid SpawnRange - "  + spawnRange);
				return false;
			}			
			
			//Spawn Type
			string spawnType = reader.GetString(row, 6);			
			if(spawnType == "Walk")
			{
				monsterInfo.SpawnType = MonsterInfo.SpawnTypeType.Walk;
			}
			else if(spawnType == "Teleport")
			{
				monsterInfo.SpawnType = MonsterInfo.SpawnTypeType.Teleport;
			}
			else if(spawnType == "Drop")
			{
				monsterInfo.SpawnType = MonsterInfo.SpawnTypeType.Drop;
			}
			else
			{
				// An unknown spawn type also aborts, without a log message.
				return false;
			}
			
			// Spawn Delay
			monsterInfo.SpawnDelay = reader.GetInt(row, 7);			

			// Spawn Limit
			monsterInfo.SpawnLimit = reader.GetInt(row, 8);

			// Drop Item
			monsterInfo.DropItemID = reader.GetInt(row, 10);			
			// Column 9 is not read; the drop data come from columns 10 to 13.
			monsterInfo.DropItemQuantity = reader.GetInt(row, 11);			
			monsterInfo.DropItemRate = reader.GetInt(row, 12);
			monsterInfo.DropItemGroup = reader.GetInt(row, 13);
			
			//Result added
			phase.MonsterInfoList.Add(monsterInfo);

			if(Settings.instance.DebugInfo.AreaManagerDebug) Debug.Log("Row " + (row + 1) + ", Area = " + (areaNumber + 1) + ", Stage = " + (stageNumber + 1) + ", Phase = " + (phaseNumber + 1) + "\n" + monsterInfo.DebugString);
		}		
		return true;
	}	
	
	// Stage return to battle server Phase Info
	public bool SetPhaseInfo(byte[] packet)
	{
		// Cleared before validation, so a false return leaves Dungeon empty or holding only the
		// phases parsed before the failure.
		Dungeon.PhaseList.Clear();
		
		// The phase count byte sits at offset 5; bytes 0 to 4 are not read here.
		int idx = 5;
		
		if(packet == null || packet.Length <= idx)
		{
			return false;
		}
		
		// The count is one byte, so a packet holds at most 255 entries, each a fixed 68-byte
		// record.
		byte phaseCount = packet[idx];
		idx += 1;
		for(byte i = 0; i < phaseCount; i++)
		{					
			// Phase number (4) + monster name (20) + eleven int fields (44)
			if(packet.Length - idx < 68)
			{
				return false;
			}
			
			// Phase Number Index
			int pNumber = BitConverter.ToInt32(packet, idx);		
			idx += 4;
			
			// Phase numbers are 1-based; 0 or a negative number rejects the packet.
			if(pNumber < 1)
			{
				return false;
			}
			
			Phase phase;

			//If not exist create new phase
			if(Dungeon.PhaseCount < pNumber)			
			{
				// This uses the same append rule as the table load. With one phase, number 2
				// appends index 1 and number 1 reuses index 0, so the numbers must rise without
				// gaps.
				phase = new Phase();
				Dungeon.PhaseList.Add(phase);
			}
			else
			{
				phase = Dungeon[pNumber-1];
			}
			
			MonsterInfo monsterInfo = new MonsterInfo();
			
			// Monster Name
			byte[] id = new byte[20];
			Array.Copy(packet, idx, id, 0, 20);
			idx += 20;
		
			// The fixed 20-byte name is decoded as UTF-8, its NUL padding is turned into spaces,
			// and the result is trimmed, so an ID shorter than 20 bytes still matches the monster
			// table key.
			string _id = System.Text.Encoding.UTF8.GetString(id);
			_id = _id.Replace("\0", " ");
			_id = _id.Trim();

			monsterInfo.Monster = MonsterManager.instance.GetMonster(_id);
			if(monsterInfo.Monster == null)
			{
				// An unknown monster stops parsing and rejects the rest of the packet.
				return false;
			}

			// HP Weight
			monsterInfo.HP_Weight = BitConverter.ToInt32(packet, idx);
			idx += 4;
			// Weights arrive as integer hundredths: 150 becomes 1.5f.
			monsterInfo.HP_Weight /= 100.0f;

			// DR Weight
			monsterInfo.DR_Weight = BitConverter.ToInt32(packet, idx);
			idx += 4;
			monsterInfo.DR_Weight /= 100.0f;

			// DMG Weight
			monsterInfo.DMG_Weight = BitConverter.ToInt32(packet, idx);
			idx += 4;
			monsterInfo.DMG_Weight /= 100.0f;

			// Spawn Range
			monsterInfo.SpawnRange = (MonsterInfo.SpawnRangeType)BitConverter.ToInt32(packet, idx);
			idx += 4;
		
			// Spawn Type
			monsterInfo.SpawnType = (MonsterInfo.SpawnTypeType)BitConverter.ToInt32(packet, idx);
			idx += 4;

			// Spawn Delay
			monsterInfo.SpawnDelay = BitConverter.ToInt32(packet, idx);
			idx += 4;					

			// Spawn Limit
			monsterInfo.SpawnLimit = BitConverter.ToInt32(packet, idx);
			idx += 4;
						
			// Drop Item
			monsterInfo.DropItemID = BitConverter.ToInt32(packet, idx);
			idx += 4;					
			
			// Drop Item Qunatity
			monsterInfo.DropItemQuantity = BitConverter.ToInt32(packet, idx);
			idx += 4;
			
			// Drop Item Rate
			monsterInfo.DropItemRate = BitConverter.ToInt32(packet, idx);
			idx += 4;
			
			// Drop Item Group
			monsterInfo.DropItemGroup	= BitConverter.ToInt32(packet, idx); 
			idx += 4;
			
			phase.MonsterInfoList.Add(monsterInfo);
		}
		return true;
	}
}
