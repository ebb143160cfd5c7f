/*
 * Runs one PvP match scene. Awake builds the opposing team from UserInfo's party: it scales each
 * unit's stats by its PvP weight and by party skills 2 to 4, then adds it to PvPs. Start positions
 * both sides, applies passive skills and loads a random background and music. Touch handlers turn
 * taps and drags into attack, heal or move commands for the player's party, keyed by finger id
 * across several shared dictionaries. Update first serves any open popup, then waits for all units
 * to reach Wait before starting the countdown, and then checks each side for defeat. The rebirth
 * purchase flow, the match-result report and the All/Area/Region effect helpers for enemy units
 * all run through this class.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Ralratia;

/// <summary>
/// Awake stores the one live manager in the static instance, which other code uses to reach the
/// helpers below. PvPs holds the opposing units in party-slot order. Characters holds the player's
/// units.
/// </summary>
public class PvPGameManager : GameManager {

	/* public member */
	public static PvPGameManager instance;
	/// <summary>
	/// Holds the PvP_Counter_Ani component. Update plays it once, on the first frame in which every
	/// unit on both sides is in the Wait state.
	/// </summary>
	public GameObject Counter;
	/// <summary>
	/// FindSkillIcon_PvP finds these icons by GameObject name, matching each icon's name against a
	/// unit's Name. Start calls Init on each icon.
	/// </summary>
	public PvPSkill[] PvPSkillIcons;
	
    /// <summary>
    /// UseSkill sets this flag and starts _SkillTimer. Update clears the flag and stops the timer
    /// once CurrentTime exceeds _SkillDelay.
    /// </summary>
    public bool IsUseSkill = false;
    public float _SkillDelay;
    public Timer _SkillTimer = new Timer();

	/// <summary>
	/// One entry per party slot. In Start, x is mirrored around half the screen width to give both
	/// the spawn point and the walk target, while y and z are used as given.
	/// </summary>
	public Vector3 [] PvPSpawnPositions;

	/* private member */
	private bool IsStageOver
	{
		get;
		set;
	}

	/// <summary>
	/// Set when every enemy is dead, and again inside StageClear. Once set, touch input is ignored
	/// and the per-frame battle checks in Update stop.
	/// </summary>
	private bool IsStageClear
	{
		get;
		set;
	}

	/// <summary>
	/// Background instance made in Start from a random Resources path. OnDestroy destroys it.
	/// </summary>
	private GameObject BG;
	/// <summary>
	/// Stays false until the countdown has been triggered. While it is false, Update skips the win
	/// and loss checks, the skill timer and SortUnit.
	/// </summary>
	private bool IsCounter = false;

	/// <summary>
	/// Copied from the item-list entry with _type 2 and passed to the rebirth purchase popup.
	/// </summary>
	private int RebirthPrice
	{
		get;
		set;
	}

	/// <summary>
	/// Returns the living enemy with the lowest HpRatio. min starts at 1.0 and the test is strict,
	/// so units at full health never replace index 0. If no living unit is below 1.0, or all are
	/// dead, PvPs[0] comes back even when it is dead. Example: ratios dead 0.2, 0.5, 0.9 give index
	/// 1. An empty PvPs makes the final indexer throw.
	/// </summary>
	public Unit LowestPvP
	{
		get
		{
			int num = 0;
			float min = 1.0f;
			for(int i = 0; i < PvPs.Count; ++i)
			{
				if(PvPs[i].IsDie())
					continue;

				float hpRatio = PvPs[i].HealthUI.HpRatio;
				if(hpRatio < min)
				{
					num = i;
					min = hpRatio;
				}
			}
			
			return PvPs[num];
		}
	}
	
	/// <summary>
	/// Returns the living enemy with the highest HpRatio. Because the comparison is strict, the
	/// first unit wins a tie. If every unit is dead, or every ratio is 0, index 0 is returned
	/// whatever its state.
	/// </summary>
	public Unit HighestPvP
	{
		get
		{
			int num = 0;
			float max = 0.0f;
			for(int i = 0; i < PvPs.Count; ++i)
			{
				if(PvPs[i].IsDie())
					continue;

				float hpRatio = PvPs[i].HealthUI.HpRatio;
				if(hpRatio > max)
				{
					num = i;
					max = hpRatio;
				}
			}
			
			return PvPs[num];
		}
	}

	/// <summary>
	/// Same selection rule as HighestPvP, but by DMG: ties keep the earlier index, and index 0 is
	/// the fallback when nothing alive has DMG above 0.
	/// </summary>
	public Unit StrongestPvP
	{
		get
		{
			int num = 0;
			float max = 0.0f;
			for(int i = 0; i < PvPs.Count; ++i)
			{
				if(PvPs[i].IsDie())
					continue;

				if(PvPs[i].DMG > max)
				{
					num = i;
					max = PvPs[i].DMG;
				}
			}
			
			return PvPs[num];
		}
	}

	/// <summary>
	/// Same selection rule, by MoveSpd. Example: speeds 3, 5 (dead), 4 give index 2, because the
	/// dead unit is skipped.
	/// </summary>
	public Unit FastestPvP
	{
		get
		{
			int num = 0;
			float max = 0.0f;
			for(int i = 0; i < PvPs.Count; ++i)
			{
				if(PvPs[i].IsDie())
					continue;

				if(PvPs[i].MoveSpd > max)
				{
					num = i;
					max = PvPs[i].MoveSpd;
				}
			}
			
			return PvPs[num];
		}
	}
	
	/* function */
	public override void Awake() 
	{
		// The static instance is set and the touch handlers are subscribed before base.Awake runs.
		// OnDestroy removes the same four handlers.
		instance = this;
		InputManager.instance.touchDown += TouchDown;
		InputManager.instance.touchMove += TouchMove;
		InputManager.instance.touchUp += TouchUp;
		InputManager.instance.touchCancel += TouchCancel;
		
		base.Awake();

		// Builds one UnitPvP per UserInfo party slot, in slot order. Start and End_Count later
		// read PvPs[i] by that same index, so the order must match the party.
		for (int i = 0; i < UserInfo.instance.PartyCount; ++i)
		{
            Character ch = UserInfo.instance.GetPartyCharacter(i);
			UnitPvP unit = ch.UserInstance;
			
			unit.transform.parent	    = PvPParent;
			// A negative x scale mirrors the unit horizontally so it faces the player's side.
			unit.transform.localScale   = new Vector3(-1, 1, 1);

			unit.ObjectType = UOBJ_Type.PvP;

			unit.ID = ch.ID;
			unit.Name = ch.Name;
			unit.Role = ch.Role;
			unit.AttType = ch.AttType;
			unit.Level = ch.CurrentLevel;
			// The chained assignment starts HP, BasicHP and MaxHP all at the character's base HP,
			// before any weight or party-skill bonus is added below.
			unit.HP = unit.BasicHP = unit.MaxHP = ch.HP;

			// The Basic values keep the unmodified stats. Only DR, DMG and HP receive the bonuses
			// that follow.
			unit.DR = unit.BasicDR = ch.DR;
			unit.DMG = unit.BasicDMG = ch.DMG;
			unit.CriticalDMG = ch.CriticalDMG;

			// A per-character PvP weight is optional. HP and MaxHP always scale by Weight_HP,
			// without rounding. For DMG and DR, value type 0 means a ratio of the current stat and
			// any other type means a flat amount, each rounded by adding 0.5 before the int cast.
			// Example: DMG 100 with ratio 0.15 gives 100 + (int)15.5 = 115; a flat 7.6 gives 100 +
			// 8 = 108.
			if(UserInfo.instance._pvpWeight.ContainsKey(ch.ID))
			{
				PvPWeight pvpweight = UserInfo.instance._pvpWeight[ch.ID];

				unit.HP += unit.HP * pvpweight.Weight_HP;
				unit.MaxHP += unit.MaxHP * pvpweight.Weight_HP;

				if(pvpweight.ValueType_DMG == 0)
				{
					unit.DMG += (int)(unit.DMG * pvpweight.Weight_DMG + 0.5f);
					unit.CriticalDMG += (int)(unit.CriticalDMG * pvpweight.Weight_DMG + 0.5f);
				}
				else
				{
					unit.DMG += (int)(pvpweight.Weight_DMG + 0.5f);
					unit.CriticalDMG += (int)(pvpweight.Weight_DMG + 0.5f);
				}

				if(pvpweight.ValueType_DR == 0)
				{
					unit.DR += (int)(unit.DR * pvpweight.Weight_DR + 0.5f);
				}
				else
				{
					unit.DR += (int)(pvpweight.Weight_DR + 0.5f);
				}
			}

			// Party skills 2, 3 and 4 add to HP, DMG and DR. As with the weights, ValueType 0 is a
			// ratio and any other type is flat. They run after the weight, so a ratio compounds on
			// the weighted value. Example: DMG 115 with a 0.1 ratio gives 115 + (int)11.5 = 126,
			// truncated here with no 0.5 rounding.
			if(UserInfo.instance.GetPartySkill(2).ValueType == 0)
			{
				unit.HP += unit.HP * UserInfo.instance.GetPartySkill(2).Value;
				unit.MaxHP += unit.MaxHP * UserInfo.instance.GetPartySkill(2).Value;
			}
			else
			{
				unit.HP += UserInfo.instance.GetPartySkill(2).Value;
				unit.MaxHP += UserInfo.instance.GetPartySkill(2).Value;
			}
			
			if(UserInfo.instance.GetPartySkill(3).ValueType == 0)
				unit.DMG += (int)((float)unit.DMG * UserInfo.instance.GetPartySkill(3).Value);
			else
				unit.DMG += (int)(UserInfo.instance.GetPartySkill(3).Value);
			
			if(UserInfo.instance.GetPartySkill(4).ValueType == 0)
				unit.DR += (int)((float)unit.DR * UserInfo.instance.GetPartySkill(4).Value);
			else
				unit.DR += (int)(UserInfo.instance.GetPartySkill(4).Value);

			unit.AttRange = ch.AttRange;
			unit.DamageRange = ch.DamageRange;
			unit.Insight = ch.Insight;
			unit.AttTime = ch.AttTime;
			unit.MoveSpd = ch.MoveSpd;
			unit.CriticalRate = ch.CriticalRate;
			unit.EvasionRate = ch.EvasionRate;
			unit.VampireVal = ch.VampireVal;
			unit.ReflectVal = ch.ReflectVal;
			
			// The AI targeting rule is looked up by character ID from PvPAIManager.
			unit.AITargeting = PvPAIManager.instance.GetAITargeting(unit.ID);
			
			PvPs.Add(unit);
		}
	}

	/// <summary>
	/// Runs after Awake has filled PvPs. Per slot it sets Idle, attaches skill info, fires usable
	/// passive skills, adds regeneration and places the unit. It then sets up the icons, background
	/// and music, and resets the match flags.
	/// </summary>
	public override void Start()
	{
		base.Start();

		for(int i = 0; i < UserInfo.instance.PartyCount; ++i)
		{
			Ralratia.Character chInfo = UserInfo.instance.GetPartyCharacter(i);
			UnitPvP unit = PvPs[i];

			unit.StateTransition(StateMachine.USType.Idle, Unit.TransitionType.Change);

			unit.CharacterSkillInfos = CharacterSkillManager.instance.GetCharacterSkillInfos(chInfo.ID);
			unit.PvPSkillInfos = PvPSkillManager.instance.GetPvPSkillInfos(chInfo.ID);

			// Skills are read with key j+1, while SkillNum is given j. The loop stops at the first
			// slot for which GetSkill returns null.
			for(int j = 0; j < unit.CharacterSkillInfos.Count; ++j)
			{
				Ralratia.SkillGetInfo skInfo = chInfo.GetSkill(j+1);
				if(skInfo == null)
					break;				

				CharacterSkillInfo chSkill = unit.CharacterSkillInfos[j+1];
				chSkill.SkillLV = skInfo.SkillEnchant;

				// A passive skill with Useable set is fired at once: SkillNum is set first, then
				// SkillEvent's start and execute events run on the unit.
				if(chSkill.Type == CharacterSkillInfo.SkillType.Passive)
				{
					if(skInfo.Useable)
					{
						unit.SkillNum = j;
						unit.GetComponent<SkillEvent>().Event_Skill_Start();
						unit.GetComponent<SkillEvent>().Event_Skill_Execute();
					}
				}
			}

            // Regeneration becomes a heal buff with the unit as its own source, a time argument of
            // -1 and a cycle of 2.0.
            if (chInfo.Regeneration > 0)
            {
                unit.AddHealBuff(unit, chInfo.Regeneration, -1f, 2.0f);
            }
			
			/* position */
			PvPs[i].transform.localPosition = new Vector3(MultiResolution.instance.Width/2f+PvPSpawnPositions[i].x, PvPSpawnPositions[i].y, PvPSpawnPositions[i].z);
			// The unit spawns at Width/2 + x and its move destination is Width/2 - x. Example:
			// Width 1000 and x 200 give a spawn at 700 and a destination of 300, with y and z
			// unchanged.
			PvPs[i].DestMovePos = new Vector3(MultiResolution.instance.Width/2f-PvPSpawnPositions[i].x, PvPSpawnPositions[i].y, PvPSpawnPositions[i].z);
		}

		for(int i = 0; i < PvPSkillIcons.Length; ++i)
			PvPSkillIcons[i].Init();

		/* create bg_obj */
		int bgIndex = UnityEngine.Random.Range(0, 4);
		// Random.Range with ints excludes the maximum, so bgIndex is 0 to 3 and the room and
		// variant indices are each 1 to 4.
		int bgRoomIndex = UnityEngine.Random.Range(1, 5);
		int bgLastIndex = UnityEngine.Random.Range(1, 5);

		// BGMNum first takes the room index so the path can be built, then is overwritten with
		// bgIndex+1 before playback. The music therefore follows bgIndex, not the room.
		BGMNum = bgRoomIndex;
		string bgPath = string.Format("BG/stage_no{0}/Stage_{1}_{2}", bgRoomIndex, bgRoomIndex, bgLastIndex);
		BG = Instantiate(Resources.Load(bgPath)) as GameObject;
		BG.transform.parent 		= RootBG.transform;
		BG.transform.localScale 	= new Vector3(1, 1, 1);
		// The background sits at z 500, behind the unit depths SortUnit assigns: 0 upward for
		// living units, 100 for dead ones.
		BG.transform.localPosition 	= new Vector3(0, 0, 500);
		BG.layer = LayerMask.NameToLayer("BG");

		BGMNum = (bgIndex+1);
		BGMManager.instance.Play(BGMNum, true);
				
		IsStageOver = false;
		IsStageClear = false;
		// The purchase-success flag defaults to true. Only PurchaseError sets it to false, and
		// ReceiveDone reads it when a purchase registration returns.
		m_bBuySuccess		= true;
		IsCounter = false;
	}

	/// <summary>
	/// Removes every enemy unit, destroys the background and unsubscribes the touch handlers from
	/// the InputManager singleton.
	/// </summary>
	public override void OnDestroy()
	{
		base.OnDestroy();

		// Walking the list backwards means Remove never shifts an element that has not been
		// visited yet.
		for (int i = PvPs.Count - 1;  i >= 0; --i)
		{
			UnitPvP unit = PvPs[i];
			if(unit != null)
			{
				PvPs.Remove(unit);
				Destroy(unit);
				unit = null;
			}
		}

		Destroy(BG);

		InputManager.instance.touchDown -= TouchDown;
		InputManager.instance.touchMove -= TouchMove;
		InputManager.instance.touchUp -= TouchUp;
		InputManager.instance.touchCancel -= TouchCancel;
	}

	/***********************************/
	/* Input                           */
	/***********************************/
	private void TouchDown(int fingerId, InputManager.TouchInfo touch)
	{
		// Touch input is ignored once either end flag is set, because StageOver and StageClear
		// hide the controls.
		if(IsStageOver || IsStageClear)
			return;
		
		// A touch on the menu button, or on the soul shot button while it is active, ends here
		// without starting a selection or drag.
		if(RayCast(this.MenuBtn.collider, InputManager.instance.GetRay(fingerId)))
			return;
		
		if(this.SoulShotBtn.gameObject.active && RayCast(this.SoulShotBtn.collider, InputManager.instance.GetRay(fingerId)))
			return;
		
		// The All button touch calls SelectCharAll and consumes the touch.
		if(RayCast(this.AllButton.collider, InputManager.instance.GetRay(fingerId)))
		{
			SelectCharAll();
			return;
		}

		// When a character is focused and its skill icon's RayCast hits, the touch belongs to that
		// icon.
		if((FocusCharNum >= 0) && FindSkillIcon(MyInfo.instance.GetPartyCharacter(FocusCharNum).Name).RayCast(InputManager.instance.GetRay(fingerId)))
			return;
		
		// Party slot touches. In group mode (StateNum 1), group moves and drags are cleared and
		// SelectCharAll runs first. A living slot is then selected; a dead one starts the rebirth
		// flow.
		for(int i = 0; i < MyInfo.instance.PartyCount;  ++i)
		{
			if(RayCast(this.PartySlots[i].collider, InputManager.instance.GetRay(fingerId)))
			{
				if(AllButton.StateNum == 1)
				{
					this.GroupMoveUnits.Clear();
					ClearDrags();
					
					SelectCharAll();
				}
				
				if(!Characters[i].IsDie())
				{
					SelectCharacter(i, fingerId);
					SelectIcon(i);
				}				
				else
				{	
					// The dead slot is remembered so that whichever rebirth path succeeds later
					// can revive that character.
					RebirthCharacterNum = i;
					
					Time.timeScale = MyInfo.instance.CurTimeScale;
					if(!GamePause)
						PauseButton();
					
					CreateRebirthPopup();
					
				}
				
				return;
			}
		}

		// Single mode. Touching a living character selects it. Otherwise, if a character is
		// focused, this finger starts dragging that character with no ally or enemy under it (-1).
		// TouchMove runs at once so the line starts at the touch point. Dictionary.Add throws if
		// the finger id is already registered.
		if(AllButton.StateNum == 0)
		{
			int num = CheckCollisionCharacter(fingerId, touch._position);
			if(num >= 0 && !Characters[num].IsDie())
			{
				SelectCharacter(num, fingerId);
				SelectIcon(num);
			}
			else if(FocusCharNum >= 0)
			{
				SelectCharacters.Add(fingerId, FocusCharNum);
				CollisionCharacters.Add(fingerId, -1);
				CollisionPvPs.Add(fingerId, -1);
				
				this.Drags.Add(fingerId, true);
				
				TouchMove(fingerId, touch);
			}
		}
		else
		{
			// Group mode registers every living party member under keys fingerId+0, fingerId+1 and
			// so on. Example: finger 0 with slot 0 dead registers key 0 for slot 1 and key 1 for
			// slot 2. Only the real finger id is then passed to TouchMove.
			ClearDrags();
			
			int selChNum = 0;
			for(int i = 0; i < MyInfo.instance.PartyCount;  ++i)
			{
				if(Characters[i].IsDie())
					continue;
				
				SelectCharacters.Add(fingerId+selChNum, i);
				CollisionCharacters.Add(fingerId+selChNum, -1);
				CollisionPvPs.Add(fingerId+selChNum, -1);
				
				this.Drags.Add(fingerId+selChNum, true);
				
				selChNum++;
			}
			
			TouchMove(fingerId, touch);
		}
	}
	
	private void TouchMove(int fingerId, InputManager.TouchInfo touch)
	{		
		// Fingers that TouchDown did not register are ignored.
		if(SelectCharacters.ContainsKey(fingerId) == false)
			return;
		
		// A registered finger that is not yet dragging stays idle while it is over the All button
		// or a party slot. Once it leaves them, dragging begins and the character's Draging flag
		// mirrors the dictionary.
		if(this.Drags[fingerId] == false)
		{
			if(RayCast(this.AllButton.collider, InputManager.instance.GetRay(fingerId)))
				return;
		
			for(int i = 0; i < MyInfo.instance.PartyCount;  ++i)
			{
				if(RayCast(this.PartySlots[i].collider, InputManager.instance.GetRay(fingerId)))
					return;
			}
			
			this.Drags[fingerId] = true;
			Characters[this.SelectCharacters[fingerId]].Draging = this.Drags[fingerId];
		}
		
		// UpdateDrag refreshes the drag line and enemy highlight. Over a party slot, a healer
		// shows the SelectParty marker there and records HealNum; any role returns early while
		// over a slot.
		if(this.Drags[fingerId] == true)
		{				
			UpdateDrag(fingerId, touch._position);
			
			/* check has healer */
			for(int i = 0; i < MyInfo.instance.PartyCount;  ++i)
			{
				if(RayCast(this.PartySlots[i].collider, InputManager.instance.GetRay(fingerId)))
				{					
					if(Characters[this.SelectCharacters[fingerId]].Role == RoleType.Healer)
					{						
						this.SelectParty.active = true;
						Vector3 pos = this.SelectParty.transform.localPosition;
						pos = this.PartySlots[i].transform.localPosition;
						pos.z = -10;
						this.SelectParty.transform.localPosition = pos;
						
						this.HealNum = i;
					}
					
					return;
				}
			}	

			// Off the slots, the marker is hidden and HealNum returns to -1, meaning no ally slot
			// is targeted.
			this.SelectParty.active = false;
			this.HealNum = -1;
		}
		
		// Group mode redraws every selected living member's line from the real finger's collision
		// results, all ending at that finger's line end. Healers over an enemy alone draw a
		// destination line at their own position; otherwise they draw to the touched ally or the
		// end point. Non-healers over an ally alone stop dragging and lose their line; otherwise
		// they draw to the enemy or the end point.
		if(AllButton.StateNum == 1)
		{
			Vector3 endPos = DragLineManager.instance.GetEndPos(this.SelectCharacters[fingerId]);
			foreach(KeyValuePair<int, int> pair in this.SelectCharacters)
			{
				if(Characters[pair.Value].IsDie())
					continue;
				
				/* no no... */
				if(Characters[pair.Value].Role == Ralratia.RoleType.Healer)
				{
					if((this.CollisionCharacters[fingerId] < 0) && (this.CollisionPvPs[fingerId] >= 0))
					{
						if(this.Drags[pair.Key] == false)
						{
							this.Drags[pair.Key] = true;
							Characters[pair.Value].Draging = this.Drags[pair.Key];
						}
						
						DragLineManager.instance.UpdateDragLineInfo(pair.Value, Characters[pair.Value], null, Characters[pair.Value].Trans.localPosition, DragLineManager.DragLineType.Dest);
					}
					else
					{
						if(this.Drags[pair.Key] == false)
						{
							this.Drags[pair.Key] = true;
							Characters[pair.Value].Draging = this.Drags[pair.Key];
						}	

						if(this.CollisionCharacters[fingerId] >= 0)
							DragLineManager.instance.UpdateDragLineInfo(pair.Value, Characters[pair.Value], Characters[this.CollisionCharacters[fingerId]], endPos, DragLineManager.DragLineType.Character);
						else
							DragLineManager.instance.UpdateDragLineInfo(pair.Value, Characters[pair.Value], null, endPos, DragLineManager.DragLineType.Dest);
						
					}
				}
				else
				{
					if((this.CollisionPvPs[fingerId] < 0) && (this.CollisionCharacters[fingerId] >= 0))
					{
						if(this.Drags[pair.Key] == true)
						{
							this.Drags[pair.Key] = false;
							Characters[pair.Value].Draging = this.Drags[pair.Key];
							
							DragLineManager.instance.EndDragLine(pair.Value);
						}
					}
					else
					{
						if(this.Drags[pair.Key] == false)
						{
							this.Drags[pair.Key] = true;
							Characters[pair.Value].Draging = this.Drags[pair.Key];
						}	
						
						if(this.CollisionPvPs[fingerId] >= 0)
							DragLineManager.instance.UpdateDragLineInfo(pair.Value, Characters[pair.Value], PvPs[this.CollisionPvPs[fingerId]], endPos, DragLineManager.DragLineType.Monster);
						else
							DragLineManager.instance.UpdateDragLineInfo(pair.Value, Characters[pair.Value], null, endPos, DragLineManager.DragLineType.Dest);
					}
				}
			}
		}
	}
	
	private void TouchUp(int fingerId, InputManager.TouchInfo touch)
	{
		// Fingers that TouchDown did not register are ignored.
		if(SelectCharacters.ContainsKey(fingerId) == false)
			return;
		
		if(this.AllButton.StateNum == 0)
		{
			// A tap with no drag on the focused, command-ready character toggles self heal for a
			// healer. The first tap arms IsSelfHeal and the second orders the healer to target
			// itself. Other roles just clear the flag.
			if(this.Drags[fingerId] == false)
			{
				if(Characters[this.FocusCharNum].EnableCommand() && (this.SelectCharacters[fingerId] >= 0) && (this.FocusCharNum == this.SelectCharacters[fingerId]))
				{
					if(Characters[this.FocusCharNum].Role == Ralratia.RoleType.Healer)
					{
						if(this.IsSelfHeal)
						{
							Characters[this.FocusCharNum].SetAttackTarget(Characters[this.FocusCharNum], false);
							Characters[this.FocusCharNum].EnableAttackCommand();
							
							this.IsSelfHeal = false;
						}
						else
							this.IsSelfHeal = true;
					}
					else
					{
						if(this.IsSelfHeal)
							this.IsSelfHeal = false;
					}
				}
				
				RemoveDrags(fingerId);
				return;
			}
			
			// Highlights on whatever was under the finger are switched off before the line ends.
			// The enemy index is bounds-checked against PvPs.Count.
			if(this.CollisionCharacters[fingerId] >= 0)
				Characters[this.CollisionCharacters[fingerId]].BrightEffect(false);
			
			if((this.CollisionPvPs[fingerId] >= 0) && (this.CollisionPvPs[fingerId] < this.PvPs.Count))
				PvPs[this.CollisionPvPs[fingerId]].BrightEffect(false);
			
			this.Drags[fingerId] = false;
			Characters[this.SelectCharacters[fingerId]].Draging = this.Drags[fingerId];
			
			// EndDragLine returns the line's end point, which becomes the move target for the
			// branches below.
			Vector3 endPos = DragLineManager.instance.EndDragLine(this.SelectCharacters[fingerId]);
			
			// Commands are given only if the character accepts them. Healers check a party slot
			// (HealNum) first, then an ally under the finger, and otherwise move. Other roles
			// attack the enemy under the finger or move.
			if(Characters[this.SelectCharacters[fingerId]].EnableCommand())
			{
				/* healer */
				if(Characters[this.SelectCharacters[fingerId]].Role == Ralratia.RoleType.Healer)
				{	
					if(this.HealNum >= 0)
					{
						Characters[this.SelectCharacters[fingerId]].SetAttackTarget(Characters[this.HealNum], false);
						Characters[this.SelectCharacters[fingerId]].EnableAttackCommand();
						
						this.HealNum = -1;	
					}
					else if(this.CollisionCharacters[fingerId] >= 0)
					{	
						Characters[this.SelectCharacters[fingerId]].SetAttackTarget(Characters[this.CollisionCharacters[fingerId]], false);
						Characters[this.SelectCharacters[fingerId]].EnableAttackCommand();
					}
					else
					{
						Characters[this.SelectCharacters[fingerId]].SetMove(endPos.x, endPos.y, false);
						Characters[this.SelectCharacters[fingerId]].EnableMoveCommand();
					}
				}
				else
				{				
					if((this.CollisionPvPs[fingerId] >= 0) && (this.CollisionPvPs[fingerId] < this.PvPs.Count))
					{						
						Characters[this.SelectCharacters[fingerId]].SetAttackTarget(this.PvPs[this.CollisionPvPs[fingerId]], false);
						Characters[this.SelectCharacters[fingerId]].EnableAttackCommand();
					}
					else
					{
						Characters[this.SelectCharacters[fingerId]].SetMove(endPos.x, endPos.y, false);
						Characters[this.SelectCharacters[fingerId]].EnableMoveCommand();
					}
				}
			}
			
			RemoveDrags(fingerId);
		}
		else
		{
			// Group release. Collisions are tested at the release point under finger id 0. Each
			// member has Draging cleared and, if it accepts commands, is sorted into a command.
			// Healers heal an ally there, or move when no enemy is there. Others attack an enemy
			// there, or move when no ally is there. Movers are gathered in GroupMoveUnits for
			// GroupMove.
			this.GroupMoveUnits.Clear();
			ClearDrags();
			
			int num = CheckCollisionCharacter(0, touch._position);
			int pvpNum = CheckCollisionPvP(0, touch._position);
			
			for(int i = 0; i < MyInfo.instance.PartyCount; ++i)
			{				
				Characters[i].Draging = false;
				
				if(Characters[i].EnableCommand() == false)
					continue;
				
				if(Characters[i].Role == Ralratia.RoleType.Healer)
				{
					if((num >= 0) || (pvpNum < 0))
					{
						if(num >= 0)
						{
							Characters[i].SetAttackTarget(Characters[num], false);
							Characters[i].EnableAttackCommand();
						}
						else
						{
							this.GroupMoveUnits.Add(Characters[i]);
							Characters[i].EnableMoveCommand();
						}
					}
						
				}
				else
				{
					if((pvpNum >= 0) || (num < 0))
					{
						if(pvpNum >= 0)
						{
							Characters[i].SetAttackTarget(this.PvPs[pvpNum], false);
							Characters[i].EnableAttackCommand();
						}
						else
						{
							this.GroupMoveUnits.Add(Characters[i]);
							Characters[i].EnableMoveCommand();
						}
					}
				}
			}
			
			GroupMove(touch._position);
		}
	}
	
	private void TouchCancel(int fingerId, InputManager.TouchInfo touch)
	{
		// A cancelled touch is finished like a release, so the drag state and lines are cleaned
		// up.
		TouchUp(fingerId, touch);
	}

	/// <summary>
	/// Open popups are served in a fixed order. Each returns early, so base.Update, the countdown
	/// and the win and loss checks pause while any popup is open.
	/// </summary>
	public override void Update()
	{
		// Once the result popup is dismissed, input, time scale and the pause background depth are
		// restored.
		if(this.BuyResultPoupup != null)
		{
			if(this.BuyResultPoupup.GetComponentInChildren<Popup_Global>().Delete)
			{
				InputManager.instance.Locked = false;
				Time.timeScale = OldTimeScale;
				
				Destroy(this.BuyResultPoupup);
				this.BuyResultPoupup = null;
				
				this.Pause.SetBGPopupPosZ(0f);
			}
			
			return;
		}
		
		/* connect cash popup */
		if(this.CashBuySelectPopup != null)
		{
			// Answering yes to the cash prompt opens the in-app purchase popup. Otherwise only the
			// pause background depth is reset.
			if(this.CashBuySelectPopup.GetComponentInChildren<Popup_Global>().Delete)
			{
				if(CashBuySelectPopup.GetComponentInChildren<Popup_Global>().Result == Popup_Result.YES)
				{
					CreateIAPPopup(BuyPriceType.Cash);
				}
				else
				{
					this.Pause.SetBGPopupPosZ(0f);
				}
				
				Destroy(this.CashBuySelectPopup);			
				this.CashBuySelectPopup = null;
			}
			
			return;
		}
		
		// Closing the menu restores time and clears GamePause. Yes loads the GameStart scene,
		// which leaves input locked; no unlocks input.
		if(this.MenuPopup != null)
		{
			if(this.MenuPopup.GetComponentInChildren<Popup_Global>().Delete)
			{
				Time.timeScale = OldTimeScale;
				
				if(this.MenuPopup.GetComponentInChildren<Popup_Global>().Result == Popup_Result.YES)
				{
					Utils.LoadLevelAsync("GameStart");
				}	
				else
				{
					InputManager.instance.Locked = false;
				}

				GamePause = false;
				Destroy(this.MenuPopup);
				this.MenuPopup = null;
			}
			
			return;
		}
		
		/* connect rebirth popup */
		if(this.BuyRebirthPopup != null)
		{
			// On yes, Android and iOS vendors buy the rebirth item with cash through its
			// CashIndex, and a missing item just unlocks input. Other vendors request the item
			// list into IAPInfos, and ReceiveDone sets bGetItemList when it arrives.
			if(this.BuyRebirthPopup.GetComponentInChildren<Popup_Global>().Delete)
			{	
				if(this.BuyRebirthPopup.GetComponentInChildren<Popup_Global>().Result == Popup_Result.YES)
				{
					if(Settings.instance._vendor == Vendor.Android || Settings.instance._vendor == Vendor.iOS)
					{
						Ralratia.Item item = ItemManager.instance.GetRebirthItem();
						if(item != null)
						{	
							NetworkManager.instance.CreateConnect(
							new NetworkManager.DoneDele(this.ReceiveDone), new NetworkManager.ErrorDele(this.ErrorDone),
							NetworkProcess.CashIndex, UseCashType.Use_BuyItem, item.CashIndex);
							
							CreateConnectPopup(StringManager.instance.GetString(StringNum.Request_Buy_Item));
						}
						else
						{
							InputManager.instance.Locked = false;
							this.Pause.SetBGPopupPosZ(0f);
						}
					}
					else
					{
						IAPInfos.Clear();
						bGetItemList = false;
						NetworkManager.instance._buyItemInfos	= IAPInfos;
						NetworkManager.instance.CreateConnect(
								new NetworkManager.DoneDele(this.ReceiveDone), new NetworkManager.ErrorDele(this.ErrorDone),
								NetworkProcess.GetBuyItemList);
						
						CreateConnectPopup(StringManager.instance.GetString(StringNum.Request_ItemList));
					}
				}	
				else
				{
					InputManager.instance.Locked = false;
					this.Pause.SetBGPopupPosZ(0f);
				}
				
				Destroy(this.BuyRebirthPopup);
				this.BuyRebirthPopup = null;
			}
			
			return;
		}
			
		
			
		/* connect select rebirth popup */
		if(this.BuySelectRebirthPopup != null)
		{
			// Same branching as the rebirth popup, except that non-mobile vendors request the
			// purchase directly with Rebirth_Seq, which the item-list scan below recorded.
			if(this.BuySelectRebirthPopup.GetComponentInChildren<Popup_Global>().Delete)
			{	
				if(this.BuySelectRebirthPopup.GetComponentInChildren<Popup_Global>().Result == Popup_Result.YES)
				{
					if(Settings.instance._vendor == Vendor.Android || Settings.instance._vendor == Vendor.iOS)
					{
						Ralratia.Item item = ItemManager.instance.GetRebirthItem();
						if(item != null)
						{	
							NetworkManager.instance.CreateConnect(
							new NetworkManager.DoneDele(this.ReceiveDone), new NetworkManager.ErrorDele(this.ErrorDone),
							NetworkProcess.CashIndex, UseCashType.Use_BuyItem, item.CashIndex);
							
							CreateConnectPopup(StringManager.instance.GetString(StringNum.Request_Buy_Item));
						}
						else
						{
							InputManager.instance.Locked = false;
							this.Pause.SetBGPopupPosZ(0f);
						}
					}
					else
					{
						IAPInfos.Clear();
						bGetItemList = false;
						NetworkManager.instance.CreateConnect(
								new NetworkManager.DoneDele(this.ReceiveDone), new NetworkManager.ErrorDele(this.ErrorDone),
								NetworkProcess.ReqBuyItemAndroid, Rebirth_Seq);
						                          
						CreateConnectPopup(StringManager.instance.GetString(StringNum.Request_ItemBuy));

					}
				}	
				else
				{
					InputManager.instance.Locked = false;
					this.Pause.SetBGPopupPosZ(0f);
				}
				
				Destroy(this.BuySelectRebirthPopup);
				this.BuySelectRebirthPopup = null;
			}
			
			return;
		}
		
		/* connect select rebirth confirm popup */
		if(this.BuySelectRebirthConfirmPopup != null)
		{
			// Confirming requests the purchase for Rebirth_Seq. Declining unlocks input and resets
			// the popup depth.
			if(this.BuySelectRebirthConfirmPopup.GetComponentInChildren<Popup_Global>().Delete)
			{	
				if(this.BuySelectRebirthConfirmPopup.GetComponentInChildren<Popup_Global>().Result == Popup_Result.YES)
				{
					NetworkManager.instance.CreateConnect(
							new NetworkManager.DoneDele(this.ReceiveDone), new NetworkManager.ErrorDele(this.ErrorDone),
							NetworkProcess.ReqBuyItemAndroid, Rebirth_Seq);
					                          
					CreateConnectPopup(StringManager.instance.GetString(StringNum.Request_ItemBuy));
				}	
				else
				{
					InputManager.instance.Locked = false;	
					this.Pause.SetBGPopupPosZ(0f);
				}
				
				Destroy(this.BuySelectRebirthConfirmPopup);
				this.BuySelectRebirthConfirmPopup = null;
			}
			
			return;
		}
		
		/* get itemList */
		if(bGetItemList)
		{
			// Runs after ReceiveDone sets bGetItemList. The first entry with _type 2 supplies
			// Rebirth_Seq and RebirthPrice and clears the flag. Two vendor values request the
			// purchase directly; the rest show the price selection popup. With no such entry, the
			// flag stays set and the list is scanned again next frame.
			foreach(BuyItemInfo info in IAPInfos)
			{				
				if(info._type == 2)
				{
					bGetItemList = false;
					Rebirth_Seq	= info._buy_item_seq; 
					RebirthPrice	= info._price;
					
					if(Settings.instance._vendor == Vendor.KT || Settings.instance._vendor == Vendor.LGU)
					{	
						NetworkManager.instance.CreateConnect(
							new NetworkManager.DoneDele(this.ReceiveDone), new NetworkManager.ErrorDele(this.ErrorDone),
							NetworkProcess.ReqBuyItemAndroid, Rebirth_Seq);
						                          
						CreateConnectPopup(StringManager.instance.GetString(StringNum.Request_ItemBuy));
					}
					else
						CreateSelectBuyRebirthPopup(RebirthPrice);
					return;
				}
			}
		}
		
		/* use rebirth item */
		if(this.UseRebirthPopup != null)
		{
			// Yes spends one stone from the inventory, saves the slot and revives the stored
			// character. Any answer unlocks input.
			if(this.UseRebirthPopup.GetComponentInChildren<Popup_Global>().Delete)
			{
				if(this.UseRebirthPopup.GetComponentInChildren<Popup_Global>().Result == Popup_Result.YES)
				{	
					MyInfo.instance.UseItem((int)ItemCode.REBIRTH_STONE, 1);
					ALVIVEXPlayerPrefs.instance.Save(MyInfo.instance.SlotNum);	
					
					RebirhCharacer(RebirthCharacterNum);
				}
				
				InputManager.instance.Locked = false;
				Destroy(this.UseRebirthPopup);
				this.UseRebirthPopup = null;
				
				this.Pause.SetBGPopupPosZ(0f);
			}
			
			return;
		}				
	
		
		//구매 완료후 NetworkManager 에서 값을 받아오기 때문에 기다린다.
		if(this.ConnectPopup != null)
			return;
		
		// In emulator mode ReceiveDone sets RequestBuyItem instead of opening a store. Here the
		// purchase is then registered with result byte 1 and the returned buy sequence.
		if(Settings.instance._emulater && RequestBuyItem)
		{
			RequestBuyItem = false;
		
			NetworkManager.instance.CreateConnect(
				new NetworkManager.DoneDele(this.ReceiveDone), new NetworkManager.ErrorDele(this.ErrorDone),
				NetworkProcess.RegBuyItemAndroid, NetworkManager.instance._retBuySeq, (byte)1, 1, 1);
			
			CreateConnectPopup(StringManager.instance.GetString(StringNum.Request_ItemBuy));
			return;
		}
				
		
		/* connect error popup */
		if(this.NetErrorPopup != null)
		{
			// If the failed request was the match result, the end screen is still shown with no
			// rewards so the match can finish. For any other request, input is unlocked.
			if(this.NetErrorPopup.GetComponentInChildren<Popup_Global>().Delete)
			{
				Destroy(this.NetErrorPopup);
				this.NetErrorPopup = null;
				
				this.Pause.SetBGPopupPosZ(0f);
				
				if(NetworkManager.instance._lastProcess == NetworkProcess.RegMatchResult)
				{
					if(IsStageOver)
					{
						GameOver.SetGetItem(this.GetItems, 0, 0, 0);
						this.GameOver.gameObject.SetActiveRecursively(true);
						
						this.GameOver.Init();
					}
					else if(IsStageClear)
					{
						Result.SetBonusItem(BonusItems, 0);
						this.Result.gameObject.SetActiveRecursively(true);
					}
				}
				else
					InputManager.instance.Locked = false;
			}
			
			return;
		}
		
		if(this.ExcptionPopup != null)
		{
			// Handled the same way as the network error popup, including the match-result
			// fallback.
			if(this.ExcptionPopup.GetComponentInChildren<Popup_Global>().Delete)
			{
				Destroy(this.ExcptionPopup);
				this.ExcptionPopup = null;
				
				this.Pause.SetBGPopupPosZ(0f);
				
				if(NetworkManager.instance._lastProcess == NetworkProcess.RegMatchResult)
				{
					if(IsStageOver)
					{
						GameOver.SetGetItem(this.GetItems, 0, 0, 0);
						this.GameOver.gameObject.SetActiveRecursively(true);
						
						this.GameOver.Init();
					}
					else if(IsStageClear)
					{
						Result.SetBonusItem(BonusItems, 0);
						this.Result.gameObject.SetActiveRecursively(true);
					}
				}
				else
					InputManager.instance.Locked = false;
			}
			
			return;
		}
		
		if(this.IAPPopup != null)
		{
			// This popup reports Close instead of Delete. Nothing else is done when it closes.
			if(this.IAPPopup.GetComponentInChildren<Popup_IAP>().Close)
			{
				this.Pause.SetBGPopupPosZ(0f);
				Destroy(this.IAPPopup);
				this.IAPPopup = null;
			}
			
			return;
		}
		
		// Escape while unpaused and mid-match pauses: Android goes through PauseButton, others
		// freeze time and open the menu. Escape while paused on Android, with no socket open and
		// no nested popup, steps back or resumes.
		if(Input.GetKeyUp(KeyCode.Escape))
		{
			if(!GamePause)
			{
				if(this.IAPPopup != null)
				{
					if(NetworkManager.instance._sock == null)
					{	
						this.Pause.SetBGPopupPosZ(0f);
						IAPPopup.GetComponentInChildren<Popup_IAP>().CancelButton();
					}
				}
				else if(!IsStageClear && !IsStageOver)
				{
					if(Settings.instance._vendor == Vendor.Android)
						PauseButton();
					else
					{
						GamePause = true;
						OldTimeScale = Time.timeScale;
						Time.timeScale = 0f;
						
						CreateMenuPopup();
					}
				}
			}
			else
			{				
				if(this.IAPPopup != null)
				{
					if(NetworkManager.instance._sock == null)
					{
						this.Pause.SetBGPopupPosZ(0f);
						IAPPopup.GetComponentInChildren<Popup_IAP>().CancelButton();
					}
				}
				else if(Settings.instance._vendor == Vendor.Android && NetworkManager.instance._sock == null && !this.Pause.IsPopup && !Pause.GetComponentInChildren<SettingUI>().IsPopup)
				{
					if(Pause.Button_Back.active)
						Pause.BackButton();
					else
						ResumeButton();
				}
			}
			return;	
		}
		
		base.Update();
		
		// Returns every frame until all characters and enemies are in Wait. The counter animation
		// then plays once and IsCounter is set, which enables the checks below.
		if(!IsCounter)
		{
			foreach(UnitCharacter chUnit in Characters)
			{
				if(chUnit.CurrentState != StateMachine.USType.Wait)
					return;
			}
			
			foreach(UnitPvP unit in PvPs)
			{
				if(unit.CurrentState != StateMachine.USType.Wait)
					return;
			}
			
			Counter.GetComponent<PvP_Counter_Ani>().Play();
			IsCounter = true;
		}
		
		// IsAllDie is recomputed further down, so a party wipe schedules StageOver on the next
		// frame, one second later by Invoke. The flag stops it being scheduled twice.
		if(!IsStageOver && IsAllDie)
		{
			Invoke("StageOver", 1.0f);
			IsStageOver = true;
		}
		
		if(IsStageClear || IsStageOver || IsAllDie || !IsCounter)
			return;
		
		// A single living party member keeps IsAllDie false.
		IsAllDie = true;
		foreach(UnitCharacter chUnit in Characters)
		{
			if(!chUnit.IsDie())
			{
				IsAllDie = false;
				break;
			}
		}
		
		bool pvpAllDie = true;
		foreach(UnitPvP pv in PvPs)
		{
			if(!pv.IsDie())
			{
				pvpAllDie = false;
				break;
			}
		}
		
		// When every enemy is dead, StageClear is scheduled one second later. The flag stops the
		// guard above from reaching this check again.
		if(pvpAllDie)
		{
			Invoke("StageClear", 1.0f);
			IsStageClear = true;
		}
		
		// The skill-in-use flag is cleared once the timer runs past _SkillDelay.
		if(IsUseSkill && _SkillTimer.CurrentTime > _SkillDelay)
		{
		    IsUseSkill = false;
		    _SkillTimer.Stop();
		}
		
		SortUnit();
	}
	
	/// <summary>
	/// When the base drag handling reports true, this returns false at once. Otherwise it tracks
	/// the enemy under the finger, swapping the highlight only when the index changes. It returns
	/// true when the line points at a living enemy or when a healer is over an ally slot; otherwise
	/// it draws a plain destination line and returns false.
	/// </summary>
	public override bool UpdateDrag(int fingerId, Vector3 pos)
	{
		if(base.UpdateDrag(fingerId, pos))
			return false;
		
		int num = CheckCollisionPvP(fingerId, pos);
		Vector3 endPos = new Vector3(pos.x, pos.y, 0.0f);
		
		if(this.CollisionPvPs[fingerId] != num)
		{
			if((this.CollisionPvPs[fingerId] >= 0) && (this.CollisionPvPs[fingerId] < this.PvPs.Count))
				PvPs[this.CollisionPvPs[fingerId]].BrightEffect(false);

			this.CollisionPvPs[fingerId] = num;
			
			if((this.CollisionPvPs[fingerId] >= 0) && (this.CollisionPvPs[fingerId] < this.PvPs.Count))
				PvPs[this.CollisionPvPs[fingerId]].BrightEffect(true);
		}
		
		// A dead enemy under the finger keeps its highlight, but the line falls through to the
		// destination or healer case.
		if((this.CollisionPvPs[fingerId] >= 0) && (this.CollisionPvPs[fingerId] < this.PvPs.Count) && !PvPs[this.CollisionPvPs[fingerId]].IsDie())
		{
			DragLineManager.instance.UpdateDragLineInfo(this.SelectCharacters[fingerId], Characters[this.SelectCharacters[fingerId]], PvPs[this.CollisionPvPs[fingerId]], endPos, DragLineManager.DragLineType.Monster);
			return true;
		}
		else
		{
			/* healer -> no! no! no! */
			if((Characters[this.SelectCharacters[fingerId]].Role == Ralratia.RoleType.Healer) && (this.HealNum >= 0))
			{
				DragLineManager.instance.UpdateDragLineInfo(this.SelectCharacters[fingerId], Characters[this.SelectCharacters[fingerId]], null, pos, DragLineManager.DragLineType.Line);
				return true;
			}
			
			DragLineManager.instance.UpdateDragLineInfo(this.SelectCharacters[fingerId], Characters[this.SelectCharacters[fingerId]], null, endPos, DragLineManager.DragLineType.Dest);
			return false;
		}
	}
	
	/// <summary>
	/// Started through Invoke by its string name from Update. It locks input, pushes characters
	/// back by 110 and enemies by 100 in z, hides the slots, lines and buttons, saves, and reports
	/// the match result with code 2, where StageClear sends 1.
	/// </summary>
	private void StageOver()	
	{
		InputManager.instance.Locked = true;
		
		Vector3 pos;
		
		for(int i = 0; i < MyInfo.instance.PartyCount; ++i)
		{
			pos = Characters[i].Trans.localPosition;
			pos.z += 110;
			Characters[i].Trans.localPosition = pos;
			
			PartySlots[i].SetActiveRecursively(false);
			
			Characters[i].Draging = false;
			DragLineManager.instance.EndDragLine(i);
		}
		
		for(int i = 0; i < PvPs.Count; ++i)
		{
			pos = PvPs[i].Trans.localPosition;
			pos.z += 100;
			PvPs[i].Trans.localPosition = pos;
		}
		
		GameOver.SetGetItem(this.GetItems, 0, 0, 0);
		
		ClearDrags();
		
		/* Button */
		this.AllButton.gameObject.SetActiveRecursively(false);
		this.SelectCircle.Enable = false;
		this.MenuBtn.SetActiveRecursively(false);
		this.SoulShotBtn.gameObject.SetActiveRecursively(false);
		
		MyInfo.instance.SaveInvenData();
		ALVIVEXPlayerPrefs.instance.Save(MyInfo.instance.SlotNum);
		
		NetworkManager.instance.CreateConnect(
			new NetworkManager.DoneDele(this.ReceiveDone), new NetworkManager.ErrorDele(this.ErrorDone),
			NetworkProcess.RegMatchResult, (byte)2);
		
		CreateConnectPopup(StringManager.instance.GetString(StringNum.Request_Result));
		
		// Repeats the flag set by Update; ReceiveDone and the error popups read it to choose the
		// GameOver screen.
		IsStageOver = true;
	}
	
	/// <summary>
	/// Started through Invoke by name. The focused character is unselected and its skill icon
	/// hidden. Survivors are handed to Result, and dead characters are moved to z 100. It then
	/// hides the controls, saves and reports the match result with code 1.
	/// </summary>
	private void StageClear()		
	{
		InputManager.instance.Locked = true;
		
		Vector3 pos;
		for(int i = 0; i < MyInfo.instance.PartyCount; ++i)
		{
			if(!Characters[i].IsDie())
			{
				if(this.FocusCharNum == i)
				{
					FindSkillIcon(MyInfo.instance.GetPartyCharacter(FocusCharNum).Name).Hidden = true;
					Characters[this.FocusCharNum].Select(false);
					this.FocusCharNum = -1;
				}
				
				this.Result.AddAliveCharacter(MyInfo.instance.GetPartyCharacter(i), Characters[i]);
			}
			else
			{
				pos = Characters[i].Trans.localPosition;
				pos.z = 100;
				Characters[i].Trans.localPosition = pos;
			}
			
			PartySlots[i].SetActiveRecursively(false);
			
			Characters[i].Draging = false;
			DragLineManager.instance.EndDragLine(i);
		}
		
		Result.SetGetItem(GetItems, 0);
		ClearDrags();
		
		/* Button */
		this.AllButton.gameObject.SetActiveRecursively(false);
		this.SelectCircle.Enable = false;
		
		MenuBtn.SetActiveRecursively(false);
		this.SoulShotBtn.gameObject.SetActiveRecursively(false);
		
		IsStageClear = true;
		
		MyInfo.instance.SaveInvenData();
		ALVIVEXPlayerPrefs.instance.Save(MyInfo.instance.SlotNum);
		
		NetworkManager.instance.CreateConnect(
			new NetworkManager.DoneDele(this.ReceiveDone), new NetworkManager.ErrorDele(this.ErrorDone),
			NetworkProcess.RegMatchResult, (byte)1);
		
		CreateConnectPopup(StringManager.instance.GetString(StringNum.Request_Result));
	}
	
	/// <summary>
	/// Orders both sides by y, lowest first, and gives living units z values equal to their
	/// position in that order, while dead units go to z 100. Example: y values 50, -20 and 10 get z
	/// 2, 0 and 1. The counter still advances past dead units.
	/// </summary>
	private void SortUnit()
	{
		int i = 0;
		SortUnits.Clear();
		
		for(i = 0; i < MyInfo.instance.PartyCount; ++i)
			SortUnits.Add(Characters[i]);
			
		for(i = 0; i < PvPs.Count; ++i)
			SortUnits.Add(PvPs[i]);
		
		// The comparer returns 1 on equal y, never 0.
		SortUnits.Sort(delegate(Unit unit1, Unit unit2) { 
				return (unit1.Trans.localPosition.y >= unit2.Trans.localPosition.y) ? 1 : -1; 
			
		});
		
		float n = 0;
		foreach(Unit unit in SortUnits)
		{
			if(unit.IsDie())
			{
				unit.Trans.localPosition = new Vector3(unit.Trans.localPosition.x, unit.Trans.localPosition.y, 100);
			}
			else
			{
				unit.Trans.localPosition = new Vector3(unit.Trans.localPosition.x, unit.Trans.localPosition.y, n);
			}
			
			++n;
		}
	}

    /// <summary>
    /// Marks a skill as in use until Update sees that _SkillDelay has passed.
    /// </summary>
    public void UseSkill()
    {
        IsUseSkill = true;
        _SkillTimer.Start();
    }
	
	/// <summary>
	/// Clears the loss state. Characters are reset to Idle at full HP with their health bars and
	/// cooldowns refilled. Enemies return to Idle with full cooldowns, but their HP is not changed
	/// here.
	/// </summary>
	public void ContinueButton()
	{
		IsAllDie = false;
		IsStageOver = false;
		
		foreach(UnitCharacter unit in Characters)
		{
			unit.ReleaseTarget();
			unit.StateTransition(StateMachine.USType.Idle, Unit.TransitionType.ClearChange);
			unit.HP = unit.MaxHP;
			unit.HealthUI.HealthPower = unit.MaxHP;
			
			if(unit.HealthIcon != null)
				unit.HealthIcon.HealthPower = unit.HP;
			
			FindSkillIcon(unit.Name).BeFullCoolTime();
		}
		
		foreach(UnitPvP unit in PvPs)
		{
			unit.ReleaseTarget();
			unit.StateTransition(StateMachine.USType.Idle, Unit.TransitionType.ClearChange);
			
			FindSkillIcon_PvP(unit.Name).BeFullCoolTime();
		}
		
		this.GameOver.gameObject.SetActiveRecursively(false);
		
		MenuBtn.SetActiveRecursively(true);
		
		if(MyInfo.instance.IsSoulShotDMG())
			this.SoulShotBtn.gameObject.SetActiveRecursively(true);
	}
	
	/// <summary>
	/// Unlocks input and moves every unit to Idle. The character loop is bounded by MyInfo's party
	/// count and the enemy loop by UserInfo's.
	/// </summary>
	public void End_Count()
	{
		IsCounter = true;
		InputManager.instance.Locked = false;
		
		for(int i = 0; i < MyInfo.instance.PartyCount; ++i)
		{
			UnitCharacter chUnit = Characters[i];
			chUnit.StateTransition(StateMachine.USType.Idle, Unit.TransitionType.Change);
		}
		
		for(int i = 0; i < UserInfo.instance.PartyCount; ++i)
		{
			UnitPvP unit = PvPs[i];
			unit.StateTransition(StateMachine.USType.Idle, Unit.TransitionType.Change);
		}
	}
	
	/// <summary>
	/// Locks input while the PvP scene loads asynchronously.
	/// </summary>
	public void RestartButton()
	{
		InputManager.instance.Locked = true;
		Utils.LoadLevelAsync("PvP");
	}
	
	/// <summary>
	/// Has the same effect as RestartButton: the PvP scene is loaded with input locked.
	/// </summary>
	public void MenuButton()
	{
		InputManager.instance.Locked = true;
		Utils.LoadLevelAsync("PvP");
	}
	
	
	
	/// <summary>
	/// Returns the first icon whose GameObject name equals the given string, or null. Callers pass
	/// a unit's Name. The three cooldown wrappers below call straight through, so a name with no
	/// icon throws NullReferenceException.
	/// </summary>
	public PvPSkill FindSkillIcon_PvP(string chrID)
	{
		foreach(PvPSkill sk in PvPSkillIcons)
		{
			if(sk.name == chrID)
			{
				return sk;
			}
		}
		
		return null;
	}
	
	public void ResetCoolTime_PvP(string chrID, int skillNum)
	{
		PvPSkill pvSk = FindSkillIcon_PvP(chrID);
		pvSk.ResetCoolTime(skillNum);
	}
	
	public void SetCoolTime_PvP(string chrID, int skillNum, float time)
	{
		
		PvPSkill pvSk = FindSkillIcon_PvP(chrID);
		pvSk.SetCoolTime(skillNum, time);
	}
	
	public void ReduceCoolTimerAll_PvP(string chrID, float time)
	{
		PvPSkill pvSk = FindSkillIcon_PvP(chrID);
		pvSk.ReduceCoolTimerAll(time);
	}
	
	/// <summary>
	/// Cuts all cooldowns by time for living enemies within range of the center on x and y.
	/// Example: center (0,0) and range 100 include a unit at (60,80), because its distance is
	/// exactly 100.
	/// </summary>
	public void SetAreaSkillTimer_PvP(Vector3 center, float range, float time)
	{
		float dis;
		Vector2 _center = new Vector2(center.x, center.y);
		foreach(UnitPvP chUnit in PvPs)
		{
			dis = Vector2.Distance(_center, chUnit.CurPos2D);
			if(dis <= range && !chUnit.IsDie())
			{
				ReduceCoolTimerAll_PvP(chUnit.Name, time);
			}
		}
	}
	
	/// <summary>
	/// Each All variant applies its effect to every living enemy. Each Area variant keeps the same
	/// call but filters by 2D distance from the center, with z ignored and the range inclusive.
	/// </summary>
	public void AddAllHPMaxBuff_PvP(int addhpmax, float time, bool debuff)
	{
		foreach(UnitPvP unit in PvPs)
		{
			if(!unit.IsDie())
				unit.AddHPMaxBuff(addhpmax, time, debuff);
		}
	}
	
	/// <summary>
	/// Max-HP buff or debuff, chosen by the debuff flag, for living enemies within range.
	/// </summary>
	public void AddAreaHPMaxBuff_PvP(Vector3 center, float range, int addhpmax, float time, bool debuff)
	{
		float dis;
		Vector2 _center = new Vector2(center.x, center.y);
		foreach(UnitPvP unit in PvPs)
		{
			dis = Vector2.Distance(_center, unit.CurPos2D);
			if(dis <= range && !unit.IsDie())
			{
				unit.AddHPMaxBuff(addhpmax, time, debuff);
			}
		}
	}
	
	public void AddAllDMGBuff_PvP(int adddmg, float time, bool debuff)
	{
		foreach(UnitPvP unit in PvPs)
		{
			if(!unit.IsDie())
				unit.AddDMGBuff(adddmg, time, debuff);
		}
	}
	
	/// <summary>
	/// Damage buff within range. It is passed to AddDMGBuff with the same arguments as the All
	/// version.
	/// </summary>
	public void AddAreaDMGBuff_PvP(Vector3 center, float range, int adddmg, float time, bool debuff)
	{
		float dis;
		Vector2 _center = new Vector2(center.x, center.y);
		foreach(UnitPvP unit in PvPs)
		{
			dis = Vector2.Distance(_center, unit.CurPos2D);
			if(dis <= range && !unit.IsDie())
			{
				unit.AddDMGBuff(adddmg, time, debuff);
			}
		}
	}
	
	public void AddAllDRBuff_PvP(int adddr, float time, bool debuff)
	{
		foreach(UnitPvP unit in PvPs)
		{
			if(!unit.IsDie())
				unit.AddDRBuff(adddr, time, debuff);
		}
	}
	
	/// <summary>
	/// Damage-reduction buff within range of the center's x and y.
	/// </summary>
	public void AddAreaDRBuff_PvP(Vector3 center, float range, int adddr, float time, bool debuff)
	{
		float dis;
		Vector2 _center = new Vector2(center.x, center.y);
		foreach(UnitPvP unit in PvPs)
		{
			dis = Vector2.Distance(_center, unit.CurPos2D);
			if(dis <= range && !unit.IsDie())
			{
				unit.AddDRBuff(adddr, time, debuff);
			}
		}
	}	
	
	/// <summary>
	/// Critical damage takes a float amount, while the critical rate helpers below take an int
	/// percentage.
	/// </summary>
	public void AddAllCriticalDMGBuff_PvP(float adddmg, float time, bool debuff)
	{
		foreach(UnitPvP unit in PvPs)
		{
			if(!unit.IsDie())
				unit.AddCriticalDMGBuff(adddmg, time, debuff);
		}
	}
	
	public void AddAreaCriticalDMGBuff_PvP(Vector3 center, float range, float adddmg, float time, bool debuff)
	{
		float dis;
		Vector2 _center = new Vector2(center.x, center.y);
		foreach(UnitPvP unit in PvPs)
		{
			dis = Vector2.Distance(_center, unit.CurPos2D);
			if(dis <= range && !unit.IsDie())
			{
				unit.AddCriticalDMGBuff(adddmg, time, debuff);
			}
		}
	}

	public void AddAllCriticalRateBuff_PvP(int percentage, float time, bool debuff)
	{
		foreach(UnitPvP unit in PvPs)
		{
			if(!unit.IsDie())
				unit.AddCriticalRateBuff(percentage, time, debuff);
		}
	}
	
	public void AddAreaCriticalRateBuff_PvP(Vector3 center, float range, int percentage, float time, bool debuff)
	{
		float dis;
		Vector2 _center = new Vector2(center.x, center.y);
		foreach(UnitPvP unit in PvPs)
		{
			dis = Vector2.Distance(_center, unit.CurPos2D);
			if(dis <= range && !unit.IsDie())
			{
				unit.AddCriticalRateBuff(percentage, time, debuff);
			}
		}
	}
	
	/// <summary>
	/// Evasion buff with an int percentage for every living enemy.
	/// </summary>
	public void AddAllEvasionBuff_PvP(int percentage, float time, bool debuff)
	{
		foreach(UnitPvP unit in PvPs)
		{
			if(!unit.IsDie())
				unit.AddEvasionBuff(percentage, time, debuff);
		}
	}

	public void AddAreaEvasionBuff_PvP(Vector3 center, float range, int percentage, float time, bool debuff)
	{
		float dis;
		Vector2 _center = new Vector2(center.x, center.y);
		foreach(UnitPvP unit in PvPs)
		{
			dis = Vector2.Distance(_center, unit.CurPos2D);
			if(dis <= range && !unit.IsDie())
			{
				unit.AddEvasionBuff(percentage, time, debuff);
			}
		}
	}
	
	/// <summary>
	/// Shield buffs take an HP amount and a duration, with no debuff flag.
	/// </summary>
	public void AddAllShieldBuff_PvP(int hp, float time)
	{
		foreach(UnitPvP unit in PvPs)
		{
			if(!unit.IsDie())
				unit.AddShieldBuff(hp, time);
		}		
	}
	
	public void AddAreaShieldBuff_PvP(Vector3 center, float range, int hp, float time)
	{
		float dis;
		Vector2 _center = new Vector2(center.x, center.y);
		foreach(UnitPvP unit in PvPs)
		{
			dis = Vector2.Distance(_center, unit.CurPos2D);
			if(dis <= range && !unit.IsDie())
			{
				unit.AddShieldBuff(hp, time);
			}
		}
	}
	
	/// <summary>
	/// Heal over time: attacker, heal amount, total time and tick cycle are passed through to each
	/// unit unchanged.
	/// </summary>
	public void AddAllHealBuff_PvP(Unit attacker, int heal, float time, float cycle)
	{
		foreach(UnitPvP unit in PvPs)
		{
			if(!unit.IsDie())
				unit.AddHealBuff(attacker, heal, time, cycle);
		}
	}
	
	public void AddAreaHealBuff_PvP(Unit attacker, Vector3 center, float range, int heal, float time, float cycle)
	{
		float dis;
		Vector2 _center = new Vector2(center.x, center.y);
		foreach(UnitPvP unit in PvPs)
		{
			dis = Vector2.Distance(_center, unit.CurPos2D);
			if(dis <= range && !unit.IsDie())
			{
				unit.AddHealBuff(attacker, heal, time, cycle);
			}
		}	
	}
	
	/// <summary>
	/// Instant heal attributed to attacker, for every living enemy.
	/// </summary>
	public void AddAllHeal_PvP(Unit attacker, float heal)
	{
		foreach(UnitPvP unit in PvPs)
		{
			if(!unit.IsDie())
				unit.AddHeal(attacker, heal);
		}
	}
	
	public void AddAreaHeal_PvP(Unit attacker, Vector3 center, float range, float heal)
	{
		float dis;
		Vector2 _center = new Vector2(center.x, center.y);
		foreach(UnitPvP unit in PvPs)
		{
			dis = Vector2.Distance(_center, unit.CurPos2D);
			if(dis <= range && !unit.IsDie())
			{
				unit.AddHeal(attacker, heal);
			}
		}	
	}

	/// <summary>
	/// The damage-over-time debuffs share one signature: attacker, damage, time and cycle.
	/// </summary>
	public void AddAllPoisonSwordDeBuff_PvP(Unit attacker, int damage, float time, float cycle)
	{
		foreach(UnitPvP unit in PvPs)
		{
			if(!unit.IsDie())
				unit.AddPoisonSwordDeBuff(attacker, damage, time, cycle);
		}
	}
	
	public void AddAreaPoisonSwordDeBuff_PvP(Unit attacker, Vector3 center, float range, int damage, float time, float cycle)
	{
		float dis;
		Vector2 _center = new Vector2(center.x, center.y);
		foreach(UnitPvP unit in PvPs)
		{
			dis = Vector2.Distance(_center, unit.CurPos2D);
			if(dis <= range && !unit.IsDie())
			{
				unit.AddPoisonSwordDeBuff(attacker, damage, time, cycle);
			}
		}	
	}
	
	/// <summary>
	/// Poison arrow variant of the debuff above, with the same arguments and filters.
	/// </summary>
	public void AddAllPoisonArrowDeBuff_PvP(Unit attacker, int damage, float time, float cycle)
	{
		foreach(UnitPvP unit in PvPs)
		{
			if(!unit.IsDie())
				unit.AddPoisonArrowDeBuff(attacker, damage, time, cycle);
		}
	}
	
	public void AddAreaPoisonArrowDeBuff_PvP(Unit attacker, Vector3 center, float range, int damage, float time, float cycle)
	{
		float dis;
		Vector2 _center = new Vector2(center.x, center.y);
		foreach(UnitPvP unit in PvPs)
		{
			dis = Vector2.Distance(_center, unit.CurPos2D);
			if(dis <= range && !unit.IsDie())
			{
				unit.AddPoisonArrowDeBuff(attacker, damage, time, cycle);
			}
		}	
	}
	
	/// <summary>
	/// Flame damage-over-time for every living enemy.
	/// </summary>
	public void AddAllFlameDeBuff_PvP(Unit attacker, int damage, float time, float cycle)
	{
		foreach(UnitPvP unit in PvPs)
		{
			if(!unit.IsDie())
				unit.AddFlameDeBuff(attacker, damage, time, cycle);
		}
	}
	
	public void AddAreaFlameDeBuff_PvP(Unit attacker, Vector3 center, float range, int damage, float time, float cycle)
	{
		float dis;
		Vector2 _center = new Vector2(center.x, center.y);
		foreach(UnitPvP unit in PvPs)
		{
			dis = Vector2.Distance(_center, unit.CurPos2D);
			if(dis <= range && !unit.IsDie())
			{
				unit.AddFlameDeBuff(attacker, damage, time, cycle);
			}
		}	
	}
	
	/// <summary>
	/// Bleed damage-over-time for every living enemy.
	/// </summary>
	public void AddAllBleedDeBuff_PvP(Unit attacker, int damage, float time, float cycle)
	{
		foreach(UnitPvP unit in PvPs)
		{
			if(!unit.IsDie())
				unit.AddBleedDeBuff(attacker, damage, time, cycle);
		}
	}
	
	public void AddAreaBleedDeBuff_PvP(Unit attacker, Vector3 center, float range, int damage, float time, float cycle)
	{
		float dis;
		Vector2 _center = new Vector2(center.x, center.y);
		foreach(UnitPvP unit in PvPs)
		{
			dis = Vector2.Distance(_center, unit.CurPos2D);
			if(dis <= range && !unit.IsDie())
			{
				unit.AddBleedDeBuff(attacker, damage, time, cycle);
			}
		}
	}
	
	/// <summary>
	/// Knockback passes only center.x to each unit, together with the strength value.
	/// </summary>
	public void AddAllKnockBack_PvP(Vector3 center, float knockbackVal)
	{
		foreach(UnitPvP unit in PvPs)
		{
			if(!unit.IsDie())
				unit.AddKnockBack(center.x, knockbackVal);
		}
	}
	
	/// <summary>
	/// Radius-filtered knockback. Range is still measured in 2D, but only x is passed on.
	/// </summary>
	public void AddAreaKnockBack_PvP(Vector3 center, float range, float knockbackVal)
	{
		float dis;
		Vector2 _center = new Vector2(center.x, center.y);
		foreach(UnitPvP unit in PvPs)
		{
			dis = Vector2.Distance(_center, unit.CurPos2D);
			if(dis <= range && !unit.IsDie())
			{
				unit.AddKnockBack(center.x, knockbackVal);
			}
		}		
	}
	
	/// <summary>
	/// Knockdown also gets only the center's x, along with the duration.
	/// </summary>
	public void AddAllKnockDown_PvP(Vector3 center, float time)
	{
		foreach(UnitPvP unit in PvPs)
		{
			if(!unit.IsDie())
				unit.AddKnockDown(center.x, time);
		}
	}
	
	public void AddAreaKnockDown_PvP(Vector3 center, float range, float time)
	{
		float dis;
		Vector2 _center = new Vector2(center.x, center.y);
		foreach(UnitPvP unit in PvPs)
		{
			dis = Vector2.Distance(_center, unit.CurPos2D);
			if(dis <= range && !unit.IsDie())
			{
				unit.AddKnockDown(center.x, time);
			}
		}		
	}
	
	/// <summary>
	/// Stun takes only a duration.
	/// </summary>
	public void AddAllStun_PvP(float time)
	{
		foreach(UnitPvP unit in PvPs)
		{
			if(!unit.IsDie())
				unit.AddStun(time);
		}
	}
	
	public void AddAreaStun_PvP(Vector3 center, float range, float time)
	{
		float dis;
		Vector2 _center = new Vector2(center.x, center.y);
		foreach(UnitPvP unit in PvPs)
		{
			dis = Vector2.Distance(_center, unit.CurPos2D);
			if(dis <= range && !unit.IsDie())
			{
				unit.AddStun(time);
			}
		}		
	}
	
	/// <summary>
	/// Slow takes an int speed value and a duration.
	/// </summary>
	public void AddAllColdSlow_PvP(int speed, float time)
	{
		foreach(UnitPvP unit in PvPs)
		{
			if(!unit.IsDie())
				unit.AddColdSlow(speed, time);
		}
	}
	
	public void AddAreaColdSlow_PvP(Vector3 center, float range, int speed, float time)
	{
		float dis;
		Vector2 _center = new Vector2(center.x, center.y);
		foreach(UnitPvP unit in PvPs)
		{
			dis = Vector2.Distance(_center, unit.CurPos2D);
			if(dis <= range && !unit.IsDie())
			{
				unit.AddColdSlow(speed, time);
			}
		}	
	}
	
	/// <summary>
	/// Immediate flame damage attributed to attacker.
	/// </summary>
	public void AddAllFlameDamage_PvP(Unit attacker, float damage)
	{
		foreach(UnitPvP unit in PvPs)
		{
			if(!unit.IsDie())
				unit.AddFlameDamage(attacker, damage);
		}
	}
	
	public void AddAreaFlameDamage_PvP(Unit attacker, Vector3 center, float range, float damage)
	{
		float dis;
		Vector2 _center = new Vector2(center.x, center.y);
		foreach(UnitPvP unit in PvPs)
		{
			dis = Vector2.Distance(_center, unit.CurPos2D);
			if(dis <= range && !unit.IsDie())
			{
				unit.AddFlameDamage(attacker, damage);
			}
		}	
	}
	
	/// <summary>
	/// Region variants test a box instead of a radius, with strict inequalities, so a unit exactly
	/// on an edge is excluded. Example: bound center (0,0) with extents (50,20) hits (49,19) but
	/// not (50,0).
	/// </summary>
	public void AddRegionFlameDamage_PvP(Unit attacker, Vector3 center, Bounds bound, float damage)
	{
		Vector2 _center = new Vector2(center.x, center.y);
		foreach(UnitPvP unit in PvPs)
		{
			if((bound.center.x - bound.extents.x) < unit.CurPos2D.x && unit.CurPos2D.x < (bound.center.x + bound.extents.x))
			{	
				if((bound.center.y - bound.extents.y) < unit.CurPos2D.y && unit.CurPos2D.y < (bound.center.y + bound.extents.y))
				{	
					if(!unit.IsDie())
						unit.AddFlameDamage(attacker, damage);
				}	
			}
		}	
	}
	
	
	/// <summary>
	/// Immediate poison damage for every living enemy.
	/// </summary>
	public void AddAllPoisonDamage_PvP(Unit attacker, float damage)
	{
		foreach(UnitPvP unit in PvPs)
		{
			if(!unit.IsDie())
				unit.AddPoisonDamage(attacker, damage);
		}
	}
	
	public void AddAreaPoisonDamage_PvP(Unit attacker, Vector3 center, float range, float damage)
	{
		float dis;
		Vector2 _center = new Vector2(center.x, center.y);
		foreach(UnitPvP unit in PvPs)
		{
			dis = Vector2.Distance(_center, unit.CurPos2D);
			if(dis <= range && !unit.IsDie())
			{
				unit.AddPoisonDamage(attacker, damage);
			}
		}	
	}
	
	/// <summary>
	/// Box-filtered poison damage, using the same strict edge test as the flame region.
	/// </summary>
	public void AddRegionPoisonDamage_PvP(Unit attacker, Vector3 center, Bounds bound, float damage)
	{
		Vector2 _center = new Vector2(center.x, center.y);
		foreach(UnitPvP unit in PvPs)
		{
			if((bound.center.x - bound.extents.x) < unit.CurPos2D.x && unit.CurPos2D.x < (bound.center.x + bound.extents.x))
			{	
				if((bound.center.y - bound.extents.y) < unit.CurPos2D.y && unit.CurPos2D.y < (bound.center.y + bound.extents.y))
				{	
					if(!unit.IsDie())
						unit.AddPoisonDamage(attacker, damage);
				}	
			}
		}	
	}
	
	/// <summary>
	/// Plain damage always uses DamageType.Normal.
	/// </summary>
	public void AddAllDamage_PvP(Unit attacker, float damage)
	{
		foreach(UnitPvP unit in PvPs)
		{
			if(!unit.IsDie())
				unit.AddDamage(attacker, damage, DamageType.Normal);
		}
	}
	
	public void AddAreaDamage_PvP(Unit attacker, Vector3 center, float range, float damage)
	{
		float dis;
		Vector2 _center = new Vector2(center.x, center.y);
		foreach(UnitPvP unit in PvPs)
		{
			dis = Vector2.Distance(_center, unit.CurPos2D);
			if(dis <= range && !unit.IsDie())
			{
				unit.AddDamage(attacker, damage, DamageType.Normal);
			}
		}	
	}
	
	/// <summary>
	/// Box-filtered plain damage, using the same edge rule as the other region helpers.
	/// </summary>
	public void AddRegionDamage_PvP(Unit attacker, Vector3 center, Bounds bound, float damage)
	{
		Vector2 _center = new Vector2(center.x, center.y);
		foreach(UnitPvP unit in PvPs)
		{
			if((bound.center.x - bound.extents.x) < unit.CurPos2D.x && unit.CurPos2D.x < (bound.center.x + bound.extents.x))
			{	
				if((bound.center.y - bound.extents.y) < unit.CurPos2D.y && unit.CurPos2D.y < (bound.center.y + bound.extents.y))
				{	
					if(!unit.IsDie())
						unit.AddDamage(attacker, damage, DamageType.Normal);
				}	
			}
		}	
	}
	
	/* network */
	public void ReceiveDone()
	{
		// Branches on the request that just finished. Every branch falls through to destroying
		// ConnectPopup, which ends Update's wait for a pending request.
		if(NetworkManager.instance._lastProcess == NetworkProcess.CashIndex)
		{
			SFXManager.instance.PlaySound((int)SFXList.SFX_Trade);
			MyInfo.instance.Cash = (uint)NetworkManager.instance._cashInfo;
			
			// A cash purchase of the rebirth item is logged to statistics. One unit of the bundle
			// is used at once on the revival, so only the remainder goes to the inventory.
			// Example: BundleCount 5 adds 4; BundleCount 1 adds nothing.
			if(NetworkManager.instance._use_cash_type == UseCashType.Use_BuyItem)
			{
				Ralratia.Item item = ItemManager.instance.GetRebirthItem().Copy();
				if(item != null)
				{
					StatisticsInfo.instance.Use_Cash_Buy_Item(item, NetworkManager.instance._useCashVal);
					item.Copy();
					
					item.BundleCount--;
					if(item.BundleCount > 0)
						MyInfo.instance.AddItem(item);
					
					RebirhCharacer(RebirthCharacterNum);
					InputManager.instance.Locked = false;
					this.Pause.SetBGPopupPosZ(0f);
				}
			}
		}
		else if(NetworkManager.instance._lastProcess == NetworkProcess.GetBuyItemList)
		{
			// Only raises the flag. Update scans IAPInfos on its next frame.
			bGetItemList = true;
		}
		else if(NetworkManager.instance._lastProcess == NetworkProcess.BuyItem)
		{
			RebirhCharacer(RebirthCharacterNum);
			InputManager.instance.Locked = false;
			this.Pause.SetBGPopupPosZ(0f);
		}
		else if(NetworkManager.instance._lastProcess == NetworkProcess.ReqBuyItemAndroid)
		{
			// The emulator hands off to Update through RequestBuyItem. Otherwise this object is
			// set as the listener's m_reciveOBJ, and one of three RalratiaADBinding purchase
			// popups opens, chosen by the vendor value.
			if(Settings.instance._emulater)
			{
				RequestBuyItem = true;
				this.Pause.SetBGPopupPosZ(0f);
			}
			else
			{
				GameObject listener = GameObject.Find("RalratiaADListener");
				listener.GetComponent<RalratiaADListener>().m_reciveOBJ = gameObject;
				
				if(Settings.instance._vendor == Vendor.SKT)
					RalratiaADBinding.PopPurchaseTStore(listener, NetworkManager.instance.retPayCode, string.Empty);
				else if(Settings.instance._vendor == Vendor.KT)
					RalratiaADBinding.PopPurchaseKTStore(listener, Settings.instance._appID, NetworkManager.instance.retPayCode);
				else if(Settings.instance._vendor == Vendor.LGU)
					RalratiaADBinding.PopPurchaseLGUStore(listener, NetworkManager.instance.retPayCode);
			}
		}
		else if(NetworkManager.instance._lastProcess == NetworkProcess.RegBuyItemAndroid)
		{
			// m_bBuySuccess was set by the store callback before the registration request. On
			// success the stored character is revived; on failure the result popup opens.
			if(m_bBuySuccess)
			{
				RebirhCharacer(RebirthCharacterNum);
				InputManager.instance.Locked = false;
				this.Pause.SetBGPopupPosZ(0f);
			}
			else
				CreateBuyResultPopup();
		}
		else if(NetworkManager.instance._lastProcess == NetworkProcess.RegMatchResult)
		{
			// Win points from the server are added first. The end screen then depends on which end
			// flag is set.
			MyInfo.instance.PvPPoint += NetworkManager.instance._pvpwinPoint;
			
			if(IsStageOver)
			{
				GameOver.SetGetItem(this.GetItems, 0, 0, 0);
				this.GameOver.gameObject.SetActiveRecursively(true);
				
				this.GameOver.Init();
			}
			else if(IsStageClear)
			{
				// An item ID above 0 is a reward. Items with Band below 0 are added only if their
				// backpack is not full. Banded items are added if a bundle already exists, and
				// otherwise only when there is backpack room.
				if(NetworkManager.instance._pvpItemID > 0)
				{
					MyInfo.InventoryType invenType;
					Ralratia.Item item = ItemManager.instance.GetItem(NetworkManager.instance._pvpItemID).Copy();
					
					if(item.Band < 0)
					{
						invenType = MyInfo.instance.GetBackpackType(item);
						if(!MyInfo.instance.IsFullBackpack(invenType))
							BonusItems.Add(item);
					}
					else
					{
						int bundleCount = MyInfo.instance.GetBundleCount(item.Band);
						if(bundleCount > 0)
							BonusItems.Add(item);
						else
						{
							invenType = MyInfo.instance.GetBackpackType(item);
							if(!MyInfo.instance.IsFullBackpack(invenType))
								BonusItems.Add(item.Copy());
						}
					}
				}
				
				Result.SetBonusItem(BonusItems, 0);
				this.Result.gameObject.SetActiveRecursively(true);
				
				ALVIVEXPlayerPrefs.instance.Save(MyInfo.instance.SlotNum);
			}
		}
		
		Destroy(this.ConnectPopup);
		this.ConnectPopup = null;
	}
	
	public void ErrorDone()
	{
		// A -22 ack on a cash request opens the cash-buy popup. Acks of -50 or lower open the
		// exception popup with the server's exit flag. Any other error opens the network error
		// popup.
		if(NetworkManager.instance._lastProcess == NetworkProcess.CashIndex && NetworkManager.instance._ack == -22)
			CreateBuyCashPopup();
		else if(NetworkManager.instance._ack <= -50)
			CreateExceptiionPopup(NetworkManager.instance.retMessage, NetworkManager.instance._exceptionExit);
		else
			CreateNetErrortPopup(NetworkManager.instance.retMessage);
		
		Destroy(this.ConnectPopup);
		this.ConnectPopup = null;
	}
	
	private void OnApplicationPause(bool pause)
	{
		// Pausing the app freezes time. On resume, the time scale is restored, the music is paused
		// and, if a match is running unpaused, the pause menu opens.
		if (pause)
        {
			Time.timeScale = 0.0f;
		} 
        else 
        {	
			Time.timeScale = MyInfo.instance.CurTimeScale;
			BGMManager.instance.Pause();
			
			if(!this.GamePause && !this.IsStageOver && !this.IsStageClear)
				PauseButton();
		}
	}
	
	public void ItemQueryComplete()
	{
		// Records the pending item sequence with result 1 in the saved IAP state.
		ALVIVEXPlayerPrefs.instance._iapSave._send_buy_seq		     = (uint)NetworkManager.instance._itemSeq;
		ALVIVEXPlayerPrefs.instance._iapSave._send_error_code		 = 0;
		ALVIVEXPlayerPrefs.instance._iapSave._send_sub_error_code	 = 0;
		ALVIVEXPlayerPrefs.instance._iapSave._send_buy_result		 = 1;
		ALVIVEXPlayerPrefs.instance.IapSave();
	}
	
	public void ItemPurchaseComplete(int iResult)
	{	
		// Registers the purchase with result byte 1, then clears the saved IAP record to zeros.
		m_bBuySuccess = true;
		
		NetworkManager.instance.CreateConnect(
			new NetworkManager.DoneDele(this.ReceiveDone), new NetworkManager.ErrorDele(this.ErrorDone),
			NetworkProcess.RegBuyItemAndroid, NetworkManager.instance._retBuySeq, (byte)1, 0, 0 );
		
		CreateConnectPopup(StringManager.instance.GetString(StringNum.Request_ItemBuy));
		
		ALVIVEXPlayerPrefs.instance._iapSave._send_buy_seq			 = 0;
		ALVIVEXPlayerPrefs.instance._iapSave._send_error_code		 = 0;
		ALVIVEXPlayerPrefs.instance._iapSave._send_sub_error_code	 = 0;
		ALVIVEXPlayerPrefs.instance._iapSave._send_buy_result		 = 0;
		ALVIVEXPlayerPrefs.instance.IapSave();
	}
	
	public void PurchaseError(int iErrorType, int iErrorCode, int iSubErrorCode)
	{	
		// The failure flag makes ReceiveDone show the buy-result popup. The error codes are sent
		// with result byte 0 and also kept in the saved IAP record.
		m_bBuySuccess = false;
	
		NetworkManager.instance.CreateConnect(
			new NetworkManager.DoneDele(this.ReceiveDone), new NetworkManager.ErrorDele(this.ErrorDone),
			NetworkProcess.RegBuyItemAndroid, NetworkManager.instance._retBuySeq, (byte)0, iErrorCode, iSubErrorCode); 
		
		CreateConnectPopup(StringManager.instance.GetString(StringNum.Request_ItemBuy));
		
		ALVIVEXPlayerPrefs.instance._iapSave._send_buy_seq			         = (uint)NetworkManager.instance._itemSeq;
		ALVIVEXPlayerPrefs.instance._iapSave._send_error_code		         = (uint)iErrorCode;
		ALVIVEXPlayerPrefs.instance._iapSave._send_sub_error_code	         = (uint)iSubErrorCode;
		ALVIVEXPlayerPrefs.instance._iapSave._send_buy_result		         = 0;
		ALVIVEXPlayerPrefs.instance.IapSave();
	}
	
	public void KT_Buy_Item_Complete(int iResult)
	{
		// Registers the purchase with result byte 1 and clears the saved IAP record, exactly as
		// ItemPurchaseComplete does.
		m_bBuySuccess = true;
		
		NetworkManager.instance.CreateConnect(
			new NetworkManager.DoneDele(this.ReceiveDone), new NetworkManager.ErrorDele(this.ErrorDone),
			NetworkProcess.RegBuyItemAndroid, NetworkManager.instance._retBuySeq, (byte)1, 0, 0 );
		
		CreateConnectPopup(StringManager.instance.GetString(StringNum.Request_ItemBuy));
		
		ALVIVEXPlayerPrefs.instance._iapSave._send_buy_seq			         = 0;
		ALVIVEXPlayerPrefs.instance._iapSave._send_error_code		         = 0;
		ALVIVEXPlayerPrefs.instance._iapSave._send_sub_error_code	         = 0;
		ALVIVEXPlayerPrefs.instance._iapSave._send_buy_result		         = 0;
		ALVIVEXPlayerPrefs.instance.IapSave();
	}
	
	public void KT_Buy_Item_Fail()
	{
		// Failure and cancel both go through CancelButton.
		CancelButton();
	}
	
	public void KT_Buy_Item_Cancel()
	{
		CancelButton();
	}
	
	public void LGU_Buy_Item_Fail()
	{
		// A failure here shows the network error popup with the buy-failure string instead of
		// cancelling.
		CreateNetErrortPopup(StringManager.instance.GetString(StringNum.Fail_Buy_Item));
	}
	
	public void LGU_Buy_Item_Cancel()
	{
		CancelButton();
	}
}
