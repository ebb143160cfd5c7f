/*
 * Runs one battle scene as a scene-wide singleton. Awake turns the saved party into stat-filled
 * UnitCharacter objects in Characters, and Start wires the UI, passive skills and spawn positions.
 * A Characters index, a PartySlots index and FocusCharNum all name the same party member, so they
 * must stay in party order. Touch input is tracked per finger id in six dictionaries that must
 * always hold the same keys. Later calls rely on that state: target searches, collision
 * separation, all-party or area buffs and damage, popups, pause, and scene changes.
 */
using UnityEngine;
using System.Collections.Generic;
using Ralratia;

/// <summary>
/// Awake, Start, OnDestroy, Update and UpdateDrag are virtual, so a game mode can derive from this
/// class and extend the base steps. Awake also points the static instance at the newest
/// GameManager.
/// </summary>
public class GameManager : MonoBehaviour {

	public const float InvincivleTime = 5.0f;

	/// <summary>
	/// Set only in Awake; other scripts reach the manager through it, so it is null until the first
	/// GameManager has awoken.
	/// </summary>
	public static GameManager instance;
	
	// Root
	public Transform RootBG;
	/// <summary>
	/// Awake overwrites RootGame and RootEffect with the objects tagged "Root - Game" and "Root -
	/// Effect". RootMainGame is the parent SetPopupTransform gives to popups.
	/// </summary>
	public Transform RootGame;
	public Transform RootMainGame;
	public Transform RootEffect;
	// View
	public Transform CharacterParent;
	public Transform MonsterParent;
	public Transform PvPParent;
	// Control
	public GameObject[] PartySlots;
	public GameObject SelectParty;
	/// <summary>
	/// State 0 is single-select mode and state 1 is all-select mode. DeselectCharacter branches on
	/// it, and SelectCharAll toggles it and resizes it to 1 or 0.9.
	/// </summary>
	public UIStateToggleBtn AllButton;
	/// <summary>
	/// FindSkillIcon looks icons up by GameObject name equal to a character's Name, so each party
	/// member needs one icon named after it.
	/// </summary>
	public CharacterSkill[] SkillIcons;
	public GameObject MenuBtn;
	public UIStateToggleBtn SoulShotBtn;
	// Effect
	public DrawSelectCircle SelectCircle;
	// SE/Light
	public GameObject MainGame;
	public GameObject MainBG;
	// Popup
	public GameOver GameOver;
	public Result Result;
	public Pause Pause;

	public GameObject Popup_IAP_Prefab;
	public GameObject Popup_Rebirth_Prefab;
	public GameObject Popup_Global_Prefab;
	public GameObject Popup_Menu_Prefab;
	public GameObject Popup_Phase_Prefab;
	public GameObject Popup_Connect_Prefab;
	public GameObject Popup_Excption_Prefab;
	
	/// <summary>
	/// Start sets MinX and MaxX to half the screen width minus a 100 margin, and MinY to minus half
	/// the height. MaxY keeps its inspector value (default 100) and is the y ceiling in
	/// CheckCollisionCharacter_Character. SearchMonster ignores monsters outside MinX..MaxX.
	/// </summary>
	public float LimitPosMinX;
	public float LimitPosMinY;
	public float LimitPosMaxX;
	public float LimitPosMaxY = 100f;
	/// <summary>
	/// -1 means no focused character; any other value is an index into Characters and PartySlots.
	/// Start sets it to -1.
	/// </summary>
	public int FocusCharNum;
	/// <summary>
	/// Indexed by party position, so it needs at least PartyCount entries. In PvP its x is taken as
	/// an offset from the left screen edge instead of a local position.
	/// </summary>
	public Vector3[] CharacterSpawnPositions;
	
	// Drop Items
	public List<UnitCharacter> Characters = new List<UnitCharacter>();
	public List<UnitPvP> PvPs = new List<UnitPvP>();
	public List<UnitMonster> Monsters = new List<UnitMonster>();
	public List<DropItem> DropItems = new List<DropItem>();
	
	public List<int> DropItemGroups = new List<int>();
	
	// Items
	public List< GetItem > GetItems = new List< GetItem >();
	
	public List< Item > BonusItems = new List< Item >();
	
	// Not UI
	public List<Unit> SortUnits = new List<Unit>();
	/// <summary>
	/// GroupMove sends every unit in this list to the same point.
	/// </summary>
	public List<Unit> GroupMoveUnits = new List<Unit>();
	
	/// <summary>
	/// Maps finger id to the selected character's index. The five dictionaries below are keyed by
	/// the same finger ids: SelectCharacter adds to all six, RemoveDrags and ClearDrags remove from
	/// all six, and DeselectCharacter moves all six to a new key together. Update and UpdateDrag
	/// index them directly, so a key present in one must be present in all.
	/// </summary>
	public Dictionary< int, int > SelectCharacters = new Dictionary< int, int >();
	/// <summary>
	/// For each finger, the index of the character, PvP unit, monster or drop item under it, with
	/// -1 for none.
	/// </summary>
	public Dictionary< int, int > CollisionCharacters = new Dictionary< int, int >();
	public Dictionary< int, int > CollisionPvPs = new Dictionary< int, int >();
	public Dictionary< int, int > CollisionMonsters = new Dictionary< int, int >();
	public Dictionary< int, int > CollisionDropItems = new Dictionary< int, int >();
	public Dictionary< int, bool > Drags = new Dictionary< int, bool >();
	
	// Control
	public bool IsAllDie {get;set;}
	public bool IsSelfHeal {get;set;}
	public float SkillTimeScale = 100f;
	public float NormalTimeScale = 1f;
	
	/// <summary>
	/// Returns the living character with the smallest HpRatio. The search starts at ratio 1, so
	/// only a character strictly below full health can win. With ratios [1.0, 0.4, 0.7] it returns
	/// index 1. If every living character is at full health or all are dead, it falls back to
	/// Characters[0], so Characters must not be empty.
	/// </summary>
	public Unit LowestCharacter
	{
		get
		{
			int num = 0;
			float minHpRatio = 1;
			
			for( int i = 0; i < Characters.Count; i++ )
			{
				if( Characters[i].IsDie() )
					continue;
				
				float curHpRatio = Characters[i].HealthUI.HpRatio;
				if( curHpRatio < minHpRatio )
				{
					num = i;
					minHpRatio = curHpRatio;
				}
			}
			return Characters[num];
		}
	}
	/// <summary>
	/// Returns the living character with the highest HpRatio. The strict &gt; keeps the earliest on
	/// ties: [0.5, 0.9, 0.9] gives index 1. If all are dead or at ratio 0, index 0 is returned.
	/// </summary>
	public Unit HighestCharacter
	{
		get
		{
			int num = 0;
			float maxHpRatio = 0;
			
			for( int i = 0; i < Characters.Count; i++ )
			{
				if( Characters[i].IsDie() )
					continue;
				
				float curHpRatio = Characters[i].HealthUI.HpRatio;
				if( curHpRatio > maxHpRatio )
				{
					num = i;
					maxHpRatio = curHpRatio;
				}
			}
			return Characters[num];
		}
	}
	/// <summary>
	/// Same scan over DMG: the earliest living character with the largest damage wins, and it falls
	/// back to index 0 when nothing beats 0.
	/// </summary>
	public Unit StrongestCharacter
	{
		get
		{
			int num = 0;
			float maxDmg = 0;
			
			for( int i = 0; i < Characters.Count; i++ )
			{
				if( Characters[i].IsDie() )
					continue;
				
				if( Characters[i].DMG > maxDmg )
				{
					num = i;
					maxDmg = Characters[i].DMG;
				}
			}
			return Characters[num];
		}
	}
	/// <summary>
	/// Same scan over MoveSpd, with the earliest fastest living character winning and index 0 as
	/// the fallback.
	/// </summary>
	public Unit FastestCharacter
	{
		get
		{
			int num = 0;
			float maxMoveSpd = 0;
			
			for( int i = 0; i < Characters.Count; i++ )
			{
				if( Characters[i].IsDie() )
					continue;
				
				if( Characters[i].MoveSpd > maxMoveSpd )
				{
					num = i;
					maxMoveSpd = Characters[i].MoveSpd;
				}
			}
			return Characters[num];
		}
	}
	
	// Event
	public virtual void Awake()
	{
		instance = this;
		
		// Root
		RootGame = GameObject.FindGameObjectWithTag( "Root - Game" ).transform;
		RootEffect = GameObject.FindGameObjectWithTag( "Root - Effect" ).transform;
		
		// Characters
		for( int i = 0; i < MyInfo.instance.PartyCount; i++ )
		{
			// A friend entry uses its FriendInstance object, and an own character uses
			// CharacterInstance.
			Character info = MyInfo.instance.GetPartyCharacter( i );
			
			UnitCharacter character = default( UnitCharacter );
			
			if( info.Friend )
				character = info.FriendInstance;
			else
				character = info.CharacterInstance;
				
			character.transform.parent = CharacterParent;
			// PvP skips the local spawn position here because Start places PvP characters relative
			// to the screen width.
			if(this._GameType != GameType.Game_Type_PvP)
				character.transform.localPosition = CharacterSpawnPositions[i];
			character.transform.localScale = new Vector3( 1, 1, 1 );
			
			character.ObjectType = UOBJ_Type.Character;
			character.ID = info.ID;
			character.Name = info.Name;
			character.Role = info.Role;
			character.AttType = info.AttType;
			
			character.Level = info.CurrentLevel;
			// The chained assignment gives HP, BasicHP and MaxHP the same value. The Basic fields
			// keep the party record's numbers, while HP, MaxHP, DMG and DR get the bonuses below.
			character.HP = character.BasicHP = character.MaxHP = info.HP;
			character.DR = character.BasicDR = info.DR;
			character.DMG = character.BasicDMG = info.DMG;
			character.CriticalDMG = info.CriticalDMG;
			
			// PvP weight
			if(_GameType == GameType.Game_Type_PvP && MyInfo.instance._pvpWeight.ContainsKey(info.ID))
			{
				PvPWeight weight = MyInfo.instance._pvpWeight[info.ID];
				character.HP += character.HP * weight.Weight_HP;
				character.MaxHP += character.MaxHP * weight.Weight_HP;
				
				
				// ValueType_DMG 0 means Weight_DMG is a fraction of the current value. Anything
				// else adds it as a flat amount. The + 0.5 before the int cast rounds half up: DMG
				// 120 with weight 0.25 gives (int)30.5 = 30, so 150; a flat 7.6 adds (int)8.1 = 8.
				if(weight.ValueType_DMG == 0)
				{
					character.DMG += (int)(character.DMG * weight.Weight_DMG + 0.5f);
					character.CriticalDMG += (int)(character.CriticalDMG * weight.Weight_DMG+ 0.5f);
				}
				else
				{
					character.DMG += (int)(weight.Weight_DMG + 0.5f);
					character.CriticalDMG += (int)(weight.Weight_DMG +0.5f);
				}
					
				
				// DR uses the same rule with its own ValueType_DR flag and the same rounding.
				if(weight.ValueType_DR == 0)
					character.DR += (int)(character.DR * weight.Weight_DR + 0.5f);
				else
					character.DR += (int)(weight.Weight_DR + 0.5f);
			}
					
					
			// A party-skill ValueType of 0 is a percentage stored as a fraction; otherwise Value
			// is added flat. It runs after the PvP weight, so HP 1100 with Value 0.05 becomes
			// 1155.
			if(MyInfo.instance.GetPartySkill((int)PartySkillType.Hp).ValueType == 0) //(%)
			{
			character.HP += character.HP * MyInfo.instance.GetPartySkill((int)PartySkillType.Hp).Value;
			character.MaxHP += character.MaxHP * MyInfo.instance.GetPartySkill((int)PartySkillType.Hp).Value;
			}
			else //(+)
			{
			character.HP += MyInfo.instance.GetPartySkill((int)PartySkillType.Hp).Value;
			character.MaxHP += MyInfo.instance.GetPartySkill((int)PartySkillType.Hp).Value;
			}
			
			// Unlike the PvP step, these DMG and DR bonuses are truncated without the + 0.5: DMG
			// 150 with 0.05 adds (int)7.5 = 7, giving 157.
			if(MyInfo.instance.GetPartySkill((int)PartySkillType.DMG).ValueType == 0) //(%)
			character.DMG += (int)(character.DMG * MyInfo.instance.GetPartySkill((int)PartySkillType.DMG).Value);
			else //(+)
			character.DMG += (int)MyInfo.instance.GetPartySkill((int)PartySkillType.DMG).Value;
			
			if(MyInfo.instance.GetPartySkill((int)PartySkillType.DR).ValueType == 0) //(%)
			character.DR += (int)(character.DR * MyInfo.instance.GetPartySkill((int)PartySkillType.DR).Value);
			else //(+)
			character.DR += (int)MyInfo.instance.GetPartySkill((int)PartySkillType.DR).Value;
			
			// Range, timing, speed, chance and life-steal values are copied from the party record
			// without any bonus.
			character.AttRange = info.AttRange;
			character.DamageRange = info.DamageRange;
			character.Insight = info.Insight;
			
			character.AttTime = info.AttTime;
			character.MoveSpd = info.MoveSpd;
			
			character.CriticalRate = info.CriticalRate;
			character.EvasionRate = info.EvasionRate;
			
			character.VampireVal = info.VampireVal;
			character.ReflectVal = info.ReflectVal;
			
			// Appending in loop order keeps Characters[i] aligned with party index i,
			// PartySlots[i] and CharacterSpawnPositions[i].
			Characters.Add( character );
		}
		
		
		
	}
	
