/*
 * Runs a scripted tutorial battle on top of GameManager. Touches from InputManager are turned into
 * single or group selections, drag lines and finally move or attack commands. An integer step
 * counter (1 to 12) drives SetNextTutorial, which reconfigures colliders, the arrow, the text box
 * and the pre-placed monsters for each step. A step advances from one of three places: a touch
 * check in CheckTutorialTouchDownEvent, per-frame polling in CheckUpdateEvent while
 * m_bCheckLocation is set, or MonsterDieEvent. The last step fades the screen and starts a network
 * request; either of its callbacks ends the run by loading the Main scene.
 */
using System;
using System.Collections.Generic;
using Ralratia;
using UnityEngine;

/// <summary>
/// TUTORIAL 전용 매니저.
/// </summary>
public class TutorialManager : GameManager
{
    #region MEMBER VARIABLES
    /// <summary>
    /// Assigned in Awake only after base.Awake has run, so it is null during the base class's
    /// Awake.
    /// </summary>
    public static TutorialManager instance;				// 인스턴스
    public Stage CurrentStage;
	private Timer SpawnTimer;							// 스폰 타이머
	/// <summary>
	/// Non-null while the tutorial reward popup is open. While it is open, Update blocks everything
	/// else; when the popup reports Delete, Update marks the tutorial finished, saves and loads
	/// Main.
	/// </summary>
	private UnityEngine.GameObject GetCashPopup;				// 캐시 획득 팝업
	
	/// <summary>
	/// Pointer object that each step reparents and moves next to the thing the player should touch;
	/// it is hidden by pushing it far along z.
	/// </summary>
	public UnityEngine.GameObject m_Arrow;
	public UnityEngine.GameObject m_TextBox;
	/// <summary>
	/// Full-screen overlay: moved to z -50 to dim the scene behind a popup or to fade out, and
	/// pushed back to z 5000 to get it out of the way. FadeOutScreen drives its alpha.
	/// </summary>
	public UnityEngine.GameObject m_FadeScreen;
	
	/// <summary>
	/// Active only during step 9, where CheckUpdateEvent redraws it each frame from character 1 to
	/// party slot 0.
	/// </summary>
	public LineRenderer m_GuideLine;

	/// <summary>
	/// Target areas for steps 2, 3 and 4, in that order; CheckUpdateEvent raycasts character
	/// positions against their colliders.
	/// </summary>
	public UnityEngine.GameObject [] m_Location = new UnityEngine.GameObject[3];

	/// <summary>
	/// Copied from the party size in Start; bounds every loop over Characters and PartySlots, so
	/// both must hold at least this many entries.
	/// </summary>
	private int m_iPlayerCount;
	
	/// <summary>
	/// Current tutorial step, starting at 1. SetNextTutorial is always called right after it is
	/// incremented, so the switch there sees the new value.
	/// </summary>
	private int m_iStep;
	/// <summary>
	/// Set when step 1 is passed and cleared when step 2's location is reached. While it is true,
	/// TouchMove never turns a non-dragging finger into a drag.
	/// </summary>
	private bool m_bBlockDrag;
	/// <summary>
	/// While true, Update calls CheckUpdateEvent every frame; each step sets or clears it according
	/// to whether it needs polling.
	/// </summary>
	private bool m_bCheckLocation;
	/// <summary>
	/// Shared by two steps. In step 4 it records that a character has entered location 2; in step
	/// 11 it records that the soul shot button was already pressed, so later presses are ignored.
	/// </summary>
	private bool m_bCurStepEnd;
	
	private UnityEngine.Color m_FadeColor;
	/// <summary>
	/// While true, Update does nothing but fade the screen, and all three touch handlers return at
	/// once.
	/// </summary>
	private bool m_bStartFadeScreen;
	
	/// <summary>
	/// Accumulates a quarter of each frame's deltaTime, so the fade alpha reaches 1 after about
	/// four seconds.
	/// </summary>
	private float m_fTime;
	
	public UnityEngine.GameObject m_PopupPrefeb;
	/// <summary>
	/// Skip-tutorial popup, created from m_PopupPrefeb by MenuButtonEvent and destroyed by Update
	/// once it reports Delete.
	/// </summary>
	private UnityEngine.GameObject m_SkipPopup;
	
	#endregion
	#region PROPERTIES
	
	/// <summary>
    /// GET : 몬스터 개수
    /// </summary>
    /// <value>몬스터 개수</value>
    public int MonsterCount
    {
        get { return Monsters.Count; }
    }
	
	private int AreaIndex
	{
		get;
		set;
	}
	private int StageIndex
	{
		get;
		set;
	}
	public int PhaseIndex
	{
		get;
		private set;
	}
	private bool IsBossStage
	{
		get;
		set;
	}
    public bool IsBossCommand
    {
        get;
		set;
    }
    private bool IsBossDie
    {
        get;
		set;
    }
	private int GetGolds
	{
		get;
		set;	
	}
	private bool IsStageOver
	{
		get;
		set;
	}
	private bool IsStageClear
	{
		get;
		set;
	}
	
    private int RebirthCharacterNum
	{
		get;
		set;	
	}
	
	/// <summary>
	/// Finds the living monster with the lowest HP ratio. The search starts at ratio 1.0 and uses a
	/// strict less-than, so full-health monsters never win and ties keep the earlier index. For
	/// example, dead, 0.6, 0.4 gives index 2. If no living monster is below full health,
	/// Monsters[0] is returned, even if it is dead.
	/// </summary>
	public Unit LowestMonster
	{
		get 
		{
			int midx = 0;
			float fMinHp = 1.0f;
			
			for (int i=0; i<Monsters.Count; i++)
			{
				if (Monsters[i].IsDie())
					continue;
				
				float fHP = Monsters[i].HealthUI.HpRatio;
				if (fHP < fMinHp)
				{
					midx = i;
					fMinHp = fHP;
				}
			}
					
			return Monsters[midx]; 
		}
	}
    #endregion
	
	/// <summary>
	/// Subscribes to the four touch events; OnDestroy removes the same four handlers, so the input
	/// manager stops calling into a destroyed tutorial.
	/// </summary>
	public override void Awake ()
	{
		InputManager.instance.touchDown += TouchDown;
		InputManager.instance.touchMove += TouchMove;
		InputManager.instance.touchUp += TouchUp;
		InputManager.instance.touchCancel += TouchCancel;
		
		base.Awake();
		
		instance = this;
	}
	
