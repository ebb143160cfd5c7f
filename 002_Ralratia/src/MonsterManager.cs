/*
 * Reads the monster table into a dictionary keyed by monster ID as soon as the object wakes, then
 * deactivates the object while the data stay reachable through instance. Each row maps grade, role
 * and attack-type text to enums and packs level data into MonsterLevelInfo. Any unknown text stops
 * loading with IsLoading still false. AreaManager looks monsters up with GetMonster for both table
 * rows and server packets, and GetMonsterInstance spawns a prefab from Resources by type name.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

using Ralratia;
/// <summary>
/// Monster manager. 몬스터 정보를 Load하고 해당 기능을 제공한다. 
/// </summary>

public class MonsterManager : MonoBehaviour
{
	/// <summary>
	/// Keyed by column 0; Add throws if two rows share an ID.
	/// </summary>
	private Dictionary<string, Monster> _monsterList = new Dictionary<string, Monster>();
	public TextAsset Asset; 
	public static MonsterManager instance = null;
	/// <summary>
	/// Set after a full load; later Load calls then return true without rereading.
	/// </summary>
	public bool IsLoading = false;
		
	void Awake()
	{		
		instance = this;
		useGUILayout = false;
		DontDestroyOnLoad(this);	
		// Loading in Awake reads Settings.instance for the debug flag, so Settings must be set up
		// before this runs.
		Load();
		
		gameObject.active = false;
	}
	
	public bool Load()
	{
		if(!IsLoading)
		{
			ExcelReader reader = new ExcelReader();
			if(!reader.LoadAsset(Asset))
			{
				return false;
			}

			if(Settings.instance.DebugInfo.MonsterManagerDebug) Debug.Log("=============== Loading Monstser Table ===============");
		
			// Row 0 is the header.
			for(int row = 1; row < reader.RowsCount; row++)
			{
				Monster monster = new Monster();
			
				//ID
				string id = reader.GetString(row, 0);
				monster.ID = id;
			
				//Grade
				string grade = reader.GetString(row, 2);
				if(grade == "Normal")
				{	
					monster.Grade = Monster.GradeType.Normal;
				}
				else if(grade == "SemiBoss")
				{
					monster.Grade = Monster.GradeType.SemiBoss;
				}
				else if(grade == "Boss")
				{
					monster.Grade = Monster.GradeType.Boss;
				}
				else
				{
					// An unknown grade stops the load without a log message; monsters from earlier
					// rows stay registered.
					return false;
				}			
			
				//Role
				string role = reader.GetString(row, 4);				
				if(role == "Tanker")
					monster.Role = RoleType.Tanker;
				else if(role == "Nuker")
					monster.Role = RoleType.Nuker;
				else if(role == "Mezzer")
					monster.Role = RoleType.Mezzer;
				else if(role == "Buffer")
					monster.Role = RoleType.Buffer;
                else if (role == "Healer")
                    monster.Role = RoleType.Healer;
				else
				{
					Debug.Log("Error! Row " + (row + 1) + " : Invalid Monster Role - "  + role);
					return false;
				}

				//Type
				monster.Type = reader.GetString(row, 5);				
				
				//AttType
				string attType = reader.GetString(row, 6);
				if(attType == "Sword")
				{
					monster.AttType = AttackType.Sword;
				}
				else if(attType == "Magic")
				{
					monster.AttType = AttackType.Magic;
				}
				else if(attType == "Shoot")
				{
					monster.AttType = AttackType.Shoot;
				}
				else
				{
                    Debug.Log("Row " + (row + 1) + " : Monster Invalid AttackType - "+id);
					return false;
				}				
				
				//Ai Targeting
				monster.AITargeting = reader.GetString(row, 7);
							
				//Monster Level Info		                
                MonsterLevelInfo monsterLevelInfo = new MonsterLevelInfo(reader.GetInt(row, 8),
																								reader.GetInt(row, 14),
																								reader.GetInt(row, 15),
																								reader.GetInt(row, 16),
																								reader.GetInt(row, 17),
																								reader.GetInt(row, 18),
																								reader.GetInt(row, 19),
																								reader.GetFloat(row, 20),
                                                                                                reader.GetInt(row, 21));					
				// Level data come from column 8 and columns 14 to 21, with column 20 read as a
				// float; columns 9 to 13 are not read.
				monster.LevelInfo = monsterLevelInfo;
				_monsterList.Add(id, monster);
				if(Settings.instance.DebugInfo.MonsterManagerDebug) Debug.Log("Row " + (row + 1) + ", MonsterID = " + monster.ID + ", Grade = " + monster.Grade + ", Role = " + monster.Role + ", AttackType = " + monster.AttType + ", MonsterType = " + monster.Type + ", AI_Targeting = " + monster.AITargeting + "\n" + monsterLevelInfo.DebugString);
			}
			IsLoading = true;
		}		
		return IsLoading;
	}	
	
	public Monster GetMonster(string id)
	{
		// Returns null for an unknown ID instead of throwing; AreaManager checks for null to
		// reject a row or a packet.
		if(!_monsterList.ContainsKey(id))
		{
			return null;
		}
		return _monsterList[id];
	}
	
	public GameObject GetMonsterInstance(string monsterType)
	{
		// Loads Monsters/ plus the type name from Resources on every call; the as cast yields null
		// if the instantiated object is not a GameObject.
		UnityEngine.Object prefab = Resources.Load("Monsters/"+monsterType);
		GameObject go = Instantiate(prefab) as GameObject;
		prefab = null;
		return go;
	}	
}
