/*
 * Runs one combat stage or dungeon run as the scene's GameManager. Start picks the stage from the
 * saved selection, or a random dungeon background when the previous level was neither a menu nor
 * this stage scene. After that, each Update walks a chain of modal popups, handles pause and the
 * back key, and otherwise sorts unit depth, collects drop items and advances monster spawning.
 * Touch events, subscribed in Awake and removed in OnDestroy, fill per-finger dictionaries
 * (SelectCharacters, Drags and the Collision maps); TouchMove and UpdateDrag refresh them and
 * TouchUp turns them into attack, heal or move orders. UpdateMonster and CreateMonster share
 * PhaseIndex, SpawnedCount and SpawnTimer to release at most one monster per frame until a wave
 * empties, leading to StageClear, or to StageOver when the party dies. Network and store callbacks
 * drive the buy-and-revive flow for fallen characters.
 */
using System.Collections.Generic;
using UnityEngine;
using Ralratia;

public class StageGameManager : GameManager
{
	/// <summary>
	/// Set in Awake right after base.Awake, so it is only usable once this component has woken.
	/// </summary>
	public static StageGameManager	instance;

	/// <summary>
	/// Stage data for this run, read per wave through CurrentStage[PhaseIndex]. Start fills it from
	/// AreaManager by area and stage index, or with the dungeon stage.
	/// </summary>
	public Ralratia.Stage			CurrentStage;
	/// <summary>
	/// Holds the area index after the hard-mode offset added in Start, so it indexes AreaManager
	/// directly; it is 0 in a dungeon.
	/// </summary>
	private int						AreaIndex{get;set;}
	private int						StageIndex{get; set;}
	/// <summary>
	/// Current wave. UpdateMonster advances it once a wave is fully spawned and empty;
	/// SetBossPhaseIndex and SummonMonster set it directly.
	/// </summary>
	public int						PhaseIndex{get; private set;}
	/// <summary>
	/// Measures time since the current wave started or restarted. CreateMonster compares it with
	/// each MonsterInfo.SpawnDelay. Update pauses it while GamePause is set and continues it
	/// afterwards, so delays do not run down during a pause.
	/// </summary>
	private Timer					SpawnTimer;
	private GameObject				BG;
	/// <summary>
	/// Becomes true once a Boss or SemiBoss grade monster is spawned. From then on CreateMonster
	/// offsets its counts by one, and UpdateMonster ends the stage when the next wave empties
	/// instead of moving to another wave.
	/// </summary>
	private bool					IsBossStage{get; set;}
	/// <summary>
	/// True while a boss-driven spawn from SetBossPhaseIndex or SummonMonster is running. While it
	/// is set, UpdateMonster keeps calling CreateMonster instead of advancing the wave. It is
	/// cleared when CreateMonster reaches the wave's count or when a boss dies.
	/// </summary>
	public bool						IsBossCommand{get; set;}
	private bool					IsBossDie{get; set;}
	/// <summary>
	/// Number of MonsterInfo entries of the current wave spawned so far. It is compared with
	/// MonsterInfoCount to decide whether the wave has finished spawning.
	/// </summary>
	private int						SpawnedCount{get; set;}
	/// <summary>
	/// Gold collected from Clear-timing drop items during the run. It is handed to both the result
	/// screen and the game over screen.
	/// </summary>
	private int						GetGolds{get; set;}
	public int						MonsterCount
	{
		get { return Monsters.Count; }
	}

	/// <summary>
	/// Once IsStageOver or IsStageClear is set, touches are ignored and Update stops before
	/// sorting, drop items and spawning.
	/// </summary>
	private bool					IsStageOver{get; set;}
	private bool					IsStageClear{get; set;}
	
	/// <summary>
	/// Taken from the item list entry whose _type is 2, then shown in the rebirth purchase
	/// selection popup.
	/// </summary>
	private int						RebirthPrice{get;set;}
	/// <summary>
	/// TotalMonsterCnt and ClearMonsterCnt are floats so StageOver can divide them into a reward
	/// ratio. The total is the stage KillNum, or the counted monsters when KillNum is not positive.
	/// </summary>
	private float					TotalMonsterCnt{get;set;}
	private float					ClearMonsterCnt{get;set;}

	/// <summary>
	/// Scans living monsters for the lowest HealthUI.HpRatio. The threshold starts at 1, so only a
	/// ratio below full replaces the default index 0. Example: ratios 1.0, 0.4 (dead) and 0.7 give
	/// index 2, because the dead one is skipped. When every living monster is at full health, the
	/// first list entry is returned.
	/// </summary>
	public Unit LowestMonster
	{
		get
		{
			int num = 0;
			float val = 1;
			for(int i = 0 ; i < Monsters.Count ; i++)
			{
				if(Monsters[i].IsDie()) continue;

				float hpratio = Monsters[i].HealthUI.HpRatio;
				if(hpratio < val)
				{
					num = i;
					val = hpratio;
				}
			}

			return Monsters[num];
		}
	}

	/// <summary>
	/// The four touch handlers are subscribed before base.Awake and removed again in OnDestroy. The
	/// two lists must stay in step, or InputManager keeps a handler on a destroyed manager.
	/// </summary>
	override public void Awake()
	{
		InputManager.instance.touchDown += TouchDown;
		InputManager.instance.touchMove += TouchMove;
		InputManager.instance.touchUp += TouchUp;
		InputManager.instance.touchCancel += TouchCancel;

		base.Awake();
		
		instance = this;

		// The purchase result starts as success. PurchaseError sets it false, and ReceiveDone
		// reads it when the purchase registration reply arrives.
		m_bBuySuccess = true;
	}

	override public void Start()
	{
		base.Start();

		// Per-run flags are reset here. RestartButton reloads this scene, so every restart passes
		// through Start again with them cleared.
		IsStageOver		= false;
		IsStageClear	= false;
		IsBossStage		= false;
		SpawnedCount	= 0;
		GetGolds		= 0;

		ClearMonsterCnt = 0;

		PhaseIndex = 0;

		// A normal stage run comes from the menu or from a reload of this scene. Any other
		// previous level is treated as entering a dungeon.
		if(Loading.PreviousLevel.Contains("Menu") || Loading.PreviousLevel.Contains("PlayStage"))
		{
			AreaIndex = MyInfo.instance.SelectArea;
			// Hard mode stages sit five areas later in AreaManager: area 2 in hard mode becomes
			// index 7.
			if(MyInfo.instance.HardMode == 1)
			{
				AreaIndex += 5;
			}
			
			StageIndex = MyInfo.instance.SelectStage;
	
			CurrentStage		= AreaManager.instance[AreaIndex, StageIndex];
			if(CurrentStage.Difficulty == Ralratia.Stage.DifficultyType.Extra
			|| CurrentStage.Difficulty == Ralratia.Stage.DifficultyType.Extra_Hard)
			{
				// Extra stages are numbered from 10 up, and their clear flag is looked up with
				// StageIndex - 10, so stage 12 checks slot 2. The flag is passed to
				// GetSpacialReward, and a null reward adds nothing to BonusItems.
				bool first = MyInfo.instance.GetExtraClear(AreaIndex, (byte)(StageIndex - 10));
				Ralratia.Item item	= CurrentStage.GetSpacialReward(first);
				if(item != null)
				{
					BonusItems.Add(item);
				}
			}

			// KillNum is the target used for the partial reward ratio. When it is zero or less,
			// the stage's full monster count is used instead.
			TotalMonsterCnt = CurrentStage.KillNum;
			if(TotalMonsterCnt <= 0)
			{
				TotalMonsterCnt = CurrentStage.GetTotalMonsterCount();
			}

			// Stages below index 9 cycle through five area tracks: area 7 gives 7 % 5 + 1 = 3.
			// Later stages play the boss track.
			if(StageIndex < 9)
			{
				BGMNum = AreaIndex % 5 + 1;
			}
			else
			{
				BGMNum = (int)BGMList.BGM_Boss;
			}
			//background
			BG		= Object.Instantiate(Resources.Load(CurrentStage.BG_Name)) as GameObject;
		}
		else
		{
			// Dungeon runs reuse this manager with the dungeon stage data. Area and stage indexes
			// are zeroed, so reward lookups by index are not used for this type.
			GameManager.instance._GameType = Ralratia.GameType.Game_Type_Dungeon;

			CurrentStage	= AreaManager.instance.Dungeon;
			AreaIndex		= 0;
			StageIndex		= 0;

			// Random.Range with int arguments excludes the upper bound, so both numbers fall in 1
			// to 4. For example, bgnum 3 and idxnum 2 load BG/stage_no3/Stage_3_2 and play track
			// 3.
			int bgnum = Random.Range(1, 5);
			int idxnum = Random.Range(1, 5);

			BGMNum = bgnum;
			string str = string.Format("BG/stage_no{0}/Stage_{1}_{2}", bgnum, bgnum, idxnum);

			BG		= Object.Instantiate(Resources.Load(str)) as GameObject;
		}

		// The background is parented under RootBG at z 500 on the BG layer. That is further out
		// than the depths SortUnit, StageOver and StageClear give units.
		BG.transform.parent			= RootBG.transform;
		BG.transform.localScale		= new Vector3(1, 1, 1);
		BG.transform.localPosition	= new Vector3(0, 0, 500);
		BG.layer					= LayerMask.NameToLayer("BG");
		
		
		BGMManager.instance.Play(BGMNum);
		
		
		// CreateMonster skips any entry whose Spawned flag is set, so the first wave's flags are
		// cleared before spawning starts.
		foreach(MonsterInfo monsterinfo in CurrentStage[PhaseIndex].MonsterInfoList)
		{
			monsterinfo.Spawned = false;
		}

		
		// The spawn timer starts at the end of Start, so first-wave spawn delays count from the
		// moment the stage is ready.
		SpawnTimer = new Timer();
		SpawnTimer.Start();

		// Input is unlocked last, after the stage, background and timer are set up.
		InputManager.instance.Locked = false;
	}
	
	override public void OnDestroy()
	{
		base.OnDestroy();

		// The monster and drop item lists are walked from the end so that removing an entry does
		// not shift entries still to be visited.
		for(int i = Monsters.Count-1 ; i >= 0 ; i--)
		{
			UnitMonster tmp = Monsters[i];
			Monsters.Remove(tmp);
			if(tmp != null)
			{
				Destroy(tmp);
				tmp	= null;
			}
		}
			
		for(int i = DropItems.Count-1 ; i>=0 ; i--)
		{
			if(DropItems[i] != null)
			{
				DropItem tmp = DropItems[i];
				DropItems.Remove(tmp);
				Destroy(tmp.gameObject);
				tmp = null;
			}
		}
			
		// The background was created in Start outside RootBG's lifetime rules, so it is destroyed
		// here explicitly with the run.
		Destroy(BG);

		// Removes the exact handlers added in Awake.
		InputManager.instance.touchDown -= TouchDown;
		InputManager.instance.touchMove -= TouchMove;
		InputManager.instance.touchUp -= TouchUp;
		InputManager.instance.touchCancel -= TouchCancel;
	}