	/// <summary>
	/// Resets the step and flag state, prepares each party character's skills and regeneration,
	/// sets the horizontal movement limits, then shows step 1 and unlocks input.
	/// </summary>
	public override void Start ()
	{
		base.Start();
		
		/// 스테이지 관련 정보
		IsStageOver = false;
		IsStageClear = false;
		IsBossStage = false;
		m_bBlockDrag = false;
		m_bCheckLocation = false;
		m_bCurStepEnd = false;
		m_bStartFadeScreen = false;
		GetGolds = 0;
		m_iStep = 1;
		m_FadeColor = new Color(0,0,0,0);
		// UI 초기화
		m_GuideLine.gameObject.active = false;
		
        PhaseIndex = 0;
	
		m_iPlayerCount = MyInfo.instance.PartyCount;
		for (int i=0; i<m_iPlayerCount; ++i)
		{
			UnitCharacter pc = Characters[i];
				
			// Skill slot j+1 of the party character maps to CharacterSkillInfos[j+1]. The loop
			// stops at the first slot with no learned skill.
			pc.CharacterSkillInfos = CharacterSkillManager.instance.GetCharacterSkillInfos(MyInfo.instance.GetPartyCharacter(i).ID);
			for (int j=0; j<pc.CharacterSkillInfos.Count; ++j)
			{
				Ralratia.SkillGetInfo skillinfo = MyInfo.instance.GetPartyCharacter(i).GetSkill(j + 1);
								
				if (skillinfo == null)
				{
					break;
				}
				
				Ralratia.CharacterSkillInfo unitskillinfo = pc.CharacterSkillInfos[j + 1];
				unitskillinfo.SkillLV = skillinfo.SkillEnchant;
				
				// Usable passive skills are started and executed at once through SkillEvent, with
				// SkillNum set to the zero-based j, while the skill itself is looked up as j+1.
				if (unitskillinfo.Type == Ralratia.CharacterSkillInfo.SkillType.Passive)
				{
					if (MyInfo.instance.GetPartyCharacter(i).IsUseableSkill(j + 1))
					{
						pc.SkillNum = j;
						pc.GetComponent<SkillEvent>().Event_Skill_Start();
               	        pc.GetComponent<SkillEvent>().Event_Skill_Execute();
					}
				}
			}
			
			
			// 스펙 버프 관련
			if (MyInfo.instance.GetPartyCharacter(i).Regeneration > 0)
			{
				// A character with positive Regeneration gets a heal buff cast by itself for that
				// amount.
				pc.AddHealBuff(
	                pc, 
	                MyInfo.instance.GetPartyCharacter(i).Regeneration,
	                -1,
	                2.0f);
			}
			pc.StateTransition(Ralratia.StateMachine.USType.Idle);
		}
		
        // 캐릭터의 좌표 제한
		LimitPosMinX = -Ralratia.MultiResolution.instance.Width/2;
		LimitPosMaxX = Ralratia.MultiResolution.instance.Width/2;
		
		// m_iStep is 1 here, so this sets up the first step's colliders, text and arrow.
		SetNextTutorial();
		
		// Step 10's polling waits for this value to change from -1. Resetting it here, after the
		// passive loop may have set it, is what lets that check detect a real skill use.
		Characters[0].SkillNum = -1;
		
		InputManager.instance.Locked = false;
		
		BGMManager.instance.Continue();
	}
	
	public override void OnDestroy ()
	{
		base.OnDestroy();
		
		InputManager.instance.touchDown -= TouchDown;
		InputManager.instance.touchMove -= TouchMove;
		InputManager.instance.touchUp -= TouchUp;
		InputManager.instance.touchCancel -= TouchCancel;
	}

    /// <summary>
    /// Ignored once the stage is over or cleared, or while the fade runs. The tutorial check runs
    /// before normal handling, so step 1 can advance on the same touch that selects character 0.
    /// Targets are tested in this order: soul shot button, menu button, All button, focused skill
    /// icon, party slots, characters.
    /// </summary>
    void TouchDown(int fingerId, InputManager.TouchInfo touch)
    {
        if (IsStageOver || IsStageClear || m_bStartFadeScreen)
            return ;

        CheckTutorialTouchDownEvent(fingerId, touch);
		
		if (SoulShotBtn.gameObject.active &&
			RayCast(SoulShotBtn.collider, InputManager.instance.GetRay(fingerId)))
		{
			UseSoulShot = true;
		}		
		// 인벤 + 메뉴 버튼
		else if (MenuBtn.gameObject.active && 
			RayCast(MenuBtn.collider, InputManager.instance.GetRay(fingerId)))
		{			
		}		
		// ALL 버튼
		else if (RayCast(AllButton.collider, InputManager.instance.GetRay(fingerId)))
		{			
			SelectCharAll();
			
			// In step 4, pressing All moves the arrow to 30 units above location 2, under that
			// location's parent, with no rotation.
			if (m_iStep == 4)
			{
				m_Arrow.transform.parent = m_Location[2].transform.parent;
				m_Arrow.transform.localPosition = new Vector3(m_Location[2].transform.localPosition.x ,m_Location[2].transform.localPosition.y + 30, 0);
				m_Arrow.transform.localRotation = Quaternion.identity;
			}
		}
		// 스킬 터치
		else if(FocusCharNum >= 0
			&& FindSkillIcon(MyInfo.instance.GetPartyCharacter(FocusCharNum).Name).RayCast(InputManager.instance.GetRay(fingerId)))	
		{
		}
		// 캐릭터 터치
        else
		{
			for (int i=0; i<m_iPlayerCount; i++)
			{
				if (RayCast(PartySlots[i].collider, InputManager.instance.GetRay(fingerId)))
				{
					// When group mode (StateNum 1) is on, touching a slot first clears group moves
					// and drags and calls SelectCharAll again before the single character is
					// handled.
					if(AllButton.StateNum == 1)
					{
						GroupMoveUnits.Clear();
						ClearDrags();
						SelectCharAll();
					}
					
					if (Characters[i].IsDie())
						RebirhCharacer(i);
					else
					{
						SelectCharacter(i, fingerId);
						SelectIcon(i);
					}
					
					// Returning here keeps the single and group handling below from also
					// processing this touch.
					return;
				}
			}
			
			// 싱글
			if (AllButton.StateNum == 0)
			{
				// In single mode, touching a living character selects it. Otherwise, if a
				// character is focused, the touch becomes a drag for that character: all five
				// fingerId dictionaries get an entry, which requires the key to be absent, and
				// TouchMove draws the line at once.
				int idx = CheckCollisionCharacter(fingerId, touch._position);
				if (idx >= 0 && Characters[idx].IsDie() == false)
				{			
					SelectCharacter(idx, fingerId);
					SelectIcon(idx);
				}
				else if (FocusCharNum >= 0)
				{
					SelectCharacters.Add(fingerId, FocusCharNum);
					CollisionCharacters.Add(fingerId, -1);
					CollisionMonsters.Add(fingerId,	-1);
					CollisionDropItems.Add(fingerId, -1);
					Drags.Add(fingerId, true);
					TouchMove(fingerId, touch);
				}
			}
			// 멀티
			else 
			{
				// Group mode adds one entry per living character, keyed by fingerId plus a running
				// count of living characters. For example, with fingerId 0, a dead character 0 and
				// a living character 1, key 0 maps to character 1. TouchMove is then called for
				// the first key only.
				ClearDrags();
				
				int alive_idx = 0;
				for (int i=0; i<m_iPlayerCount; ++i)
				{
					if (Characters[i].IsDie() == false)
					{
						SelectCharacters.Add(fingerId + alive_idx, i);
						CollisionCharacters.Add(fingerId + alive_idx, -1);
						CollisionMonsters.Add(fingerId + alive_idx, -1);
						CollisionDropItems.Add(fingerId + alive_idx, -1);
						Drags.Add(fingerId + alive_idx, true);
						alive_idx++;
					}
				}
				TouchMove(fingerId, touch);
			}
        }
    }

