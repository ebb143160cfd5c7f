/*
 * Reads a monster skill spreadsheet into a table for each monster ID, keyed by command type, where
 * each SkillGroup holds an ordered list of skill entries with up to four parsed effects.
 * SkillGroup hands its entries out in rotation, and GetMonsterSkillInfos returns fresh copies so
 * each caller keeps its own rotation position. Awake loads once, keeps the object across scenes
 * and deactivates it. Other managers such as MonsterAIManager read the data through the static
 * instance during their own loading.
 */
using UnityEngine;
using System.Collections.Generic;
using Ralratia;

public class MonsterSkillManager : MonoBehaviour
{
	/// <summary>
	/// Becomes true after a successful load; later Load calls return it without reading again.
	/// </summary>
	public bool IsLoading = false;

	/********************************
	 * Skill Database
	 ********************************/
	private Dictionary<string, Dictionary<CommandType, SkillGroup>> _monsterSkillInfoCollections = new Dictionary<string, Dictionary<CommandType, SkillGroup>>();
	public TextAsset MonsterSkillAsset;

	/// <summary>
	/// Ordered list of the skills for one command type, read in rotation.
	/// </summary>
	public class SkillGroup
	{
		/// <summary>
		/// Index of the entry last handed out; it starts at -1 so the first read returns entry 0.
		/// </summary>
		private int _nextSkill = -1;

		public List<MonsterSkillInfo> MonsterSkillInfos = new List<MonsterSkillInfo>();

		/// <summary>
		/// Reading advances the cursor and wraps around, so with three entries successive reads
		/// give 0, 1, 2, 0, 1. Writing appends to the list instead of replacing anything.
		/// </summary>
		public MonsterSkillInfo MonsterSkillInfo
		{
			get
			{
				_nextSkill = (_nextSkill + 1) % MonsterSkillInfos.Count;
				return MonsterSkillInfos[_nextSkill];
			}
			set
			{
				MonsterSkillInfos.Add(value);
			}
		}

		/// <summary>
		/// Builds a new group with the same entries in the same order and its own cursor starting
		/// at -1.
		/// </summary>
		public SkillGroup Copy
		{
			get
			{
				SkillGroup returnValue = new SkillGroup();
				returnValue.MonsterSkillInfos.AddRange(MonsterSkillInfos);

				return returnValue;
			}
		}
	}

	/*****************************
	 * Instance Manage
	 *****************************/

	public static MonsterSkillManager instance = null;

	/// <summary>
	/// The outer dictionary is new and each group is a Copy, so rotating a returned group moves
	/// neither the stored group nor any other caller's. Unknown IDs give null.
	/// </summary>
	public Dictionary<CommandType, SkillGroup> GetMonsterSkillInfos(string monsterID)
	{
		if (_monsterSkillInfoCollections.ContainsKey(monsterID))
		{
			Dictionary<CommandType, SkillGroup> returnValue = new Dictionary<CommandType, SkillGroup>();
			foreach (KeyValuePair<CommandType, SkillGroup> collection in _monsterSkillInfoCollections[monsterID])
			{
				returnValue.Add(collection.Key, collection.Value.Copy);
			}
			return returnValue;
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
			if (!LoadMonsterSkillInfo())
			{
				return false;
			}
			IsLoading = true;
		}
		return IsLoading;
	}

