/*
 * Loads two spreadsheet assets at startup into lookup tables of monster AI: per-monster
 * skill-choice groups and named targeting and aggro profiles. Awake sets the static instance,
 * keeps the object across scene loads, runs Load and then deactivates the GameObject, so later
 * access goes through the static instance rather than Unity callbacks. The skill table reads
 * MonsterSkillManager.instance while loading, so that manager must have finished its own Awake
 * first. Either loader stops at the first bad row and returns false, and the rows read before it
 * stay in their table.
 */
using UnityEngine;
using System.Collections.Generic;
using Ralratia;

public class MonsterAIManager : MonoBehaviour {
	/// <summary>
	/// Becomes true once both tables have loaded; after that, Load calls skip reading.
	/// </summary>
	public bool IsLoading = false;
	
	/********************************
	 * Skill Database
	 ********************************/
	private Dictionary<string, MonsterAISkill> _aiSkills = new Dictionary<string, MonsterAISkill>();
	public TextAsset AIAsset;
	
	private Dictionary<string, MonsterAITargeting> _aiTargetings = new Dictionary<string, MonsterAITargeting>();
	public TextAsset AITargetingAsset;	
	
	/*****************************
	 * Instance Manage
	 *****************************/
	
	public static MonsterAIManager instance = null;
	
	/// <summary>
	/// Returns the stored object itself, the same one on every call, or null when the ID was never
	/// loaded.
	/// </summary>
	public MonsterAISkill GetAISkill(string monsterID)
	{
		if(_aiSkills.ContainsKey(monsterID))
		{
			return _aiSkills[monsterID];
		}
		return null;
	}
	
	/// <summary>
	/// The type must have been loaded, because the dictionary indexer throws KeyNotFoundException
	/// for an unknown key.
	/// </summary>
	public MonsterAITargeting GetAITargeting(string aiTargetingType)
	{
		return _aiTargetings[aiTargetingType];
	}
	
	void Awake()
	{
		instance = this;
		useGUILayout = false;
		
		DontDestroyOnLoad(this);
		
		Load();
		
		gameObject.active = false;
	}
	
	/// <summary>
	/// Skill rows are read before targeting rows, and a failure in either returns false without
	/// setting the flag.
	/// </summary>
	public bool Load()
	{
		if (!IsLoading)
		{
			if (!LoadAISkill())
				return false;
			
			if(!LoadAITargeting())
				return false;			
		}
		IsLoading = true;
		
		return IsLoading;
	}
	
	public bool LoadAISkill()
	{
		ExcelReader wb = new ExcelReader();
		if (!wb.LoadAsset(AIAsset))
		{
			return false;
		}
		
		MonsterAISkill monsterAI = null;
		
		// Row 0 is skipped. A row with an ID in column 0 starts a new monster, and rows with an
		// empty ID add to the last one. Example: rows (M1,3,50,KEEP), (-,0,50,SKILLGROUP1),
		// (-,5,100,SKILLGROUP2) give M1 two groups, the first with check time 3 and two items, the
		// second with check time 5 and one item.
		for (int i = 1; i < wb.RowsCount; i++)
		{
			string monsterID = wb.GetString(i, 0);
			if(monsterID != null)
			{
				monsterAI = new MonsterAISkill();
				// A repeated monster ID makes Dictionary.Add throw ArgumentException.
				_aiSkills.Add(monsterID, monsterAI);
				
				monsterAI.MonsterID = monsterID;			
				// Receives copies of the stored skill groups, or null if the monster has no
				// skills, so rotating through a group here does not move any other caller's
				// rotation.
				monsterAI.MonsterSkillInfos =  MonsterSkillManager.instance.GetMonsterSkillInfos(monsterAI.MonsterID);
			}
			
			// 검사 시간
			int checkTime = wb.GetInt(i, 1);
			// A non-zero check time opens a new item group, and zero keeps adding items to the
			// most recent group.
			if(checkTime != 0)
			{				
				monsterAI.AIItemGroups.Add(new MonsterAISkill.AIItemGroup());
				monsterAI.AIItemGroups[monsterAI.AIItemGroupsCount-1].ConditionCheckTime = checkTime;
			}
			
			// AI발생확률
			MonsterAISkill.AIItem AIItem = new MonsterAISkill.AIItem();

			// Column 2 is stored as read; there is no range check or normalisation here.
			AIItem.CommandProbability = wb.GetInt(i, 2);
			
			// 스킬타입
			string skillType = wb.GetString(
		                      i, 
		                      3);	
			
			// Only KEEP and SKILLGROUP1 to SKILLGROUP4 are accepted; any other text, including an
			// empty cell, ends the whole load with false.
			if(skillType == "KEEP")
			{
				AIItem.Command = CommandType.KEEP;
			}
			else if(skillType == "SKILLGROUP1")
			{
				AIItem.Command = CommandType.SKILLGROUP1;
			}
			else if(skillType == "SKILLGROUP2")
			{
				AIItem.Command = CommandType.SKILLGROUP2;
			}
			else if(skillType == "SKILLGROUP3")
			{
				AIItem.Command = CommandType.SKILLGROUP3;
			}
			else if(skillType == "SKILLGROUP4")
			{
				AIItem.Command = CommandType.SKILLGROUP4;
			}
			else
			{
				return false;
			}
			
			// Each row adds exactly one item to the last group of the current monster.
			monsterAI.AIItemGroups[monsterAI.AIItemGroupsCount-1].AIItems.Add(AIItem);			
		}
		
		return true;
	}
	