	/// <summary>
	/// Handles only fingers registered in SelectCharacters. A finger that is not yet dragging
	/// becomes a drag only once it leaves the All button and every party slot, and only while
	/// m_bBlockDrag is false.
	/// </summary>
	void TouchMove (int fingerId, InputManager.TouchInfo touch)
	{
        if (SelectCharacters.ContainsKey(fingerId)==false || m_bStartFadeScreen)
        	return ;
		
		if (Drags[fingerId] == false)
		{
			if (RayCast(AllButton.collider, InputManager.instance.GetRay(fingerId)))
			{
				return;
			}
			
			for (int i=0; i<m_iPlayerCount; i++)
			{
				if (RayCast(PartySlots[i].collider, InputManager.instance.GetRay(fingerId)))
				{
					return;
				}
			}
			
			if(m_bBlockDrag == false)
			{
				Drags[fingerId] = true;
				Characters[SelectCharacters[fingerId]].Draging = Drags[fingerId];
			}
		}
		
		if(Drags[fingerId])
		{
			// After the base drag update, a healer's finger over a party slot highlights that slot
			// and stores it in HealNum. The return then skips the group handling below.
			UpdateDrag(fingerId, touch._position);
			
			// 힐러
			// 파티 슬롯을 강조
			for (int i=0; i<m_iPlayerCount; i++)
			{	
				if (RayCast(PartySlots[i].collider, InputManager.instance.GetRay(fingerId)))
				{
					if (Characters[SelectCharacters[fingerId]].Role == RoleType.Healer)
					{	
						SelectParty.active = true;
						UnityEngine.Vector3 selectPartyPos = SelectParty.transform.localPosition;
						selectPartyPos = PartySlots[i].transform.localPosition;
						selectPartyPos.z = -10.0f;
						SelectParty.transform.localPosition = selectPartyPos;
						HealNum = i;
					}
					
					return;
				}
			}
			
			// Being over no slot clears the highlight and HealNum, so TouchUp will not treat the
			// release as a heal on a slot.
			SelectParty.active = false;
			HealNum = -1;
		}
		
		// 멀티
		if(AllButton.StateNum == 1)
		{	
			// In group mode, every selected character gets a drag line toward the same end point,
			// taken from the touching finger's character, and the touching finger's collision
			// results decide the target type.
			UnityEngine.Vector3 EndPos = DragLineManager.instance.GetEndPos(SelectCharacters[fingerId]);
			foreach(KeyValuePair<int, int> IntPair in SelectCharacters)
			{
				if(Characters[IntPair.Value].IsDie())
					continue;
				else if (Characters[IntPair.Value].Role == RoleType.Healer)
				{
					if (CollisionCharacters[fingerId] < 0
					&& CollisionCharacters[fingerId] >= 0)
					{
						if(!Drags[IntPair.Key])
						{
							Drags[IntPair.Key] = true;
							Characters[IntPair.Value].Draging = Drags[IntPair.Key];
						}
						DragLineManager.instance.UpdateDragLineInfo(
							IntPair.Value,
							Characters[IntPair.Value], 
							null, 
							Characters[IntPair.Value].Trans.localPosition, 
							DragLineManager.DragLineType.Dest);
					}
					else
					{
						// Healers follow the touching finger's target: another character, then a
						// drop item, then a plain destination.
						if(!Drags[IntPair.Key])
						{
							Drags[IntPair.Key] = true;
							Characters[IntPair.Value].Draging = Drags[IntPair.Key];
						}
						
						// 히어로
						if (CollisionCharacters[fingerId] >= 0)
						{
							DragLineManager.instance.UpdateDragLineInfo(
								IntPair.Value,
								Characters[IntPair.Value], 
								Characters[CollisionCharacters[fingerId]], 
								EndPos, 
								DragLineManager.DragLineType.Character);
						}
						// 드랍
						else if (CollisionDropItems[fingerId] >= 0)
						{
							DragLineManager.instance.UpdateDragLineInfo(
								IntPair.Value,
								Characters[IntPair.Value], 
								null, 
								DropItems[CollisionDropItems[fingerId]].CurPos, 
								DragLineManager.DragLineType.DropItem);
						}
						else
						{
							DragLineManager.instance.UpdateDragLineInfo(
								IntPair.Value,
								Characters[IntPair.Value], 
								null, 
								EndPos, 
								DragLineManager.DragLineType.Dest);
						}
					}
				}
				// 평타
				// 몬스터와 충돌하지 않고 캐릭터와 충돌하면	
				else if (CollisionMonsters[fingerId] < 0 && CollisionCharacters[fingerId] >= 0)
				{
					if(Drags[IntPair.Key])
					{
						Drags[IntPair.Key] = false;
						Characters[IntPair.Value].Draging = Drags[IntPair.Key];
						DragLineManager.instance.EndDragLine(IntPair.Value);
					}
				}
				// 몬스터 또는 캐릭터와 충돌 했을경우
				else
				{
					// Any other case keeps the line: toward the collided monster, then a drop
					// item, then the destination.
					if(!Drags[IntPair.Key])
					{
						Drags[IntPair.Key] = true;
						Characters[IntPair.Value].Draging = Drags[IntPair.Key];
					}
					
					// 몹
					if (CollisionMonsters[fingerId] >= 0)
					{
						DragLineManager.instance.UpdateDragLineInfo(
							IntPair.Value,
							Characters[IntPair.Value], 
							Monsters[CollisionMonsters[fingerId]], 
							EndPos, 
							DragLineManager.DragLineType.Monster);
					}
					// 드랍
					else if (CollisionDropItems[fingerId] >= 0)
					{
						DragLineManager.instance.UpdateDragLineInfo(
							IntPair.Value,
							Characters[IntPair.Value], 
							null, 
							DropItems[CollisionDropItems[fingerId]].CurPos, 
							DragLineManager.DragLineType.DropItem);
						}
					else
					{
						DragLineManager.instance.UpdateDragLineInfo(
							IntPair.Value,
							Characters[IntPair.Value], 
							null, 
							EndPos, 
							DragLineManager.DragLineType.Dest);
					}
				}
			}// foreach
		}
	}

	/// <summary>
	/// Turns a finished drag into a command. In single mode a tap without a drag only removes the
	/// finger's entries. Otherwise highlights are cleared, EndDragLine returns the release point,
	/// and the command depends on role: a healer heals the slot in HealNum first, then a collided
	/// character, and otherwise moves; other characters attack a collided monster or move.
	/// </summary>
	void TouchUp (int fingerId, InputManager.TouchInfo touch)
	{
		if (SelectCharacters.ContainsKey(fingerId)==false || m_bStartFadeScreen)
			return ;
		if (SelectParty.active)
			{
				SelectParty.active = false;
			}
		// 싱글
	    if (AllButton.StateNum == 0)
		{		
			if (Drags[fingerId] == false)
			{
				RemoveDrags(fingerId);
				return;
			}
		
			if (CollisionCharacters[fingerId] >= 0)
			{
				Characters[CollisionCharacters[fingerId]].BrightEffect(false);
			}
		
			// The bounds check keeps a stored index from reading past the end of Monsters.
			if (CollisionMonsters[fingerId] >= 0
			&& CollisionMonsters[fingerId] < Monsters.Count)
			{
				Monsters[CollisionMonsters[fingerId]].BrightEffect(false);
			}
			
			// 명령 종료
			Drags[fingerId] = false;
			Characters[SelectCharacters[fingerId]].Draging = Drags[fingerId];
			UnityEngine.Vector3 EndPos = DragLineManager.instance.EndDragLine(SelectCharacters[fingerId]);
			
			if (Characters[SelectCharacters[fingerId]].EnableCommand())
			{
				if (Characters[SelectCharacters[fingerId]].Role == RoleType.Healer)
				{
					// 위치 이동시킨 힐러 타겟의(힐러와 겹치는 위치)
					if (HealNum >= 0)
					{
						Characters[SelectCharacters[fingerId]].SetAttackTarget(Characters[HealNum], false);
						Characters[SelectCharacters[fingerId]].EnableAttackCommand();
						// Cleared so the next healer drag does not reuse this slot as its target.
						HealNum = -1;
					}
					else if(CollisionCharacters[fingerId] >= 0)
					{
						Characters[SelectCharacters[fingerId]].SetAttackTarget(Characters[CollisionCharacters[fingerId]], false);
						Characters[SelectCharacters[fingerId]].EnableAttackCommand();
					}
					else
					{
						Characters[SelectCharacters[fingerId]].SetMove(EndPos.x, EndPos.y, false);
						Characters[SelectCharacters[fingerId]].EnableMoveCommand();
					}
				}
				else if(CollisionMonsters[fingerId] >= 0 && CollisionMonsters[fingerId] < Monsters.Count)
				{
                    Characters[SelectCharacters[fingerId]].SetAttackTarget(Monsters[CollisionMonsters[fingerId]], false);
                    Characters[SelectCharacters[fingerId]].EnableAttackCommand();
				}
				else
				{
					Characters[SelectCharacters[fingerId]].SetMove(EndPos.x, EndPos.y, false);
					Characters[SelectCharacters[fingerId]].EnableMoveCommand();
				}
			} // if
			
			RemoveDrags(fingerId);	
		}
		// 멀티
		else 
		{
			// Group mode ignores the per-finger collision entries and checks the release point
			// again, using finger 0. Healers skip a release on a monster alone, and other roles
			// skip a release on a character alone. For example, monsterIdx 2 with charIdx -1
			// leaves healers idle and makes everyone else attack Monsters[2]. Characters that move
			// are collected and sent together by GroupMove.
			GroupMoveUnits.Clear();
			
			ClearDrags();
						
			int charIdx = CheckCollisionCharacter(0, touch._position);
			int monsterIdx = CheckCollisionMonster(0, touch._position);
		
			for (int j=0; j<m_iPlayerCount; j++)
			{	
				Characters[j].Draging = false;
				
				if(Characters[j].EnableCommand() == false)
					continue;
					
				if (Characters[j].Role == RoleType.Healer)
				{
					if (charIdx < 0 && monsterIdx >= 0)
						continue;
					
					if (charIdx >= 0)
					{
						Characters[j].SetAttackTarget(Characters[charIdx], false);
					   	Characters[j].EnableAttackCommand();
					}
					else
					{
						GroupMoveUnits.Add(Characters[j]);
						Characters[j].EnableMoveCommand();
					}
				}
				else if (Characters[j].Role != RoleType.Healer)
				{
					if (monsterIdx < 0 && charIdx >= 0)
						continue;
					
					if (monsterIdx >= 0)
					{
					    Characters[j].SetAttackTarget(Monsters[monsterIdx], false);
					    Characters[j].EnableAttackCommand();	
					}					
					else
					{
						GroupMoveUnits.Add(Characters[j]);
						Characters[j].EnableMoveCommand();
					}
					
				}
			} // for 
			
			GroupMove(touch._position);	
		}
	}