	private bool LoadMonsterSkillInfo()
	{
		ExcelReader wb = new ExcelReader();
		if (!wb.LoadAsset(MonsterSkillAsset))
		{
			return false;
		}

		string monsterID = string.Empty;
		Dictionary<CommandType, SkillGroup> monsterSkill = null;

		// Data starts at row 3. A row with an ID in column 0 starts a new monster, and rows with
		// an empty ID add skills to the previous monster's table. Column 1 is not read.
		for (int r = 3; r < wb.RowsCount; r++)
		{
			int c = 0;

			// 0 MonsterID
			monsterID = wb.GetString(r, c++);
			if(monsterID != null)
			{
				monsterSkill = new Dictionary<CommandType, SkillGroup>();
				_monsterSkillInfoCollections.Add(monsterID, monsterSkill);
			}

			MonsterSkillInfo monsterSkillInfo = new MonsterSkillInfo();
			monsterSkillInfo.MonsterID = monsterID;

			// 1 Num
			c++;

			// 2 Type
			string type = wb.GetString(r, c++);
			if(type == "PASSIVE")
			{
				monsterSkillInfo.SkillGroup = CommandType.PASSIVE;
			}
			else if(type == "ADD")
			{
				monsterSkillInfo.SkillGroup = CommandType.ADD;
			}
			else if(type == "SKILLGROUP1")
			{
				monsterSkillInfo.SkillGroup = CommandType.SKILLGROUP1;
			}
			else if(type == "SKILLGROUP2")
			{
				monsterSkillInfo.SkillGroup = CommandType.SKILLGROUP2;
			}
			else if(type == "SKILLGROUP3")
			{
				monsterSkillInfo.SkillGroup = CommandType.SKILLGROUP3;
			}
			else if(type == "SKILLGROUP4")
			{
				monsterSkillInfo.SkillGroup = CommandType.SKILLGROUP4;
			}
			else
			{
				return false;
			}

			// Groups are created on first use, so a monster only has keys for the types that
			// appear in its rows.
			if(!monsterSkill.ContainsKey(monsterSkillInfo.SkillGroup))
			{
				monsterSkill.Add(monsterSkillInfo.SkillGroup, new SkillGroup());
			}

			// 3 Name
			monsterSkillInfo.Name = wb.GetString(r, c++);

			// 4 EffectId
			monsterSkillInfo.EffectID = wb.GetInt(r, c++);
			// The skill number is taken from the effect ID column.
			monsterSkillInfo.No = monsterSkillInfo.EffectID;

			// 5 HpTiming
			monsterSkillInfo.HpTiming = wb.GetInt(r, c++);
			// Set to 100 for every skill on load, whatever HpTiming holds.
			monsterSkillInfo.LastHpTiming = 100f;

			// 6 SkillLv
			monsterSkillInfo.SkillLV = wb.GetInt(r, c++) - 1;	//1부터 시작하므로 1을 빼줌

			// 7 RepeatCount
			monsterSkillInfo.RepeatCount = wb.GetInt(r, c++);

			// 8 RepeatDelaytime
			monsterSkillInfo.RepeatDelaytime = wb.GetFloat(r, c++);

			// 9 CastingRange
			monsterSkillInfo.CastingRange = wb.GetInt(r, c++);

			// 10 Unbeatable
			monsterSkillInfo.Unbeatable = wb.GetBoolean(r, c++);

			// 11 NeedTarget
			monsterSkillInfo.NeedTarget = wb.GetBoolean(r, c++);

			// 12 ConnectNo
			monsterSkillInfo.ConnectNo = wb.GetInt(r, c++);

			// 13~48 Skill Effect
			for (int i = 0; i < 4; i++)
			{
				// Each of four effect slots spans 9 columns; a blank name skips the other 8 to
				// stay aligned.
				SkillEffect effect = new SkillEffect();
				effect.Name = wb.GetString(r, c++);
				if(effect.Name == null)
				{
					c += 8;
				}
				else
				{
					// The name must split on '_' into at least four parts: effect type, parameter
					// reference, parameter property and parameter type, in that order. Each part
					// must parse to a non-Null value, or the whole load returns false.
					string[] items = effect.Name.Split('_');
					effect.SetSkillEffect(items[0]);

					if(effect.Type == SkillEffect.EffectType.Null)
					{
						return false;
					}

					effect.SetParamRef(items[1]);

					if(effect.ParamRef == SkillEffect.ParamRefType.Null)
					{
						return false;
					}

					effect.SetParamProperty(items[2]);

					if(effect.ParamProperty == SkillEffect.ParamPropertyType.Null)
					{
						return false;
					}

					// The variable type is reused here for the fourth name part; the skill group
					// was already parsed above.
					type = items[3];
					effect.SetParamType(type);

					if(effect.ParamType == SkillEffect.ParamTypeType.Null)
					{
						return false;
					}

					// A filled slot then reads eight more cells: target, range base and per level,
					// value base and per level, cycle, and time base and per level.
					string target = wb.GetString(r, c++);
					effect.SetEffectTarget(target);

					if(effect.Target == SkillEffect.TargetType.Null)
					{
						return false;
					}

					effect.RangeBasic = wb.GetInt(r, c++);
					effect.RangeLvUp = wb.GetInt(r, c++);
					effect.ValueBasic = wb.GetInt(r, c++);
					effect.ValueLvUp = wb.GetInt(r, c++);
					effect.Cycle = wb.GetFloat(r, c++);
					effect.TimeBasic = wb.GetFloat(r, c++);
					effect.TimeLvUp = wb.GetFloat(r, c++);

					monsterSkillInfo.SkillEffects.Add(effect);
				}
			}

			// Uses the setter, which appends this skill to its group's rotation in row order.
			monsterSkill[monsterSkillInfo.SkillGroup].MonsterSkillInfo = monsterSkillInfo;
		}

		return true;
	}
}