	/// <summary>
	/// Needs Awake to have filled Characters first. It resets battle flags, sets up the soul-shot,
	/// party-slot and all-select controls, computes the screen limits, runs passive skills and
	/// places PvP spawns.
	/// </summary>
	public virtual void Start()
	{
		SelectParty.active = false;
		
		IsAllDie = false;
		IsSelfHeal = false;
		GamePause = false;
		FocusCharNum = -1;
		HealNum = -1;
		m_bBuySuccess = true;
		UseSoulShot = false;
		// When soul-shot damage is not available the button is hidden. Otherwise it shows state 0,
		// because UseSoulShot was just set to false.
		if(!MyInfo.instance.IsSoulShotDMG())
		{
			SoulShotBtn.gameObject.SetActiveRecursively(false);
		}
		else
		{
			SoulShotBtn.SetToggleState(UseSoulShot == false ? 0 : 1 );
		}
		// Every slot is turned off first so that slots past PartyCount stay hidden.
		// RefreshPartySlot turns back on only the slots of party members.
		for( int i = 0; i < PartySlots.Length; i++ )
		{
			PartySlots[i].SetActiveRecursively( false );
		}
		for( int i = 0; i < SkillIcons.Length; i++ )
		{
			SkillIcons[ i ].Init();
		}
		
		RefreshPartySlot();
		
		AllButton.SetToggleState( 0 );
		AllButton.transform.localScale = new Vector3( 0.9f, 0.9f, 1.0f );
		// The all-select button starts in state 0 at 0.9 scale, matching what SelectCharAll does
		// when it returns to single-select mode.
		AllButton.GetComponent<UIStateToggleBtn>().controlIsEnabled = false;
		
		// Change shader
		MainBG.animation.Play( "ani_normal" );
		
		// Init Limit Position
		LimitPosMinX = -MultiResolution.instance.Width/2.0f + 100;
		LimitPosMinY = -MultiResolution.instance.Height/2.0f;
		LimitPosMaxX = MultiResolution.instance.Width/2.0f - 100;
		
		// Clears all six finger dictionaries, so no selection or drag survives from before Start.
		ClearDrags();
		
		for( int i = 0; i < MyInfo.instance.PartyCount; i++ )
		{
			Character info = MyInfo.instance.GetPartyCharacter( i );
			UnitCharacter character = Characters[i];
			
			character.StateTransition( StateMachine.USType.Idle, Unit.TransitionType.Change );
			
			// Skill numbers passed to GetSkill and used to index CharacterSkillInfos are one
			// higher than the zero-based SkillNum. SelectSkill1..7 keep the same offset by calling
			// SetSkill(n - 1). The loop stops at the first skill number with no SkillGetInfo.
			character.CharacterSkillInfos = CharacterSkillManager.instance.GetCharacterSkillInfos( info.ID );
			for( int j = 0; j < character.CharacterSkillInfos.Count; j++ )
			{
				SkillGetInfo skillInfo = info.GetSkill( j + 1 );
				if( skillInfo == null )
					break;
				
				CharacterSkillInfo charSkillInfo = character.CharacterSkillInfos[j + 1];
				charSkillInfo.SkillLV = skillInfo.SkillEnchant;
				
				// A usable passive skill is fired at once, with Event_Skill_Start then
				// Event_Skill_Execute. SkillNum is set first so that the SkillEvent component runs
				// that skill.
				if( charSkillInfo.Type == CharacterSkillInfo.SkillType.Passive &&
				    skillInfo.Useable == true)
				{
					character.SkillNum = j;
					character.GetComponent<SkillEvent>().Event_Skill_Start();
					character.GetComponent<SkillEvent>().Event_Skill_Execute();
				}
			}
			
			// Regeneration above zero adds a heal buff the character gives itself, with a time
			// argument of -1, a cycle of 2 and Regeneration as the heal amount.
			if( info.Regeneration > 0 )
				character.AddHealBuff( character, info.Regeneration, -1, 2f );
			
			// The PvP spawn x is the left screen edge plus the spawn x, and the move target
			// mirrors it the same distance past the edge. With width 960 and spawn x 200, the
			// position is x -280 and DestMovePos is x -680.
			if(_GameType == GameType.Game_Type_PvP)
			{
				character.transform.localPosition = new Vector3( -MultiResolution.instance.Width/2.0f + CharacterSpawnPositions[i].x, CharacterSpawnPositions[i].y, CharacterSpawnPositions[i].z);
				character.DestMovePos = new Vector3(-MultiResolution.instance.Width/2.0f - CharacterSpawnPositions[i].x, CharacterSpawnPositions[i].y, CharacterSpawnPositions[i].z);
			}
		}
		
		// An SFX setting of 0 or below mutes PlaySFXManager; any positive value unmutes it.
		PlaySFXManager.instance.Mute = MyInfo.instance.SFX > 0 ? false : true;
		
		// The pause popup starts hidden; PauseButton shows it. The null check lets a scene run
		// without one.
		if( Pause != null )
			Pause.gameObject.SetActiveRecursively( false );
	}
	
	/// <summary>
	/// Time.timeScale is set back to the value stored in MyInfo whenever this manager is destroyed,
	/// including when MenuButton loads another scene. Characters is walked from the end so that
	/// removing an entry never shifts one not yet visited. Destroy is given the UnitCharacter
	/// component, so it removes that component.
	/// </summary>
	public virtual void OnDestroy()
	{
		Time.timeScale = MyInfo.instance.CurTimeScale;
		
		for( int i = Characters.Count - 1; i >= 0; i-- )
		{
			UnitCharacter obj = Characters[i];
			Characters.Remove(obj);
			
			if( obj != null )
			{
				Destroy( obj );
				obj = null;
			}
		}
	}
	
	/// <summary>
	/// Lays out the party slots left to right from slot 0's x, 100 apart, and moves each
	/// character's health icon into its slot. Dead characters get the Die state. A hidden slot is
	/// shown in the Disabled state. A slot that is already visible and alive keeps its state.
	/// </summary>
	public void RefreshPartySlot()
	{
		float curPosX = PartySlots[0].transform.localPosition.x;
		float curWidth = 100f;
		
		for( int i = 0; i < MyInfo.instance.PartyCount; i++ )
		{
			// Setting transform.parent keeps the world pose and changes local values. Saving local
			// position and scale first and writing them back keeps the icon at the same offset
			// inside its new slot.
			Vector3 prePos = Characters[i].HealthIcon.transform.localPosition;
			Vector3 preScale = Characters[i].HealthIcon.transform.localScale;
			
			Characters[i].HealthIcon.transform.parent = PartySlots[i].transform;
			Characters[i].HealthIcon.transform.localScale = preScale;
			Characters[i].HealthIcon.transform.localPosition = prePos;
			
			if( Characters[i].IsDie() )
				PartySlots[i].GetComponent<PartySlot>().SetState( PartySlot.SlotState.Die );
			else if( PartySlots[i].active == false )
			{
				PartySlots[i].SetActiveRecursively( true );
				PartySlots[i].GetComponent<PartySlot>().SetState( PartySlot.SlotState.Disabled );
			}
			// Slots of friend characters also show the friend photo.
			if(MyInfo.instance.GetPartyCharacter(i).Friend)
				PartySlots[i].GetComponent<PartySlot>().ActivePhoto();

				
			// Only x is changed. With slot 0 at x -150, the slots land at -150, -50, 50 and so on.
			PartySlots[i].transform.localPosition = new Vector3( curPosX, PartySlots[i].transform.localPosition.y, PartySlots[i].transform.localPosition.z );
			
			curPosX += curWidth;
		}
	}
	
	/// <summary>
	/// Removes one finger id from all six dictionaries together. Dictionary.Remove does nothing for
	/// a missing key, so calling it for an unknown finger is harmless.
	/// </summary>
	public void RemoveDrags( int key )
	{
		SelectCharacters.Remove( key );
		
		CollisionCharacters.Remove( key );
		CollisionPvPs.Remove( key );
		CollisionMonsters.Remove( key );
		CollisionDropItems.Remove( key );
		
		Drags.Remove( key );
	}
	
	/// <summary>
	/// Empties all six finger dictionaries at once.
	/// </summary>
	public void ClearDrags()
	{
		SelectCharacters.Clear();
		
		CollisionCharacters.Clear();
		CollisionPvPs.Clear();
		CollisionMonsters.Clear();
		CollisionDropItems.Clear();
		
		Drags.Clear();
	}
	
	/// <summary>
	/// Registers a finger that touched character chrIndex. Dictionary.Add throws if the finger id
	/// is already a key, so the finger must have been removed before it is reused. Hover targets
	/// start at -1 and Drags at false. If the character is already focused, the method returns
	/// after registering the finger. Otherwise it hides the old focus's skill icon and deselects
	/// it, then focuses, shows and circles the new one.
	/// </summary>
	public void SelectCharacter( int chrIndex, int fingerId )
	{
		SelectCharacters.Add( fingerId, chrIndex );
	
		CollisionCharacters.Add( fingerId, - 1 );
		CollisionPvPs.Add( fingerId, -1 );
		CollisionMonsters.Add( fingerId, - 1);
		CollisionDropItems.Add( fingerId, -1 );
		Drags.Add( fingerId, false );
		
		if(FocusCharNum == chrIndex)
			return;
		
		// Turns off any highlight on the character being picked before it becomes the focus.
		Characters[SelectCharacters[fingerId]].BrightEffect(false);
		
		if( FocusCharNum >= 0 )
		{
			FindSkillIcon( MyInfo.instance.GetPartyCharacter( FocusCharNum ).Name ).Hidden = true;
			Characters[FocusCharNum].Select( false );
		}
		
		FocusCharNum = SelectCharacters[fingerId];
		FindSkillIcon( MyInfo.instance.GetPartyCharacter( FocusCharNum ).Name ).Hidden = false;
		Characters[FocusCharNum].Select( true );
		
		SelectCircle.SetCharacter( Characters[FocusCharNum] );
	}
	