	/// <summary>
	/// A cancelled touch ends exactly like a release, so drag entries and lines are not left
	/// behind.
	/// </summary>
	void TouchCancel (int fingerId, InputManager.TouchInfo touch)
	{
		TouchUp(fingerId, touch);
	}
	
	/// <summary>
	/// Open popups take priority, in this order: the connect popup blocks everything; the network
	/// error and exception popups, once closed, load Main; the reward popup, once closed, records
	/// the tutorial as done and loads Main. After these come the fade, the skip popup, the Escape
	/// key, and finally the normal game update.
	/// </summary>
	public override void Update()
	{
		if(ConnectPopup != null)
			return ;
		else if (NetErrorPopup != null)
		{
			if (NetErrorPopup.GetComponentInChildren<Popup_Global>().Delete)
			{
				UnityEngine.Object.Destroy(NetErrorPopup);
				NetErrorPopup = null;
				
				Utils.LoadLevelAsync("Main");
			}
			return;
		}
		else if (ExcptionPopup != null)
		{
			if (ExcptionPopup.GetComponentInChildren<Popup_Global>().Delete)
			{
				UnityEngine.Object.Destroy(ExcptionPopup);
				ExcptionPopup = null;
				
				Utils.LoadLevelAsync("Main");
			}
			return;
		}
		else if(GetCashPopup != null)
		{
			if(GetCashPopup.GetComponentInChildren<Popup_Global>().Delete)
			{
				UnityEngine.Object.Destroy(GetCashPopup);
				GetCashPopup = null;
				
				MyInfo.instance.Tutorial = 1;
				ALVIVEXPlayerPrefs.instance.Save(MyInfo.instance.SlotNum);
				
				Utils.LoadLevelAsync("Main");
			}
				
				
			return;
		}
		
		if(m_bStartFadeScreen)
		{
			FadeOutScreen();
			return ;
		}
		else if (m_SkipPopup != null)
		{
			if (true == m_SkipPopup.GetComponentInChildren<Popup_Global>().Delete)
			{
				// The overlay that MenuButtonEvent brought forward is pushed back before the
				// answer is handled. Only YES ends the tutorial; any other answer just closes the
				// popup.
				m_FadeScreen.transform.localPosition = new UnityEngine.Vector3(0, 0, 5000);
				if (Popup_Result.YES == m_SkipPopup.GetComponentInChildren<Popup_Global>().Result)
				{
					InputManager.instance.Locked = true;
					MyInfo.instance.Tutorial = 1;
					ALVIVEXPlayerPrefs.instance.Save(MyInfo.instance.SlotNum);
					Utils.LoadLevelAsync("Main");
				}
				
				UnityEngine.Object.Destroy(m_SkipPopup);
				m_SkipPopup = null;
			}
		}
		// Escape opens the skip popup and skips this frame's game update; MenuButtonEvent does
		// nothing if the popup is already open.
		if(UnityEngine.Input.GetKeyUp(KeyCode.Escape))
		{
			MenuButtonEvent();
			return ;
		}
		
		base.Update();
		
		
		// Cleanup, sorting and step polling run after the base update, so they see this frame's
		// unit states.
		UpdateMonster();
		
		// 캐릭터와 몬스터를 y축으로 정렬한다.
		SortUnit();
		
		// Update Portal 같은 특별한 경우는 항상 체크
		if (m_bCheckLocation)
		{
			CheckUpdateEvent();
		}
	}
	
	/// <summary>
	/// Returns false at once when the base class handles the drag. Otherwise it picks the line
	/// target in this order: a living monster for non-healers, the party slot stored in HealNum for
	/// healers, a drop item that has not disappeared, and finally a plain destination. It returns
	/// true for the first three and false for the destination. Highlights change only when the
	/// collided index differs from the stored one.
	/// </summary>
	public override bool UpdateDrag(int fingerId, UnityEngine.Vector3 pos)
	{
		if (base.UpdateDrag(fingerId, pos))
			return false;
		
		// input.touchCount 대신 fingerId를 기준
		// finger 0, 1, 2	
		int monsterIdx 	= CheckCollisionMonster(fingerId, pos);
        int itemIdx 	= CheckCollisionDropItem(fingerId, pos);
				
        // z is zeroed so the destination line lies on the play plane.
        UnityEngine.Vector3 selectPos = new UnityEngine.Vector3(pos.x , pos.y, 0);
		
        if (CollisionMonsters[fingerId] != monsterIdx)
        {
        	if (CollisionMonsters[fingerId] >= 0
        	&& CollisionMonsters[fingerId] < Monsters.Count)
        		Monsters[CollisionMonsters[fingerId]].BrightEffect(false);

        	CollisionMonsters[fingerId] = monsterIdx;
			
        	if (CollisionMonsters[fingerId] >= 0
        	&& CollisionMonsters[fingerId] < Monsters.Count)
				Monsters[CollisionMonsters[fingerId]].BrightEffect(true);
        }
		
		if (CollisionMonsters[fingerId] >= 0
		&& Characters[SelectCharacters[fingerId]].Role != RoleType.Healer
		&& CollisionMonsters[fingerId] < Monsters.Count
		&& Monsters[CollisionMonsters[fingerId]].IsDie() == false)
		{
			DragLineManager.instance.UpdateDragLineInfo(SelectCharacters[fingerId], 
				Characters[SelectCharacters[fingerId]], 
				Monsters[CollisionMonsters[fingerId]], 
				selectPos, 
				DragLineManager.DragLineType.Monster);
			
			return true;
		}
		else if(Characters[SelectCharacters[fingerId]].Role == RoleType.Healer 
		&& HealNum >= 0)
		{
			DragLineManager.instance.UpdateDragLineInfo(SelectCharacters[fingerId], 
				Characters[SelectCharacters[fingerId]], 
				null, 
				pos, 
				DragLineManager.DragLineType.Line);
			return true;
		}

		
		if (CollisionDropItems[fingerId] != itemIdx)
		{
			if (CollisionDropItems[fingerId] >= 0
				&& CollisionDropItems[fingerId] < DropItems.Count)
			{
				DropItems[CollisionDropItems[fingerId]].BrightEffect(false);
			}
			
			CollisionDropItems[fingerId] = itemIdx;
			
			if (CollisionDropItems[fingerId] >= 0
				&& CollisionDropItems[fingerId] < DropItems.Count)
			{
				DropItems[CollisionDropItems[fingerId]].BrightEffect(true);
			}
		}
		
		if (CollisionDropItems[fingerId] >= 0
		&& CollisionDropItems[fingerId] < DropItems.Count
		&& DropItems[CollisionDropItems[fingerId]].Disappear == false)
		{
			DragLineManager.instance.UpdateDragLineInfo(SelectCharacters[fingerId], 
				Characters[SelectCharacters[fingerId]], 
				null, 
				DropItems[CollisionDropItems[fingerId]].CurPos, 
				DragLineManager.DragLineType.DropItem);
			return true;
		}
		else
		{
			DragLineManager.instance.UpdateDragLineInfo(SelectCharacters[fingerId], 
				Characters[SelectCharacters[fingerId]], 
				null, 
				selectPos, 
				DragLineManager.DragLineType.Dest);
		}
		
		return false;
	}
 