	public bool LoadAITargeting()
	{
		ExcelReader wb = new ExcelReader();
		if (!wb.LoadAsset(AITargetingAsset))
		{
			return false;
		}
		
		// Data starts at row 4, and rows with an empty column 0 are ignored rather than added to a
		// previous entry. Columns 1 and 8 to 10 are not read.
		for (int i = 4; i < wb.RowsCount; i++)
		{
			string monsterID = wb.GetString(i, 0);
			if(monsterID != null)
			{
				MonsterAITargeting monsterAI = new MonsterAITargeting();
				_aiTargetings.Add(monsterID, monsterAI);
				
				monsterAI.Type = monsterID;
				// Each of the four aggro tables holds one value per role in the fixed column order
				// Tanker, Nuker, Mezzer, Buffer, Healer: columns 2 to 6 here, then 11 to 15, 16 to
				// 20 and 21 to 25.
				monsterAI.InitAggro = new Dictionary<RoleType, int>();
				monsterAI.InitAggro.Add(RoleType.Tanker, wb.GetInt(i, 2));
				monsterAI.InitAggro.Add(RoleType.Nuker, wb.GetInt(i, 3));
				monsterAI.InitAggro.Add(RoleType.Mezzer, wb.GetInt(i, 4));
				monsterAI.InitAggro.Add(RoleType.Buffer, wb.GetInt(i, 5));
				monsterAI.InitAggro.Add(RoleType.Healer, wb.GetInt(i, 6));
				monsterAI.Near = wb.GetInt(i, 7);				
				monsterAI.AddAggroToAttackedUnit = new Dictionary<RoleType, int>();
				monsterAI.AddAggroToAttackedUnit.Add(RoleType.Tanker, wb.GetInt(i, 11));
				monsterAI.AddAggroToAttackedUnit.Add(RoleType.Nuker, wb.GetInt(i, 12));
				monsterAI.AddAggroToAttackedUnit.Add(RoleType.Mezzer, wb.GetInt(i, 13));
				monsterAI.AddAggroToAttackedUnit.Add(RoleType.Buffer, wb.GetInt(i, 14));
				monsterAI.AddAggroToAttackedUnit.Add(RoleType.Healer, wb.GetInt(i, 15));
				monsterAI.AddAggroToAttackingHealerOrBuffer = new Dictionary<RoleType, int>();
				monsterAI.AddAggroToAttackingHealerOrBuffer.Add(RoleType.Tanker, wb.GetInt(i, 16));
				monsterAI.AddAggroToAttackingHealerOrBuffer.Add(RoleType.Nuker, wb.GetInt(i, 17));
				monsterAI.AddAggroToAttackingHealerOrBuffer.Add(RoleType.Mezzer, wb.GetInt(i, 18));
				monsterAI.AddAggroToAttackingHealerOrBuffer.Add(RoleType.Buffer, wb.GetInt(i, 19));
				monsterAI.AddAggroToAttackingHealerOrBuffer.Add(RoleType.Healer, wb.GetInt(i, 20));
				monsterAI.AddAggroToTargetHeler = new Dictionary<RoleType, int>();
				monsterAI.AddAggroToTargetHeler.Add(RoleType.Tanker, wb.GetInt(i, 21));
				monsterAI.AddAggroToTargetHeler.Add(RoleType.Nuker, wb.GetInt(i, 22));
				monsterAI.AddAggroToTargetHeler.Add(RoleType.Mezzer, wb.GetInt(i, 23));
				monsterAI.AddAggroToTargetHeler.Add(RoleType.Buffer, wb.GetInt(i, 24));
				monsterAI.AddAggroToTargetHeler.Add(RoleType.Healer, wb.GetInt(i, 25));
				monsterAI.TriggerValue = wb.GetInt(i, 26);
				monsterAI.SubtractValue = wb.GetInt(i, 27);
				monsterAI.ResetTime = wb.GetInt(i, 28);
			}
		}
		return true;
	}
}
