/*
 * Parses a PvP skill spreadsheet into a table for each player class, holding skill definitions
 * keyed by skill number. Each row gives one skill: its class, number, a basic HP condition with a
 * percentage value, and up to four extra target conditions. Awake sets the static instance, keeps
 * the object across scenes, loads once and deactivates the GameObject. Parsing stops with false at
 * the first unknown class, condition or target text.
 */
using UnityEngine;
using System.Collections.Generic;
using Ralratia;

public class PvPSkillManager : MonoBehaviour
{
	public bool IsLoading = false;

	/********************************
	 * Skill Database
	 ********************************/
	private Dictionary<ClassType, Dictionary<int,PvPSkillInfo>> _pvpSkillInfoCollections = new Dictionary<ClassType, Dictionary<int,PvPSkillInfo>>();
	public TextAsset PvPSkillAsset;

	
	/*****************************
	 * Instance Manage
	 *****************************/

	public static PvPSkillManager instance = null;

	/// <summary>
	/// Returns the stored dictionary itself rather than a copy, so a change made by one caller is
	/// seen by all. Unknown classes give null.
	/// </summary>
	public Dictionary<int,PvPSkillInfo> GetPvPSkillInfos(ClassType classid)
	{
		if (_pvpSkillInfoCollections.ContainsKey(classid))
		{			
			return _pvpSkillInfoCollections[classid];
		}
		else
		{
			return null;
		}
	}

	void Awake()
	{
		instance = this;
		useGUILayout = false;

		DontDestroyOnLoad(this);

		Load();

		gameObject.active = false;
	}

	public bool Load()
	{
		if (!IsLoading)
		{
			if (!LoadPvPSkillInfo())
			{
				return false;
			}
			IsLoading = true;
		}
		return IsLoading;
	}

	private bool LoadPvPSkillInfo()
	{
		ExcelReader wb = new ExcelReader();
		if (!wb.LoadAsset(PvPSkillAsset))
		{
			return false;
		}
		ClassType classType;
		
		// Data starts at row 2. Column 0 is the class, 1 the skill number, 2 is not read, 3 the
		// basic condition and 4 its value, then four condition slots of five columns each fill
		// columns 5 to 24.
		for (int r = 2; r < wb.RowsCount; r++)
		{
			int c = 0;
			string type = wb.GetString(r, c++);
			switch (type)
			{
				case "Knight":
					classType = ClassType.Knight;
					break;
				case "Temple Knight":
					classType = ClassType.TempleKnight;
					break;
				case "Assassin":
					classType = ClassType.Assassin;
					break;
				case "Barbarian":
					classType = ClassType.Barbarian;
					break;
				case "Archer":
					classType = ClassType.Archer;
					break;
				case "Hunter":
					classType = ClassType.Hunter;
					break;
				case "Mage":
					classType = ClassType.Mage;
					break;
				case "Saint":
					classType = ClassType.Saint;
					break;
				default:
					return false;
			}
			
			// A class's table is created at its first row, so a class with no rows has no entry
			// and GetPvPSkillInfos returns null for it.
			if (!_pvpSkillInfoCollections.ContainsKey(classType))
			{
				_pvpSkillInfoCollections.Add(classType, new Dictionary<int, PvPSkillInfo>());
			}
				
			PvPSkillInfo pvpSkillInfo = new PvPSkillInfo(); 
			pvpSkillInfo.No = wb.GetInt(r,c++);
			c++;
			string Basic_Condition = wb.GetString(r,c++);
			// The basic condition accepts only the two HP rate forms; the other condition names
			// are valid only in the slots below.
			switch(Basic_Condition)
			{
			case "HP_Rate_Under":
				pvpSkillInfo.Basic_Condition = PvPSkill_Condition_Type.HP_Rate_Under;
				break;
			case "HP_Rate_Over":
				pvpSkillInfo.Basic_Condition = PvPSkill_Condition_Type.HP_Rate_Over;
				break;
			default:
				return false;
			}
			pvpSkillInfo.Basic_Condition_Value = wb.GetInt(r,c++);
			// Stored as a fraction, so a cell of 30 becomes 0.3.
			pvpSkillInfo.Basic_Condition_Value *= 0.01f;
			for (int i = 0; i < 4; i++)
			{
				string Target = wb.GetString(r,c++);
				// An empty target skips the slot's other four cells so the next slot stays
				// aligned.
				if(Target == null)
				{
					c += 4;
					continue;
				}
				
				PvPSkillCondition tempSkillCondition = new PvPSkillCondition();
				switch(Target)
				{
				case "Enemy":
					tempSkillCondition.Target = PvPSkill_Target.Enemy;
					break;
				case "Party":
					tempSkillCondition.Target = PvPSkill_Target.Party;
					break;
				case "Self":
					tempSkillCondition.Target = PvPSkill_Target.Self;
					break;		
				default:
					return false;
				}
				
				string Condition = wb.GetString(r,c++);
				switch(Condition)
				{
				case "HP_Rate_Under":
					tempSkillCondition.Condition = PvPSkill_Condition_Type.HP_Rate_Under;
					break;
				case "HP_Rate_Over":
					tempSkillCondition.Condition = PvPSkill_Condition_Type.HP_Rate_Over;
					break;
				case "Target_Mage":
					tempSkillCondition.Condition = PvPSkill_Condition_Type.Target_Mage ;
					break;
				case "Target_Saint":
					tempSkillCondition.Condition = PvPSkill_Condition_Type.Target_Saint ;
					break;
				case "Near":
					tempSkillCondition.Condition = PvPSkill_Condition_Type.Near ;	
					break;
				case "Saint" :
					tempSkillCondition.Condition = PvPSkill_Condition_Type.Saint ;	
					break;
				case "Strongest" :
					tempSkillCondition.Condition = PvPSkill_Condition_Type.Strongest ;	
					break;
				case "Highest" :
					tempSkillCondition.Condition = PvPSkill_Condition_Type.Highest ;	
					break;
				case "Lowest":
					tempSkillCondition.Condition = PvPSkill_Condition_Type.Lowest ;	
					break;
				case "Fastest" :
					tempSkillCondition.Condition = PvPSkill_Condition_Type.Fastest ;	
					break;		
				default:
					return false;
				}
				
				tempSkillCondition.Value = wb.GetInt(r,c++);
				int Range = wb.GetInt(r,c++);
				tempSkillCondition.Range = Range;
				tempSkillCondition.Count = wb.GetInt(r,c++);
				pvpSkillInfo.PvPSkill_Condition.Add(tempSkillCondition);
			}
			// A skill number repeated within one class makes Dictionary.Add throw
			// ArgumentException.
			_pvpSkillInfoCollections[classType].Add(pvpSkillInfo.No,pvpSkillInfo);
		}
		return true;
	}
}