	/// <summary>
	/// Gives every character and every monster that is not hidden a z value by rank of ascending y.
	/// For example, y values 100, -20 and 40 get z 2, 0 and 1. Dead units are pushed to z 50 but
	/// still use up a rank.
	/// </summary>
	private void SortUnit()
	{
		int i=0;

		SortUnits.Clear();
			
		for (i=0; i<m_iPlayerCount; i++)
		{
			SortUnits.Add(Characters[i]);

		}
				
		for (i=0; i<Monsters.Count; i++)
		{
			if (Monsters[i].Hideable == false)
				SortUnits.Add(Monsters[i].GetComponentInChildren<Unit>());
		}
				
		SortUnits.Sort(
			delegate(Unit unit1, Unit unit2) {
				if (unit1.Trans.localPosition.y >= unit2.Trans.localPosition.y)
					return 1;
				else
					return -1;
			}
		);
		
		float fSortingIdx = 0;
		foreach(Unit unit in SortUnits)
		{
			if (unit.IsDie())
			{
				unit.Trans.localPosition = new UnityEngine.Vector3(	unit.Trans.localPosition.x,
																	unit.Trans.localPosition.y,
																	50f);
			}
			else
			{
				unit.Trans.localPosition = new UnityEngine.Vector3(	unit.Trans.localPosition.x,
																	unit.Trans.localPosition.y,
																	fSortingIdx);
			}
			
			fSortingIdx++;
		}
	}
	
    /// <summary>
    /// Walks the list backwards so that RemoveAt does not skip the next monster. Tutorial steps
    /// refer to fixed indices 0 to 4 in Monsters, so a removal here shifts every later index.
    /// </summary>
    private void UpdateMonster()
    {
        int i=0;
		for (i = Monsters.Count-1; i >= 0; i--)
		{
			UnitMonster monster = Monsters[i];

			if (monster.CurrentState == Ralratia.StateMachine.USType.Disappear)
			{
				// 몬스터 충돌
				foreach(KeyValuePair<int, int> IntPair in CollisionMonsters)
				{
					// Only the first finger pointing at this monster is reset, and the loop ends
					// right after the write, so the enumeration does not continue over the changed
					// dictionary.
					if (IntPair.Value == i)
					{
						CollisionMonsters[IntPair.Key] = -1;
						break;
					}
				}

                if (monster.Grade == Monster.GradeType.Boss
                || monster.Grade == Monster.GradeType.SemiBoss)
                {
                     IsBossDie = true;
                    IsBossCommand = false;
                } 

                Monsters.RemoveAt(i);
                UnityEngine.Object.Destroy(monster.gameObject);
			}
		}
    }
	
	/// <summary>
	/// Places a monster that already exists in Monsters instead of creating one. Each character
	/// gets the initial aggro that the Tanker_0 table gives its role, and the monster goes to a
	/// random point. x is between -300 and 0. y is a random value up to half the height plus
	/// LimitPosMaxY, minus half the height, and is clamped to at least -110. For example, a height
	/// of 720, LimitPosMaxY 0 and a roll of 100 give -260, which is clamped to -110.
	/// </summary>
	private void CreateMonster(int iIndex)
	{
		float COLLISION_OFFSET = (Ralratia.MultiResolution.instance.Width-150)*0.25f;
        float SPAWN_MAX_Y = Ralratia.MultiResolution.instance.Height*0.5f + LimitPosMaxY;
		
		UnitMonster tmpMonster;
		
		tmpMonster = Monsters[iIndex];
		foreach(Unit unit in Characters)
		{
			tmpMonster.MonsterAggroInfo = MonsterAIManager.instance.GetAITargeting("Tanker_0");
			tmpMonster.InitAggro(unit, tmpMonster.MonsterAggroInfo.InitAggro[unit.Role]);
		}
		
        float fSpawnX 	= UnityEngine.Random.Range(-300f, 0f);
        float fSpawnY 	= UnityEngine.Random.Range(0, SPAWN_MAX_Y) - Ralratia.MultiResolution.instance.Height*0.5f;
		
		if (fSpawnY < -110)
		{
			fSpawnY = -110;
		}
		
		// Put under the manager's parent with unit scale, so local coordinates match those of the
		// other units.
		tmpMonster.transform.parent = this.transform.parent;
		tmpMonster.transform.localPosition = new UnityEngine.Vector3(fSpawnX, fSpawnY, 0);
		tmpMonster.transform.localScale = UnityEngine.Vector3.one;		
	}
	
