/*
 * Loads one targeting profile per player class from a spreadsheet asset into a dictionary keyed by
 * class. Awake sets the static instance, keeps the object across scenes, loads the sheet and
 * deactivates the GameObject, and GetAITargeting then serves the stored profiles. Loading stops
 * and returns false at the first row whose class name is not one of the eight known names.
 */
using UnityEngine;
using System.Collections.Generic;
using Ralratia;

public class PvPAIManager : MonoBehaviour {
	public bool IsLoading = false;
	
	/********************************
	 * Skill Database
	 ********************************/
	public TextAsset PvPAITargetingAsset;	
	private Dictionary<ClassType,PvPAITargeting> _aiTargetings = new Dictionary<ClassType,PvPAITargeting>();
	/*****************************
	 * Instance Manage
	 *****************************/
	
	public static PvPAIManager instance = null;
		
	public PvPAISkill GetAISkill(string monsterID)
	{
		return null;
	}
	
	/// <summary>
	/// The class must have a row in the sheet, because the dictionary indexer throws
	/// KeyNotFoundException otherwise.
	/// </summary>
	public PvPAITargeting GetAITargeting(ClassType type)
	{
		return _aiTargetings[type];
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
			
			if(!LoadAITargeting())
				return false;			
		}
		IsLoading = true;
		
		return IsLoading;
	}	
	
	public bool LoadAITargeting()
	{
		ExcelReader wb = new ExcelReader();
		if (!wb.LoadAsset(PvPAITargetingAsset))
		{
			return false;
		}
		
		// Row 0 is skipped. Every later row must name a class exactly as written below, including
		// the space in "Temple Knight", and an empty cell also fails.
		for (int i = 1; i < wb.RowsCount; i++)
		{
			string type = wb.GetString(i, 0);
			ClassType classtype;
			if(type == "Knight")
				classtype = ClassType.Knight;
			else if(type == "Temple Knight")
				classtype = ClassType.TempleKnight;
			else if(type == "Assassin")
				classtype = ClassType.Assassin;
			else if(type == "Barbarian")
				classtype = ClassType.Barbarian;
			else if(type == "Archer")
				classtype = ClassType.Archer;
			else if(type == "Hunter")
				classtype = ClassType.Hunter;
			else if(type == "Mage")
				classtype = ClassType.Mage;
			else if(type == "Saint")
				classtype = ClassType.Saint;
			else
				return false;
			
			PvPAITargeting pvptargeting = new PvPAITargeting();
			// Columns 1 to 8 give the weight for each class in the fixed order Knight, Temple
			// Knight, Assassin, Barbarian, Archer, Hunter, Mage, Saint.
			int weight_Knight = wb.GetInt(i,1);
			pvptargeting.Weight_Class.Add(ClassType.Knight,weight_Knight);
			int weight_TempleKnight = wb.GetInt(i,2);
			pvptargeting.Weight_Class.Add(ClassType.TempleKnight,weight_TempleKnight);
			int weight_Assassin = wb.GetInt(i,3);
			pvptargeting.Weight_Class.Add(ClassType.Assassin,weight_Assassin);
			int weight_Barbarian = wb.GetInt(i,4);
			pvptargeting.Weight_Class.Add(ClassType.Barbarian,weight_Barbarian);
			int weight_Archer = wb.GetInt(i,5);
			pvptargeting.Weight_Class.Add(ClassType.Archer,weight_Archer);
			int weight_Hunter = wb.GetInt(i,6);
			pvptargeting.Weight_Class.Add(ClassType.Hunter,weight_Hunter);
			int weight_Mage = wb.GetInt(i,7);
			pvptargeting.Weight_Class.Add(ClassType.Mage,weight_Mage);
			int weight_Saint = wb.GetInt(i,8);
			pvptargeting.Weight_Class.Add(ClassType.Saint,weight_Saint);
			pvptargeting.Weight_Protect_Saint = wb.GetInt(i,9);
			pvptargeting.Weight_Protect_Mage = wb.GetInt(i,10);
			pvptargeting.Weight_Distance = wb.GetInt(i,11);
			pvptargeting.Escape_Range = wb.GetInt(i,12);
			// The sheet stores the rate as a whole percentage, so 25 becomes 0.25.
			float escape_Rate = wb.GetInt(i,13);
			escape_Rate *= 0.01f;
			pvptargeting.Escape_Rate = escape_Rate;
			// A class listed twice makes Dictionary.Add throw ArgumentException.
			_aiTargetings.Add(classtype,pvptargeting);		}
		return true;
	}
}