	/// <summary>
	/// In single-select mode (AllButton 0), only the focused character can be deselected: its icon
	/// is hidden, its finger's entries are dropped, its drag line ends and FocusCharNum returns to
	/// -1. In all-select mode, the unit's finger entry is removed and the finger ids are moved to
	/// close the gap.
	/// </summary>
	public void DeselectCharacter( Unit unit )
	{
		if( AllButton.StateNum == 0 )
		{
			if( (FocusCharNum < 0) || (Characters[FocusCharNum] != unit) )
				return;
			
			FindSkillIcon( MyInfo.instance.GetPartyCharacter( FocusCharNum ).Name ).Hidden = true;
			Characters[FocusCharNum].Select( false );
			
			// Finds the first finger id whose selected character is the focused one.
			int num = -1;
			foreach( KeyValuePair<int, int> item in SelectCharacters )
			{
				if( item.Value == FocusCharNum )
				{
					num = item.Key;
					break;
				}
			}
			
			// Drag data and the drag line are cleared only when a finger still holds the
			// character. The focus is cleared either way.
			if( num != -1 )
			{
				RemoveDrags( num );
				
				DragLineManager.instance.EndDragLine( FocusCharNum );
				SelectCircle.Enable = false;
			}
			
			FocusCharNum = -1;
		}
		else
		{
			// Finds the unit's index in Characters. If the unit is not a party member, it stays
			// -1, no finger matches it, and nothing changes.
			int characterNum = -1;
			
			for( int i = 0; i < Characters.Count; i++ )
			{
				if( Characters[i] == unit )
				{
					characterNum = i;
					break;
				}
			}
			
			int key = -1;
			foreach( KeyValuePair<int, int> item in SelectCharacters )
			{
				if( item.Value == characterNum )
				{
					key = item.Key;
					break;
				}
			}
			
			if( key != -1 )
			{
				RemoveDrags( key );
				
				// With other fingers still selected, the first entry the enumeration returns with
				// a key above the removed one is moved down to the removed key in all six
				// dictionaries. With {0:A, 1:B, 2:C} and finger 1 removed, finger 2's data is
				// stored under key 1, giving {0:A, 1:C}.
				if( SelectCharacters.Count > 0 )
				{
					int targetKey = -1;
					foreach( KeyValuePair<int, int> item in SelectCharacters )
					{
						if( item.Key > key )
						{
							targetKey = item.Key;
							break;
						}
					}
					if( targetKey != -1 )
					{
						int val = 0;
						if( SelectCharacters.ContainsKey( targetKey ) )
						{
							val = SelectCharacters[targetKey];
							SelectCharacters.Remove(targetKey);
							SelectCharacters.Add(key, val);
						}
						if( CollisionCharacters.ContainsKey( targetKey ) )
						{
							val = CollisionCharacters[targetKey];
							CollisionCharacters.Remove(targetKey);										
							CollisionCharacters.Add(key, val);
						}
						if( CollisionPvPs.ContainsKey( targetKey ) )
						{
							val = CollisionPvPs[targetKey];
							CollisionPvPs.Remove(targetKey);										
							CollisionPvPs.Add(key, val);
						}
						if( CollisionMonsters.ContainsKey( targetKey ) )
						{
							val = CollisionMonsters[targetKey];
							CollisionMonsters.Remove(targetKey);										
							CollisionMonsters.Add(key, val);
						}
						if( CollisionDropItems.ContainsKey( targetKey ) )
						{
							val = CollisionDropItems[targetKey];
							CollisionDropItems.Remove(targetKey);										
							CollisionDropItems.Add(key, val);
						}
						if( Drags.ContainsKey( targetKey ) )
						{
							bool val2 = Drags[targetKey];
							Drags.Remove( targetKey );
							Drags.Add( key, val2 );
						}
					}
					
					// Ends the removed character's drag line. If it was the focus, its icon and
					// selection are turned off and the selection circle renderer is hidden, but
					// FocusCharNum keeps its value.
					DragLineManager.instance.EndDragLine( characterNum );
					
					if( FocusCharNum == characterNum )
					{
						FindSkillIcon( MyInfo.instance.GetPartyCharacter( FocusCharNum ).Name ).Hidden = true;
						Characters[FocusCharNum].Select( false );
						SelectCircle.renderer.enabled = false;
					}
				}
				else
					SelectCharAll();
			}
		}
	}
	
	/// <summary>
	/// Revives party member val at full health. It is frozen out of drags and targeting first, then
	/// reset to Idle with the rebirth buff and Unbeatable set. Its skill cooldowns are set to full,
	/// and the revive is counted in the stage or dungeon statistics.
	/// </summary>
	public void RebirhCharacer( int val )
	{
		PartySlots[val].GetComponent<PartySlot>().SetState( PartySlot.SlotState.Disabled );
		AllButton.gameObject.SetActiveRecursively( true );
		
		Characters[val].Draging = false;
		// Living characters that targeted the revived unit drop it, and every living character
		// re-sorts its slots.
		ResetTarget_Character( Characters[val] );
		
		Characters[val].ReleaseTarget();
		Characters[val].InitSlot();
		
		// HP, the world health bar and the slot health icon are all set to MaxHP so that the three
		// displays agree.
		Characters[val].HP = Characters[val].MaxHP;
		
		Characters[val].HealthUI.HealthPower = Characters[val].MaxHP;
		
		if(Characters[val].HealthIcon != null)
			Characters[val].HealthIcon.HealthPower = Characters[val].MaxHP;
		
		Characters[val].ModelCostume.FaceNormal();
		// A Change to Idle replaces the current state first. The rebirth buff is then added as an
		// exclusive state lasting 5.0.
		Characters[val].StateTransition( StateMachine.USType.Idle, Unit.TransitionType.Change );
		
		Characters[val].StateTransition( StateMachine.USType.Buff_Rebirth, Unit.TransitionType.ExclusiveAdd, 5.0f );
		
		Characters[val].Unbeatable = true;
		
		// 스킬 쿨타임 초기화
		FindSkillIcon( Characters[val].Name ).BeFullCoolTime();
		
		// Statistics
		if(_GameType == GameType.Game_Type_Single)
			StatisticsInfo.instance.AddStageRebirthcnt();
		else if( _GameType == GameType.Game_Type_Dungeon )
		{
			// PlayerPrefs.GetInt returns 0 when "DungeonStage" has not been saved, so the count
			// then goes to stage 0.
			StatisticsInfo.instance.AddDungeonRebirthcnt(PlayerPrefs.GetInt("DungeonStage"));
		}
	}
	
	/// <summary>
	/// Each frame, the focused character's skill icon is enabled only while that character accepts
	/// commands. Any finger hovering a character that has since died loses the highlight, and its
	/// drag line switches to the Dest type. IsAllDie is then rebuilt from scratch.
	/// </summary>
	public virtual void Update()
	{	
		// Skill
		if( FocusCharNum >= 0 )
		{
			if( !Characters[FocusCharNum].EnableCommand() )
				FindSkillIcon( MyInfo.instance.GetPartyCharacter( FocusCharNum ).Name ).EnableControls = false;
			else
				FindSkillIcon( MyInfo.instance.GetPartyCharacter( FocusCharNum ).Name ).EnableControls = true;
		}
		
		foreach( KeyValuePair<int, int> item in SelectCharacters )
		{
			if( item.Value >= 0 )
			{
				// Indexing CollisionCharacters with a SelectCharacters key relies on the
				// dictionaries sharing keys.
				if( CollisionCharacters[item.Key] >= 0 && ( Characters[CollisionCharacters[item.Key]].IsDie() ) )
				{
					if( CollisionCharacters[item.Key] >= 0 )
						Characters[CollisionCharacters[item.Key]].BrightEffect( false ); 
					
					DragLineManager.instance.ChangeDragLineType( item.Value, DragLineManager.DragLineType.Dest );
				}
			}
		}
	
		IsAllDie = true;
		foreach( Unit unit in Characters )
		{
			if( unit.IsDie() == false )
				IsAllDie = false;
		}
	}
	
	/// <summary>
	/// Only a healer dragged by this finger can target another character. The highlight follows the
	/// hovered character, and the drag line is updated while the dragging healer is alive. It
	/// returns true only then; every other case returns false so that an override can handle other
	/// drag targets.
	/// </summary>
	public virtual bool UpdateDrag( int fingerId, Vector3 pos )
	{
		int index = CheckCollisionCharacter( fingerId, pos );
		
		Vector3 lastPos = new Vector3( pos.x, pos.y, 0 );
		
		if( Characters[SelectCharacters[fingerId]].Role == RoleType.Healer )
		{
			// The highlight moves only when the hovered index changes: moving from character 2 to
			// character 0 turns off 2 and lights 0, and moving to -1 only turns off the old one.
			if( CollisionCharacters[fingerId] != index )
			{
				if( CollisionCharacters[fingerId] >= 0 )
					Characters[CollisionCharacters[fingerId]].BrightEffect( false ); 
					
				CollisionCharacters[fingerId] = index;
				
				if(CollisionCharacters[fingerId] >= 0 && CollisionCharacters[fingerId] < Characters.Count)
					Characters[CollisionCharacters[fingerId]].BrightEffect( true );
			}
			
			if( CollisionCharacters[fingerId]  >= 0 && CollisionCharacters[fingerId]  < Characters.Count && !Characters[SelectCharacters[fingerId]].IsDie() )
			{
				DragLineManager.instance.UpdateDragLineInfo( SelectCharacters[fingerId],
					Characters[SelectCharacters[fingerId]], Characters[CollisionCharacters[fingerId]],
					lastPos, DragLineManager.DragLineType.Character );
				
				return true;
			}
		}
		
		return false;
	}
	