	/// <summary>
	/// Applies the setup for the current m_iStep: which colliders accept touches, which location
	/// and icons are visible, the text string, the arrow's parent and position, and which
	/// pre-placed monster is placed. Text indices are not always equal to the step; step 6 uses
	/// string 6 and step 12 uses string 13, because strings 5 and 12 are shown by touch events in
	/// steps 5 and 11.
	/// </summary>
	void SetNextTutorial()
	{
		switch(m_iStep)
		{
		case 1:
		{
			// Step 1 allows only character 0 to be touched; slots and the All button are off,
			// locations 1 and 2 are hidden, and the arrow sits 180 units above the character.
			Characters[0].collider.enabled = true;
			Characters[1].collider.enabled = false;
			
			PartySlots[0].collider.enabled = false;
			PartySlots[1].collider.enabled = false;
			
			AllButton.collider.enabled = false;
			m_Location[1].gameObject.active = false;
			m_Location[2].gameObject.active = false;
			
			SkillIcons[4].gameObject.SetActiveRecursively(false);
			SkillIcons[6].gameObject.SetActiveRecursively(false);
			
			m_TextBox.GetComponentInChildren<SpriteText>().Text = TutorialStringManager.instance.GetTutorialString(0);
			m_TextBox.transform.parent.animation.Play();
			
			UnityEngine.Vector3 pos = Characters[0].transform.localPosition;
			pos.z = 0;
			pos.y += 180;
			
			m_Arrow.transform.localPosition = pos;
			
		}
		break;
		
		case 2:
		{
			m_TextBox.GetComponentInChildren<SpriteText>().Text = TutorialStringManager.instance.GetTutorialString(1);
			m_TextBox.transform.parent.animation.Play();
			
			// Step 2 points at location 0 and starts polling until character 0 stands in it.
			UnityEngine.Vector3 pos = m_Location[0].transform.localPosition;
			pos.z = 0;
			pos.y += 30;
			m_Arrow.transform.localPosition = pos;
			m_bCheckLocation = true;
		}
		break;
		case 3:
		{
			// Step 3 switches control to character 1 and shows location 1.
			Characters[0].collider.enabled = false;
			Characters[1].collider.enabled = true;
			m_Location[0].gameObject.active = false;
			m_Location[1].gameObject.active = true;
			
			m_TextBox.GetComponentInChildren<SpriteText>().Text = TutorialStringManager.instance.GetTutorialString(2);
			m_TextBox.transform.parent.animation.Play();
			
			UnityEngine.Vector3 pos = m_Location[1].transform.localPosition;
			pos.z = 0;
			pos.y += 30;
			m_Arrow.transform.localPosition = pos;
		}
		break;
		case 4:
		{
			// Step 4 allows only the All button, disables party slot 1, and hangs the arrow under
			// the button, flipped 180 degrees about z.
			Characters[0].collider.enabled = false;
			Characters[1].collider.enabled = false;
			AllButton.collider.enabled = true;
			m_Location[1].gameObject.active = false;
			m_Location[2].gameObject.active = true;
			PartySlots[1].GetComponent<PartySlot>().SetState(PartySlot.SlotState.Disabled);
						
			m_TextBox.GetComponentInChildren<SpriteText>().Text = TutorialStringManager.instance.GetTutorialString(3);
			m_TextBox.transform.parent.animation.Play();
			
			
			m_Arrow.transform.parent = AllButton.transform;
			m_Arrow.transform.localPosition = new UnityEngine.Vector3(3, -90, 0);
			m_Arrow.transform.localRotation = UnityEngine.Quaternion.AngleAxis(180, new UnityEngine.Vector3(0, 0, 1));
		}
		break;	
		case 5:
		{
			// Step 5 enables party slot 0 and places monster 0. Polling waits for character 0 to
			// target it, and MonsterDieEvent ends the step.
			m_bCheckLocation = true;
			PartySlots[0].collider.enabled = true;
			AllButton.collider.enabled = false;
			m_Location[2].gameObject.active = false;
			
			m_TextBox.GetComponentInChildren<SpriteText>().Text = TutorialStringManager.instance.GetTutorialString(4);
			m_TextBox.transform.parent.animation.Play();
			
			CreateMonster(0);
			
			m_Arrow.transform.parent = PartySlots[0].transform;
			m_Arrow.transform.localPosition = new UnityEngine.Vector3(3, -90, 0);
			m_Arrow.transform.localRotation = UnityEngine.Quaternion.AngleAxis(180, new UnityEngine.Vector3(0, 0, 1));
		}
		break;
		case 6:
		{
			m_bCheckLocation = true;
			// Step 6 hands control to character 1 and slot 1; polling waits for slot 1 to report
			// Enabled.
			PartySlots[0].GetComponent<PartySlot>().SetState(PartySlot.SlotState.Disabled);
			
			SelectCircle.renderer.enabled = false;
			DeselectCharacter(Characters[0]);
			
			Characters[0].collider.enabled = false;
			Characters[1].collider.enabled = true;
			
			PartySlots[0].collider.enabled = false;
			PartySlots[1].collider.enabled = true;
			
			m_TextBox.GetComponentInChildren<SpriteText>().Text = TutorialStringManager.instance.GetTutorialString(6);
			m_TextBox.transform.parent.animation.Play();
			
			m_Arrow.transform.parent = PartySlots[1].transform;
			m_Arrow.transform.localPosition = new UnityEngine.Vector3(3, -90, 0);
			m_Arrow.transform.localRotation = UnityEngine.Quaternion.AngleAxis(180, new UnityEngine.Vector3(0, 0, 1));
		}
		break;
		case 7:
		{
			// Step 7 gives back character 0 and slot 0 and waits until character 0 is at full HP.
			m_bCheckLocation = true;
			Characters[0].collider.enabled = true;
			PartySlots[0].collider.enabled = true;
			
			m_TextBox.GetComponentInChildren<SpriteText>().Text = TutorialStringManager.instance.GetTutorialString(7);
			m_TextBox.transform.parent.animation.Play();
			
			m_Arrow.transform.parent = Characters[0].transform;
			m_Arrow.transform.localPosition = new UnityEngine.Vector3(3, 200, 0);
			m_Arrow.transform.localRotation = UnityEngine.Quaternion.identity;
		}
		break;
		case 8:
		{
			m_bCheckLocation = true;
			
			m_TextBox.GetComponentInChildren<SpriteText>().Text = TutorialStringManager.instance.GetTutorialString(8);
			m_TextBox.transform.parent.animation.Play();
			
			// The arrow is hidden by pushing it to z -1000 while monster 1 is placed and sent at
			// character 1.
			m_Arrow.transform.localPosition = new UnityEngine.Vector3(0, 0, -1000);
			
			CreateMonster(1);
			Monsters[1].SetAttackTarget(Characters[1], false);
		}
		break;
		case 9:
		{
			m_bCheckLocation = true;
			
			Characters[0].collider.enabled = false;
			
			// Step 9 shows the guide line, which polling keeps attached between character 1 and
			// slot 0 until character 1 targets character 0.
			m_GuideLine.gameObject.active = true;

			m_TextBox.GetComponentInChildren<SpriteText>().Text = TutorialStringManager.instance.GetTutorialString(9);
			m_TextBox.transform.parent.animation.Play();
			
			m_Arrow.transform.parent = PartySlots[0].transform;
			m_Arrow.transform.localPosition = new UnityEngine.Vector3(3, -90, 0);
			m_Arrow.transform.localRotation = UnityEngine.Quaternion.AngleAxis(180, new UnityEngine.Vector3(0, 0, 1));
		}
		break;
		case 10:
		{
			m_bCheckLocation = true;
			
			Characters[0].collider.enabled = true;
			
			// Step 10 shows skill icon 4 and places monsters 2 and 3 against character 0. Polling
			// keeps them at full HP until a skill is used.
			SkillIcons[4].gameObject.active = true;
			SkillIcons[4].gameObject.transform.GetChild(0).gameObject.SetActiveRecursively(true);
			
			
			m_TextBox.GetComponentInChildren<SpriteText>().Text = TutorialStringManager.instance.GetTutorialString(10);
			m_TextBox.transform.parent.animation.Play();
			
			CreateMonster(2);
			CreateMonster(3);
			
			Monsters[2].SetAttackTarget(Characters[0], false);
			Monsters[3].SetAttackTarget(Characters[0], false);
		}
		break;
		case 11:
		{
			// Step 11 locks every character, slot and the All button and shows only the soul shot
			// button; CheckTutorialTouchDownEvent opens them again when that button is pressed.
			Characters[0].collider.enabled = false;
			Characters[1].collider.enabled = false;
			PartySlots[0].collider.enabled = false;
			PartySlots[1].collider.enabled = false;
			AllButton.collider.enabled = false;
			SelectCircle.renderer.enabled = false;
			DeselectCharacter(Characters[0]);
			DeselectCharacter(Characters[1]);
			
			m_Arrow.transform.parent = SoulShotBtn.transform;
			
			m_Arrow.transform.localScale = UnityEngine.Vector3.one;
			m_Arrow.transform.localPosition = new UnityEngine.Vector3(3, -90, 0);
			m_Arrow.transform.localRotation = UnityEngine.Quaternion.AngleAxis(180, new UnityEngine.Vector3(0, 0, 1));
			SoulShotBtn.gameObject.SetActiveRecursively(true);
			
			m_TextBox.GetComponentInChildren<SpriteText>().Text = TutorialStringManager.instance.GetTutorialString(11);
			m_TextBox.transform.parent.animation.Play();
			
			CreateMonster(4);
		}
		break;
		case 12:
		{
			m_TextBox.GetComponentInChildren<SpriteText>().Text = TutorialStringManager.instance.GetTutorialString(13);
			m_TextBox.transform.parent.animation.Play();
			
			// Step 12 places the overlay in front and transparent, locks input and starts the fade
			// that leads to the network request.
			m_FadeScreen.renderer.material.color = new UnityEngine.Color(0, 0, 0, 0);
			m_FadeScreen.transform.position = new UnityEngine.Vector3(0, 0, -50);
			InputManager.instance.Locked = true;
			m_bStartFadeScreen = true;
		}
		break;
		}
	}
	
