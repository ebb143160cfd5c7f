/*
 * Loads the character tables once at startup and serves copies of characters, their price and
 * equipment sets, and instantiated prefabs. Load runs four table readers in a fixed order. The
 * experience table comes first because every character receives a copy of it. The character table
 * must precede the UV table, because UV rows are written onto characters already stored in
 * _characterList. Price rows are grouped by class into lists, in table order. The single instance
 * set in Awake is the access point, and the Get methods assume Load has already succeeded.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Ralratia;
using UnityEngine;

public class CharacterManager : MonoBehaviour
{
	/// <summary>
	/// Despite the name, this becomes true only after all four tables load, and from then on Load
	/// returns true without reading again.
	/// </summary>
	public bool IsLoading = false;
	public TextAsset CharAsset;
	public TextAsset CharPriceAsset;
	public TextAsset UVInfoAsset;
	public TextAsset ExpAsset;
	/// <summary>
	/// Largest level value, kept as a byte.
	/// </summary>
	public const byte MaxLevel = 99;
	/// <summary>
	/// Keyed by class; Add throws on a second row for the same class.
	/// </summary>
	Dictionary<ClassType, Character> _characterList = new Dictionary<ClassType, Character>();
	Dictionary<ClassType, List<CharacterPrice>> _characterPriceList = new Dictionary<ClassType, List<CharacterPrice>>();
	
	public static CharacterManager instance = null;

	public int CharacterCount { get { return _characterList.Count; } }
	/// <summary>
	/// Filled from the dictionary keys once the character table has loaded; GetCharacter(int)
	/// indexes into it.
	/// </summary>
	public ClassType[] IDs { get; private set; }
	
	void Awake()
	{
		// Later Awake calls on other objects overwrite this reference, so the last one wins.
		instance		= this;
		useGUILayout	= false;
		DontDestroyOnLoad(this);
	}

	void Start()
	{
		Load();
		// The object is switched off once loading has run, whether or not it succeeded; instance
		// still holds the data.
		this.gameObject.active = false;
	}

	public bool Load()
	{
		// If any reader fails, IsLoading stays false. Characters and prices added before the
		// failure are not cleared.
		if (IsLoading == false)
		{
			int[] exp;
			// Load CSV - Exp
			if (LoadExp(out exp) == false)
				return false;

			// Load CSV - CharInfo
			if (LoadCharInfo(exp) == false)
				return false;

			// Load CSV - CharPriceInfo
			if (LoadCharPriceInfo() == false)
				return false;

			// Load CSV - UVInfo
			if (LoadUVInfo() == false)
				return false;

			// Set only after every reader has returned true.
			IsLoading = true;
		}

		return IsLoading;
	}

	public bool LoadCharInfo(int[] exp)
	{
		ExcelReader xls = new ExcelReader();
		if (xls.LoadAsset(CharAsset) == false)
		{
			Debug.Log("No character table");
			return false;
		}

		if (Settings.instance.DebugInfo.CharacterManagerDebug == true)
		{
			Debug.Log("=============== Loading Character Table ===============");
		}

		Character character;
		int index;
		string buf;
		// Row 0 is the header. Error messages print nRow+1 so they match the sheet's 1-based row,
		// for example nRow 1 prints "Row 2".
		for (int nRow = 1; nRow < xls.RowsCount; nRow++)
		{
			index			= 0;
			character		= new Character();
			// Every character gets the same experience values, appended to its ExpInfo.
			character.ExpInfo.AddRange(exp);
			character.Name	= xls.GetString(nRow, index++);

			// Class ID
			switch (character.Name)
			{
				case "Knight":			character.ID = ClassType.Knight; break;
				case "Temple Knight":	character.ID = ClassType.TempleKnight; break;
				case "Assassin":		character.ID = ClassType.Assassin; break;
				case "Barbarian":		character.ID = ClassType.Barbarian; break;
				case "Archer":			character.ID = ClassType.Archer; break;
				case "Hunter":			character.ID = ClassType.Hunter; break;
				case "Mage":			character.ID = ClassType.Mage; break;
				case "Saint":			character.ID = ClassType.Saint; break;
				// An unknown class name stops the whole load. Rows read before it stay in
				// _characterList.
				default:
					Debug.Log("Error! Row " + (nRow+1) + " : Character Info Invalid Class ID - " + character.Name);
					return false;
			}

			// Role
			buf = xls.GetString(nRow, index++);
			switch (buf)
			{
				case "Tanker":	character.Role = RoleType.Tanker; break;
				case "Nuker":	character.Role = RoleType.Nuker; break;
				case "Mezzer":	character.Role = RoleType.Mezzer; break;
				case "Buffer":	character.Role = RoleType.Buffer; break;
				case "Healer":	character.Role = RoleType.Healer; break;
				default:
					Debug.Log("Error! Row " + (nRow+1) + " : Invalid Character Role - " + buf);
					return false;
			}

			// Attack Type
			buf = xls.GetString(nRow, index++);
			switch (buf)
			{
				case "Sword":	character.AttType = AttackType.Sword; break;
				case "Magic":	character.AttType = AttackType.Magic; break;
				case "Shoot":	character.AttType = AttackType.Shoot; break;
				default:
					Debug.Log("Error! Row " + (nRow+1) + " : Invalid Character AttackType - " + buf);
					return false;
			}
			// Shield
			character.UsableShield		= xls.GetBoolean(nRow, index++);
			// Is Starter Character
			character.Initial			= xls.GetBoolean(nRow, index++);

			
			// Dynamic Variables
			character.BaseHP			= xls.GetInt(nRow, index++);
			// Columns 5 to 20 hold sixteen stats in this fixed order, leaving index at 21 after
			// AttFactor.
			character.BaseDP			= xls.GetInt(nRow, index++);
			character.BaseAP			= xls.GetInt(nRow, index++);
			character.CON				= xls.GetInt(nRow, index++);
			character.DEF				= xls.GetInt(nRow, index++);
			character.ATT				= xls.GetInt(nRow, index++);
			character.CriticalRate		= xls.GetInt(nRow, index++);
			character.CriticalDMG		= xls.GetFloat(nRow, index++);
			character.AttTime			= xls.GetFloat(nRow, index++);
			character.AttRange			= xls.GetInt(nRow, index++);
			character.DamageRange		= xls.GetInt(nRow, index++);
			character.MoveSpd			= xls.GetFloat(nRow, index++);
			character.Insight			= xls.GetInt(nRow, index++);
			character.ConFactor			= xls.GetFloat(nRow, index++);
			character.DefFactor			= xls.GetFloat(nRow, index++);
			character.AttFactor			= xls.GetFloat(nRow, index++);

			// Language
			if (Settings.instance._lenguage == Lengauge.JAP)
				index += 2;
			else if (Settings.instance._lenguage == Lengauge.ENG)
				index += 1;
			else if (Settings.instance._lenguage == Lengauge.CHN)
				index += 3;
			else if (Settings.instance._lenguage == Lengauge.TWN)
				index += 4;
			// The script column depends on language: ENG reads 22, JAP 23, CHN 24, TWN 25. Any
			// other language reads column 21.
			character.Script			= xls.GetString(nRow, index++);
			// Reset to a fixed column, because the language offset above left index at a value
			// that depends on language.
			index = 26;
			if (Settings.instance._lenguage == Lengauge.CHN || Settings.instance._lenguage == Lengauge.TWN)
			{
				if (Settings.instance._lenguage == Lengauge.TWN)
					index++;
				// CHN reads column 26 and TWN column 27. Other languages leave NameCN unset.
				character.NameCN		= xls.GetString(nRow, index++);
			}

			character.Friend			= false;

			if (Settings.instance.DebugInfo.CharacterManagerDebug == true)
			{
				Debug.Log("Row " + (nRow+1) + ", Class = " + character.ID + "\n" + character.DebugString);
			}

			// A duplicate class name in the sheet makes Add throw instead of returning false.
			_characterList.Add(character.ID, character);
		}
		
		IDs = new ClassType[_characterList.Count];
		// IDs is a snapshot taken after all rows are in, so CharacterCount and IDs.Length agree.
		_characterList.Keys.CopyTo(IDs, 0);

		return true;
	}

	public bool LoadCharPriceInfo()
	{
		ExcelReader xls = new ExcelReader();
		if (xls.LoadAsset(CharPriceAsset) == false)
		{
			Debug.Log("No character price table");
			return false;
		}

		if (Settings.instance.DebugInfo.CharacterManagerDebug == true)
		{
			Debug.Log("=============== Loading Character Price Table ===============");
		}

		List<CharacterPrice> characterPriceList;
		string buf;
		string name;
		ClassType key;
		BuyPriceType priceType;
		// Each row is one purchasable set. A class can have many rows, appended in sheet order.
		for (int nRow = 1; nRow < xls.RowsCount; nRow++)
		{
			int index				= 0;
			CharacterPrice price	= new CharacterPrice();
			buf						= xls.GetString(nRow, index++);

			// Class ID
			switch (buf)
			{
				case "Knight":			key = ClassType.Knight; break;
				// This table spells the class with no space, unlike the character and UV tables.
				case "TempleKnight":	key = ClassType.TempleKnight; break;
				case "Assassin":		key = ClassType.Assassin; break;
				case "Barbarian":		key = ClassType.Barbarian; break;
				case "Archer":			key = ClassType.Archer; break;
				case "Hunter":			key = ClassType.Hunter; break;
				case "Mage":			key = ClassType.Mage; break;
				case "Saint":			key = ClassType.Saint; break;
				default:
					Debug.Log("Error! Row " + (nRow+1) + " : Character Info Invalid Class ID - " + buf);
					return false;
			}

			// Check previous data, if not create data
			if (_characterPriceList.ContainsKey(key) == false)
			{
				characterPriceList = new List<CharacterPrice>();
				_characterPriceList.Add(key, characterPriceList);
			}

			price.Level		= xls.GetInt(nRow, index++);

			// Price Type
			buf				= xls.GetString(nRow, index++);
			switch (buf)
			{
				case "Cash":		priceType = BuyPriceType.Cash; break;
				// The sheet text "Game Money" maps to Gold.
				case "Game Money":	priceType = BuyPriceType.Gold; break;
				default:
					Debug.Log("Error! Row " + (nRow+1) + " : Invalid Character PriceType - " + buf);
					// Returning here can leave a just-created empty list for this class, which
					// GetCharacterPriceCount then reports as 0.
					return false;
			}
			price.PriceType = priceType;
			price.Price		= xls.GetInt(nRow, index++);
			price.Index		= xls.GetInt(nRow, index++);

			// Equip Items
			price.WeaponID	= xls.GetInt(nRow, index++);
			price.HelmetID	= xls.GetInt(nRow, index++);
			price.ArmorID	= xls.GetInt(nRow, index++);
			price.ShieldID	= xls.GetInt(nRow, index++);
			// Columns 5 to 9 are the equipment IDs and enchant, so index is 10 before the name
			// column is chosen.
			price.Enchant	= xls.GetInt(nRow, index++);

			if (Settings.instance._lenguage == Lengauge.JAP)
				index+=2;
			else if (Settings.instance._lenguage == Lengauge.ENG)
				index+=1;
			else if (Settings.instance._lenguage == Lengauge.CHN)
				index += 3;
			else if (Settings.instance._lenguage == Lengauge.TWN)
				index += 4;
			// The set name is read from column 11 for ENG, 12 for JAP, 13 for CHN and 14 for TWN.
			// Other languages read column 10.
			price.Name		= xls.GetString(nRow, index++);

			if (Settings.instance.DebugInfo.CharacterManagerDebug == true)
			{
				Debug.Log("Row " + (nRow+1) + ", Class = " + key 
									   + "\nPriceType = " + priceType
									   + "\nPrice = " + price.Price
									   + "Index = " + price.Index
									   + "\nWeaponID = " + price.WeaponID
									   + "\nHelmetID = " + price.HelmetID
									   + "\nArmorID = " + price.ArmorID
									   + "\nShieldID = " + price.ShieldID
									   + "\nSetName = " + price.Name
									   + "\nEnchant = " + price.Enchant);
			}

			_characterPriceList[key].Add(price);
		}

		return true;
	}
	
	public bool LoadUVInfo()
	{
		ExcelReader xls = new ExcelReader();
		if (xls.LoadAsset(UVInfoAsset) == false)
		{
			return false;
		}

		// Column 0 is the class name and columns 1 to 16 form eight x/y pairs.
		for (int nRow = 1; nRow < xls.RowsCount; nRow++)
		{
			ClassType key;
			string buf = xls.GetString(nRow, 0);
			if (buf == "Knight")				{	key = ClassType.Knight;				}
			else if (buf == "Temple Knight")	{	key = ClassType.TempleKnight;		}
			else if (buf == "Assassin")			{	key = ClassType.Assassin;			}
			else if (buf == "Barbarian")		{	key = ClassType.Barbarian;			}
			else if (buf == "Archer")			{	key = ClassType.Archer;				}
			else if (buf == "Hunter")			{	key = ClassType.Hunter;				}
			else if (buf == "Mage")				{	key = ClassType.Mage;				}
			else if (buf == "Saint")			{	key = ClassType.Saint;				}
			else return false;

			Vector2 faceBlinkOffset;
			faceBlinkOffset			= new Vector2();
			faceBlinkOffset.x		= xls.GetFloat(nRow, 1);
			faceBlinkOffset.y		= xls.GetFloat(nRow, 2);
			Vector2 faceAttackOffset;
			faceAttackOffset		= new Vector2();
			faceAttackOffset.x		= xls.GetFloat(nRow, 3);
			faceAttackOffset.y		= xls.GetFloat(nRow, 4);
			Vector2 faceDamageOffset;
			faceDamageOffset		= new Vector2();
			faceDamageOffset.x		= xls.GetFloat(nRow, 5);
			faceDamageOffset.y		= xls.GetFloat(nRow, 6);
			Vector2 faceDieOffset;
			faceDieOffset			= new Vector2();
			faceDieOffset.x			= xls.GetFloat(nRow, 7);
			faceDieOffset.y			= xls.GetFloat(nRow, 8);
			Vector2 helmetTexPos;
			helmetTexPos			= new Vector2();
			helmetTexPos.x			= xls.GetFloat(nRow, 9);
			helmetTexPos.y			= xls.GetFloat(nRow, 10);
			Vector2 armorTexPos;
			armorTexPos				= new Vector2();
			armorTexPos.x			= xls.GetFloat(nRow, 11);
			armorTexPos.y			= xls.GetFloat(nRow, 12);
			Vector2 weaponTexPos;
			weaponTexPos			= new Vector2();
			weaponTexPos.x			= xls.GetFloat(nRow, 13);
			weaponTexPos.y			= xls.GetFloat(nRow, 14);
			Vector2 shieldTexPos;
			shieldTexPos			= new Vector2();
			shieldTexPos.x			= xls.GetFloat(nRow, 15);
			shieldTexPos.y			= xls.GetFloat(nRow, 16);
			
			// The indexer throws if the character table had no row for this class, which is why
			// LoadCharInfo must run first.
			Character character			= _characterList[key];
			character.FaceBlinkOffset	= faceBlinkOffset;
			character.FaceAttackOffset	= faceAttackOffset;
			character.FaceDamageOffset	= faceDamageOffset;
			character.FaceDieOffset		= faceDieOffset;
			character.HelmetTexPos		= helmetTexPos;
			character.ArmorTexPos		= armorTexPos;
			character.WeaponTexPos		= weaponTexPos;
			character.ShieldTexPos		= shieldTexPos;
		}

		return true;
	}

	public bool LoadExp(out int[] exp)
	{
		ExcelReader xls = new ExcelReader();
		if (xls.LoadAsset(ExpAsset) == false)
		{
			exp = null;
			return false;
		}
		
		// One entry per data row, skipping the header. For example, a sheet of 100 rows gives 99
		// values, with exp[0] taken from row 1. Only column 1 is read.
		exp = new int[xls.RowsCount-1];
		
		for (int nRow = 1; nRow < xls.RowsCount; nRow++)
		{
			exp[nRow-1] = xls.GetInt(nRow, 1);
		}

		return true;
	}

	public Character GetCharacter(ClassType id)
	{
		// Returns Copy() of the stored entry rather than the entry itself. An id with no loaded
		// row throws KeyNotFoundException.
		return _characterList[id].Copy();
	}

	public Character GetCharacter(int i)
	{
		// i must be between 0 and CharacterCount-1. IDs is null until the character table has
		// loaded.
		return _characterList[IDs[i]].Copy();
	}

	public GameObject GetUnitCharacterInstance(string id)
	{
		UnityEngine.Object prefab;
		GameObject gameObject;

		// Loads the prefab from a Resources path built from id, for example
		// "Characters/Game/Knight". If nothing is found there, Resources.Load returns null and
		// Instantiate throws.
		prefab	= Resources.Load("Characters/Game/" + id);
		gameObject = UnityEngine.Object.Instantiate(prefab) as GameObject;
		// Clearing the local reference only drops this method's handle to the prefab.
		prefab	= null;

		return gameObject;
	}		

	public GameObject GetUICharacterInstance(string id)
	{
		UnityEngine.Object prefab;
		GameObject gameObject;

		// UI models carry a "Model_" prefix, so id "Knight" loads "Characters/UI/Model_Knight".
		prefab	= Resources.Load("Characters/UI/Model_" + id);
		gameObject = UnityEngine.Object.Instantiate(prefab) as GameObject;
		prefab	= null;

		return gameObject;
	}

	public GameObject GetUnitUserInstance(string id)
	{
		UnityEngine.Object prefab;
		GameObject gameObject;
		
		// Same pattern as the character loaders, but from the Users folder.
		prefab		= Resources.Load("Users/Game/" + id);
		gameObject = UnityEngine.Object.Instantiate(prefab) as GameObject;
		prefab		= null;

		return gameObject;
	}

	public GameObject GetUIUserInstance(string id)
	{
		UnityEngine.Object prefab;
		GameObject gameObject;
		
		prefab		= Resources.Load("Users/UI/Model_" + id);
		gameObject = UnityEngine.Object.Instantiate(prefab) as GameObject;
		prefab		= null;

		return gameObject;
	}	

	public GameObject GetUnitFriendInstance(string id)
	{
		UnityEngine.Object prefab;	
		GameObject gameObject;

		// Same pattern again, from the Friends folder.
		prefab		= Resources.Load("Friends/Game/" + id);
		gameObject = UnityEngine.Object.Instantiate(prefab) as GameObject;
		prefab		= null;

		return gameObject;
	}

	public GameObject GetUIFriendInstance(string id)
	{
		UnityEngine.Object prefab;	
		GameObject gameObject;
		
		prefab		= Resources.Load("Friends/UI/Model_" + id);
		gameObject = UnityEngine.Object.Instantiate(prefab) as GameObject;
		prefab		= null;

		return gameObject;
	}
	
	public int GetCharacterPriceCount(ClassType id)
	{
		// Returns -1 for a class with no price rows, so callers can tell it apart from an empty
		// list, which returns 0.
		if (_characterPriceList.ContainsKey(id) == true)
			return _characterPriceList[id].Count;
		return -1;
	}

	public CharacterPrice GetCharacterPrice(ClassType id, int num)
	{
		// There is no key check, so a class without price rows throws. An index past the end
		// returns null, while a negative num throws.
		if (num < _characterPriceList[id].Count)
			return _characterPriceList[id][num];
		return null;
	}
}