	// 지점.1
	public bool CheckCollisionCharacter_Character( Unit unit )
	{
		StateMachine.USType curState;
		for( int i = 0; i < MyInfo.instance.PartyCount; i++ )
		{
			Unit checkUnit = Characters[i];
			
			if( unit == checkUnit )
				continue;
			
			curState = checkUnit.CurrentState;
			
			if( curState == StateMachine.USType.Move ||
			    curState == StateMachine.USType.Approach )
				continue;
				
			if( checkUnit.EnableCommand() == false )
				continue;
			
			Vector2 checkPos = new Vector2( checkUnit.Trans.localPosition.x, checkUnit.Trans.localPosition.y );
			
			Vector2 pos = new Vector2( unit.Trans.localPosition.x, unit.Trans.localPosition.y );
			int distance = (int)Vector2.Distance( pos, checkPos );
			
			// The push distance is DamageRange + 2, leaving a small gap. With DamageRange 40 and
			// the two 30 apart, they overlap, and the unit moves to 42 from the other character's
			// position.
			float extraDistance = unit.DamageRange;
			
			if( distance < extraDistance )
			{
				extraDistance += 2;
				
				// The unit moves itself only when it is below LimitPosMaxY, is not a healer and is
				// not move-limited. It also needs no target, or an other character that is
				// move-limited or aimed at an enemy that is not targeting the unit.
				if( unit.Trans.localPosition.y < LimitPosMaxY && unit.Role != RoleType.Healer
					&& unit.MoveLimit == false)
				{
					if( unit.Target == null || checkUnit.MoveLimit == true || (checkUnit.Target != null && checkUnit.Target.Target != unit))
					{
						// A unit with no target, or one whose target is aimed back at it, steps
						// aside. If its target is engaged elsewhere, it takes a different slot
						// around that target instead.
						if( unit.Target == null || unit.Target.Target == unit)
						{
							// The push direction is the unit's MoveDir, then the other
							// character's, then straight up. With the other character at (100,
							// 50), no movement and a distance of 42, the unit is sent to (100,
							// 92).
							Vector2 dirVector;
							if( unit.MoveDir.x == 0 && unit.MoveDir.y == 0 )
							{
								if( checkUnit.MoveDir.x == 0 && checkUnit.MoveDir.y == 0 )
									dirVector = new Vector2( 0, 1 );
								else
									dirVector = new Vector2( checkUnit.MoveDir.x, checkUnit.MoveDir.y );
							}
							else
								dirVector = new Vector2( unit.MoveDir.x, unit.MoveDir.y );
							
							dirVector.Normalize();
							
							unit.SetMove_Collision( checkPos.x + dirVector.x * extraDistance, checkPos.y + dirVector.y * extraDistance );
							return true;
						}
						else
						{
							FindUnCollisionSlot( unit, unit.Target );
							break;
						}
					}
				}
				// Otherwise the other character is handled if it is below LimitPosMaxY. If it is
				// idle and already in a slot around unit's target, unit changes slot. If it has no
				// target or is targeted back, it is pushed away from unit. Otherwise it changes
				// slot around its own target.
				if( checkUnit.Trans.localPosition.y < LimitPosMaxY )
				{
					if( checkUnit.Target == null && unit.Target != null && unit.Target.FindSlot( checkUnit ) >= 0 )
					{
						FindUnCollisionSlot( unit, unit.Target );
						break;
					}
					else if( checkUnit.Target == null || checkUnit.Target.Target == checkUnit )
					{
						Vector2 dirVector;
						if( unit.MoveDir.x == 0 && unit.MoveDir.y == 0 )
						{
							if( checkUnit.MoveDir.x == 0 && checkUnit.MoveDir.y == 0 )
								dirVector = new Vector2( 0, 1 );
							else
								dirVector = new Vector2( checkUnit.MoveDir.x, checkUnit.MoveDir.y );
						}
						else
							dirVector = new Vector2( unit.MoveDir.x, unit.MoveDir.y );
						
						dirVector.Normalize();
						
						checkUnit.SetMove_Collision( pos.x + dirVector.x * extraDistance, pos.y + dirVector.y * extraDistance );
					}
					else
						FindUnCollisionSlot( checkUnit, checkUnit.Target );
					
					break;
				}
			}
		}
		
		return false;
	}
	
	// 빈슬롯을 찾아서 타겟을 교체한다.
	public void FindUnCollisionSlot( Unit unit, Unit target )
	{
		float radius = unit.AttRange + target.DamageRange;
		
		Vector2 slotPos;
		Vector3 charPos;
		Unit charUnit;
		
		int[] distResult = new int[ 6 ];
		int distance = -1;
		int resultNum = -1;
		
		// Find Nearly Empty Slot
		for( int i = 0; i < 6 ; i++ )
		{
			// -1 marks a slot that is taken, or one with no other party member to measure against.
			distResult[i] = -1; // Init
			if(target.GetSlot(i) == null)
			{
				if(i < 3)
					slotPos = (Vector2)new Vector3( target.Trans.localPosition.x - radius * Mathf.Cos( target.SlotRotate[i] ), target.Trans.localPosition.y + radius * Mathf.Sin( target.SlotRotate[i] ), 0 );
				else
				{
					int temp = i - 3;
					slotPos = (Vector2)new Vector3( target.Trans.localPosition.x + radius * Mathf.Cos( target.SlotRotate[temp] ), target.Trans.localPosition.y + radius * Mathf.Sin( target.SlotRotate[temp] ), 0 );
				}
	
				for( int j = 0; j < MyInfo.instance.PartyCount ; j++ )
				{
					charUnit = Characters[j];
					
					if(charUnit != unit)
					{
						charPos = (Vector3)new Vector2( charUnit.Trans.localPosition.x, charUnit.Trans.localPosition.y );
						int dist = (int)Vector2.Distance( slotPos, charPos );
						
						// Keeps the smallest distance from this free slot to any party member
						// other than unit.
						if( distResult[i] == -1 || distResult[i] > dist )
							distResult[i] = dist;
					}
				}
			}
		}
		
		// Keeps the largest measured distance. If slot 0 is taken and free slots 1 and 4 measure
		// 30 and 85, the pick moves 0, 1, then to 4, and slot 4 wins.
		for( int i = 0; i < 6 ; i++ )
		{
			if( distance < 0 || ( distResult[i] >= 0 && distance < distResult[i] ) )
			{
				resultNum = i;
				distance = distResult[i];
			}
		}
		
		// Target Change
		if( resultNum >= 0 && unit.DestSlotNum >= 0 )
		{
			target.ReleaseSlot( unit.DestSlotNum );

			unit.DestSlotNum = resultNum;
			target.SetSlot( unit, resultNum );
								
			unit.UpdateDestPos();
		}
	}
	
	/// <summary>
	/// Casts this finger's input ray at every living character collider. Among the hits it returns
	/// the index whose CurPos is closest in 2D to pos, or -1 when nothing is hit. The strict &gt;
	/// keeps the lower index on ties.
	/// </summary>
	public int CheckCollisionCharacter( int fingerId, Vector3 pos )
	{
		int resultNum = -1;
		float dist = -1;
		
		for( int i = 0; i < MyInfo.instance.PartyCount; i++ )
		{
			if( Characters[i].IsDie() )
				continue;
			
			if( RayCast( Characters[i].collider, InputManager.instance.GetRay( fingerId ) ) )
			{
				float resultDist = Vector2.Distance( Characters[i].CurPos, pos );
				
				if( dist < 0 || dist > resultDist )
				{
					resultNum = i;
					dist = resultDist;
				}
			}
		}
		
		return resultNum;
	}
	/// <summary>
	/// Same pick as CheckCollisionCharacter, over living PvP units.
	/// </summary>
	public int CheckCollisionPvP( int fingerId, Vector3 pos )
	{
		int resultNum = -1;
		float dist = -1;
		
		for( int i = 0; i < PvPs.Count; i++ )
		{
			if( PvPs[i].IsDie() )
				continue;
			
			if( RayCast( PvPs[i].collider, InputManager.instance.GetRay( fingerId ) ) )
			{
				float resultDist = Vector2.Distance( PvPs[i].CurPos, pos );
				
				if( dist < 0 || dist > resultDist )
				{
					resultNum = i;
					dist = resultDist;
				}
			}
		}
		
		return resultNum;
	}
	/// <summary>
	/// Same pick over monsters; unbeatable monsters are skipped as well as dead ones.
	/// </summary>
	public int CheckCollisionMonster( int fingerId, Vector3 pos )
	{
		int resultNum = -1;
		float dist = -1;
		
		for( int i = 0; i < Monsters.Count; i++ )
		{
			if( Monsters[i].IsDie() || Monsters[i].Unbeatable )
				continue;
			
			if( RayCast( Monsters[i].collider, InputManager.instance.GetRay( fingerId ) ) )
			{
				float resultDist = Vector2.Distance( Monsters[i].CurPos, pos );
				
				if( dist < 0 || dist > resultDist )
				{
					resultNum = i;
					dist = resultDist;
				}
			}
		}
		
		return resultNum;
	}
	/// <summary>
	/// Same pick over drop items, with no life check, since items have none here.
	/// </summary>
	public int CheckCollisionDropItem( int fingerId, Vector3 pos ) 
	{
		int resultNum = -1;
		float dist = -1;
		
		for( int i = 0; i < DropItems.Count; i++ )
		{
			if( RayCast( DropItems[i].collider, InputManager.instance.GetRay( fingerId ) ) )
			{
				float resultDist = Vector2.Distance( DropItems[i].CurPos, pos );
				
				if( dist < 0 || dist > resultDist )
				{
					resultNum = i;
					dist = resultDist;
				}
			}
		}
		
		return resultNum;
	}
	
	/// <summary>
	/// Locks input while the menu popup is open; CancelButton and ResumeButton are the methods here
	/// that clear the lock. This popup is parented to RootEffect at z -180 rather than going
	/// through SetPopupTransform.
	/// </summary>
	public void CreateMenuPopup()
	{
		InputManager.instance.Locked = true;
		
		SFXManager.instance.PlaySound( (int)SFXList.SFX_Cancel );
		
		MenuPopup = Instantiate( Popup_Menu_Prefab ) as GameObject;
		MenuPopup.GetComponentInChildren<Popup_Global>().SetPopup( StringManager.instance.GetString( StringNum.Head_Notice ), StringManager.instance.GetString( StringNum.Select_Menu ), Popup_Type.SELECT );
		
		MenuPopup.transform.parent = RootEffect;
		
		MenuPopup.transform.localScale = new Vector3( 1, 1, 1 );
		MenuPopup.transform.localPosition = new Vector3( 0, 0, -180 );
	}
	
	/// <summary>
	/// RebirthCharacterNum must name the character to revive before this is called. A player with
	/// at least one rebirth stone is offered to use it; otherwise they are offered to buy one. The
	/// pause background is moved to z -15 first, and CancelButton puts it back to 0.
	/// </summary>
	public void CreateRebirthPopup()
	{
		InputManager.instance.Locked = true;
		
		SFXManager.instance.PlaySound( (int)SFXList.SFX_Move );
		
		this.Pause.SetBGPopupPosZ(-15.0f);
		if(MyInfo.instance.GetItemCount((int)ItemCode.REBIRTH_STONE) > 0)
		{
			string name = string.Format( StringManager.instance.GetString( StringNum.Select_Use_Rebirth ) , Characters[RebirthCharacterNum].Name ); 
			string msg = Color.black + name;
			
			UseRebirthPopup = Instantiate( Popup_Global_Prefab ) as GameObject;
			UseRebirthPopup.GetComponentInChildren<Popup_Global>().SetPopup( StringManager.instance.GetString( StringNum.Head_Rebirth ), msg, Popup_Type.SELECT );
			
			SetPopupTransform( UseRebirthPopup );
		}
		else
		{
			string name = string.Format( StringManager.instance.GetString( StringNum.Select_Buy_Rebirth ) , Characters[RebirthCharacterNum].Name ); 
			string msg = Color.black + name;
			
			// On the Android vendor, the cash price is appended when ItemManager returns a rebirth
			// item; with no item the message goes without a price.
			if(Settings.instance._vendor == Vendor.Android) //KT는 현금아이템(캐시)을 별도로 돈주고 사기때문에 XXX캐시 표시 필요 없음
			{
				Item item = ItemManager.instance.GetRebirthItem();
				if(item != null)
					msg += "(" + StringManager.instance.GetString(StringNum.Buy_Price) + item.CashPrice + StringManager.instance.GetString(StringNum.Cash) + ")";
			}
			
			BuyRebirthPopup = Instantiate( Popup_Global_Prefab ) as GameObject;
			BuyRebirthPopup.GetComponentInChildren<Popup_Global>().SetPopup( StringManager.instance.GetString( StringNum.Head_Rebirth ), msg, Popup_Type.SELECT );
			
			SetPopupTransform( BuyRebirthPopup );
		}
	}
	