	/// <summary>
	/// Only steps 1, 5 and 11 react to a touch here. The others wait for polling or monster deaths.
	/// Step 1 advances when the touch hits character 0. Step 5 only moves the arrow above monster 0
	/// when slot 0 is touched.
	/// </summary>
	void CheckTutorialTouchDownEvent(int fingerId, InputManager.TouchInfo touch)
	{		
		switch(m_iStep)
		{
		case 1:
		{
			if (CheckCollisionCharacter(fingerId, touch._position) == 0)
			{
				m_iStep++;
                m_bBlockDrag = true;
				SetNextTutorial();
			}
		}
		break;
		case 2:
		break;
		case 3:
		break;
		case 4:
		break;
		case 5:
		{
			
			if (RayCast(PartySlots[0].collider, InputManager.instance.GetRay(fingerId)))
			{
				m_TextBox.GetComponentInChildren<SpriteText>().Text = TutorialStringManager.instance.GetTutorialString(5);
				m_TextBox.transform.parent.animation.Play();
				// The arrow is unparented and placed in world space above monster 0, raised by the
				// height of the monster's collider bounds.
				UnityEngine.Vector3 pos = Monsters[0].transform.position;
				pos.z = 0;
				pos.y += Monsters[0].transform.collider.bounds.size.y;
				m_Arrow.transform.parent = null;
				m_Arrow.transform.position = pos;
				m_Arrow.transform.localRotation = UnityEngine.Quaternion.identity;
			}
		}
		break;
		case 6:
		break;
		case 7:
		break;
		case 8:
		break;
		case 9:
		break;
		case 10:
		break;
		case 11:
		{
			// Step 11 runs once: the first press on the soul shot button enables all input again,
			// sends monster 4 at character 0, moves the arrow away, resets the button's toggle
			// state and shows string 12.
			if(m_bCurStepEnd)
				break;
			if (SoulShotBtn.gameObject.active &&
				RayCast(SoulShotBtn.collider, InputManager.instance.GetRay(fingerId)))
			{
				Characters[0].collider.enabled = true;
				Characters[1].collider.enabled = true;
				
				PartySlots[0].collider.enabled = true;
				PartySlots[1].collider.enabled = true;
			
				AllButton.collider.enabled = true;
				
	            Monsters[4].SetAttackTarget(Characters[0], false);
	            m_Arrow.transform.localPosition = new UnityEngine.Vector3(420, 110, -500);
	            SoulShotBtn.SetToggleState(0);
	            
	            m_bCurStepEnd = true;
				
				m_TextBox.GetComponentInChildren<SpriteText>().Text = TutorialStringManager.instance.GetTutorialString(12);
				m_TextBox.transform.parent.animation.Play();
			}	
		}
		break;
		}
	}
	
	/// <summary>
	/// Called each frame while m_bCheckLocation is true, and tests only the current step's goal.
	/// Location steps cast a ray from a character's local position against the location collider.
	/// </summary>
	void CheckUpdateEvent()
	{				
		if(m_iStep == 2)
		{
			Ray ray = InputManager.instance.GetRay(Characters[0].transform.localPosition);
			if (RayCast(m_Location[0].collider, ray))
			{
				m_iStep++;
				m_bBlockDrag = false;
				
				SelectCircle.renderer.enabled = false;
				ClearDrags();
				DeselectCharacter(Characters[0]);
				DragLineManager.instance.ClearDragLine();
				SetNextTutorial();
			}
		}
		else if(m_iStep == 3)
		{
			Ray ray = InputManager.instance.GetRay(Characters[1].transform.localPosition);
			if (RayCast(m_Location[1].collider, ray))
			{
				m_iStep++;
				
				ClearDrags();
				
				SelectCircle.renderer.enabled = false;
				
				DeselectCharacter(Characters[1]);
				DragLineManager.instance.ClearDragLine();
				SetNextTutorial();
			}
		}
		else if(m_iStep == 4)
		{
			// Step 4's completion test runs before this frame's location test, so entering
			// location 2 ends the step only on a later frame, once both characters are Idle.
			if(m_bCurStepEnd
			&& Characters[0]._states[0].StateType == StateMachine.USType.Idle
			&& Characters[1]._states[0].StateType == StateMachine.USType.Idle)
			{
				m_iStep++;
				ClearDrags();
				m_bCheckLocation = false;
				m_bCurStepEnd = false;
				
				SetNextTutorial();
			}
			Ray ray = InputManager.instance.GetRay(Characters[0].transform.localPosition);
			if (RayCast(m_Location[2].collider, ray))
			{
				m_bCurStepEnd = true;
			}
			else
			{
				ray = InputManager.instance.GetRay(Characters[1].transform.localPosition);
				if (RayCast(m_Location[2].collider, ray))
				{
					m_bCurStepEnd = true;
				}
			}
			
		}
		else if(m_iStep == 5)
		{	
			// When character 0 targets monster 0, polling stops and the monster fights back;
			// MonsterDieEvent then advances the step.
			if(Characters[0].Target == Monsters[0])
			{
				m_bCheckLocation = false;
	            Monsters[0].SetAttackTarget(Characters[0], true);
				m_Arrow.transform.localPosition = new UnityEngine.Vector3(0, 0, -500);
			}
		}
		else if(m_iStep == 6)
		{
			if(PartySlots[1].GetComponent<PartySlot>().GetState() == PartySlot.SlotState.Enabled)
			{
				m_bCheckLocation = false;
				m_iStep++;
				SetNextTutorial();
			}
		}
		else if(m_iStep == 7)
		{	
			if(Characters[0].HP == Characters[0].MaxHP)
			{
				m_Arrow.transform.localPosition = new UnityEngine.Vector3(0, 0, -500);
				m_bCheckLocation = false;
				m_iStep++;
				SetNextTutorial();
			}
		}	
		else if(m_iStep == 8)
		{	
			// As soon as monster 1 takes damage, it switches its target to character 0 and polling
			// stops.
			if(Monsters[1].HP < Monsters[1].MaxHP)
			{
				m_bCheckLocation = false;
	            Monsters[1].SetAttackTarget(Characters[0], false);
			}
		}
		else if(m_iStep == 9)
		{	
			UnityEngine.Vector3 vec = Characters[1].transform.position;
			// Both endpoints are moved 50 units toward negative z, so the line draws in front of
			// the units.
			vec.z -= 50;
			m_GuideLine.SetPosition(0, vec);
			vec = m_Arrow.transform.position;
			string str = UnityEngine.iPhoneSettings.generation.ToString();
			vec = PartySlots[0].transform.position;
			vec.z -= 50;
			m_GuideLine.SetPosition(1, vec);
			if(Characters[1].Target == Characters[0])
			{
				m_GuideLine.gameObject.active = false;
				m_bCheckLocation = false;
				m_iStep++;
				SetNextTutorial();
			}
		}
		else if(m_iStep == 10)
		{	
			// Monsters 2 and 3 are healed to full every polled frame, so they cannot die before a
			// skill is used.
			var monster = Monsters[2];
			var monster2 = Monsters[3];
			monster.HP = monster.MaxHP;
			monster2.HP = monster2.MaxHP;
			
			// The arrow points at the skill icon once slot 0 is Enabled, and at slot 0 otherwise.
			if(PartySlots[0].GetComponent<PartySlot>().GetState() == PartySlot.SlotState.Enabled)
			{
				m_Arrow.transform.parent = SkillIcons[4].gameObject.transform.GetChild(0).transform;
				m_Arrow.transform.localPosition = new UnityEngine.Vector3(3, -90, 0);
				m_Arrow.transform.localRotation = UnityEngine.Quaternion.AngleAxis(180, new UnityEngine.Vector3(0, 0, 1));
			}
			else
			{
				m_Arrow.transform.parent = PartySlots[0].transform;
				m_Arrow.transform.localPosition = new UnityEngine.Vector3(3, -90, 0);
				m_Arrow.transform.localRotation = UnityEngine.Quaternion.AngleAxis(180, new UnityEngine.Vector3(0, 0, 1));
			}
			if(Characters[0].SkillNum != -1)
			{
				m_bCheckLocation = false;
				m_Arrow.transform.localPosition = new UnityEngine.Vector3(310, 200, -500);
			}
		}
	}
	