	/// <summary>
	/// Hit tests run in priority order: menu button, soul shot button (only while shown), the
	/// all-select button, the focused character's skill icon, the party slots, then the
	/// battlefield. The first hit returns, so a touch on a button never also selects or commands a
	/// character.
	/// </summary>
	private void TouchDown(int fingerId, InputManager.TouchInfo touch)
	{
		if(IsStageOver || IsStageClear) return;

		if(RayCast(MenuBtn.collider, InputManager.instance.GetRay(fingerId)))
		{
			return;
		}
		if(SoulShotBtn.gameObject.active && RayCast(SoulShotBtn.collider, InputManager.instance.GetRay(fingerId)))
		{
			return;
		}
		
		if(RayCast(AllButton.collider, InputManager.instance.GetRay(fingerId)))
		{
			SelectCharAll();
			return;
		}
		
		if(FocusCharNum >= 0 && FindSkillIcon(MyInfo.instance.GetPartyCharacter(FocusCharNum).Name).RayCast(InputManager.instance.GetRay(fingerId)))
		{
			return;
		}
		
		// A party slot touch selects a living character. For a dead one it stores
		// RebirthCharacterNum for the purchase callbacks, restores the chosen time scale, pauses
		// the game and opens the revive popup.
		for(int i = 0 ; i < MyInfo.instance.PartyCount ; i++)
		{
			if(RayCast(PartySlots[i].collider, InputManager.instance.GetRay(fingerId)))
			{
				// When group mode is on, a slot touch first clears group movers and drag state and
				// calls SelectCharAll, before the single selection below.
				if(AllButton.StateNum == 1)
				{
					GroupMoveUnits.Clear();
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
					RebirthCharacterNum		= i;
					Time.timeScale			= MyInfo.instance.CurTimeScale;
					if(GamePause == false)
					{
						PauseButton();
					}
					CreateRebirthPopup();
				}
				
				return;
			}
		}

		// In single mode, touching a living character selects it. Otherwise, if a character is
		// focused, a touch on empty ground starts that character's drag at once. TouchMove is then
		// run so the line shows from the first frame.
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
				// Each per-finger map gets an entry, with -1 meaning no target. Dictionary.Add
				// throws on a duplicate key, so a finger's entries must be removed by RemoveDrags
				// or ClearDrags before that finger touches again.
				SelectCharacters.Add(fingerId, FocusCharNum);
				
				CollisionCharacters.Add(fingerId, -1);
				CollisionMonsters.Add(fingerId, -1);
				CollisionDropItems.Add(fingerId, -1);

				Drags.Add(fingerId, true);
				
				TouchMove(fingerId, touch);
			}
		}
		else
		{
			// Group mode registers one entry per living party member under consecutive keys from
			// fingerId. Example: finger 0 with three members, member 1 dead, gives keys 0 and 1
			// mapped to members 0 and 2. ClearDrags runs first so these keys are free.
			ClearDrags();
			
			int count = 0;

			for(int i = 0 ; i < MyInfo.instance.PartyCount ; i++)
			{
				if(Characters[i].IsDie()) continue;
				
				SelectCharacters.Add(fingerId + count, i); 
				
				CollisionCharacters.Add(fingerId + count, -1);
				CollisionMonsters.Add(fingerId + count, -1);
				
				CollisionDropItems.Add(fingerId + count, -1);
				
				Drags.Add(fingerId + count, true);
				
				count++;
			}
			
			TouchMove(fingerId, touch);
		}
	}

	private void TouchMove(int fingerId, InputManager.TouchInfo touch)
	{
		// Fingers with no selection entry are ignored; these are touches that hit a button or
		// selected nothing.
		if(!SelectCharacters.ContainsKey(fingerId))
		{
			return;
		}

		// A selected finger that is not yet dragging becomes a drag only after it moves off the
		// all-select button and every party slot. A touch resting on those stays a tap for
		// TouchUp.
		if(!Drags[fingerId])
		{
			if(RayCast(AllButton.collider, InputManager.instance.GetRay(fingerId)))
			{
				return;
			}
			for(int i = 0 ; i < MyInfo.instance.PartyCount ; i++)
			{
				if(RayCast(PartySlots[i].collider, InputManager.instance.GetRay(fingerId)))
				{
					return;
				}
			}

			Drags[fingerId] = true;
			Characters[SelectCharacters[fingerId]].Draging = Drags[fingerId];
		}
		
		// While dragging, UpdateDrag refreshes targets and the line. Hovering a party slot shows
		// the SelectParty marker and stores HealNum only for a healer; other roles just return.
		// Leaving every slot hides the marker and resets HealNum to -1.
		if(Drags[fingerId])
		{
			UpdateDrag(fingerId, touch._position);

			for(int i = 0 ; i < MyInfo.instance.PartyCount ; i++)
			{
				if(RayCast(PartySlots[i].collider, InputManager.instance.GetRay(fingerId)))
				{
					if(Characters[SelectCharacters[fingerId]].Role == RoleType.Healer)
					{
						SelectParty.active	= true;
						Vector3 pos 		= SelectParty.transform.localPosition;
						pos 				= PartySlots[i].transform.localPosition;
						pos.z 				= -10;
						
						SelectParty.transform.localPosition = pos;
						
						HealNum = i;
					}
					return;
				}
			}
			
			SelectParty.active	= false;
			
			HealNum = -1;
		}

		// In group mode each selected member gets its own line toward what lies under this finger.
		// Healers follow a character, a drop item or the plain destination; other roles follow a
		// monster, a drop item or the destination.
		if(AllButton.StateNum == 1)
		{
			foreach(var item in SelectCharacters)
			{
				if(Characters[item.Value].IsDie()) continue;

				if(Characters[item.Value].Role == RoleType.Healer)
				{
					if(CollisionCharacters[fingerId] < 0 && CollisionCharacters[fingerId] >= 0)
					{
						if(!Drags[item.Key])
						{
							Drags[item.Key] = true;
							Characters[item.Value].Draging = Drags[item.Key];
						}

						DragLineManager.instance.UpdateDragLineInfo(item.Value, Characters[item.Value], null, Characters[item.Value].Trans.localPosition, DragLineManager.DragLineType.Dest);
					}
					else
					{
						if(!Drags[item.Key])
						{
							Drags[item.Key] = true;
							Characters[item.Value].Draging = Drags[item.Key];
						}
						
						if(CollisionCharacters[fingerId] >= 0)
						{
							// The end point is read from DragLineManager for this finger's own
							// character and reused for each member's line.
							Vector3 dest = DragLineManager.instance.GetEndPos(SelectCharacters[fingerId]);
							DragLineManager.instance.UpdateDragLineInfo(item.Value, Characters[item.Value], Characters[CollisionCharacters[fingerId]], dest, DragLineManager.DragLineType.Character);
						}
						else if(CollisionDropItems[fingerId] >= 0)
						{
							DragLineManager.instance.UpdateDragLineInfo(item.Value, Characters[item.Value], null, DropItems[CollisionDropItems[fingerId]].CurPos, DragLineManager.DragLineType.DropItem);
						}
						else
						{
							Vector3 dest = DragLineManager.instance.GetEndPos(SelectCharacters[fingerId]);
							DragLineManager.instance.UpdateDragLineInfo(item.Value, Characters[item.Value], null, dest, DragLineManager.DragLineType.Dest);
						}
					}
				}
				else
				{
					// A non-healer whose finger is over a character, with no monster under it,
					// stops dragging and has its line removed.
					if(CollisionMonsters[fingerId] < 0 && CollisionCharacters[fingerId] >= 0)
					{
						if(Drags[item.Key])
						{
							Drags[item.Key] = false;
							Characters[item.Value].Draging = Drags[item.Key];
							DragLineManager.instance.EndDragLine(item.Value);
						}
					}
					else
					{
						if(!Drags[item.Key])
						{
							Drags[item.Key] = true;
							Characters[item.Value].Draging = Drags[item.Key];
						}
						
						if(CollisionMonsters[fingerId] >= 0)
						{
							Vector3 dest = DragLineManager.instance.GetEndPos(SelectCharacters[fingerId]);
							DragLineManager.instance.UpdateDragLineInfo(item.Value, Characters[item.Value], Monsters[CollisionMonsters[fingerId]], dest, DragLineManager.DragLineType.Monster);
						}
						else if(CollisionDropItems[fingerId] >= 0)
						{
							DragLineManager.instance.UpdateDragLineInfo(item.Value, Characters[item.Value], null, DropItems[CollisionDropItems[fingerId]].CurPos, DragLineManager.DragLineType.DropItem);
						}
						else
						{
							Vector3 dest = DragLineManager.instance.GetEndPos(SelectCharacters[fingerId]);
							DragLineManager.instance.UpdateDragLineInfo(item.Value, Characters[item.Value], null, dest, DragLineManager.DragLineType.Dest);
						}
					}
				}
			}
		}
	}
	
	private void TouchUp(int fingerId, InputManager.TouchInfo touch)
	{
		if(!SelectCharacters.ContainsKey(fingerId)) 
		{
			return;
		}
		
		// The heal marker is hidden first so it never outlives the touch, whatever branch runs
		// below.
		if(SelectParty.active)
		{
			SelectParty.active = false;
		}
		
		if(AllButton.StateNum == 0)
		{
			// A tap without drag on the focused character, when it accepts commands, works as a
			// toggle. For a healer, the first tap arms IsSelfHeal and the second tap heals itself
			// and disarms. For any other role the tap only disarms.
			if(!Drags[fingerId])
			{
				if(Characters[FocusCharNum].EnableCommand() 
				&& SelectCharacters[fingerId] >= 0 
				&& FocusCharNum == SelectCharacters[fingerId])
				{
					if(Characters[FocusCharNum].Role == RoleType.Healer)
					{
						if(IsSelfHeal)
						{
							Characters[FocusCharNum].SetAttackTarget(Characters[FocusCharNum]);
							Characters[FocusCharNum].EnableAttackCommand();
							IsSelfHeal = false;
						}
						else
						{
							IsSelfHeal = true;
						}
					}
					else if(IsSelfHeal)
					{
						IsSelfHeal = false;
					}
				}
				
				RemoveDrags(fingerId);
				
				return;
			}
			
			// Highlights set by UpdateDrag are removed. The monster index is bounds-checked
			// because UpdateMonster may have removed monsters since the index was stored.
			if(CollisionCharacters[fingerId] >= 0)
			{
				Characters[CollisionCharacters[fingerId]].BrightEffect(false);
			}
			
			if(CollisionMonsters[fingerId] >= 0 && CollisionMonsters[fingerId] < Monsters.Count)
			{
				Monsters[CollisionMonsters[fingerId]].BrightEffect(false);
			}
			
			Drags[fingerId]	= false;
			Characters[SelectCharacters[fingerId]].Draging = Drags[fingerId];
			// EndDragLine closes this character's line and returns its end point, which is used
			// below as the move destination.
			Vector3 dest = DragLineManager.instance.EndDragLine(SelectCharacters[fingerId]);
			
			if(Characters[SelectCharacters[fingerId]].EnableCommand())
			{
				// Healers prefer the party slot under the finger (HealNum), then a character under
				// it, and otherwise move. Other roles attack the stored monster if its index is
				// still in range, and otherwise move.
				if(Characters[SelectCharacters[fingerId]].Role == RoleType.Healer)
				{
					if(HealNum >= 0)
					{
						Characters[SelectCharacters[fingerId]].SetAttackTarget(Characters[HealNum]);
						Characters[SelectCharacters[fingerId]].EnableAttackCommand();
						HealNum = -1;
					}
					else if(CollisionCharacters[fingerId] >= 0)
					{
						Characters[SelectCharacters[fingerId]].SetAttackTarget(Characters[CollisionCharacters[fingerId]]);
						Characters[SelectCharacters[fingerId]].EnableAttackCommand();
					}
					else
					{
						Characters[SelectCharacters[fingerId]].SetMove(dest.x, dest.y);
						Characters[SelectCharacters[fingerId]].EnableMoveCommand();
					}
				}
				else
				{
					if(CollisionMonsters[fingerId] >= 0 && CollisionMonsters[fingerId] < Monsters.Count)
					{
						
						Characters[SelectCharacters[fingerId]].SetAttackTarget(Monsters[CollisionMonsters[fingerId]]);
						Characters[SelectCharacters[fingerId]].EnableAttackCommand();
					}
					else
					{
						Characters[SelectCharacters[fingerId]].SetMove(dest.x, dest.y);
						Characters[SelectCharacters[fingerId]].EnableMoveCommand();
					}
				}
			}
			
			RemoveDrags(fingerId);
			
			// HealNum is cleared after every drag release so a later drag does not reuse an old
			// heal slot.
			HealNum = -1;
		}
		else
		{
			// Group release tests targets with finger 0 at the release position. On a monster hit,
			// every commandable non-healer attacks it and healers get no order. With nothing hit,
			// all commandable members join GroupMoveUnits and GroupMove receives the touch point.
			// A character hit without a monster gives no order.
			GroupMoveUnits.Clear();
			ClearDrags();
			
			int collisioncharacter 	= CheckCollisionCharacter(0, touch._position);
			int collisionmonster 	= CheckCollisionMonster(0, touch._position);
			
			for(int i = 0 ; i < MyInfo.instance.PartyCount ; i++)
			{
				Characters[i].Draging = false;
				
				if(!Characters[i].EnableCommand()) continue;
				
				if(collisionmonster >= 0 || collisioncharacter < 0)
				{
				
					if(collisionmonster >= 0)
					{
						if(Characters[i].Role != RoleType.Healer)
						{
							Characters[i].SetAttackTarget(Monsters[collisionmonster]);
							Characters[i].EnableAttackCommand();
						}
					}
					else
					{
						GroupMoveUnits.Add(Characters[i]);
						Characters[i].EnableMoveCommand();
					}
				}
			}
			
			GroupMove(touch._position);	
		}
	}
	
	/// <summary>
	/// A cancelled touch finishes like a release, so its per-finger entries are removed and no drag
	/// stays open.
	/// </summary>
	private void TouchCancel(int fingerId, InputManager.TouchInfo touch)
	{
		TouchUp(fingerId, touch);
	}

	/// <summary>
	/// Each frame handles at most one modal popup, the first existing one in this order, and
	/// returns. Gameplay runs only when none is open. A popup is destroyed once its Popup_Global
	/// reports Delete, and Result 0 takes the first-choice path in each branch.
	/// </summary>
	public override void  Update ()
	{
		if(BuyResultPoupup != null)
		{
			// Closing the purchase result restores input, the time scale saved before the popup
			// and the popup background depth.
			if(BuyResultPoupup.GetComponentInChildren<Popup_Global>().Delete)
			{
				InputManager.instance.Locked = false;
				Time.timeScale = OldTimeScale;
				Destroy(BuyResultPoupup);
				BuyResultPoupup = null;
				this.Pause.SetBGPopupPosZ(0.0f);
			}
			
			return;
		}
		else if(CashBuySelectPopup != null)
		{
			if(CashBuySelectPopup.GetComponentInChildren<Popup_Global>().Delete)
			{
				// Result 0 moves on to the cash purchase popup; any other result only resets the
				// background depth.
				if((int)CashBuySelectPopup.GetComponentInChildren<Popup_Global>().Result == 0)
				{
					CreateIAPPopup(BuyPriceType.Cash);
				}
				else
				{
					this.Pause.SetBGPopupPosZ(0.0f);
				}
				
				Destroy(CashBuySelectPopup);
				CashBuySelectPopup = null;
			}
			
			return;
		}
		else if(MenuPopup != null)
		{
			if(MenuPopup.GetComponentInChildren<Popup_Global>().Delete)
			{
				Time.timeScale = OldTimeScale;
				// Result 0 leaves for the GameStart scene. Otherwise input is unlocked, and play
				// continues at the time scale saved in OldTimeScale.
				if((int)MenuPopup.GetComponentInChildren<Popup_Global>().Result == 0)
				{
					Ralratia.Utils.LoadLevelAsync("GameStart");
				}
				else
				{
					InputManager.instance.Locked = false;
				}
				
				GamePause	= false;
				Destroy(MenuPopup);
				MenuPopup	= null;
			}
			
			return;
		}
		else if(BuyRebirthPopup != null)
		{
			if(BuyRebirthPopup.GetComponentInChildren<Popup_Global>().Delete)
			{
				if((int)BuyRebirthPopup.GetComponentInChildren<Popup_Global>().Result == 0)
				{
					// On confirm, Android and iOS vendors pay for the rebirth item with in-game
					// cash through a CashIndex request. Other vendors first fetch the store item
					// list; its reply sets bGetItemList, which is handled further down. Without a
					// rebirth item the flow ends and input is unlocked.
					if(Settings.instance._vendor == Vendor.Android || Settings.instance._vendor == Vendor.iOS)
					{
						Item rebirth = ItemManager.instance.GetRebirthItem();
						if(rebirth != null)
						{
							NetworkManager.instance.CreateConnect(
								ReceiveDone, 
								ErrorDone, 
								NetworkProcess.CashIndex,
								UseCashType.Use_BuyItem,
								rebirth.CashIndex);
							
							CreateConnectPopup(StringManager.instance.GetString(StringNum.Request_Buy_Item));
						}
						else
						{
							InputManager.instance.Locked = false;
							this.Pause.SetBGPopupPosZ(0.0f);
						}
					}
					else
					{
						IAPInfos.Clear();
						bGetItemList = false;
						NetworkManager.instance._buyItemInfos = IAPInfos;
						NetworkManager.instance.CreateConnect(
							ReceiveDone, 
							ErrorDone, 
							NetworkProcess.GetBuyItemList);
						
						CreateConnectPopup(StringManager.instance.GetString(StringNum.Request_ItemList));
					}
				}
				else
				{
					InputManager.instance.Locked = false;
					this.Pause.SetBGPopupPosZ(0.0f);
				}
				
				Destroy(BuyRebirthPopup);
				BuyRebirthPopup = null;
			}
			
			return;
		}
		else if(BuySelectRebirthPopup != null)
		{
			if(BuySelectRebirthPopup.GetComponentInChildren<Popup_Global>().Delete)
			{
				if((int)BuySelectRebirthPopup.GetComponentInChildren<Popup_Global>().Result == 0)
				{
					// Same cash path for Android and iOS. Other vendors request the store purchase
					// directly with the Rebirth_Seq found earlier in the item list.
					if(Settings.instance._vendor == Vendor.Android || Settings.instance._vendor == Vendor.iOS)
					{
						Item rebirth = ItemManager.instance.GetRebirthItem();
						if(rebirth != null)
						{
							NetworkManager.instance.CreateConnect(
								ReceiveDone, 
								ErrorDone, 
								NetworkProcess.CashIndex,
								UseCashType.Use_BuyItem,
								rebirth.CashIndex);
							
							CreateConnectPopup(StringManager.instance.GetString(StringNum.Request_Buy_Item));
						}
						else
						{
							InputManager.instance.Locked = false;
							this.Pause.SetBGPopupPosZ(0.0f);
						}
					}
					else
					{
						IAPInfos.Clear();
						bGetItemList = false;
						NetworkManager.instance.CreateConnect(
							ReceiveDone, 
							ErrorDone, 
							NetworkProcess.ReqBuyItemAndroid,
							Rebirth_Seq);
						
						CreateConnectPopup(StringManager.instance.GetString(StringNum.Request_ItemBuy));
					}
				}
				else
				{
					InputManager.instance.Locked = false;
					this.Pause.SetBGPopupPosZ(0.0f);
				}
				
				Destroy(BuySelectRebirthPopup);
				BuySelectRebirthPopup = null;
			}
			
			return;
		}
		else if(BuySelectRebirthConfirmPopup != null)
		{
			if(BuySelectRebirthConfirmPopup.GetComponentInChildren<Popup_Global>().Delete)
			{
				// Confirming sends the store purchase request for Rebirth_Seq; cancelling unlocks
				// input.
				if((int)BuySelectRebirthConfirmPopup.GetComponentInChildren<Popup_Global>().Result == 0)
				{
					NetworkManager.instance.CreateConnect(
						ReceiveDone, 
						ErrorDone, 
						NetworkProcess.ReqBuyItemAndroid,
						Rebirth_Seq);
					
					CreateConnectPopup(StringManager.instance.GetString(StringNum.Request_ItemBuy));

				}
				else
				{
					InputManager.instance.Locked = false;
					this.Pause.SetBGPopupPosZ(0.0f);
				}
				
				Destroy(BuySelectRebirthConfirmPopup);
				BuySelectRebirthConfirmPopup = null;
			}
			
			return;
		}
		
		// After the item list reply, the first entry with _type 2 supplies Rebirth_Seq and
		// RebirthPrice. bGetItemList is cleared first, so the list is acted on once.
		if(bGetItemList == true)
		{
			foreach(Ralratia.BuyItemInfo info in IAPInfos)
			{
				if(info._type == 2)
				{
					bGetItemList = false;
					
					Rebirth_Seq = info._buy_item_seq;
					RebirthPrice	= info._price;
					
					// For two vendor values the purchase is requested at once. Any other vendor
					// sees the price in a selection popup first.
					if(Settings.instance._vendor == Vendor.KT || Settings.instance._vendor == Vendor.LGU)
					{
						NetworkManager.instance.CreateConnect(
							ReceiveDone, 
							ErrorDone, 
							NetworkProcess.ReqBuyItemAndroid,
							Rebirth_Seq);
						
						CreateConnectPopup(StringManager.instance.GetString(StringNum.Request_ItemBuy));

						return;
					}
					
					CreateSelectBuyRebirthPopup(RebirthPrice);

					return;
				}
			}
		}
		
		if(UseRebirthPopup != null)
		{
			if(UseRebirthPopup.GetComponentInChildren<Popup_Global>().Delete)
			{
				// Confirming spends one REBIRTH_STONE and saves the slot before reviving
				// RebirthCharacterNum, so the spent stone is stored with the revive. Input unlocks
				// either way.
				if((int)UseRebirthPopup.GetComponentInChildren<Popup_Global>().Result == 0)
				{
					MyInfo.instance.UseItem((int)ItemCode.REBIRTH_STONE, 1);
					ALVIVEXPlayerPrefs.instance.Save(MyInfo.instance.SlotNum);

					RebirhCharacer(RebirthCharacterNum);
				}
				
				InputManager.instance.Locked = false;
				Destroy(UseRebirthPopup);
				UseRebirthPopup = null;
				this.Pause.SetBGPopupPosZ(0.0f);
			}
			
			return;
		}
		else if(ConnectPopup != null || Result.gameObject.active)
		{
			return;
		}
		
		//request buy item
		if(Settings.instance._emulater && RequestBuyItem)
		{
			RequestBuyItem = false;
			
			NetworkManager.instance.CreateConnect(
				ReceiveDone, 
				ErrorDone, 
				NetworkProcess.RegBuyItemAndroid,
				NetworkManager.instance._retBuySeq,
				(byte)1,
				1,
				1);
			CreateConnectPopup(StringManager.instance.GetString(StringNum.Request_ItemBuy));
			
			return;
		}
		else if(NetErrorPopup != null)
		{
			if(NetErrorPopup.GetComponentInChildren<Popup_Global>().Delete)
			{
				Destroy(NetErrorPopup);
				NetErrorPopup = null;
				this.Pause.SetBGPopupPosZ(0.0f);
				
				// If the failed request was the dungeon clear report, the result screen still
				// opens. It includes the stage's normal item when that item's backpack has room,
				// so the run can be finished without the server reply.
				if(NetworkManager.instance._lastProcess == NetworkProcess.StageCompetitionClear)
				{
					if(CurrentStage.Item_Normal > 0)
					{
						Ralratia.Item item = ItemManager.instance.GetItem(CurrentStage.Item_Normal).Copy();
						item.BundleCount = CurrentStage.Item_Normal_Count;
						
						MyInfo.InventoryType type = MyInfo.instance.GetBackpackType(item);
						if(!MyInfo.instance.IsFullBackpack(type))
						{
							BonusItems.Add(item);
						}	
					}	

					Result.SetBonusItem(BonusItems, 0);
					Result.gameObject.SetActiveRecursively(true);
				}
				else
				{
					InputManager.instance.Locked = false;
				}
			}
			
			return;
		}
		else if(ExcptionPopup != null)
		{
			if(ExcptionPopup.GetComponentInChildren<Popup_Global>().Delete)
			{
				Destroy(ExcptionPopup);
				ExcptionPopup = null;
				this.Pause.SetBGPopupPosZ(0.0f);
				
				// Same handling as the network error popup: a failed dungeon clear report still
				// leads to the result screen with the normal item if there is room.
				if(NetworkManager.instance._lastProcess == NetworkProcess.StageCompetitionClear)
				{
					if(CurrentStage.Item_Normal > 0)
					{
						Ralratia.Item item = ItemManager.instance.GetItem(CurrentStage.Item_Normal).Copy();
						item.BundleCount = CurrentStage.Item_Normal_Count;
						
						MyInfo.InventoryType type = MyInfo.instance.GetBackpackType(item);
						if(!MyInfo.instance.IsFullBackpack(type))
						{
							BonusItems.Add(item);
						}
					}
					
					
					Result.SetBonusItem(BonusItems, 0);
					Result.gameObject.SetActiveRecursively(true);
				}
				else
				{
					InputManager.instance.Locked = false;
				}
			}
			
			return;
		}
		else if(IAPPopup != null)
		{
			// The IAP popup closes through its own Close flag rather than Popup_Global.Delete.
			if(IAPPopup.GetComponentInChildren<Popup_IAP>().Close)
			{
				this.Pause.SetBGPopupPosZ(0.0f);
				Destroy(IAPPopup);
				IAPPopup = null;
			}
			
			return;
		}
		else if(GamePause)
		{
			// Pausing stops SpawnTimer so spawn delays do not advance during a pause. Only the
			// Android vendor continues past here, to read the back key.
			if(SpawnTimer.IsStarted)
			{
				SpawnTimer.Pause();
			}
			
			if(Settings.instance._vendor != Vendor.Android)
			{
				return;
			}
		}
		else
		{
			if(!SpawnTimer.IsStarted)
			{
				SpawnTimer.Continue();
			}
		}
		
		//android back key
		if(Input.GetKeyUp(KeyCode.Escape))
		{
			if(!GamePause)
			{
				if(IAPPopup != null)
				{
					if(NetworkManager.instance._sock == null)
					{
						this.Pause.SetBGPopupPosZ(0.0f);
						IAPPopup.GetComponentInChildren<Popup_IAP>().CancelButton();
					}
				}
				else if(!IsStageClear && !IsStageOver)
				{
					if(Settings.instance._vendor == Vendor.Android)
					{
						PauseButton();
					}
					else
					{
						// Non-Android vendors pause by hand: the current time scale is saved in
						// OldTimeScale, time is frozen and the menu popup opens; the menu branch
						// above restores it.
						GamePause	= true;
						OldTimeScale = Time.timeScale;
						Time.timeScale = 0;
						CreateMenuPopup();
					}
				}
			}
			else
			{
				if(IAPPopup != null)
				{
					if(NetworkManager.instance._sock == null)
					{
						this.Pause.SetBGPopupPosZ(0.0f);
						IAPPopup.GetComponentInChildren<Popup_IAP>().CancelButton();
					}
				}
				else if(Settings.instance._vendor == Vendor.Android
					&& NetworkManager.instance._sock == null 
					&& !Pause.IsPopup && !Pause.GetComponentInChildren<SettingUI>().IsPopup)
				{
					if(Pause.Button_Back.active)
					{
						Pause.BackButton();
					}
					else
					{
						ResumeButton();
					}
				}
			}
			
			return;
		}
		
		// On Android, Update stops here while paused, after the back key check.
		if(GamePause && Settings.instance._vendor == Vendor.Android)
		{
			return;
		}

		base.Update();
		
		// IsStageOver is set right away, so Invoke schedules StageOver only once; StageOver then
		// runs one second later.
		if(!IsStageOver && IsAllDie)
		{
			Invoke("StageOver", 1.0f);
			IsStageOver = true;
		}

		if(IsStageClear || IsStageOver || IsAllDie)
		{
			return;
		}

		// With the clear cheat enabled, the stage is cleared on the first frame that reaches this
		// point.
		if(Settings.instance.Cheat && Settings.instance.CheatData.Clear)
		{
			StageClear();
			return;
		}

		// Depth sorting runs before drop item and monster updates, every frame play continues.
		SortUnit();

		
		UpdateDropItem();
		UpdateMonster();
	}

	/// <summary>
	/// Extends the base drag update with monster and drop item targets. If base.UpdateDrag returns
	/// true, this returns false without checking them. The line target priority is a living monster
	/// for non-healers, then a healer over a party slot, then a drop item that is not disappearing,
	/// and otherwise a plain destination. Only the destination case returns false.
	/// </summary>
	public override bool UpdateDrag(int fingerId, Vector3 pos)
	{
		if(base.UpdateDrag(fingerId, pos))
		{
			return false;
		}
		
		int tmpMonster = CheckCollisionMonster(fingerId, pos);
		int tmpDropItem = CheckCollisionDropItem(fingerId, pos);
		
		Vector3 mousepos = new Vector3(pos.x, pos.y, 0);
		
		//drap monster
		if(CollisionMonsters[fingerId] != tmpMonster)
		{
			if(CollisionMonsters[fingerId] >= 0 && CollisionMonsters[fingerId] < Monsters.Count)
			{
				Monsters[CollisionMonsters[fingerId]].BrightEffect(false);
			}
			
			CollisionMonsters[fingerId] = tmpMonster;
			
			if(CollisionMonsters[fingerId] >= 0 && CollisionMonsters[fingerId] < Monsters.Count)
			{
				Monsters[CollisionMonsters[fingerId]].BrightEffect(true);
			}
		}
		if(CollisionMonsters[fingerId] >= 0 
		&& Characters[SelectCharacters[fingerId]].Role != RoleType.Healer
		&& CollisionMonsters[fingerId] < Monsters.Count
		&& !Monsters[CollisionMonsters[fingerId]].IsDie())
		{
			DragLineManager.instance.UpdateDragLineInfo(SelectCharacters[fingerId], Characters[SelectCharacters[fingerId]], Monsters[CollisionMonsters[fingerId]], mousepos, DragLineManager.DragLineType.Monster);
			
			return true;
		}
		else if(Characters[SelectCharacters[fingerId]].Role == RoleType.Healer
			&& HealNum >= 0)
		{
			// A healer over a party slot gets a plain line to the finger; the slot itself was
			// stored as HealNum by TouchMove.
			DragLineManager.instance.UpdateDragLineInfo(SelectCharacters[fingerId], Characters[SelectCharacters[fingerId]], null, pos, DragLineManager.DragLineType.Line);
			return true;
		}
		
		//drap drop item
		if(CollisionDropItems[fingerId] != tmpDropItem)
		{
			if(CollisionDropItems[fingerId] >= 0 && CollisionDropItems[fingerId] < DropItems.Count)
			{
				DropItems[CollisionDropItems[fingerId]].BrightEffect(false);
			}
			
			CollisionDropItems[fingerId] = tmpDropItem;
			
			if(CollisionDropItems[fingerId] >= 0 && CollisionDropItems[fingerId] < DropItems.Count)
			{
				DropItems[CollisionDropItems[fingerId]].BrightEffect(true);
			}
		}
		if(CollisionDropItems[fingerId] >= 0 
		&& CollisionDropItems[fingerId] < DropItems.Count
		&& DropItems[CollisionDropItems[fingerId]].Disappear == false)
		{
			DragLineManager.instance.UpdateDragLineInfo(SelectCharacters[fingerId], Characters[SelectCharacters[fingerId]], null, DropItems[CollisionDropItems[fingerId]].CurPos, DragLineManager.DragLineType.DropItem);
			
			return true;
		}
	
		DragLineManager.instance.UpdateDragLineInfo(SelectCharacters[fingerId], Characters[SelectCharacters[fingerId]], null, mousepos, DragLineManager.DragLineType.Dest);
		
		return false;
	}

	/// <summary>
	/// Runs one second after the whole party dies. It locks input, pushes party members back to z
	/// 50 and monsters 20 further back, halts monster actions, computes partial rewards and shows
	/// the game over screen.
	/// </summary>
	private void StageOver()
	{
		BGMManager.instance.Stop();
		InputManager.instance.Locked = true;
		
		Vector3 pos;
		
		for(int i = 0 ; i < MyInfo.instance.PartyCount ; i++)
		{	
			pos			= Characters[i].Trans.localPosition;
			pos.z		= 50;
			Characters[i].Trans.localPosition = pos;

			PartySlots[i].SetActiveRecursively(false);
			
			Characters[i].Draging = false;
			
			Characters[i].HealthUI.Close();
			
			DragLineManager.instance.EndDragLine(i);
		}
		
		foreach(var unit in Monsters)
		{
			unit.RemoveDebuff();
			
			pos			= unit.Trans.localPosition;
			pos.z		+= 20.0f;
			unit.Trans.localPosition = pos;

			// Monsters named with Dragon are sent to a point at the bottom center instead of
			// idling. A Baphomet on skill 1 has sound 13 stopped before idling.
			if(unit.Name.Contains("Dragon"))
			{
				unit.SetMove(0.0f, -MultiResolution.instance.Height / 2.0f + LimitPosMaxY);
			}
			else
			{
				if(unit.Name.Contains("Baphomet") && unit.SkillNum == 1)
				{
					unit.StopSound(13);
				}
				unit.StateTransition(StateMachine.USType.Idle, Unit.TransitionType.Change);
			}
			
			unit.Unbeatable = false;
		}
		
		if(_GameType == Ralratia.GameType.Game_Type_Single)
		{
			byte beforeArea		= MyInfo.instance.HightestPlayArea;
			byte beforeStage	= MyInfo.instance.HightestPlayStage;
			
			// Rewards scale with the share of monsters cleared, capped at 1. Example: 15 cleared
			// of 20 gives 0.75, so a Gold_Repeat of 200 yields 150.
			float ratio = ClearMonsterCnt / TotalMonsterCnt;
			if(ratio > 1)
			{
				ratio = 1;
			}

			int gold = (int)(CurrentStage.Gold_Repeat * ratio);
			int exp	 = (int)(AreaManager.instance[AreaIndex, StageIndex].Exp_Repeat * ratio);
			// Party skill 0 boosts gold and skill 1 boosts experience, either by a fraction
			// rounded half up or by a flat amount. Example: 150 gold with a 0.1 percentage skill
			// adds (int)(15 + 0.5) = 15, giving 165.
			if(MyInfo.instance.GetPartySkill(0).ValueType == Ralratia.PartySkillValueType.Percentage)
			{
				gold += (int)(gold * MyInfo.instance.GetPartySkill(0).Value + 0.5f);
			}
			else
			{
				gold += (int)MyInfo.instance.GetPartySkill(0).Value;
			}
			if(MyInfo.instance.GetPartySkill(1).ValueType == Ralratia.PartySkillValueType.Percentage)
			{
				exp += (int)(exp * MyInfo.instance.GetPartySkill(1).Value + 0.5f);
			}
			else
			{
				exp += (int)MyInfo.instance.GetPartySkill(1).Value;
			}

			GameOver.SetGetItem(GetItems, GetGolds, exp, gold);
		}
		else
		{
			// Dungeon and other types pass only the picked-up items and gold, with no stage
			// reward.
			GameOver.SetGetItem(GetItems, GetGolds);
		}

		ClearDropItem();

		ClearDrags();

		AllButton.gameObject.SetActiveRecursively(false);
		
		SelectCircle.Enable = false;

		MenuBtn.SetActiveRecursively(false);
		SoulShotBtn.gameObject.SetActiveRecursively(false);

		GameOver.gameObject.SetActiveRecursively(true);
		GameOver.Init();

		IsStageOver = true;
	}

	/// <summary>
	/// Ends the run successfully. It locks input, hands living members to the result screen, pushes
	/// dead ones to z 100, closes drag lines and then either reports a dungeon clear to the server
	/// or grants stage rewards locally.
	/// </summary>
	private void StageClear()
	{
		BGMManager.instance.Stop();

		InputManager.instance.Locked = true;

		Vector3 pos;

		for(int i = 0 ; i < MyInfo.instance.PartyCount ; i++)
		{
			if(!(Characters[i].IsDie()))
			{
				// The focused character is unfocused and its skill icon hidden, so nothing
				// selectable remains on the result screen.
				if(FocusCharNum == i)
				{
					FindSkillIcon(MyInfo.instance.GetPartyCharacter(FocusCharNum).Name).Hidden = true;
					Characters[FocusCharNum].Select(false);
					FocusCharNum = -1;
				}
				
				Result.AddAliveCharacter(MyInfo.instance.GetPartyCharacter(i), Characters[i]);
			}
			else 
			{
				pos 		= Characters[i].Trans.localPosition;
				pos.z		= 100;
				Characters[i].Trans.localPosition = pos;
			}

			PartySlots[i].SetActiveRecursively(false);
			Characters[i].Draging = false;
			
			DragLineManager.instance.EndDragLine(i);
		}

		Result.SetGetItem(GetItems, GetGolds);

		ClearDropItem();

		ClearDrags();

		IsStageClear = true;
		
		AllButton.gameObject.SetActiveRecursively(false);
		
		SelectCircle.Enable = false;

		MenuBtn.SetActiveRecursively(false);
		SoulShotBtn.gameObject.SetActiveRecursively(false);

		// Dungeon clears are reported to the server. ReceiveDone or the error popups then add
		// bonus items and open the result screen.
		if(GameManager.instance._GameType == Ralratia.GameType.Game_Type_Dungeon)
		{
			NetworkManager.instance.CreateConnect(
				ReceiveDone, 
				ErrorDone, 
				NetworkProcess.StageCompetitionClear);
			
			CreateConnectPopup(StringManager.instance.GetString(StringNum.Request_Result));
		}
		else
		{
			byte beforeArea;
			byte beforeStage;
			
			beforeArea		= MyInfo.instance.HightestPlayArea;
			beforeStage 	= MyInfo.instance.HightestPlayStage;
			
			int gold;
			int exp;
			// First-clear rewards apply when both indexes are at or past the recorded highest
			// play. Example: highest area 2 stage 5, clearing area 2 stage 5 gives Gold and Exp.
			// Otherwise the repeat values are used.
			if(AreaIndex >= beforeArea && StageIndex >= beforeStage)
			{
				gold	= CurrentStage.Gold;
				exp		= AreaManager.instance[AreaIndex, StageIndex].Exp;
			}
			else
			{
				gold	= CurrentStage.Gold_Repeat;
				exp		= AreaManager.instance[AreaIndex, StageIndex].Exp_Repeat;
			}
			// Party skill 1 scales experience as in StageOver: a percentage rounded half up, or a
			// flat amount.
			if(MyInfo.instance.GetPartySkill(1).ValueType == Ralratia.PartySkillValueType.Percentage)
			{
				exp += (int)(exp * MyInfo.instance.GetPartySkill(1).Value + 0.5f);
			}
			else
			{
				exp += (int)MyInfo.instance.GetPartySkill(1).Value;
			}
			
			Result.SetBonusItem(BonusItems, gold);
			Result.SetEXP(exp);
			
			Result.gameObject.SetActiveRecursively(true);
			
			// Progress is recorded after rewards are chosen, so the choice above uses the values
			// from before this clear.
			MyInfo.instance.StageClear(AreaIndex, StageIndex);
		}
	}

	/// <summary>
	/// Gives each unit a depth from its screen height. Party members and non-hideable monsters are
	/// sorted by y ascending, then given z 0, 1, 2 in that order, so a lower unit gets a smaller z.
	/// Dead units are set to z 50, but the counter still advances past them.
	/// </summary>
	private void SortUnit()
	{
		int i = 0;
		SortUnits.Clear();
		for(i = 0 ; i < MyInfo.instance.PartyCount ; i++)
		{
			SortUnits.Add(Characters[i]);
		}

		for(i = 0 ; i < Monsters.Count ; i++)
		{
			if(Monsters[i].Hideable == false)
			{
				SortUnits.Add(Monsters[i].GetComponentInChildren<Unit>());
			}
		}
		
		SortUnits.Sort(delegate(Unit unit1, Unit unit2) 
						{
							return unit1.Trans.localPosition.y >= unit2.Trans.localPosition.y ? 1 : -1; 
						});

		float z = 0;
		foreach(Unit unit in SortUnits)
		{
			if(unit.IsDie())
			{
				unit.Trans.localPosition = new Vector3(unit.Trans.localPosition.x, 
														unit.Trans.localPosition.y,
														50);
			}
			else
			{
				unit.Trans.localPosition = new Vector3(unit.Trans.localPosition.x, 
														unit.Trans.localPosition.y,
														z);
			}
			
			z++;
		}
	}
	
	/// <summary>
	/// Jumps to wave val for a boss-driven spawn. IsBossCommand keeps UpdateMonster spawning
	/// instead of advancing. SpawnedCount starts at Monsters.Count - 1: with one monster alive it
	/// starts at 0. Every entry of that wave is marked unspawned.
	/// </summary>
	public void SetBossPhaseIndex(int val)
	{
		IsBossCommand = true;
		
		PhaseIndex = val;
		SpawnedCount = Monsters.Count - 1;
		
		foreach(MonsterInfo monsterinfo in CurrentStage[PhaseIndex].MonsterInfoList)
		{
			monsterinfo.Spawned = false;
		}
	}

	/// <summary>
	/// Respawns only the Normal grade entries of the given wave. The count restarts at 0 and the
	/// timer restarts, so spawn delays count from this call.
	/// </summary>
	public void SummonMonster(int phasenum)
	{
		PhaseIndex		= phasenum;
		SpawnedCount	= 0;
		IsBossCommand	= true;
		
		foreach(MonsterInfo monsterinfo in CurrentStage[PhaseIndex].MonsterInfoList)
		{
			if(monsterinfo.Monster.Grade == Ralratia.Monster.GradeType.Normal)
			{
				monsterinfo.Spawned = false;
			}
		}
		
		SpawnTimer.Restart();
	}

	private void CreatePhasePopup()
	{
		// The wave number is shown 1-based: PhaseIndex 0 reads as wave 1 of PhaseCount.
		string wave 		= string.Empty + (PhaseIndex + 1);
		string totalwave 	= string.Empty + CurrentStage.PhaseCount;
		
		PhasePopup = Object.Instantiate(Popup_Phase_Prefab) as GameObject;
		PhasePopup.GetComponentInChildren<Popup_Wave>().SetPopup(wave, totalwave);
		PhasePopup.transform.parent			= this.transform;
		PhasePopup.transform.localScale 	= new Vector3(1, 1, 1);
		PhasePopup.transform.localPosition	= new Vector3(0, 0, -150);
		
		// Inventory and slot data are saved at each wave change.
		MyInfo.instance.SaveInvenData();
		ALVIVEXPlayerPrefs.instance.Save(MyInfo.instance.SlotNum);
	}

	private void UpdateMonster()
	{
		int i = 0;
		// Monsters are walked from the end so RemoveAt keeps lower indexes valid. A finger that
		// pointed at a removed index has its entry reset to -1; only the first such finger is
		// reset.
		for(i = Monsters.Count-1 ; i >= 0 ; i--)
		{
			UnitMonster unit = Monsters[i];
			if(unit.CurrentState == StateMachine.USType.Disappear)
			{
				foreach(var item in CollisionMonsters)
				{
					if(item.Value == i)
					{
						CollisionMonsters[item.Key] = -1;
						break;
					}
				}

				// A boss or semi-boss death marks the stage for clearing and sets SpawnedCount to
				// the wave total, so no more spawns start. It also counts as half the target for
				// the reward ratio: with a total of 20 it adds 10.
				if(unit.Grade == Ralratia.Monster.GradeType.Boss || unit.Grade == Ralratia.Monster.GradeType.SemiBoss)
				{
					IsBossDie = true;
					IsBossCommand = false;
					
					SpawnedCount = CurrentStage[PhaseIndex].MonsterInfoCount;
					
					ClearMonsterCnt += TotalMonsterCnt/2;
				}
				else
				{
					ClearMonsterCnt += 1.0f;
				}

				Monsters.RemoveAt(i);
				Destroy(unit.gameObject);
			}
		}

		// After a boss death the stage clears as soon as the remaining monsters are gone.
		if(IsBossDie && Monsters.Count == 0)
		{
			StageClear();
			return;
		}

		// When a wave is fully spawned and no boss spawn is running, the next wave starts only
		// once the field is empty. Otherwise another spawn is attempted each frame.
		if(CurrentStage[PhaseIndex].MonsterInfoCount == SpawnedCount && !IsBossCommand)
		{
			if(Monsters.Count == 0)
			{
				PhaseIndex++;
				// The stage clears after the last wave, or after any emptied wave once a boss has
				// been spawned. The next wave otherwise resets the count, shows the wave popup
				// unless a boss has spawned, clears Spawned flags and restarts the timer.
				if(PhaseIndex == CurrentStage.PhaseCount || IsBossStage)
				{
					StageClear();
				}
				else
				{
					SpawnedCount = 0;

					if(IsBossStage == false)
					{
						CreatePhasePopup();
					}

					foreach(MonsterInfo monsterinfo in CurrentStage[PhaseIndex].MonsterInfoList)
					{
						monsterinfo.Spawned = false;
					}
					
					SpawnTimer.Restart();
				}
			}
		}
		else
		{
			CreateMonster();
		}
	}

	private void CreateMonster()
	{
		// Screen space is split into strips of width (Width - 150) / 4. Example: Width 1280 gives
		// 282.5. The y span runs from the bottom of the screen up to LimitPosMaxY.
		float width 	= (MultiResolution.instance.Width - 150.0f) * 0.25f;
		float height	= MultiResolution.instance.Height * 0.5f + LimitPosMaxY;
		// In a boss stage the boss stays on the field, so ctnum = 1 removes it from both the
		// spawned and alive counts.
		int ctnum = IsBossStage ? 1 : 0;
		//4 line spawn
		foreach(MonsterInfo monsterinfo in CurrentStage[PhaseIndex].MonsterInfoList)
		{
			// Once the wave's count is reached (after the offset), any boss-driven spawn is marked
			// finished and no monster is made.
			if(CurrentStage[PhaseIndex].MonsterInfoCount <= SpawnedCount - ctnum)
			{
				if(IsBossCommand)
				{
					IsBossCommand = false;
				}
				return;
			}

			// An entry spawns only if not yet spawned, the alive count (minus the offset) is below
			// its SpawnLimit, and the timer has reached its SpawnDelay. Example: SpawnLimit 3 with
			// 3 monsters alive waits.
			if(monsterinfo.Spawned || monsterinfo.SpawnLimit <= Monsters.Count-ctnum || SpawnTimer.CurrentTime < monsterinfo.SpawnDelay)
			{
				continue;
			}
			
			UnitMonster newobj 			= monsterinfo.Monster.Instance;
			// A null instance ends this call without counting a spawn, so the entry is tried again
			// next frame.
			if(newobj == null) return;

			newobj.Name					= monsterinfo.Monster.ID;
			newobj.Level				= monsterinfo.Monster.LevelInfo.Lv;
			newobj.Grade				= monsterinfo.Monster.Grade;
			if(newobj.Grade == Monster.GradeType.Boss || newobj.Grade == Monster.GradeType.SemiBoss)
			{
				IsBossStage = true;
			}
			newobj.Role					= monsterinfo.Monster.Role;
			newobj.ObjectType			= UOBJ_Type.Monster;
			newobj.AttType				= monsterinfo.Monster.AttType;
			
			// Stats scale the level values by (1 + weight), with DR and DMG rounded half up.
			// Example: HP 1000 with weight 0.2 gives 1200; DR 10 with DR_Weight 0.25 gives
			// (int)(12.5 + 0.5) = 13.
			newobj.MaxHP				= newobj.BasicHP	= newobj.HP 	= monsterinfo.Monster.LevelInfo.HP * (1.0f + monsterinfo.HP_Weight);
			newobj.BasicDR				= newobj.DR			= (int)(monsterinfo.Monster.LevelInfo.DR * (1.0f + monsterinfo.DR_Weight) + 0.5f);
			newobj.BasicDMG				= newobj.DMG		= (int)(monsterinfo.Monster.LevelInfo.DMG * (1.0f + monsterinfo.HP_Weight) + 0.5f);
			
			newobj.AttRange				= monsterinfo.Monster.LevelInfo.AttRange;
			newobj.DamageRange			= monsterinfo.Monster.LevelInfo.DamageRange;
			newobj.AttTime				= monsterinfo.Monster.LevelInfo.AttTime;
			
			newobj.MoveSpd				= monsterinfo.Monster.LevelInfo.MoveSpd;	
			
			newobj.MonsterAISkill		= MonsterAIManager.instance.GetAISkill(newobj.Name);
			newobj.MonsterAggroInfo		= MonsterAIManager.instance.GetAITargeting(monsterinfo.Monster.AITargeting);
					
			newobj.SpawnType			= (StateMachine.UnitSpawnType)monsterinfo.SpawnType;
			
			newobj.DropItemID			= monsterinfo.DropItemID;
			newobj.DropItemQuantity		= monsterinfo.DropItemQuantity;
			newobj.DropItemRate			= monsterinfo.DropItemRate;

			// Drop item IDs 4 to 8 are checked against the RewardBox backpack, and 9 and up
			// against Etc. A full backpack sets the drop rate to 0 so AppearDropItem never drops
			// them.
			if(4 <= newobj.DropItemID && newobj.DropItemID < 9)
			{
				if(MyInfo.instance.IsFullBackpack(MyInfo.InventoryType.RewardBox))
				{
					newobj.DropItemRate = 0;
				}
			}
			else if(9 <= newobj.DropItemID)
			{
				if(MyInfo.instance.IsFullBackpack(MyInfo.InventoryType.Etc))
				{
					newobj.DropItemRate = 0;
				}
			}
			
			newobj.DropItemGroup		= monsterinfo.DropItemGroup;
			
			// Aggro toward each party member starts at the value its role has in the monster's
			// targeting table.
			foreach(Unit character in Characters)
			{
				newobj.InitAggro(character, newobj.MonsterAggroInfo.InitAggro[character.Role]);
			}

			float xpos 		= 0.0f;
			float ypos		= Random.Range(0.0f, height) - MultiResolution.instance.Height * 0.5f;
			// With a strip width of 282.5 and a Width of 1280, x ranges are roughly: OutsideLeft
			// -960 to -677.5, SideLeft -565 to -282.5, CenterLeft -282.5 to 0, CenterRight, Random
			// and InSide 0 to 282.5, SideRight 282.5 to 565, OutsideRight 640 to 922.5. CenterDown
			// keeps x at 0 and puts y at the bottom limit.
			switch(monsterinfo.SpawnRange)
			{
				case MonsterInfo.SpawnRangeType.OutsideLeft:
					xpos 		= Random.Range(0.0f, width) - MultiResolution.instance.Width * 0.75f;
					break;

				case MonsterInfo.SpawnRangeType.SideLeft:
					xpos 		= Random.Range(0.0f, width) - width * 2.0f;
					break;

				case MonsterInfo.SpawnRangeType.CenterLeft:
					xpos 		= Random.Range(0.0f, width) - width * 1.0f;
					break;

				case MonsterInfo.SpawnRangeType.CenterRight:
					xpos 		= Random.Range(0.0f, width);
					break;
					
				case MonsterInfo.SpawnRangeType.CenterDown:
					ypos = -MultiResolution.instance.Height / 2.0f + LimitPosMaxY;
					break;

				case MonsterInfo.SpawnRangeType.SideRight:
					xpos 		= Random.Range(0.0f, width) + width * 1.0f;
					break;

				case MonsterInfo.SpawnRangeType.OutsideRight:
					xpos 		= Random.Range(0.0f, width) + MultiResolution.instance.Width * 0.5f;
					break;
				
				case MonsterInfo.SpawnRangeType.Random:
				case MonsterInfo.SpawnRangeType.InSide:
					xpos 		= Random.Range(0.0f, width);
					break;
			}
			
			newobj.transform.parent				= MonsterParent.transform;
			newobj.transform.localPosition		= new Vector3(xpos, ypos, 0);
			newobj.transform.localScale			= new Vector3(1, 1, 1);
			
			Monsters.Add(newobj);
			
			monsterinfo.Spawned = true;
			
			SpawnedCount++;
			
			// One spawn per call, and so one per frame, spreads out monsters whose delays pass on
			// the same frame.
			return;
		}
	}

	/// <summary>
	/// Revives the party after game over. Slots come back disabled, and members are restored to
	/// full HP with targets released and skill icons set to full cooldown. They get the rebirth
	/// buff for 5.0 with Unbeatable set. Monsters lose invulnerability and targets, and their AI
	/// timers restart.
	/// </summary>
	public void ContinueButton()
	{
		IsAllDie		= false;
		IsStageOver		= false;
		
		for(int i = 0 ; i < MyInfo.instance.PartyCount ; i++)
		{
			PartySlots[i].SetActiveRecursively(true);
			PartySlots[i].GetComponent<PartySlot>().SetState(PartySlot.SlotState.Disabled);
		}
		
		AllButton.gameObject.SetActiveRecursively(true);
		
		foreach(UnitCharacter unit in Characters)
		{
			unit.Draging = false;

			ResetTarget_Character(unit);
			unit.ReleaseTarget();
			unit.InitSlot();
			
			unit.HP = unit.MaxHP;
			unit.HealthUI.HealthPower = unit.MaxHP;
			if(unit.HealthIcon != null)
			{
				unit.HealthIcon.HealthPower = unit.MaxHP;
			}
			
			unit.ModelCostume.FaceNormal();
			
			unit.StateTransition(StateMachine.USType.Idle, Unit.TransitionType.Change);
			unit.StateTransition(StateMachine.USType.Buff_Rebirth, Unit.TransitionType.ExclusiveAdd, 5.0f);
			unit.Unbeatable = true;
			
			FindSkillIcon(unit.Name).BeFullCoolTime();
		}
		
		RefreshPartySlot();
		
		foreach(UnitMonster unit in Monsters)
		{
			unit.Unbeatable = false;
			unit.ReleaseTarget();
			unit.InitSlot();
			
			// Monsters named with Dragon keep the state StageOver gave them; all others return to
			// idle.
			if(!unit.Name.Contains("Dragon"))
			{
				unit.StateTransition(StateMachine.USType.Idle, Unit.TransitionType.Change);
			}
			
			unit.InitAiTimer();
		}
		
		GameOver.gameObject.SetActiveRecursively(false);
		
		MenuBtn.SetActiveRecursively(true);
		if(MyInfo.instance.IsSoulShotDMG())
		{
			SoulShotBtn.gameObject.SetActiveRecursively(true);
		}

		// Continues are counted per stage, or per dungeon stage as stored in PlayerPrefs.
		if(_GameType == Ralratia.GameType.Game_Type_Single)
		{
			StatisticsInfo.instance.AddStageContinuecnt();
		}
		else if(_GameType == Ralratia.GameType.Game_Type_Dungeon)
		{
			StatisticsInfo.instance.AddDungeonContinuecnt(PlayerPrefs.GetInt("DungeonStage"));
		}


		InputManager.instance.Locked = false;
		BGMManager.instance.Play(BGMNum);
	}
	
	public void RestartButton()
	{
		InputManager.instance.Locked = true;

		// The chosen time scale is restored before reloading, and Start runs the stage again from
		// scratch.
		Time.timeScale = CurTimeScale;
		Ralratia.Utils.LoadLevelAsync("PlayStage");
	}
	
	
	
	///////////////////////////////////////////////////////////////////////////
	// <skill> targeting
	///////////////////////////////////////////////////////////////////////////
	// <skill> targeting - function - transfer aggro
	public void AddMonsterTransferAggro(Unit target, float rate, float time)
	{
		// Every monster in the list gets the transfer state, dead or alive, unlike the other group
		// effects below, which skip dead monsters.
		Unit unit;
		
		foreach(UnitMonster monster in Monsters)
		{
			
			unit = monster;
			unit.StateTransition(StateMachine.USType.TransferAggro, Unit.TransitionType.ExclusiveAdd, target, rate, time);
		}
	}
	
	// <skill> targeting - function - debuff hp max
	public void AddAllHPMaxBuff_Monster(int addhpmax, float time, bool debuff)
	{
		foreach(UnitMonster monster in Monsters)
		{
			if(monster.IsDie() == false)
			{
				monster.AddHPMaxBuff(addhpmax, time, debuff);
			}
		}
	}
	
	/// <summary>
	/// Area variants compare the 2D distance from center to CurPos2D with range, inclusive, and
	/// ignore z. Example: range 100 reaches a monster exactly 100 away. The other Area methods
	/// below follow the same pattern.
	/// </summary>
	public void AddAreaHPMaxBuff_Monster(Vector3 center, float range, int addhpmax, float time, bool debuff)
	{
		float dis;
		Vector2 center2d = new Vector2(center.x, center.y);
		foreach(UnitMonster monster in Monsters)
		{
			dis = Vector2.Distance(center2d, monster.CurPos2D);
			if(dis <= range && monster.IsDie() == false)
			{
				monster.AddHPMaxBuff(addhpmax, time, debuff);
			}
		}
	}
	
	// <skill> targeting - function - debuff dmg
	public void AddAllDMGBuff_Monster(int adddmg, float time, bool debuff)
	{
		foreach(UnitMonster monster in Monsters)
		{
			if(monster.IsDie() == false)
			{
				monster.AddDMGBuff(adddmg, time, debuff);
			}
		}
	}
	
	public void AddAreaDMGBuff_Monster(Vector3 center, float range, int adddmg, float time, bool debuff)
	{
		float dis;
		Vector2 center2d = new Vector2(center.x, center.y);
		foreach(UnitMonster monster in Monsters)
		{
			dis = Vector2.Distance(center2d, monster.CurPos2D);
			if(dis <= range && monster.IsDie() == false)
			{
				monster.AddDMGBuff(adddmg, time, debuff);
			}
		}
	}
	
	// <skill> targeting - function - debuff dr
	public void AddAllDRBuff_Monster(int adddr, float time, bool debuff)
	{
		foreach(UnitMonster monster in Monsters)
		{
			if(monster.IsDie() == false)
			{
				monster.AddDRBuff(adddr, time, debuff);
			}
		}
	}
	
	public void AddAreaDRBuff_Monster(Vector3 center, float range, int adddr, float time, bool debuff)
	{
		float dis;
		Vector2 center2d = new Vector2(center.x, center.y);
		foreach(UnitMonster monster in Monsters)
		{
			dis = Vector2.Distance(center2d, monster.CurPos2D);
			if(dis <= range && monster.IsDie() == false)
			{
				monster.AddDRBuff(adddr, time, debuff);
			}
		}
	}
	
	// <skill> targeting - function - debuff criticaldmg
	public void AddAllCriticalDMGBuff_Monster(float adddmg, float time, bool debuff)
	{
		foreach(UnitMonster monster in Monsters)
		{
			if(monster.IsDie() == false)
			{
				monster.AddCriticalDMGBuff(adddmg, time, debuff);
			}
		}
	}

	public void AddAreaCriticalDMGBuff_Monster(Vector3 center, float range, float adddmg, float time, bool debuff)
	{
		float dis;
		Vector2 center2d = new Vector2(center.x, center.y);
		foreach(UnitMonster monster in Monsters)
		{
			dis = Vector2.Distance(center2d, monster.CurPos2D);
			if(dis <= range && monster.IsDie() == false)
			{
				monster.AddCriticalDMGBuff(adddmg, time, debuff);
			}
		}
	}
	
	// <skill> targeting - function - debuff criticalrate
	public void AddAllCriticalRateBuff_Monster(int percentage, float time, bool debuff)
	{
		foreach(UnitMonster monster in Monsters)
		{
			if(monster.IsDie() == false)
			{
				monster.AddCriticalRateBuff(percentage, time, debuff);
			}
		}
	}
	
	public void AddAreaCriticalRateBuff_Monster(Vector3 center, float range, int percentage, float time, bool debuff)
	{
		float dis;
		Vector2 center2d = new Vector2(center.x, center.y);
		foreach(UnitMonster monster in Monsters)
		{
			dis = Vector2.Distance(center2d, monster.CurPos2D);
			if(dis <= range && monster.IsDie() == false)
			{
				monster.AddCriticalRateBuff(percentage, time, debuff);
			}
		}
	}
	
	// <skill> targeting - function - debuff evasion
	public void AddAllEvasionBuff_Monster(int percentage, float time, bool debuff)
	{
		foreach(UnitMonster monster in Monsters)
		{
			if(monster.IsDie() == false)
			{
				monster.AddEvasionBuff(percentage, time, debuff);
			}
		}
	}
	
	public void AddAreaEvasionBuff_Monster(Vector3 center, float range, int percentage, float time, bool debuff)
	{
		float dis;
		Vector2 center2d = new Vector2(center.x, center.y);
		foreach(UnitMonster monster in Monsters)
		{
			dis = Vector2.Distance(center2d, monster.CurPos2D);
			if(dis <= range && monster.IsDie() == false)
			{
				monster.AddEvasionBuff(percentage, time, debuff);
			}
		}
	}

	// <skill> targeting - function - buff shield
	public void AddAllShieldBuff_Monster(int hp, float time)
	{
		foreach(UnitMonster monster in Monsters)
		{
			if(monster.IsDie() == false)
			{
				monster.AddShieldBuff(hp, time);
			}
		}
	}
	
	public void AddAreaShieldBuff_Monster(Vector3 center, float range, int hp, float time)
	{
		float dis;
		Vector2 center2d = new Vector2(center.x, center.y);
		foreach(UnitMonster monster in Monsters)
		{
			dis = Vector2.Distance(center2d, monster.CurPos2D);
			if(dis <= range && monster.IsDie() == false)
			{
				monster.AddShieldBuff(hp, time);
			}
		}
	}

	public void AddAllHealBuff_Monster(Unit attacker, int heal, float time, float cycle)
	{
		foreach(UnitMonster monster in Monsters)
		{
			if(monster.IsDie() == false)
			{
				monster.AddHealBuff(attacker, heal, time, cycle);
			}
		}
	}
	
	public void AddAreaHealBuff_Monster(Unit attacker, Vector3 center, float range, int heal, float time, float cycle)
	{
		float dis;
		Vector2 center2d = new Vector2(center.x, center.y);
		foreach(UnitMonster monster in Monsters)
		{
			dis = Vector2.Distance(center2d, monster.CurPos2D);
			if(dis <= range && monster.IsDie() == false)
			{
				monster.AddHealBuff(attacker, heal, time, cycle);
			}
		}
	}
	
	public void AddAllHeal_Monster(Unit attacker, float heal)
	{
		foreach(UnitMonster monster in Monsters)
		{
			if(monster.IsDie() == false)
			{
				monster.AddHeal(attacker, heal);
			}
		}
	}
	
	public void AddAreaHeal_Monster(Unit attacker, Vector3 center, float range, float heal)
	{
		float dis;
		Vector2 center2d = new Vector2(center.x, center.y);
		foreach(UnitMonster monster in Monsters)
		{
			dis = Vector2.Distance(center2d, monster.CurPos2D);
			if(dis <= range && monster.IsDie() == false)
			{
				monster.AddHeal(attacker, heal);
			}
		}
	}

	public void AddAllPoisonSwordDeBuff_Monster(Unit attacker, int damage, float time, float cycle)
	{
		foreach(UnitMonster monster in Monsters)
		{
			if(monster.IsDie() == false)
			{
				monster.AddPoisonSwordDeBuff(attacker, damage, time, cycle);
			}
		}
	}
	
	public void AddAreaPoisonSwordDeBuff_Monster(Unit attacker, Vector3 center, float range, int damage, float time, float cycle)
	{
		float dis;
		Vector2 center2d = new Vector2(center.x, center.y);
		foreach(UnitMonster monster in Monsters)
		{
			dis = Vector2.Distance(center2d, monster.CurPos2D);
			if(dis <= range && monster.IsDie() == false)
			{
				monster.AddPoisonSwordDeBuff(attacker, damage, time, cycle);
			}
		}
	}

	public void AddAllPoisonArrowDeBuff_Monster(Unit attacker, int damage, float time, float cycle)
	{
		foreach(UnitMonster monster in Monsters)
		{
			if(monster.IsDie() == false)
			{
				monster.AddPoisonArrowDeBuff(attacker, damage, time, cycle);
			}
		}
	}
	
	public void AddAreaPoisonArrowDeBuff_Monster(Unit attacker, Vector3 center, float range, int damage, float time, float cycle)
	{
		float dis;
		Vector2 center2d = new Vector2(center.x, center.y);
		foreach(UnitMonster monster in Monsters)
		{
			dis = Vector2.Distance(center2d, monster.CurPos2D);
			if(dis <= range && monster.IsDie() == false)
			{
				monster.AddPoisonArrowDeBuff(attacker, damage, time, cycle);
			}
		}
	}
	
	public void AddAllFlameDeBuff_Monster(Unit attacker, int damage, float time, float cycle)
	{
		foreach(UnitMonster monster in Monsters)
		{
			if(monster.IsDie() == false)
			{
				monster.AddFlameDeBuff(attacker, damage, time, cycle);
			}
		}
	}
	
	public void AddAreaFlameDeBuff_Monster(Unit attacker, Vector3 center, float range, int damage, float time, float cycle)
	{
		float dis;
		Vector2 center2d = new Vector2(center.x, center.y);
		foreach(UnitMonster monster in Monsters)
		{
			dis = Vector2.Distance(center2d, monster.CurPos2D);
			if(dis <= range && monster.IsDie() == false)
			{
				monster.AddFlameDeBuff(attacker, damage, time, cycle);
			}
		}
	}
	
	public void AddAllBleedDeBuff_Monster(Unit attacker, int damage, float time, float cycle)
	{
		foreach(UnitMonster monster in Monsters)
		{
			if(monster.IsDie() == false)
			{
				monster.AddBleedDeBuff(attacker, damage, time, cycle);
			}
		}
	}
	
	public void AddAreaBleedDeBuff_Monster(Unit attacker, Vector3 center, float range, int damage, float time, float cycle)
	{
		float dis;
		Vector2 center2d = new Vector2(center.x, center.y);
		foreach(UnitMonster monster in Monsters)
		{
			dis = Vector2.Distance(center2d, monster.CurPos2D);
			if(dis <= range && monster.IsDie() == false)
			{
				monster.AddBleedDeBuff(attacker, damage, time, cycle);
			}
		}
	}
	
	// <skill> targeting - function - knockback
	public void AddAllKnockBack_Monster(Vector3 center, float knockbackVal)
	{
		foreach(UnitMonster monster in Monsters)
		{
			if(monster.IsDie() == false)
			{
				// Only center.x is passed, so the knockback source is given by its horizontal
				// position alone.
				monster.AddKnockBack(center.x, knockbackVal);
			}
		}
	}

	public void AddAreaKnockBack_Monster(Vector3 center, float range, float knockbackVal)
	{
		float dis;
		Vector2 center2d = new Vector2(center.x, center.y);
		foreach(UnitMonster monster in Monsters)
		{
			dis = Vector2.Distance(center2d, monster.CurPos2D);
			if(dis <= range && monster.IsDie() == false)
			{
				monster.AddKnockBack(center.x, knockbackVal);
			}
		}
	}
	
	// <skill> targeting - function - knockdown
	public void AddAllKnockDown_Monster(Vector3 center, float time)
	{
		foreach(UnitMonster monster in Monsters)
		{
			if(monster.IsDie() == false)
			{
				monster.AddKnockDown(center.x, time);
			}
		}
	}

	public void AddAreaKnockDown_Monster(Vector3 center, float range, float time)
	{
		float dis;
		Vector2 center2d = new Vector2(center.x, center.y);
		foreach(UnitMonster monster in Monsters)
		{
			dis = Vector2.Distance(center2d, monster.CurPos2D);
			if(dis <= range && monster.IsDie() == false)
			{
				monster.AddKnockDown(center.x, time);
			}
		}
	}

	// <skill> targeting - function - debuff stun
	public void AddAllStun_Monster(float time)
	{
		foreach(UnitMonster monster in Monsters)
		{
			if(monster.IsDie() == false)
			{
				monster.AddStun(time);
			}
		}
	}

	public void AddAreaStun_Monster(Vector3 center, float range, float time)
	{
		float dis;
		Vector2 center2d = new Vector2(center.x, center.y);
		foreach(UnitMonster monster in Monsters)
		{
			dis = Vector2.Distance(center2d, monster.CurPos2D);
			if(dis <= range && monster.IsDie() == false)
			{
				monster.AddStun(time);
			}
		}
	}
	
	// <skill> targeting - function - debuff slow
	public void AddAllColdSlow_Monster(int speed, float time)
	{
		foreach(UnitMonster monster in Monsters)
		{
			if(monster.IsDie() == false)
			{
				monster.AddColdSlow(speed, time);
			}
		}
	}

	public void AddAreaColdSlow_Monster(Vector3 center, float range, int speed, float time)
	{
		float dis;
		Vector2 center2d = new Vector2(center.x, center.y);
		foreach(UnitMonster monster in Monsters)
		{
			dis = Vector2.Distance(center2d, monster.CurPos2D);
			if(dis <= range && monster.IsDie() == false)
			{
				monster.AddColdSlow(speed, time);
			}
		}
	}
	
	// <skill> targeting - function - debuff flame damage
	public void AddAllFlameDamage_Monster(Unit attacker, float damage)
	{
		foreach(UnitMonster monster in Monsters)
		{
			if(monster.IsDie() == false)
			{
				monster.AddFlameDamage(attacker, damage);
			}
		}
	}
	
	public void AddAreaFlameDamage_Monster(Unit attacker, Vector3 center, float range, float damage)
	{
		float dis;
		Vector2 center2d = new Vector2(center.x, center.y);
		foreach(UnitMonster monster in Monsters)
		{
			dis = Vector2.Distance(center2d, monster.CurPos2D);
			if(dis <= range && monster.IsDie() == false)
			{
				monster.AddFlameDamage(attacker, damage);
			}
		}
	}

	/// <summary>
	/// Region variants keep monsters strictly inside the bound's x and y extents, so a monster
	/// exactly on an edge is not hit; z is ignored.
	/// </summary>
	public void AddRegionFlameDamage_Monster(Unit attacker, Vector3 center, Bounds bound, float damage)
	{
		Vector2 center2d = new Vector2(center.x, center.y);
		foreach(UnitMonster monster in Monsters)
		{
			if(bound.center.x - bound.extents.x < monster.CurPos2D.x && monster.CurPos2D.x < bound.center.x + bound.extents.x)
			{
				if(bound.center.y - bound.extents.y < monster.CurPos2D.y && monster.CurPos2D.y < bound.center.y + bound.extents.y)
				{
					if(monster.IsDie() == false)
					{
						monster.AddFlameDamage(attacker, damage);
					}
				}
			}
		}
	}
	
	// <skill> targeting - function - debuff poison damage
	public void AddAllPoisonDamage_Monster(Unit attacker, float damage)
	{
		foreach(UnitMonster monster in Monsters)
		{
			if(monster.IsDie() == false)
			{
				monster.AddPoisonDamage(attacker, damage);
			}
		}
	}
	
	public void AddAreaPoisonDamage_Monster(Unit attacker, Vector3 center, float range, float damage)
	{
		float dis;
		Vector2 center2d = new Vector2(center.x, center.y);
		foreach(UnitMonster monster in Monsters)
		{
			dis = Vector2.Distance(center2d, monster.CurPos2D);
			if(dis <= range && monster.IsDie() == false)
			{
				monster.AddPoisonDamage(attacker, damage);
			}
		}
	}
	
	public void AddRegionPoisonDamage_Monster(Unit attacker, Vector3 center, Bounds bound, float damage)
	{
		Vector2 center2d = new Vector2(center.x, center.y);
		foreach(UnitMonster monster in Monsters)
		{
			if(bound.center.x - bound.extents.x < monster.CurPos2D.x && monster.CurPos2D.x < bound.center.x + bound.extents.x)
			{
				if(bound.center.y - bound.extents.y < monster.CurPos2D.y && monster.CurPos2D.y < bound.center.y + bound.extents.y)
				{
					if(monster.IsDie() == false)
					{
						monster.AddPoisonDamage(attacker, damage);
					}
				}
			}
		}
	}
	
	// <skill> targeting - function - damage
	public void AddAllDamage_Monster(Unit attacker, float damage)
	{
		foreach(UnitMonster monster in Monsters)
		{
			if(monster.IsDie() == false)
			{
				monster.AddDamage(attacker, damage, DamageType.Normal);
			}
		}
	}
	
	public void AddAreaDamage_Monster(Unit attacker, Vector3 center, float range, float damage)
	{
		float dis;
		Vector2 center2d = new Vector2(center.x, center.y);
		foreach(UnitMonster monster in Monsters)
		{
			dis = Vector2.Distance(center2d, monster.CurPos2D);
			if(dis <= range && monster.IsDie() == false)
			{
				monster.AddDamage(attacker, damage, DamageType.Normal);
			}
		}
	}

	public void AddRegionDamage_Monster(Unit attacker, Vector3 center, Bounds bound, float damage)
	{
		Vector2 center2d = new Vector2(center.x, center.y);
		foreach(UnitMonster monster in Monsters)
		{
			if(bound.center.x - bound.extents.x < monster.CurPos2D.x && monster.CurPos2D.x < bound.center.x + bound.extents.x)
			{
				if(bound.center.y - bound.extents.y < monster.CurPos2D.y && monster.CurPos2D.y < bound.center.y + bound.extents.y)
				{
					if(monster.IsDie() == false)
					{
						monster.AddDamage(attacker, damage, DamageType.Normal);
					}
				}
			}
		}
	}

	/// <summary>
	/// Skips the drop when the monster's group has already dropped or when in the last wave. Group
	/// 0 is never recorded, so ungrouped monsters can drop repeatedly.
	/// </summary>
	public void AppearDropItem(UnitMonster monster)
	{
		if(DropItemGroups.Contains(monster.DropItemGroup) || PhaseIndex >= CurrentStage.PhaseCount-1)
		{
			return;
		}

		// Random.Range(0, 100) gives 0 to 99, so a DropItemRate of 30 drops on 30 of 100 values,
		// and a rate of 0 never drops.
		int rate = Random.Range(0, 100);
		if(rate >= monster.DropItemRate)
		{
			return;
		}
		
		if(monster.DropItemGroup != 0)
		{
			DropItemGroups.Add(monster.DropItemGroup);
		}
		
		DropItemData dropitem = ItemManager.instance.DropItems[monster.DropItemID];
		DropItem newobj = (Object.Instantiate(Resources.Load(dropitem.Prefab)) as GameObject).GetComponent<DropItem>();
		
		newobj.transform.parent 	= RootGame;
		
		Vector3 pos					= monster.transform.localPosition;
		// The drop's x is clamped to the play limits so it stays reachable; y keeps the monster's
		// value.
		if(pos.x < LimitPosMinX)
		{
			pos.x = LimitPosMinX;
		}
		else if(pos.x > LimitPosMaxX)
		{
			pos.x = LimitPosMaxX;
		}
		newobj.transform.localPosition = pos;
		
		newobj.transform.localScale	= new Vector3(1, 1, 1);
		
		newobj.DropItemID			= monster.DropItemID;
		newobj.Quantity				= monster.DropItemQuantity;
		newobj.Type					= dropitem.Type;
		newobj.ApplyTiming			= dropitem.ApplyTiming;
		
		DropItems.Add(newobj);
	}
	
	/// <summary>
	/// Returns true when the first living character within MinCollisionDistance picks the item up.
	/// Clear-timing items add to GetGolds, or to GetItems merged by ID. Other items act at once:
	/// Potion refills HP and Cooltime refills the skill.
	/// </summary>
	public bool DropItemCollisionCheck(DropItem dropItem)
	{
		Vector2 dropposition = new Vector2(dropItem.transform.localPosition.x, dropItem.transform.localPosition.y);
		foreach(UnitCharacter unit in Characters)
		{
			if(unit.IsDie() == true) continue;
			
			if(Vector2.Distance(dropposition, unit.CurPos2D) <= dropItem.MinCollisionDistance)
			{
				if(dropItem.ApplyTiming == DropItemData.ApplyTimingType.Clear)
				{
					if(dropItem.Type == "Gold")
					{
						GetGolds += dropItem.Quantity;
					}
					else
					{
						for(int i = 0 ; i < GetItems.Count ; i++)
						{
							GetItem item = GetItems[i];
							// Adding to an existing entry of the same ID returns immediately, so
							// one GetItem per ID is kept.
							if(item.GetItemID == dropItem.DropItemID)
							{
								item.Quantity += dropItem.Quantity;
								return true;
							}							
						}
						
						GetItems.Add(new GetItem(dropItem.DropItemID, dropItem.Quantity));
					}
				}
				else
				{
					if(dropItem.Type == "Potion")
					{
						unit.HP = unit.MaxHP;
						unit.HealthUI.HealthPower = unit.MaxHP;
						if(unit.HealthIcon != null)
						{
							unit.HealthIcon.HealthPower = unit.MaxHP;
						}
					}
					else if(dropItem.Type == "Cooltime")
					{
						FindSkillIcon(unit.Name).BeFullCoolTime();
					}
				}
				
				dropItem.CreateGetEffect(unit);
								
				return true;
			}
		}
		return false;
	}

	private void ClearDropItem()
	{
		// The list is walked from the end so RemoveAt does not skip entries.
		for(int i = DropItems.Count-1 ; i >= 0 ; i--)
		{
			DropItem dropitem = DropItems[i];
			DropItems.RemoveAt(i);
			
			Destroy(dropitem.gameObject);
			Destroy(dropitem);
		}
	}

	private void UpdateDropItem()
	{
		int posnum = -1;
		
		for(int i = DropItems.Count-1 ; i >= 0 ; i--)
		{
			DropItem dropitem	= DropItems[i];
			Vector3 pos 		= dropitem.CurPos;
			
			// A vanishing item is removed, and a finger that pointed at its index has its entry
			// reset to -1. UpdateDrag is rerun for that finger at the item's last position so its
			// line retargets.
			if(dropitem.Disappear)
			{
				DropItems.RemoveAt(i);
				Destroy(dropitem.gameObject);
				
				foreach(var item in CollisionDropItems)
				{
					if(item.Value == i)
					{
						posnum = item.Key;
						CollisionDropItems[item.Key] = -1;
						break;
					}
				}
				
				if(posnum >= 0)
				{
					UpdateDrag(posnum, pos);
				}
			}
			else if(DropItemCollisionCheck(dropitem))
			{
				SFXManager.instance.PlaySound((int)SFXList.SFX_Get_Item);
				
				DropItems.RemoveAt(i);

				Destroy(dropitem.gameObject);
				Destroy(dropitem);
			}
		}
	}
	
	/// <summary>
	/// Dispatches on the request that just finished. The connect popup is destroyed at the end of
	/// each path.
	/// </summary>
	public void ReceiveDone()
	{
		if(NetworkManager.instance._lastProcess == Ralratia.NetworkProcess.CashIndex)
		{
			SFXManager.instance.PlaySound((int)SFXList.SFX_Trade);
			
			// The server's cash balance replaces the local value. For a rebirth purchase, one item
			// of the bundle is used at once to revive and any remainder goes to the inventory.
			// Example: a bundle of 3 adds 2.
			MyInfo.instance.Cash = (uint)NetworkManager.instance._cashInfo;
			
			if(NetworkManager.instance._use_cash_type == UseCashType.Use_BuyItem)
			{
				Item rebirth = ItemManager.instance.GetRebirthItem().Copy();
				if(rebirth != null)
				{
					StatisticsInfo.instance.Use_Cash_Buy_Item(rebirth, NetworkManager.instance._useCashVal);
					
					rebirth.BundleCount--;
					
					if(rebirth.BundleCount > 0)
					{
						MyInfo.instance.AddItem(rebirth);
					}
					
					RebirhCharacer(RebirthCharacterNum);
					
					InputManager.instance.Locked = false;
					this.Pause.SetBGPopupPosZ(0.0f);
				}
			}
		}
		else if(NetworkManager.instance._lastProcess == NetworkProcess.GetBuyItemList)
		{
			// Only sets the flag; Update picks the rebirth entry out of the list on the next
			// frame.
			bGetItemList = true;
		}
		else if(NetworkManager.instance._lastProcess == Ralratia.NetworkProcess.BuyItem)
		{
			RebirhCharacer(RebirthCharacterNum);
			
			InputManager.instance.Locked = false;
			this.Pause.SetBGPopupPosZ(0.0f);
		}
		else if(NetworkManager.instance._lastProcess == Ralratia.NetworkProcess.ReqBuyItemAndroid)
		{
			//	测试状态下
			if(Settings.instance._emulater)
			{
				// The emulator skips the store; Update sees RequestBuyItem and sends the
				// registration itself.
				RequestBuyItem = true;
				
				this.Pause.SetBGPopupPosZ(0.0f);
			}
			else
			{
				// Real devices hand the purchase to the vendor's store call with the pay code, and
				// store results come back through the callbacks at the end of this class.
				GameObject gameobject	= GameObject.Find("RalratiaADListener");
				gameobject.GetComponent<RalratiaADListener>().m_reciveOBJ = this.gameObject;
				if(Settings.instance._vendor == Vendor.Android)
				{
					RalratiaADBinding.PopPurchaseTStore(gameobject, NetworkManager.instance.retPayCode, string.Empty);
				}
				else if(Settings.instance._vendor == Vendor.KT)
				{
					RalratiaADBinding.PopPurchaseKTStore(gameobject, Settings.instance._appID, NetworkManager.instance.retPayCode);
				}
				else if(Settings.instance._vendor == Vendor.LGU)
				{
					RalratiaADBinding.PopPurchaseLGUStore(gameobject, NetworkManager.instance.retPayCode);
				}
			}
		}
		else if(NetworkManager.instance._lastProcess == Ralratia.NetworkProcess.RegBuyItemAndroid)
		{
			RequestBuyItem	= false;
			
			// A registration after a failed purchase shows the buy result popup instead of
			// reviving.
			if(m_bBuySuccess)
			{
				RebirhCharacer(RebirthCharacterNum);
				
				InputManager.instance.Locked = false;
				this.Pause.SetBGPopupPosZ(0.0f);
			}
			else
			{
				CreateBuyResultPopup();
			}
		}
		else if(NetworkManager.instance._lastProcess == NetworkProcess.StageCompetitionClear)
		{
			if(CurrentStage.Item_Normal > 0)
			{
				Ralratia.Item item = ItemManager.instance.GetItem(CurrentStage.Item_Normal).Copy();
				item.BundleCount = CurrentStage.Item_Normal_Count;
				
				MyInfo.InventoryType type = MyInfo.instance.GetBackpackType(item);
				if(!MyInfo.instance.IsFullBackpack(type))
				{
					BonusItems.Add(item);
				}	
			}
			
			// The competition item is added only while today's reward count is below the daily
			// maximum and its backpack has room.
			if(NetworkManager.instance._day_user_reward_end < NetworkManager.instance._day_max_reward_num)
			{
				if(CurrentStage.Item_Competition > 0)
				{
					Ralratia.Item item = ItemManager.instance.GetItem(CurrentStage.Item_Competition).Copy();
					
					MyInfo.InventoryType type = MyInfo.instance.GetBackpackType(item);
					if(!MyInfo.instance.IsFullBackpack(type))
					{
						BonusItems.Add(item);
					}
				}
			}

			Result.SetBonusItem(BonusItems, 0);
							
			ALVIVEXPlayerPrefs.instance.Save(MyInfo.instance.SlotNum);
			Result.gameObject.SetActiveRecursively(true);
		}
			
		Object.Destroy(ConnectPopup);
		ConnectPopup = null;
	}
	
	/// <summary>
	/// An ack of -22 on a cash request opens the cash purchase popup. An ack of -50 or lower opens
	/// the exception popup with the server message and exit flag. Anything else opens the network
	/// error popup, which Update handles when it closes.
	/// </summary>
	public void ErrorDone()
	{
		if(NetworkManager.instance._lastProcess == Ralratia.NetworkProcess.CashIndex
		&& NetworkManager.instance._ack == -22)
		{
			CreateBuyCashPopup();
		}
		else if(NetworkManager.instance._ack <= -50)
		{
			CreateExceptiionPopup(NetworkManager.instance.retMessage, NetworkManager.instance._exceptionExit);
		}
		else
		{
			CreateNetErrortPopup(NetworkManager.instance.retMessage);
		}
		
		Object.Destroy(ConnectPopup);
		ConnectPopup = null;
	}
	
	/// <summary>
	/// Time stops while the app is in the background. On return the chosen speed is restored, music
	/// is paused and the pause menu opens, unless already paused or the stage has ended.
	/// </summary>
	void OnApplicationPause(bool pause) 
	{
		if(pause) 
		{
			Time.timeScale = 0;
		} 
		else 
		{
			Time.timeScale = MyInfo.instance.CurTimeScale;
			BGMManager.instance.Pause();
			
			if(!GamePause && !IsStageOver && !IsStageClear)
			{
				PauseButton();
			}			
		}
	}
	
	/// <summary>
	/// Stores the item sequence in the IAP save as a result-1 record with no error codes.
	/// </summary>
	public void ItemQueryComplete()
	{
		ALVIVEXPlayerPrefs.instance._iapSave._send_buy_seq 			= (uint)NetworkManager.instance._itemSeq;
		ALVIVEXPlayerPrefs.instance._iapSave._send_error_code		= 0;
		ALVIVEXPlayerPrefs.instance._iapSave._send_sub_error_code	= 0;
		ALVIVEXPlayerPrefs.instance._iapSave._send_buy_result		= 1;
		ALVIVEXPlayerPrefs.instance.IapSave();
	}
	
	/// <summary>
	/// Reports a successful purchase with _retBuySeq. The saved IAP record is zeroed right after
	/// the report is started.
	/// </summary>
	public void ItemPurchaseComplete(int iResult)
	{
		m_bBuySuccess = true;
		
		NetworkManager.instance.CreateConnect(
			ReceiveDone, 
			ErrorDone, 
			NetworkProcess.RegBuyItemAndroid,
			NetworkManager.instance._retBuySeq,
			(byte)1,
			0,
			0);
		CreateConnectPopup(StringManager.instance.GetString(StringNum.Request_ItemBuy));
		
		ALVIVEXPlayerPrefs.instance._iapSave._send_buy_seq 			= 0;
		ALVIVEXPlayerPrefs.instance._iapSave._send_error_code		= 0;
		ALVIVEXPlayerPrefs.instance._iapSave._send_sub_error_code	= 0;
		ALVIVEXPlayerPrefs.instance._iapSave._send_buy_result		= 0;
		ALVIVEXPlayerPrefs.instance.IapSave();
	}
	
	public void PurchaseError(int iErrorType, int iErrorCode, int iSubErrorCode)
	{
		// ReceiveDone reads this flag when the registration reply arrives; false shows the buy
		// result popup instead of reviving.
		m_bBuySuccess = false;
		
		// The failure report carries the buy sequence, as the success report does.
		NetworkManager.instance.CreateConnect(
			ReceiveDone, 
			ErrorDone, 
			NetworkProcess.RegBuyItemAndroid,
			NetworkManager.instance._retBuySeq,
			(byte)0,
			iErrorCode,
			iSubErrorCode);
		CreateConnectPopup(StringManager.instance.GetString(StringNum.Request_ItemBuy));
		
		// Unlike the success callbacks, the saved record keeps the item sequence and both error
		// codes, with a failing result.
		ALVIVEXPlayerPrefs.instance._iapSave._send_buy_seq 			= (uint)NetworkManager.instance._itemSeq;
		ALVIVEXPlayerPrefs.instance._iapSave._send_error_code		= (uint)iErrorCode;
		ALVIVEXPlayerPrefs.instance._iapSave._send_sub_error_code	= (uint)iSubErrorCode;
		ALVIVEXPlayerPrefs.instance._iapSave._send_buy_result		= 0;//PURCHASE_RESULT_FAIL
		ALVIVEXPlayerPrefs.instance.IapSave();
	}
	
	/// <summary>
	/// Same success report and record reset as ItemPurchaseComplete, for another vendor's store.
	/// </summary>
	public void KT_Buy_Item_Complete(int iResult)
	{
		m_bBuySuccess = true;
		
		NetworkManager.instance.CreateConnect(
			ReceiveDone, 
			ErrorDone, 
			NetworkProcess.RegBuyItemAndroid,
			NetworkManager.instance._retBuySeq,
			(byte)1,//success
			0, 
			0);
		CreateConnectPopup(StringManager.instance.GetString(StringNum.Request_ItemBuy));
		
		ALVIVEXPlayerPrefs.instance._iapSave._send_buy_seq 			= 0;
		ALVIVEXPlayerPrefs.instance._iapSave._send_error_code		= 0;
		ALVIVEXPlayerPrefs.instance._iapSave._send_sub_error_code	= 0;
		ALVIVEXPlayerPrefs.instance._iapSave._send_buy_result		= 0;
		ALVIVEXPlayerPrefs.instance.IapSave();
	}
	
	public void KT_Buy_Item_Fail()
	{
		// Failure and cancel from this store both go through CancelButton without any report.
		CancelButton();
	}
	
	public void KT_Buy_Item_Cancel()
	{
		CancelButton();
	}
	
	public void LGU_Buy_Item_Fail()
	{
		// A failure from this store shows the network error popup with the failed-purchase text;
		// its cancel goes through CancelButton.
		CreateNetErrortPopup(StringManager.instance.GetString(StringNum.Fail_Buy_Item));
	}
	
	public void LGU_Buy_Item_Cancel()
	{
		CancelButton();
	}
}