	/// <summary>
	/// The message text depends on the vendor. Android and LGU share one format with the item name
	/// twice and the price, another vendor value gets its own format, and any other vendor leaves
	/// msg null.
	/// </summary>
	public void CreateSelectBuyRebirthPopup(int price)
	{
		string item_name = ItemManager.instance.GetItem((int)ItemCode.REBIRTH_STONE).Name;
		
		string msg = null;
		if(Settings.instance._vendor == Vendor.Android || Settings.instance._vendor == Vendor.LGU)
			msg = string.Format( StringManager.instance.GetString( StringNum.Select_Buy_IAP) ,item_name ,  item_name ,  price);
		else if(Settings.instance._vendor == Vendor.KT)
			msg = string.Format( StringManager.instance.GetString( StringNum.Select_Buy_IAP_KT) , item_name,  price);
		
		BuySelectRebirthPopup = Instantiate( Popup_Global_Prefab ) as GameObject;
		BuySelectRebirthPopup.GetComponentInChildren<Popup_Global>().SetPopup( StringManager.instance.GetString( StringNum.Head_Item_Buy ), msg, Popup_Type.SELECT );
		
		SetPopupTransform( BuySelectRebirthPopup );
	}
	
	/// <summary>
	/// Confirmation step of the rebirth purchase, showing only the price in its format string.
	/// </summary>
	public void CreateSelectBuyRebirthConfirmPopup( int price )
	{
		string msg = string.Format( StringManager.instance.GetString( StringNum.Select_Buy_IAP_Confirm_KT ), price );
		
		BuySelectRebirthConfirmPopup = Instantiate( Popup_Global_Prefab ) as GameObject;
		BuySelectRebirthConfirmPopup.GetComponentInChildren<Popup_Global>().SetPopup( StringManager.instance.GetString( StringNum.Head_Item_Buy ), msg, Popup_Type.SELECT );
		SetPopupTransform( BuySelectRebirthConfirmPopup );
	}
	
	/// <summary>
	/// Shows the failed-purchase message with a single Yes button, after moving the pause
	/// background to z -15.
	/// </summary>
	public void CreateBuyResultPopup()
	{
		this.Pause.SetBGPopupPosZ(-15.0f);
		
		BuyResultPoupup = Instantiate( Popup_Global_Prefab ) as GameObject;
		BuyResultPoupup.GetComponentInChildren<Popup_Global>().SetPopup( StringManager.instance.GetString( StringNum.Head_Item_Buy ), StringManager.instance.GetString( StringNum.Fail_Buy_Item ), Popup_Type.Yes );
		
		SetPopupTransform( BuyResultPoupup );
	}
	
	/// <summary>
	/// Parented to this GameManager's own transform at z -220, farther along negative z than the
	/// -160 of SetPopupTransform and the -180 of the menu popup.
	/// </summary>
	public void CreateIAPPopup(BuyPriceType type)
	{
		IAPPopup = Instantiate( Popup_IAP_Prefab ) as GameObject;
		IAPPopup.GetComponentInChildren<Popup_IAP>().SetItemType(type);
		
		IAPPopup.transform.parent = transform;
		
		IAPPopup.transform.localScale = new Vector3( 1, 1, 1 );
		IAPPopup.transform.localPosition  = new Vector3( 0, 0, -220 );
		
	}
	
	/// <summary>
	/// Joins the lacking-cash and buy-cash sentences with a space into one prompt.
	/// </summary>
	public void CreateBuyCashPopup()
	{
		string phrase1 = string.Format( StringManager.instance.GetString( StringNum.Deficit ), StringManager.instance.GetString( StringNum.Cash ) );
		string phrase2 = string.Format(StringManager.instance.GetString( StringNum.Select_Buy ), StringManager.instance.GetString( StringNum.Cash ) );
		
		string msg = phrase1 + " " + phrase2;
		
		CashBuySelectPopup = Instantiate( Popup_Global_Prefab ) as GameObject;
		CashBuySelectPopup.GetComponentInChildren<Popup_Global>().SetPopup( StringManager.instance.GetString( StringNum.Head_Cash_Buy ), msg, Popup_Type.SELECT );
		SetPopupTransform( CashBuySelectPopup );
	}
	
	/// <summary>
	/// Uses the Popup_Select_Buy_Sell component on the global prefab, with the first entry of
	/// CashValues as the price, so CashValues must not be empty.
	/// </summary>
	public void CreateBuyInvenPopup()
	{
		string phrase1 = string.Format( StringManager.instance.GetString( StringNum.InvenFull_Play ), StringManager.instance.GetString( StringNum.Etc ) );
		string phrase2 = string.Format( StringManager.instance.GetString( StringNum.Select_Buy_Inven ),  StringManager.instance.GetString( StringNum.Etc ) );
		
		string msg = Color.black + phrase1 + phrase2;
		
		BuyInevenPopup = Instantiate( Popup_Global_Prefab ) as GameObject;
		BuyInevenPopup.GetComponentInChildren<Popup_Select_Buy_Sell>().SetPopup(StringManager.instance.GetString( StringNum.Head_Buy_Inven ), msg, Popup_Type.SELECT, Popup_Kind.BuyInven, BuyPriceType.Cash, ItemManager.instance.CashValues[0].Price);
		SetPopupTransform( BuyInevenPopup );
	}
	
	/// <summary>
	/// The only popup builder here that checks Pause for null before moving its background.
	/// </summary>
	public void CreateConnectPopup(string body)
	{
		if( this.Pause != null )
			this.Pause.SetBGPopupPosZ(-15.0f);
		ConnectPopup = Instantiate( Popup_Connect_Prefab ) as GameObject;
		ConnectPopup.GetComponentInChildren<Popup_Connect>().SetPopup( body );
		
		SetPopupTransform( ConnectPopup );
	}
	
	public void CreateNetErrortPopup(string errormassage)
	{
		NetErrorPopup = Instantiate( Popup_Global_Prefab ) as GameObject;
		NetErrorPopup.GetComponentInChildren<Popup_Global>().SetPopup( StringManager.instance.GetString( StringNum.Head_NetError ), errormassage, Popup_Type.Yes );
		
		SetPopupTransform( NetErrorPopup );
	}
	
	/// <summary>
	/// exit is passed to the exception popup along with the message and the network-error heading.
	/// </summary>
	public void CreateExceptiionPopup(string errormassage, bool exit)
	{
		ExcptionPopup = Instantiate( Popup_Excption_Prefab ) as GameObject;
		ExcptionPopup.GetComponentInChildren<Popup_Exception>().SetPopup( StringManager.instance.GetString( StringNum.Head_NetError ), errormassage, Popup_Type.Yes, exit);
		
		SetPopupTransform( ExcptionPopup );
	}
	
	/// <summary>
	/// Gives a popup its common placement: child of RootMainGame at z -160, at scale 1, or 0.9 when
	/// the phone model string contains "LG-F100".
	/// </summary>
	void SetPopupTransform( GameObject popup )
	{
		popup.transform.parent = RootMainGame;
		
		string phoneModel = Settings.instance._phoneModel;
		if(phoneModel.Contains("LG-F100"))
		{
			popup.transform.localScale = new Vector3( 0.9f, 0.9f, 1 );
		}
		else
		{
			popup.transform.localScale = new Vector3( 1, 1, 1 );
		}
		popup.transform.localPosition = new Vector3( 0, 0, -160 );
	}
	
	/// <summary>
	/// Returns how many units in SortUnits sit strictly lower than fy, as a float. Units at y 10,
	/// 50 and 90 with fy 60 give 2; a unit exactly at fy is not counted.
	/// </summary>
	public float GetSortingPosZ( float fy )
	{
		float result = 0;
		
		foreach( Unit unit in SortUnits )
		{
			if( unit.Trans.localPosition.y < fy )
				result++;
		}
		
		return result;
	}
	
	// Search Targets
	public Unit SearchCharacter( Unit mon, byte type )
	{
		int num = -1;
		int len = MyInfo.instance.PartyCount;
		
		List<int> count = new List<int>();
		
		Vector3 monPos = new Vector3( mon.Trans.position.x, mon.Trans.position.y, 0 );
		Vector3 charPos;
		
		float maxDist = 0;
		float minDist = 0;
		float dist = 0;
		
		for( int i = 0; i < len; i++ )
		{
			if( Characters[i].IsDie() || Characters[i].Unbeatable )
				continue;
			
			// Search CharacterClass
			if(type == 1 || type == 2 || type == 3)
			{
				if(type == 2) // Healer
				{
					if(Characters[i].Role != RoleType.Healer)
						count.Add(i);
					else
						num = i;
				}
				else if(type == 3) // Tank
				{
					if(Characters[i].Role != RoleType.Tanker)
						count.Add(i);
					else
						num = i;
				}
				else
				{
					count.Add(i);
				}
				
				// The random draw is repeated after each eligible member, so the final result is
				// the draw made after the last one, over all candidates collected so far.
				if(count.Count > 0)
					num = count[ Random.Range(0, count.Count)];
			}
			// Search Position
			else
			{
				charPos = Characters[i].transform.localPosition;
				charPos.z = 0;
			
				// Squared distance is enough for comparing. With the monster at (0,0) and
				// characters at (30,40) and (60,0), the values are 2500 and 3600: type 4 picks the
				// first and type 5 the second. The <= and >= let later indices win ties.
				dist = ( ( monPos.x - charPos.x ) * ( monPos.x - charPos.x ) ) + ( ( monPos.y - charPos.y ) * ( monPos.y - charPos.y ) );
				
				if( type == 4 && ( num < 0 || dist <= minDist ) )
				{
					minDist = dist;
					num = i;
				}
				else if( type == 5 && ( num < 0 || dist >= maxDist ) )
				{
					maxDist = dist;
					num = i;
				}
			}
		}
		
		if( num < 0 )
			return null;
		
		return Characters[num];
	}
	/// <summary>
	/// Returns the last party member whose Role byte equals role, dead or alive, or null when none
	/// matches.
	/// </summary>
	public Unit SearchCharacter( byte role )
	{
		Unit unit = default(Unit);
		
		int num = -1;
		for( int i = 0; i < MyInfo.instance.PartyCount; i++ )
		{
			unit = Characters[i];
		
			if( role == (byte)unit.Role )
				num = i;
		}
		
		if( num < 0 )
			return null;
		
		return Characters[num];
	}
	
	/// <summary>
	/// Makes every living character drop unit as its target, and re-sorts each living character's
	/// slots, including those not targeting unit.
	/// </summary>
	public void ResetTarget_Character( Unit unit )
	{
		for( int i = 0; i < MyInfo.instance.PartyCount; i++ )
		{
			if( Characters[i].IsDie() == false )
			{
				if( Characters[i].Target == unit )
					Characters[i].ReleaseTarget();
				
				// Sorting
				Characters[i].SortSlot();
			}
		}
	}
	
	/// <summary>
	/// Returns the nearest living, beatable PvP unit strictly inside range of pos, or null. Despite
	/// its name, maxDist holds the smallest distance found so far.
	/// </summary>
	public Unit SearchPvP( Vector2 pos, float range )
	{
		Vector2 selPos = pos;
		
		Vector2 unitPos;
		float maxDist = -1;
		float dist = 0;
		
		int num = -1;
		
		for( int i = 0; i < PvPs.Count; i++ )
		{
			if( PvPs[i].Unbeatable || PvPs[i].IsDie() )
				continue;
			
			unitPos = PvPs[i].CurPos2D;
			dist = Vector2.Distance(selPos,unitPos);
			
			if(range > dist )
			{
				if( maxDist < 0 || dist < maxDist )
				{
					maxDist = dist;
					num = i;
				}
			}
		}
		if( num < 0 )
			return null;
		
		return PvPs[num];
	}
	