	/// <summary>
	/// Advances steps 5, 8, 10 and 11 when their monsters die. Dead monsters are deactivated and
	/// marked Hideable instead of being removed, so the fixed indices used by later steps stay
	/// valid and SortUnit skips them. Step 10 advances only once monsters 2 and 3 are both Dead.
	/// </summary>
	public void MonsterDieEvent()
	{
		if(m_iStep == 5)
		{
			m_iStep++;
			
			UnityEngine.GameObject obj = Monsters[0].gameObject;
			obj.SetActiveRecursively(false);
			Monsters[0].Hideable = true;
			SetNextTutorial();
		}
		else if(m_iStep == 8)
		{
			m_iStep++;
			
			UnityEngine.GameObject obj = Monsters[1].gameObject;
			obj.SetActiveRecursively(false);
			Monsters[1].Hideable = true;
			
			// Character 1 gets a target and an attack command at once, before step 9 begins.
			Characters[1].SetAttackTarget(Characters[1], false);
	        Characters[1].EnableAttackCommand();
			
			SetNextTutorial();
		}
		else if(m_iStep == 10)
		{
			if (Monsters[2]._states[0].StateType == StateMachine.USType.Dead
			&& !Monsters[2].Hideable)
			{
				UnityEngine.GameObject obj = Monsters[2].gameObject;
				obj.SetActiveRecursively(false);
				Monsters[2].Hideable = true;
			}
			if (Monsters[3]._states[0].StateType == StateMachine.USType.Dead
			&& !Monsters[3].Hideable)
			{
				UnityEngine.GameObject obj = Monsters[3].gameObject;
				obj.SetActiveRecursively(false);
				Monsters[3].Hideable = true;
			}
			
			if (Monsters[2]._states[0].StateType == StateMachine.USType.Dead
		    && Monsters[3]._states[0].StateType == StateMachine.USType.Dead)
			{
				m_iStep ++;
				SetNextTutorial();
			}
		}
		else if(m_iStep == 11)
		{
			m_iStep++;
			
			UnityEngine.GameObject obj = Monsters[4].gameObject;
			obj.SetActiveRecursively(false);
			Monsters[4].Hideable = true;
			SetNextTutorial();
		}
	}
	
	/// <summary>
	/// Locks input and shows a Yes-only notice popup under RootMainGame; Update watches it and
	/// finishes the tutorial when it closes.
	/// </summary>
	public void CreateGetCashPopup()
	{
		InputManager.instance.Locked = true;
		
		GetCashPopup = (UnityEngine.GameObject)UnityEngine.Object.Instantiate(Popup_Global_Prefab);
		GetCashPopup.GetComponentInChildren<Popup_Global>().SetPopup(StringManager.instance.GetString(StringNum.Head_Notice),
																	 StringManager.instance.GetString(StringNum.Get_TutorialCash),
																     Ralratia.Popup_Type.Yes);
							
		GetCashPopup.transform.parent = RootMainGame;
		GetCashPopup.transform.localScale = new UnityEngine.Vector3(1.0f, 1.0f, 1.0f);
		GetCashPopup.transform.localPosition = new UnityEngine.Vector3(0, 0, -100f);
	}
	
	/// <summary>
	/// Sets character 0's damage from the soul shot button state: 27 base damage and 41 critical at
	/// state 0, otherwise 54 and 82.
	/// </summary>
	private void SoulShotButton()
	{
		if (SoulShotBtn.StateNum == 0)
		{
			Characters[0].BasicDMG = Characters[0].DMG = 27;
      		Characters[0].CriticalDMG = 41f;
		}
		else
		{
			Characters[0].BasicDMG = Characters[0].DMG = 54;
			Characters[0].CriticalDMG = 82f;
		}
	}
	
	private void FadeOutScreen()
	{
		 // Lerp clamps to the 0 to 1 range, so the alpha stops at exactly 1 and the branch below
		 // runs on the first frame it is reached.
		 m_fTime += UnityEngine.Time.deltaTime/4;
		 m_FadeColor.a = UnityEngine.Mathf.Lerp(0, 1, m_fTime);
		 m_FadeScreen.renderer.material.color = m_FadeColor;
		 
		 if(m_FadeColor.a >= 1)
		 {
			// The fade flag is cleared before the request starts, so the request is made only
			// once. From then on the connect popup blocks Update until ReceiveDone or ErrorDone
			// destroys it.
			m_bStartFadeScreen = false;
		 	NetworkManager.instance.CreateConnect(ReceiveDone,ErrorDone ,Ralratia.NetworkProcess.Tutorial);
			CreateConnectPopup(" ");
		 }
	}
	/// <summary>
	/// Opens one skip popup at a time with a selection, places it at z -100 in front of the overlay
	/// at z -50, and plays the move sound; Update reads the answer.
	/// </summary>
	private void MenuButtonEvent()
	{
		if(m_SkipPopup != null)
			return ;
			
		string strText = StringManager.instance.GetString(StringNum.Skip_Tutorial);
		
		// 튜토리얼 종료 팝업
		m_SkipPopup = (UnityEngine.GameObject)UnityEngine.Object.Instantiate(m_PopupPrefeb);
		m_SkipPopup.GetComponentInChildren<Popup_Global>().SetPopup(StringManager.instance.GetString(Ralratia.StringNum.Head_Notice),
																  strText,
															      Ralratia.Popup_Type.SELECT);
						
		m_SkipPopup.transform.parent = RootMainGame;
		m_SkipPopup.transform.localScale = new UnityEngine.Vector3(1.0f, 1.0f, 1.0f);
		m_SkipPopup.transform.localPosition = new UnityEngine.Vector3(0, 0, -100f);
		m_FadeScreen.transform.localPosition = new UnityEngine.Vector3(0, 0, -50f);
		SFXManager.instance.PlaySound((int)SFXList.SFX_Move);
	}
	/// <summary>
	/// Only a TutorialConnect result updates cash and statistics and opens the reward popup. The
	/// connect popup is destroyed in either case, so Update stops blocking.
	/// </summary>
	public void ReceiveDone()
	{
		if (NetworkManager.instance._lastProcess == Ralratia.NetworkProcess.TutorialConnect)
		{
			MyInfo.instance.Cash = (uint)NetworkManager.instance._connectInfo._cash;
			StatisticsInfo.instance.Get_Cash_Etc(NetworkManager.instance._cashInfo);
			
			CreateGetCashPopup();
		}
	
		UnityEngine.Object.Destroy(ConnectPopup);
		ConnectPopup = null;
	}
	/// <summary>
	/// On failure the tutorial is still recorded as done and saved before Main is loaded.
	/// </summary>
	public void ErrorDone()
	{
		UnityEngine.Object.Destroy(ConnectPopup);
		ConnectPopup = null;
				
				
				MyInfo.instance.Tutorial = 1;
				ALVIVEXPlayerPrefs.instance.Save(MyInfo.instance.SlotNum);
				
				Utils.LoadLevelAsync("Main");
	}
	
	/// <summary>
	/// Pausing freezes the game by setting timeScale to 0. Resuming restores the timeScale stored
	/// in MyInfo and calls Pause on the background music manager.
	/// </summary>
	void OnApplicationPause (bool pause)
    {
        if(pause)
        {
            UnityEngine.Time.timeScale = 0;
        }
        else
        {
			UnityEngine.Time.timeScale = MyInfo.instance.CurTimeScale;
            BGMManager.instance.Pause();
        }

     
    }
}
