/*
 * Loads four spreadsheet text assets into in-memory skill tables and serves lookups from them.
 * Awake registers the singleton, keeps it across scene loads, runs Load and then deactivates the
 * object. Load calls the four readers in a fixed order and stops at the first one that returns
 * false. Each reader walks rows with ExcelReader and maps columns by position, choosing text
 * columns by the language in Settings. Character skills are keyed by class and then skill number;
 * party skills and their enchant lists are keyed by party skill type.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using Ralratia;


	public class CharacterSkillManager : MonoBehaviour {
	    /// <summary>
	    /// Set to true only after all four readers succeed; once it is set, Load returns true
	    /// without reading the assets again.
	    /// </summary>
	    public bool		IsLoading;

		public TextAsset SkillTableAsset;
		public TextAsset SkillEnchantDataAsset;
		public TextAsset PartySkillTableAsset;
		public TextAsset PartySkillEnchantDataAsset;



		/// <summary>
		/// Keyed by class and then by each row's No; a repeated No within one class makes
		/// Dictionary.Add throw.
		/// </summary>
		public Dictionary<ClassType, Dictionary<int, CharacterSkillInfo>>	CharacterSkills	= new Dictionary<ClassType, Dictionary<int, CharacterSkillInfo>>();
		public Dictionary<PartySkillType, PartySkillInfo>					PartySkills		= new Dictionary<PartySkillType, PartySkillInfo>();

		/// <summary>
		/// Kept in row order, so list index 0 holds the first data row.
		/// </summary>
		public List<SkillEnchantData>										SkillEnchantDatas		= new List<SkillEnchantData>();
		public Dictionary<PartySkillType, List<PartySkillEnchantData>>		PartySkillEnchantDatas	= new Dictionary<PartySkillType, List<PartySkillEnchantData>>();



		static Dictionary<string, int> ConnectDatas;
		static Dictionary<string, int> PartyConnectDatas;
		static Dictionary<string, int> CastingRanges;
		static Dictionary<string, int> PartyCastingRanges;


	
		//singleton
		public static CharacterSkillManager instance = null;

		void Awake () {
	        //instance생성
			instance = this;
			useGUILayout = false;
						
			DontDestroyOnLoad(this);
			// Load reads Settings.instance for the language, so Settings must have run its Awake
			// before this one.
			Load();
			gameObject.active	=	false;
		}

		/// <summary>
		/// The collections are not cleared first, so a call after a failed load reads into tables
		/// that are already partly filled.
		/// </summary>
		public bool Load() {
			if(!IsLoading) {
				if(!LoadSkillEnchantData()) {return false;}
				if(!LoadSkillTable()) {return false;}
				if(!LoadPartySkillEnchantData()) {return false;}
				if(!LoadPartySkillTable()) {return false;}
		        
		        //loading완료
		        IsLoading=true;
			}

	        return IsLoading;
		}




		public bool LoadSkillEnchantData () {
			ExcelReader	reader	= new ExcelReader();
			if(!reader.LoadAsset(SkillEnchantDataAsset))  {return false;}

			// Row 0 and column 0 are skipped; the six values come from columns 1 to 6.
			for(int row = 1; row < reader.RowsCount; ++row) {
				SkillEnchantData	data;
				
				data	= new SkillEnchantData();
				int column	= 1;
				
				data.SucessRate =		reader.GetInt(row, column++);
				data.FailRate =			reader.GetInt(row, column++);
				data.GoldPrice =		reader.GetInt(row, column++);
				data.UseScrollCount =	reader.GetInt(row, column++);
				data.CashPrice =		reader.GetInt(row, column++);
				data.CashIndex =		reader.GetInt(row, column++);

				SkillEnchantDatas.Add(data);
			}

			return true;
		}
		
		public bool LoadSkillTable () {
	        ExcelReader reader    = new ExcelReader();
	        
	        if(!reader.LoadAsset(SkillTableAsset)) {return false;}
						
	        // Rows 0 to 2 are skipped. Column 0 holds the class name, and any name not listed
	        // below aborts the whole load with false.
	        for(int row=3; row< reader.RowsCount; ++row) {
	            CharacterSkillInfo  data    = new CharacterSkillInfo();
				int column	= 0;
							
				string	classStr = reader.GetString(row,column++);
				switch(classStr) {
				case "Knight":
					data.Class = ClassType.Knight;
					break;
				case "Temple Knight":
					data.Class = ClassType.TempleKnight;
					break;
				case "Assassin":
					data.Class = ClassType.Assassin;
					break;
				case "Barbarian":
					data.Class = ClassType.Barbarian;
					break;
				case "Archer":
					data.Class = ClassType.Archer;
					break;
				case "Hunter":
					data.Class = ClassType.Hunter;
					break;
				case "Mage":
					data.Class = ClassType.Mage;
					break;
				case "Saint":
					data.Class = ClassType.Saint;
					break;
				default:
					return false;
				}

				if(!CharacterSkills.ContainsKey(data.Class)) {
					CharacterSkills.Add(data.Class, new Dictionary<int, CharacterSkillInfo>());
				}

				data.No = reader.GetInt(row,column++);
				
				// Picks the name column by language: KOR reads column 2, JAP 4, CHN 5, TWN 6, and
				// any other language, such as ENG, column 3.
				switch(Settings.instance._lenguage) {
				case Lengauge.KOR:
					break;
				case Lengauge.JAP:
					column+=2;
					break;
				case Lengauge.CHN:
					column+=3;
					break;
				case Lengauge.TWN:
					column+=4;
					break;
				default:
					column++;
					break;
				}
				data.Name = reader.GetString(row,column++);
				// The column is reset to 7 whatever the language, so EffectID through ConnectNo
				// always come from columns 7 to 14.
				column	= 7;

				data.EffectID		= reader.GetInt(row,column++);
				data.UsableLV		= reader.GetInt(row,column++);
				
				string	typeStr	= reader.GetString(row,column++);
				if(typeStr=="Active") {
					data.Type	= CharacterSkillInfo.SkillType.Active;
				}
				else if(typeStr=="Passive") {
					data.Type	= CharacterSkillInfo.SkillType.Passive;
				}
				else if (typeStr=="Add") {
					data.Type	= CharacterSkillInfo.SkillType.Add;
				}
				else {
					return false;
				}
				
				data.CastingRange	= reader.GetInt(row,column++);
                data.RepeatCount	= reader.GetInt(row,column++);
                data.RepeatDelaytime = reader.GetFloat(row,column++);
                data.NeedTarget		= reader.GetBoolean(row,column++);
                data.ConnectNo		= reader.GetInt(row,column++);
								
				// Four effect blocks of nine columns each follow, in columns 15 to 50. A block
				// whose name cell is null is skipped by advancing past its other eight columns,
				// which keeps later blocks aligned.
				for(int i = 0; i < 4; ++i) {
					SkillEffect	effect			= new SkillEffect();
					effect.Name					= reader.GetString(row, column++);
					if(effect.Name==null) {
						column	+=8;
						continue;
					}

					// The name must split on '_' into at least four parts, each parsed in turn;
					// any part that maps to Null, or a Null target, aborts the load.
					string[]	parseBuf		= effect.Name.Split('_');
					
					effect.SetSkillEffect(parseBuf[0]);
					if(effect.Type == SkillEffect.EffectType.Null) {
						return false;
					}
					
					effect.SetParamRef(parseBuf[1]);
					if(effect.ParamRef == SkillEffect.ParamRefType.Null) {
						return false;
					}
					effect.SetParamProperty(parseBuf[2]);
					if(effect.ParamProperty == SkillEffect.ParamPropertyType.Null) {
						return false;
					}
					effect.SetParamType(parseBuf[3]);
					if(effect.ParamType == SkillEffect.ParamTypeType.Null) {
						return false;
					}
					
					string	targetStr		= reader.GetString(row,column++);
					effect.SetEffectTarget(targetStr);
					if(effect.Target	== SkillEffect.TargetType.Null) {
						return false;
					}

					effect.RangeBasic		= reader.GetInt(row, column++);
					effect.RangeLvUp		= reader.GetInt(row, column++);
					effect.ValueBasic		= reader.GetInt(row, column++);
					effect.ValueLvUp	 	= reader.GetInt(row, column++);
					effect.Cycle		 	= reader.GetFloat(row, column++);
					effect.TimeBasic		= reader.GetFloat(row, column++);
					effect.TimeLvUp		 	= reader.GetFloat(row, column++);

					data.SkillEffects.Add(effect);
				}
							
				// After the four blocks the column is 51, so CastingTime is read from column 51
				// and CoolTime from column 52.
				data.CastingTime	= reader.GetFloat(row,column++);
				data.CoolTime		= reader.GetFloat(row,column++);
				// Uses the same language offsets as the name: the script is read from column 53
				// for KOR, 54 for other languages, 55 for JAP, 56 for CHN and 57 for TWN.
				switch(Settings.instance._lenguage) {
				case Lengauge.KOR:
					break;
				case Lengauge.JAP:
					column+=2;
					break;
				case Lengauge.CHN:
					column+=3;
					break;
				case Lengauge.TWN:
					column+=4;
					break;
				default:
					column++;
					break;
				}
				data.Script			= reader.GetString(row,column++);
				
				CharacterSkills[data.Class].Add(data.No, data);
			}
			return true;
		}

		public bool LoadPartySkillEnchantData () {
			ExcelReader reader    = new ExcelReader();
			if(!reader.LoadAsset(PartySkillEnchantDataAsset)) {return false;}

			for(int row = 1; row < reader.RowsCount; ++row) {
				PartySkillEnchantData	data;
				PartySkillType			type;
				
				data		= new PartySkillEnchantData();
				int column	= 0;
				
				string	typeStr = reader.GetString(row, column++);
				switch(typeStr) {
				case "Gold":
					type = Ralratia.PartySkillType.Gold;
					break;
				case "EXP":
					type = Ralratia.PartySkillType.Exp;
					break;
				case "HP":
					type = Ralratia.PartySkillType.Hp;
					break;
				case "ATK":
					type = Ralratia.PartySkillType.DMG;
					break;
				case "DEF":
					type = Ralratia.PartySkillType.DR;
					break;
				default:
					// A null type cell ends the read with success, so the first empty row stops
					// the table.
					if(typeStr==null) {return true;}
					return false;
				}
				if(!PartySkillEnchantDatas.ContainsKey(type)) {
					PartySkillEnchantDatas.Add(type, new List<PartySkillEnchantData>());
				}
				// Column 1 is skipped; Value, Gold, Cash and Index come from columns 2 to 5, and
				// rows are appended in order to their type's list.
				column++;

				data.Value			= reader.GetInt(row, column++);
				data.Gold			= reader.GetInt(row, column++);
				data.Cash			= reader.GetInt(row, column++);
				data.Index			= reader.GetInt(row, column++);
				
				PartySkillEnchantDatas[type].Add(data);
			}

			return true;
		}

		public bool LoadPartySkillTable () {
			ExcelReader reader    = new ExcelReader();
			if(!reader.LoadAsset(PartySkillTableAsset)) {return false;}

			for(int row = 1; row < reader.RowsCount; ++row) {
				PartySkillInfo	data;
				PartySkillType	type;

				data		= new PartySkillInfo();
				int column	= 0;
				
				string	typeStr = reader.GetString(row, column++);
				switch(typeStr) {
				case "Gold":
					type = PartySkillType.Gold;
					break;
				case "EXP":
					type = PartySkillType.Exp;
					break;
				case "HP":
					type = PartySkillType.Hp;
					break;
				case "ATK":
					type = PartySkillType.DMG;
					break;
				case "DEF":
					type = PartySkillType.DR;
					break;
				default:
					// As in the enchant reader, a null type cell ends this table successfully.
					if(typeStr==null) {return true;}
					return false;
				}
				data.SkillType		= type;

				// Name column by language: KOR 1, other languages 2, JAP 3, CHN 4, TWN 5. The icon
				// is then always read from column 6.
				switch(Settings.instance._lenguage) {
				case Lengauge.KOR:
					break;
				case Lengauge.JAP:
					column+=2;
					break;
				case Lengauge.CHN:
					column+=3;
					break;
				case Lengauge.TWN:
					column+=4;
					break;
				default:
					column++;
					break;
				}
				data.Name			= reader.GetString(row, column++);
				column	= 6;
				data.Icon			= reader.GetString(row, column++);
				// Script column with the same offsets counted from 7: KOR 7, other languages 8,
				// JAP 9, CHN 10, TWN 11.
				switch(Settings.instance._lenguage) {
				case Lengauge.KOR:
					break;
				case Lengauge.JAP:
					column+=2;
					break;
				case Lengauge.CHN:
					column+=3;
					break;
				case Lengauge.TWN:
					column+=4;
					break;
				default:
					column++;
					break;
				}
				data.Script			= reader.GetString(row, column++);
				column				= 12;
				// Column 12 must read "Percentage" or "Value"; anything else, including a null
				// cell, aborts with false.
				string	valueTypeStr	= reader.GetString(row,column++);

				switch(valueTypeStr) {
				case "Percentage":
					data.ValueType	= PartySkillValueType.Percentage;
					break;
				case "Value":
					data.ValueType	= PartySkillValueType.Value;
					break;
				default:
					return false;
				}

				// A later row with a type that is already loaded is ignored, so the first row for
				// each type wins.
				if(!PartySkills.ContainsKey(type)) {
					PartySkills.Add(type, data);
				}

			}
			return true;
		}

		public int GetSkillEnchantMax () {
			return SkillEnchantDatas.Count;
		}

		/// <summary>
		/// level is a zero-based list index; a value below 0, or at or above GetSkillEnchantMax,
		/// throws.
		/// </summary>
		public SkillEnchantData GetSkillEnchantData (int level) {
			return SkillEnchantDatas[level];
		}

		/// <summary>
		/// Throws KeyNotFoundException for a class that had no rows in the skill table.
		/// </summary>
		public int GetSkillCount(ClassType classID) {
			return CharacterSkills[classID].Count;
		}

		/// <summary>
		/// index is looked up as the skill's No key, not as a position; a missing class or No
		/// throws.
		/// </summary>
		public CharacterSkillInfo GetCharacterSkill(ClassType classID, int index ) {
			return CharacterSkills[classID][index];
		}

		/// <summary>
		/// Returns a new dictionary with the same keys, each value being the result of that entry's
		/// Copy(); a missing class throws.
		/// </summary>
		public Dictionary<int, CharacterSkillInfo> GetCharacterSkillInfos(ClassType classID) {
			Dictionary<int, CharacterSkillInfo>	infos	= new Dictionary<int, CharacterSkillInfo>();
			foreach(KeyValuePair<int, CharacterSkillInfo> pair in CharacterSkills[classID]) {
				CharacterSkillInfo	info	= (CharacterSkillInfo)pair.Value.Copy();
				infos.Add(pair.Key, info);
			}
			return infos;
		}

		/// <summary>
		/// Returns the stored list itself, or null when the type had no rows.
		/// </summary>
		public List<PartySkillEnchantData> GetPartySkillEnchantData (PartySkillType type) {
			if(PartySkillEnchantDatas.ContainsKey(type)) {
				return PartySkillEnchantDatas[type];
			}
			return null;
		}

		public PartySkillInfo GetPartySkill (PartySkillType type) {
			if(PartySkills.ContainsKey(type)) {
				return PartySkills[type];
			}
			return null;
		}

	}