	/// <summary>
	/// Same release and re-sort as ResetTarget_Character, over living PvP units.
	/// </summary>
	public void ResetTarget_PvP( Unit character )
	{
		for( int i = 0; i < PvPs.Count; i++ )
		{
			if( PvPs[i].IsDie() == false )
			{
				if( PvPs[i].Target == character )
					PvPs[i].ReleaseTarget();
				
				// Sorting
				PvPs[i].SortSlot();
			}
		}
	}
	
	/// <summary>
	/// Like SearchPvP, but only for monsters whose x lies within LimitPosMinX..LimitPosMaxX, and
	/// each monster's DamageRange extends the reach. With range 100, a monster 120 away with
	/// DamageRange 30 is found, because 130 &gt; 120.
	/// </summary>
	public Unit SearchMonster( Vector2 pos, float range )
	{
		Vector2 selPos = pos;
		
		Vector2 unitPos;
		float maxDist = -1;
		float dist = 0;
		
		int num = -1;
		
		for( int i = 0; i < Monsters.Count; i++ )
		{
			if( Monsters[i].Unbeatable || Monsters[i].IsDie()
				|| Monsters[i].Trans.localPosition.x < LimitPosMinX
				|| Monsters[i].Trans.localPosition.x > LimitPosMaxX)
				continue;
			
			unitPos = Monsters[i].CurPos2D;
			
			dist = Vector2.Distance(selPos,unitPos);
			
			if(range + Monsters[i].DamageRange > dist)
			{
				if( maxDist < 0 || dist < maxDist )
				{
					maxDist = dist;
					num = i;
				}
			}
		}
		
		if( num < 0 )
			return null;
		
		return Monsters[num];
	}
	
	/// <summary>
	/// Same release and re-sort as ResetTarget_Character, over living monsters.
	/// </summary>
	public void ResetTarget_Monster( Unit character )
	{
		for( int i = 0; i < Monsters.Count; i++ )
		{
			if( Monsters[i].IsDie() == false )
			{
				if( Monsters[i].Target == character )
					Monsters[i].ReleaseTarget();
				
				// Sorting
				Monsters[i].SortSlot();
			}
		}
	}
	
	/// <summary>
	/// Gives target the starting aggro in every living monster.
	/// </summary>
	public void AddInitAggro( Unit target, int aggro )
	{
		for( int i = 0; i < Monsters.Count; i++ )
		{
			if( Monsters[i].IsDie() == false )
				Monsters[i].InitAggroInfo( target, aggro );
		}
	}
	
	/// <summary>
	/// Only monsters currently targeting target record the buffer's heal as aggro toward the
	/// buffer.
	/// </summary>
	public void AddBufferAggro( Unit target, Unit buffer, float heal )
	{
		for( int i = 0; i < Monsters.Count; i++ )
		{
			if( Monsters[i].IsDie() == false )
			{
				if( Monsters[i].Target == target )
					Monsters[i].AddBufferAggroInfo( buffer, heal );
			}
		}
	}
	
	public void AddSkillAggro( Unit target, float aggro )
	{
		for( int i = 0; i < Monsters.Count; i++ )
		{
			if( Monsters[i].IsDie() == false )
				Monsters[i].AddSkillAggroInfo( target, aggro );
		}
	}
	
	public void AddAttackAggro( Unit target, float aggro )
	{
		for( int i = 0; i < Monsters.Count; i++ )
		{
			if( Monsters[i].IsDie() == false )
				Monsters[i].AddAttackAggroInfo( target, aggro );
		}
	}
	
	/// <summary>
	/// True when the ray hits this collider within 2000 units; the hit details are thrown away.
	/// </summary>
	public bool RayCast( Collider collider, Ray ray )
	{
		RaycastHit hitInfo;
		if( collider.Raycast( ray, out hitInfo, 2000f ) )
			return true;
		
		return false;
	}
	
	// Control
	public void SelectIcon( int index )
	{
		for( int i = 0; i < MyInfo.instance.PartyCount; i++ )
		{
			if( PartySlots[i].active == false )
				continue;
			
			if( i == index )
			{
				if( PartySlots[i].GetComponent<PartySlot>().GetState() == PartySlot.SlotState.Disabled )
					PartySlots[i].GetComponent<PartySlot>().SetState( PartySlot.SlotState.Enabled );
			}
			else
			{
				if( PartySlots[i].GetComponent<PartySlot>().GetState() == PartySlot.SlotState.Enabled )
					PartySlots[i].GetComponent<PartySlot>().SetState( PartySlot.SlotState.Disabled );
			}
		}
	}
	
	/// <summary>
	/// Toggles all-select mode using the state read before the toggle. Leaving state 1 disables
	/// every living slot except the focus's, stops all living characters dragging and ends their
	/// drag lines. Leaving state 0 enables every living slot.
	/// </summary>
	public void SelectCharAll()
	{
		int num = AllButton.StateNum;
		if (num == 0)
		{
			AllButton.SetToggleState( 1 );
			AllButton.transform.localScale = new Vector3( 1, 1, 1 );
		}
		else
		{
			AllButton.SetToggleState( 0 );
			AllButton.transform.localScale = new Vector3( 0.9f, 0.9f, 1 );
		}
		
		for( int i = 0; i < MyInfo.instance.PartyCount; i++ )
		{
			if( Characters[i].IsDie() )
				continue;
			
			if( num == 1 )
			{
				if( i != FocusCharNum && PartySlots[i].GetComponent<PartySlot>().GetState() == PartySlot.SlotState.Enabled )
					PartySlots[i].GetComponent<PartySlot>().SetState( PartySlot.SlotState.Disabled );
				
				Characters[i].Draging = false;
				DragLineManager.instance.EndDragLine(i);
			}
			else
			{
				PartySlots[i].GetComponent<PartySlot>().SetState( PartySlot.SlotState.Enabled );
			}
		}
	}
	
	/// <summary>
	/// Sends every unit in GroupMoveUnits to the input point, then calls SelectCharAll, which
	/// toggles all-select mode.
	/// </summary>
	public void GroupMove(Vector3 inputPos)
	{
		foreach(Unit unit in GroupMoveUnits)
		{
			unit.SetMove(inputPos.x, inputPos.y, false);
		}
		SelectCharAll();
	}
	
	/// <summary>
	/// FocusCharNum must be 0 or more. SetSkill takes the zero-based skill and the cooldown reset
	/// takes the one-based number, the same offset Start uses for passives. DisableSkill blocks
	/// every SelectSkill handler.
	/// </summary>
	public void SelectSkill1()
	{
		if( DisableSkill == true )
			return;
		
		Characters[FocusCharNum].SetSkill( 0 );
		ResetCoolTime( Characters[FocusCharNum].Name, 1 );
	}
	
	public void SelectSkill2()
	{
		if( DisableSkill == true )
			return;
		
		Characters[FocusCharNum].SetSkill( 1 );
		ResetCoolTime( Characters[FocusCharNum].Name, 2 );
	}
	
	public void SelectSkill3()
	{
		if( DisableSkill == true )
			return;
		
		Characters[FocusCharNum].SetSkill( 2 );
		ResetCoolTime( Characters[FocusCharNum].Name, 3 );
	}
	
	public void SelectSkill6()
	{
		if( DisableSkill == true )
			return;
		
		Characters[FocusCharNum].SetSkill( 5 );
		ResetCoolTime( Characters[FocusCharNum].Name, 6 );
	}
	public void SelectSkill7()
	{
		if( DisableSkill == true )
			return;
		
		Characters[FocusCharNum].SetSkill( 6 );
		ResetCoolTime( Characters[FocusCharNum].Name, 7 );
	}
	/// <summary>
	/// Matches by GameObject name and returns null when no icon is named chrID. The callers here
	/// use the result at once, so each party member's Name must have an icon.
	/// </summary>
	public CharacterSkill FindSkillIcon( string chrID )
	{
		foreach( CharacterSkill item in SkillIcons )
		{
			if( item.name == chrID )
				return item;
		}
		
		return null;
	}
	
	public void ResetCoolTime( string chrID, int skillNum )
	{
		FindSkillIcon( chrID ).ResetCoolTime( skillNum );
	}
	
	public void SetCoolTime( string chrID, int skillNum, float time )
	{
		CharacterSkill skillIcon = FindSkillIcon( chrID );
		skillIcon.SetCoolTime( skillNum, time );
	}
	
	public void ReduceCoolTimerAll( string chrID, float time )
	{
		CharacterSkill skillIcon = FindSkillIcon( chrID );
		skillIcon.ReduceCoolTimerAll( time );
	}
	
	/// <summary>
	/// Living characters within range of the center, edge included, have every skill cooldown
	/// reduced by time.
	/// </summary>
	public void SetAreaSkillTimer( Vector3 center, float range, float time )
	{
		float dist;
		
		Vector2 pos = new Vector2( center.x, center.y );
		
		foreach( Unit item in Characters )
		{
			dist = Vector2.Distance( pos , item.CurPos2D);
			
			if( dist <= range && !item.IsDie() )
			{
				ReduceCoolTimerAll( item.Name, time );
			}
		}
	}
	
	// Screen Effect
	public void SetScreenEffect( ScreenEffectType type, float timescale )
	{
		if( _GameType == GameType.Game_Type_Tutorial )
			return;
		
		if( type == ScreenEffectType.ScreenEffect_Normal )
		{
			MainGame.animation.Play( "ani_normal" );
			
			foreach( AnimationState item in MainGame.animation )
			{
				item.speed = timescale;
			}
			
			MainBG.animation.Play( "ani_normal" );
			
			foreach( AnimationState item in MainBG.animation )
			{
				item.speed = timescale;
			}
		}
		else if( type == ScreenEffectType.ScreenEffect_Dark )
		{
			MainBG.animation.Play( "ani_dark_effect" );
			
			foreach( AnimationState item in MainBG.animation )
			{
				item.speed = timescale;
			}
		}
		else if( type == ScreenEffectType.ScreenEffect_Shake )
		{
			MainGame.animation.Play( "ani_shake_effect" );
			
			foreach( AnimationState item in MainGame.animation )
			{
				item.speed = timescale;
			}
			
			MainBG.animation.Play( "ani_shake_effect" );
			
			foreach( AnimationState item in MainBG.animation )
			{
				item.speed = timescale;
			}
		}
		else if( type == ScreenEffectType.ScreenEffect_Dark_Shake )
		{
			MainGame.animation.Play( "ani_shake_effect" );
			
			foreach( AnimationState item in MainGame.animation )
			{
				item.speed = timescale;
			}
			
			MainBG.animation.Play( "ani_dark_shake_effect" );
			
			foreach( AnimationState item in MainBG.animation )
			{
				item.speed = timescale;
			}
		}
	}
	
	/// <summary>
	/// Each all-party method below applies to every living character; the matching area method
	/// applies only to living characters whose CurPos2D is within range of the center, edge
	/// included.
	/// </summary>
	public void AddAllHPMaxBuff( int addhpmax, float time, bool debuff )
	{
		foreach( Unit character in Characters )
		{
			if( !character.IsDie() )
			character.AddHPMaxBuff( addhpmax, time, debuff );
		}
	}
	
	public void AddAreaHPMaxBuff( Vector3 center, float range, int addhpmax, float time, bool debuff )
	{
		float dist;
		
		Vector2 pos = new Vector2( center.x, center.y );
		
		foreach( Unit item in Characters )
		{
			dist = Vector2.Distance( pos, item.CurPos2D);
			
			if( dist <= range && !item.IsDie() )
			{
				item.AddHPMaxBuff( addhpmax, time, debuff );
			}
		}
	}
	
	/// <summary>
	/// adddmg is a percentage of each character's current DMG, rounded half up. DMG 137 with 15
	/// gives 2055, then 20.55, then (int)21.05 = 21.
	/// </summary>
	public void AddAllDMGBuff( int adddmg, float time, bool debuff )
	{
		int tempdmg;
		float dmg;
		
		foreach( Unit character in Characters )
		{
			if( !character.IsDie() )
			{
				tempdmg = character.DMG * adddmg;
				dmg = tempdmg * 0.01f;
				character.AddDMGBuff( (int)(dmg+0.5f), time, debuff );
			}
		}
	}
	
	public void AddAreaDMGBuff( Vector3 center, float range, int adddmg, float time, bool debuff )
	{
		int tempdmg;
		float dmg;
		float dist;
		
		Vector2 pos = new Vector2( center.x, center.y );

		foreach( Unit item in Characters )
		{
			dist = Vector2.Distance( pos, item.CurPos2D);
			
			if( dist <= range && !item.IsDie() )
			{
				tempdmg = item.DMG * adddmg;
				dmg = tempdmg * 0.01f;
				item.AddDMGBuff( (int)(dmg+0.5f), time, debuff );
			}
		}
	}
	
	/// <summary>
	/// Same percentage rounding as AddAllDMGBuff, applied to DR.
	/// </summary>
	public void AddAllDRBuff( int adddr, float time, bool debuff )
	{
		int tempdmg;
		float dmg;
		
		foreach( Unit character in Characters )
		{
			if( !character.IsDie() )
			{
				tempdmg = character.DR * adddr;
				dmg = tempdmg * 0.01f;
				character.AddDRBuff( (int)(dmg+0.5f), time, debuff );
			}
		}
	}
	
	public void AddAreaDRBuff( Vector3 center, float range, int adddr, float time, bool debuff )
	{
		int tempdmg;
		float dmg;
		float dist;
		
		Vector2 pos = new Vector2( center.x, center.y );
		
		foreach( Unit item in Characters )
		{
			dist = Vector2.Distance( pos, item.CurPos2D);
			
			if( dist <= range && !item.IsDie() )
			{
				tempdmg = item.DR * adddr;
				dmg = tempdmg * 0.01f;
				item.AddDRBuff( (int)(dmg+0.5f), time, debuff );
			}
		}
	}
	
	/// <summary>
	/// Unlike DMG and DR, the critical-damage amount is passed on unchanged.
	/// </summary>
	public void AddAllCriticalDMGBuff( float adddmg, float time, bool debuff )
	{
		foreach( Unit character in Characters )
		{
			if( !character.IsDie() )
			character.AddCriticalDMGBuff( adddmg, time, debuff );
		}
	}
	
	public void AddAreaCriticalDMGBuff( Vector3 center, float range, float adddmg, float time, bool debuff )
	{
		float dist;
		
		Vector2 pos = new Vector2( center.x, center.y );
		
		foreach( Unit item in Characters )
		{
			dist = Vector2.Distance( pos, item.CurPos2D);
			
			if( dist <= range && !item.IsDie() )
			{
				item.AddCriticalDMGBuff( adddmg, time, debuff );
			}
		}
	}
	
	public void AddAllCriticalRateBuff( int percentage, float time, bool debuff )
	{
		foreach( Unit character in Characters )
		{
			if( !character.IsDie() )
			character.AddCriticalRateBuff( percentage, time, debuff );
		}
	}
	
	public void AddAreaCriticalRateBuff( Vector3 center, float range, int percentage, float time, bool debuff )
	{
		float dist;
		
		Vector2 pos = new Vector2( center.x, center.y );
		
		foreach( Unit item in Characters )
		{
			dist = Vector2.Distance( pos, item.CurPos2D);
			
			if( dist <= range && !item.IsDie() )
			{
				item.AddCriticalRateBuff( percentage, time, debuff );
			}
		}
	}

	public void AddAllEvasionBuff( int percentage, float time, bool debuff )
	{
		foreach( Unit character in Characters )
		{
			if( !character.IsDie() )
			character.AddEvasionBuff( percentage, time, debuff );
		}
	}
	
	public void AddAreaEvasionBuff( Vector3 center, float range, int percentage, float time, bool debuff )
	{
		float dist;
		
		Vector2 pos = new Vector2( center.x, center.y );
		
		foreach( Unit item in Characters )
		{
			dist = Vector2.Distance( pos, item.CurPos2D);
			
			if( dist <= range && !item.IsDie() )
			{
				item.AddEvasionBuff( percentage, time, debuff );
			}
		}
	}

	public void AddAllShieldBuff( int hp, float time )
	{
		foreach( Unit character in Characters )
		{
			if( !character.IsDie() )
			character.AddShieldBuff( hp, time );
		}
	}
	
	public void AddAreaShieldBuff( Vector3 center, float range, int hp, float time )
	{
		float dist;
		
		Vector2 pos = new Vector2( center.x, center.y );
		
		foreach( Unit item in Characters )
		{
			dist = Vector2.Distance( pos, item.CurPos2D);
			
			if( dist <= range && !item.IsDie() )
			{
				item.AddShieldBuff( hp, time );
			}
		}
	}

	public void AddAllHealBuff( Unit attacker, int heal, float time, float cycle )
	{
		foreach( Unit character in Characters )
		{
			if( !character.IsDie() )
			character.AddHealBuff( attacker, heal, time, cycle );
		}
	}
	
	public void AddAreaHealBuff( Unit attacker, Vector3 center, float range, int heal, float time, float cycle )
	{
		float dist;
		
		Vector2 pos = new Vector2( center.x, center.y );
		
		foreach( Unit item in Characters )
		{
			dist = Vector2.Distance( pos, item.CurPos2D);
			
			if( dist <= range && !item.IsDie() )
			{
				item.AddHealBuff( attacker, heal, time, cycle );
			}
		}
	}
	
	public void AddAllHeal( Unit attacker, float heal )
	{
		foreach( Unit character in Characters )
		{
			if( !character.IsDie() )
			character.AddHeal( attacker, heal );
		}
	}
	
	public void AddAreaHeal( Unit attacker, Vector3 center, float range, float heal )
	{
		float dist;
		
		Vector2 pos = new Vector2( center.x, center.y );
		
		foreach( Unit item in Characters )
		{
			dist = Vector2.Distance( pos, item.CurPos2D);
			
			if( dist <= range && !item.IsDie() )
			{
				item.AddHeal( attacker, heal );
			}
		}
	}
	
	public void AddAllPoisonSwordDeBuff( Unit attacker, int damage, float time, float cycle )
	{
		foreach( Unit character in Characters )
		{
			if( !character.IsDie() )
			character.AddPoisonSwordDeBuff( attacker, damage, time, cycle );
		}
	}
	
	public void AddAreaPoisonSwordDeBuff( Unit attacker, Vector3 center, float range, int damage, float time, float cycle )
	{
		float dist;
		
		Vector2 pos = new Vector2( center.x, center.y );
		
		foreach( Unit item in Characters )
		{
			dist = Vector2.Distance( pos, item.CurPos2D);
			
			if( dist <= range && !item.IsDie() )
			{
				item.AddPoisonSwordDeBuff( attacker, damage, time, cycle );
			}
		}
	}
	
	public void AddAllPoisonArrowDeBuff( Unit attacker, int damage, float time, float cycle )
	{
		foreach( Unit character in Characters )
		{
			if( !character.IsDie() )
			character.AddPoisonArrowDeBuff( attacker, damage, time, cycle );
		}
	}
	
	public void AddAreaPoisonArrowDeBuff( Unit attacker, Vector3 center, float range, int damage, float time, float cycle )
	{
		float dist;
		
		Vector2 pos = new Vector2( center.x, center.y );
		
		foreach( Unit item in Characters )
		{
			dist = Vector2.Distance( pos, item.CurPos2D);
			
			if( dist <= range && !item.IsDie() )
			{
				item.AddPoisonArrowDeBuff( attacker, damage, time, cycle );
			}
		}
	}
	
	/// <summary>
	/// The only all-party method here that also skips the attacker itself; the area version does
	/// not.
	/// </summary>
	public void AddAllFlameDeBuff( Unit attacker, int damage, float time, float cycle )
	{
		foreach( Unit character in Characters )
		{
			if( !character.IsDie()
				&& attacker != character )
			character.AddFlameDeBuff( attacker, damage, time, cycle );
		}
	}
	
	public void AddAreaFlameDeBuff( Unit attacker, Vector3 center, float range, int damage, float time, float cycle )
	{
		float dist;
		
		Vector2 pos = new Vector2( center.x, center.y );
		
		foreach( Unit item in Characters )
		{
			dist = Vector2.Distance( pos, item.CurPos2D);
			
			if( dist <= range && !item.IsDie() )
			{
				item.AddFlameDeBuff( attacker, damage, time, cycle );
			}
		}
	}
	
	public void AddAllBleedDeBuff( Unit attacker, int damage, float time, float cycle )
	{
		foreach( Unit character in Characters )
		{
			if( !character.IsDie() )
			character.AddBleedDeBuff( attacker, damage, time, cycle );
		}
	}
	
	public void AddAreaBleedDeBuff( Unit attacker, Vector3 center, float range, int damage, float time, float cycle )
	{
		float dist;
		
		Vector2 pos = new Vector2( center.x, center.y );
		
		foreach( Unit item in Characters )
		{
			dist = Vector2.Distance( pos, item.CurPos2D);
			
			if( dist <= range && !item.IsDie() )
			{
				item.AddBleedDeBuff( attacker, damage, time, cycle );
			}
		}
	}
	
	/// <summary>
	/// Only the x of the center is passed, so the knock-back is set by horizontal position.
	/// </summary>
	public void AddAllKnockBack( Vector3 center, float knockbackVal )
	{
		foreach( Unit character in Characters )
		{
			if( !character.IsDie() )
			character.AddKnockBack( center.x, knockbackVal );
		}
	}
	
	public void AddAreaKnockBack( Vector3 center, float range, float knockbackVal )
	{
		float dist;
		
		Vector2 pos = new Vector2( center.x, center.y );
		
		foreach( Unit item in Characters )
		{
			dist = Vector2.Distance( pos, item.CurPos2D);
			
			if( dist <= range && !item.IsDie() )
			{
				item.AddKnockBack( center.x, knockbackVal );
			}
		}
	}
	
	public void AddAllKnockDown( Vector3 center, float time )
	{
		foreach( Unit character in Characters )
		{
			if( !character.IsDie() )
			character.AddKnockDown( center.x, time );
		}
	}
	
	public void AddAreaKnockDown( Vector3 center, float range, float time )
	{
		float dist;
		
		Vector2 pos = new Vector2( center.x, center.y );
		
		foreach( Unit item in Characters )
		{
			dist = Vector2.Distance( pos, item.CurPos2D);
			
			if( dist <= range && !item.IsDie() )
			{
				item.AddKnockDown( center.x, time );
			}
		}
	}
	
	public void AddAllStun( float time )
	{
		foreach( Unit character in Characters )
		{
			if( !character.IsDie() )
			character.AddStun( time );
		}
	}
	
	public void AddAreaStun( Vector3 center, float range, float time )
	{
		float dist;
		
		Vector2 pos = new Vector2( center.x, center.y );
		
		foreach( Unit item in Characters )
		{
			dist = Vector2.Distance( pos, item.CurPos2D);
			
			if( dist <= range && !item.IsDie() )
			{
				item.AddStun( time );
			}
		}
	}
	
	public void AddAllColdSlow( int speed, float time )
	{
		foreach( Unit character in Characters )
		{
			if( !character.IsDie() )
			character.AddColdSlow( speed, time );
		}
	}
	
	public void AddAreaColdSlow( Vector3 center, float range, int speed, float time )
	{
		float dist;
		
		Vector2 pos = new Vector2( center.x, center.y );
		
		foreach( Unit item in Characters )
		{
			dist = Vector2.Distance( pos, item.CurPos2D);
			
			if( dist <= range && !item.IsDie() )
			{
				item.AddColdSlow( speed, time );
			}
		}
	}
	
	public void AddAllFlameDamage( Unit attacker, float damage )
	{
		foreach( Unit character in Characters )
		{
			if( !character.IsDie() )
				character.AddFlameDamage( attacker, damage );
		}
	}
	
	public void AddAreaFlameDamage( Unit attacker, Vector3 center, float range, float damage )
	{
		float dist;
		
		Vector2 pos = new Vector2( center.x, center.y );
		
		foreach( Unit item in Characters )
		{
			dist = Vector2.Distance( pos, item.CurPos2D);
			
			if( dist <= range && !item.IsDie() )
			{
				item.AddFlameDamage( attacker, damage );
			}
		}
	}
	
	/// <summary>
	/// A character is hit only when strictly inside the box given by bound.center and
	/// bound.extents, in x and y. With center (0,0) and extents (50,20), (49,19) is hit and (50,0)
	/// is not.
	/// </summary>
	public void AddRegionFlameDamage( Unit attacker, Vector3 center, Bounds bound, float damage )
	{
		Vector2 pos = new Vector2( center.x, center.y );
		
		foreach( Unit item in Characters )
		{
			if( bound.center.x - bound.extents.x < item.CurPos2D.x )
				if( item.CurPos2D.x < bound.center.x + bound.extents.x )
					if( bound.center.y - bound.extents.y < item.CurPos2D.y )
						if( item.CurPos2D.y < bound.center.y + bound.extents.y )
							if( !item.IsDie() )
								item.AddFlameDamage( attacker, damage );
		}
	}
	
	public void AddAllPoisonDamage( Unit attacker, float damage )
	{
		foreach( Unit character in Characters )
		{
			if( !character.IsDie() )
				character.AddPoisonDamage( attacker, damage );
		}
	}
	
	public void AddAreaPoisonDamage( Unit attacker, Vector3 center, float range, float damage )
	{
		float dist;
		
		Vector2 pos = new Vector2( center.x, center.y );
		
		foreach( Unit item in Characters )
		{
			dist = Vector2.Distance( pos, item.CurPos2D);
			
			if( dist <= range && !item.IsDie() )
			{
				item.AddPoisonDamage( attacker, damage );
			}
		}
	}
	
	public void AddRegionPoisonDamage( Unit attacker, Vector3 center, Bounds bound, float damage )
	{
		Vector2 pos = new Vector2( center.x, center.y );
		
		foreach( Unit item in Characters )
		{
			if( bound.center.x - bound.extents.x < item.CurPos2D.x )
				if( item.CurPos2D.x < bound.center.x + bound.extents.x )
					if( bound.center.y - bound.extents.y < item.CurPos2D.y )
						if( item.CurPos2D.y < bound.center.y + bound.extents.y )
							if( !item.IsDie() )
								item.AddPoisonDamage( attacker, damage );		
		}
	}
	
	/// <summary>
	/// Deals Normal-type damage to every living character.
	/// </summary>
	public void AddAllDamage( Unit attacker, float damage )
	{
		foreach( Unit character in Characters )
		{
			if( !character.IsDie() )
				character.AddDamage( attacker, damage ,Ralratia.DamageType.Normal);
		}
	}
	
	/// <summary>
	/// Same strict box test as AddRegionFlameDamage, dealing Normal-type damage.
	/// </summary>
	public void AddRegionDamage( Unit attacker, Vector3 center, Bounds bound, float damage )
	{
		Vector2 pos = new Vector2( center.x, center.y );
		
		foreach( Unit item in Characters )
		{
			if( bound.center.x - bound.extents.x < item.CurPos2D.x )
				if( item.CurPos2D.x < bound.center.x + bound.extents.x )
					if( bound.center.y - bound.extents.y < item.CurPos2D.y )
						if( item.CurPos2D.y < bound.center.y + bound.extents.y )
							if( !item.IsDie() )
								item.AddDamage( attacker, damage ,Ralratia.DamageType.Normal);		
		}
	}
	
	/// <summary>
	/// Normal-type damage to living characters within range of the center, edge included.
	/// </summary>
	public void AddAreaDamage( Unit attacker, Vector3 center, float range, float damage )
	{
		float dist;
		
		Vector2 pos = new Vector2( center.x, center.y );
		
		foreach( Unit item in Characters )
		{
			dist = Vector2.Distance( pos, item.CurPos2D);
			
			if( dist <= range && !item.IsDie() )
			{
				item.AddDamage( attacker, damage ,Ralratia.DamageType.Normal);
			}
		}
	}
	
#region PopUp
	/// <summary>
	/// Set from the toggle in SoulShotButton and reset to false in Start.
	/// </summary>
	public bool UseSoulShot = false;
	
	/// <summary>
	/// PauseButton saves Time.timeScale here. ResumeButton uses it for unit animation speed, and
	/// MapButton writes it back to Time.timeScale.
	/// </summary>
	public float CurTimeScale;
	
	public bool DisableSkill = false;
	
	/// <summary>
	/// Party index that CreateRebirthPopup names in its message.
	/// </summary>
	public int RebirthCharacterNum; 
	
	public int HealNum;

	public GameObject UseRebirthPopup; 

	public GameObject BuyRebirthPopup; 

	public GameObject BuySelectRebirthPopup;
	
	public GameObject BuySelectRebirthConfirmPopup;

	public GameObject PhasePopup; 
	
	public GameObject CashBuySelectPopup;
	
	public GameObject BuyInevenPopup;
	
	public GameObject ConnectPopup;
	
	public GameObject NetErrorPopup;
	
	public GameObject ExcptionPopup;

	public GameObject MenuPopup;
	
	public GameObject IAPPopup;
	
	public float OldTimeScale;

	/// <summary>
	/// Set in Start and PauseButton, and cleared in ResumeButton.
	/// </summary>
	public bool GamePause = false;

	//-------------리바이브-------------//
	public int BGMNum;
	
	public bool RequestBuyItem = false;
	
	public int Rebirth_Seq;
	
	//--------------비정상구매 방지---------------//
	public List<BuyItemInfo> IAPInfos = new List<BuyItemInfo>();
	//------------이벤트아이템------------//
	public bool bGetItemList = false;
	//---------------구매결과Popup-----------//
	public GameObject BuyResultPoupup;
	
	[HideInInspector]
	public bool m_bBuySuccess;
#endregion
	/// <summary>
	/// Pausing does not change Time.timeScale here: it saves it to CurTimeScale, locks input and
	/// sets the animation speed of every non-null character, PvP unit and monster to 0. The pause
	/// popup must exist, because it is used without a null check. In dungeons the retry button is
	/// hidden.
	/// </summary>
	public void PauseButton()
	{
		SFXManager.instance.PlaySound((int)SFXList.SFX_Select);
		
		InputManager.instance.Locked = true;
		CurTimeScale = Time.timeScale;
		
		GamePause = true;
		for( int i = Characters.Count - 1; i >= 0; i-- )
		{
			if( Characters[i] != null )
			{
				Unit obj = Characters[i];
				obj.SetAniTimeScale(0);
			}
		}
		
		for( int i = PvPs.Count - 1; i >= 0; i-- )
		{
			if( PvPs[i] != null )
			{
				Unit obj = PvPs[i];
				obj.SetAniTimeScale(0);
			}
		}
		for( int i = Monsters.Count - 1; i >= 0; i-- )
		{
			if( Monsters[i] != null )
			{
				Unit obj = Monsters[i];
				obj.SetAniTimeScale(0);
			}
		}
		Pause.gameObject.SetActiveRecursively( true );
		
		// 스테이지 예외.
		if(_GameType == GameType.Game_Type_Dungeon && Pause.Button_Retry != null)
		{
			Pause.Button_Retry.SetActiveRecursively(false);
		}
	}
	
	/// <summary>
	/// Undoes PauseButton: it unlocks input and sets unit animation speed back to CurTimeScale, so
	/// it depends on PauseButton having saved that value first.
	/// </summary>
	public void ResumeButton()
	{
		SFXManager.instance.PlaySound((int)SFXList.SFX_Move);
		
		InputManager.instance.Locked = false;
		
		GamePause = false;
		for( int i = Characters.Count - 1; i >= 0; i-- )
		{
			if( Characters[i] != null )
			{
				Unit obj = Characters[i];
				obj.SetAniTimeScale(CurTimeScale);
			}
		}
		
		for( int i = PvPs.Count - 1; i >= 0; i-- )
		{
			if( PvPs[i] != null )
			{
				Unit obj = PvPs[i];
				obj.SetAniTimeScale(CurTimeScale);
			}
		}
		for( int i = Monsters.Count - 1; i >= 0; i-- )
		{
			if( Monsters[i] != null )
			{
				Unit obj = Monsters[i];
				obj.SetAniTimeScale(CurTimeScale);
			}
		}
		Pause.gameObject.SetActiveRecursively( false );
	}
	
	/// <summary>
	/// Restores Time.timeScale before loading: the stage select scene for single play, the PvP
	/// scene for PvP, and the dungeon select scene for every other game type.
	/// </summary>
	public void MapButton()
	{
		BGMManager.instance.Stop();
		
		SFXManager.instance.PlaySound( (int)SFXList.SFX_Cancel );

		Time.timeScale = CurTimeScale;
		if(_GameType == GameType.Game_Type_Single)
			Utils.LoadLevelAsync( "SelectStage" );
		else if(_GameType == GameType.Game_Type_PvP)
			Utils.LoadLevelAsync("PvP");
		else
			Utils.LoadLevelAsync("SelectDungeon");
	}
	
	/// <summary>
	/// Input stays locked while the next scene loads. Single play goes to "Main", and other types
	/// go to the same scenes as MapButton.
	/// </summary>
	public void MenuButton()
	{
		BGMManager.instance.Stop();
		
		SFXManager.instance.PlaySound( (int)SFXList.SFX_Cancel );

		InputManager.instance.Locked = true;
		
		if(_GameType == GameType.Game_Type_Single)
			Utils.LoadLevelAsync( "Main" );
		else if(_GameType == GameType.Game_Type_PvP)
			Utils.LoadLevelAsync("PvP");
		else
			Utils.LoadLevelAsync("SelectDungeon");
	}
	
	/// <summary>
	/// Unlocks input and puts the pause background back at z 0, undoing the -15 that the rebirth,
	/// buy-result and connect popups set.
	/// </summary>
	public void CancelButton()
	{
		InputManager.instance.Locked = false;
		
		Pause.SetBGPopupPosZ(0f);
	}
	
	/// <summary>
	/// Read in Awake, so it must be set before then, as an inspector value; it defaults to single
	/// play.
	/// </summary>
	public GameType _GameType = GameType.Game_Type_Single;
	
	/// <summary>
	/// Any toggle state above 0 turns soul shots on.
	/// </summary>
	public void SoulShotButton()
	{
		SFXManager.instance.PlaySound((int)SFXList.SFX_Select);
		
		UseSoulShot = (SoulShotBtn.StateNum > 0 ? true : false);
	}
}
