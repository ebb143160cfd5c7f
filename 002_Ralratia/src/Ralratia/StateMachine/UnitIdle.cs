/*
 * Builds and runs the idle state for player characters, PvP units and monsters. Each update checks
 * the current target: a dead target is dropped, and a sword user claims a melee slot. The unit
 * then goes to Approach when it must still move, or to BaseAttack once the attack timer reaches
 * the attack time. With no target, a queued sub-target is promoted. Otherwise characters and
 * monsters search for a new target, while the PvP idle state does nothing.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Ralratia.StateMachine
{
	public static class UnitIdleFactory
	{
		/// <summary>
		/// Returns null for any idle type not listed, so the caller gets no state.
		/// </summary>
		public static IState<USType> CreateIdle(Unit unit, params object[] parameters)
		{
			switch (unit.StateTypes.idleType)
			{
			case UnitIdleType.CharacterIdle:
				return new UnitCharacterIdle(unit, parameters);
			case UnitIdleType.PvPIdle:
				return new UnitPvPIdle(unit, parameters);
			case UnitIdleType.MonsterIdle:
				return new UnitMonsterIdle(unit, parameters);
			default:
				return null;
			}
		}
	}

	/// <summary>
	/// Idle state for player characters. Besides attacking, it manages melee slots when a ranged
	/// unit and a sword target are targeting each other.
	/// </summary>
	public class UnitCharacterIdle : IState<USType>
	{
		private Unit _unit;
		
		public UnitCharacterIdle(Unit unit, params object[] parameters)
		{
			_unit = unit;
		}
		
		public USType StateType
		{
			get { return USType.Idle; }
		}
		
		public void Enter()
		{
			_unit.SetAnimation(UObject.UOBJ_ANI.ani_idle);
		}
		
		public void Update()
		{
			if(_unit.Target != null)
			{
				if(_unit.Target.IsDie() == false)
				{
					if(_unit.AttType == AttackType.Sword && _unit.DestSlotNum < 0)	//생성된 Inven인지 체크
					{
						// A sword unit with no slot (DestSlotNum below zero) asks its target for
						// an empty slot. If the result is still negative, the target is dropped
						// and nothing more happens this frame.
						_unit.DestSlotNum = _unit.Target.GetEmptySlotNum(_unit);
						
						if(_unit.DestSlotNum < 0)
						{
							_unit.SetAttackTarget(null);
							return;
						}
					}
				}
				else
				{
					_unit.SetAttackTarget(null);
					return;
				}

				// The destination is refreshed first; IsMustMove then decides between attacking
				// from here and switching to Approach.
				_unit.UpdateDestPos();

				if(_unit.IsMustMove() == false)
				{
					if(_unit.AttackTimer.CurrentTime >= _unit.AttTime)
					{					
						//근접이 아닌 캐릭터가 공격할 수 있는 상황에서 근접 타겟이 나를 바라보는 상황인지 체크
						if(_unit.Role != RoleType.Healer && 
						   _unit.AttType != AttackType.Sword &&
						   _unit.Target.AttType == AttackType.Sword &&
						   _unit.Target.Target == _unit)
						{
							//서로 마주보는 상황일 때만 슬롯 안에 있는지 체크한다.
							//사이 거리가 공격 사정 거리 보다 가까울 경우
							float CutLine = (_unit.DamageRange + _unit.Target.AttRange);
							// CutLine adds the unit's DamageRange to the target's AttRange. With
							// 1.5 and 2, the units count as close when they are 3.5 or less apart.
							float Distance = Vector3.Distance(_unit.CurPos, _unit.Target.CurPos);
							if(Distance <= CutLine)
							{
								//Slot에 다른 Player 동료가 있는지 체크
								if(_unit.Target.FindSlot(_unit) < 0)
								{
									// When the target's slots do not hold this unit, a slot number
									// is derived from the target's own DestSlotNum, cast to a slot
									// type.
									_unit.DestSlotNum = _unit.CalculateDestSlotNum((UObject.UOBJ_SLOT_TYPE)_unit.Target.DestSlotNum);
								}
							}
							else
							{
								//타겟이 멀어지면 Slot에서 나가게 한다.
								if(_unit.Target.FindSlot(_unit) >= 0)
								{
									// Once the target is farther than CutLine, the unit's slot on
									// the target is released and DestSlotNum goes back to -1, the
									// value that means no slot.
									_unit.Target.ReleaseSlot(_unit.DestSlotNum);
									_unit.DestSlotNum = -1;
								}
							}
						}
						_unit.StateTransition(USType.BaseAttack, Unit.TransitionType.Change);
					}
					else	//아직 공격시간이 아님
					{
						if(_unit.Target == _unit && _unit.Target.Target == _unit)	//서로 공격하는 관계인지 체크한다.
						{
							int newSlotNum = _unit.CalculateDestSlotNum((UObject.UOBJ_SLOT_TYPE)_unit.Target.DestSlotNum);
							if(newSlotNum != _unit.DestSlotNum)
							{
								_unit.SortSlot();
							}
						}
					}
				}
				else
				{
					_unit.StateTransition(USType.Approach, Unit.TransitionType.Change);
				}
			}
			else if(_unit.Target_Sub != null)
			{
				// A queued sub-target becomes the attack target and the queue is cleared. Ranged
				// units may attack at once; sword units first go to Approach.
				_unit.SetAttackTarget(_unit.Target_Sub);
				_unit.Target_Sub = null;
				
				if(_unit.AttType != AttackType.Sword)
				{
					if(_unit.AttackTimer.CurrentTime >= _unit.AttTime)
					{					
						_unit.StateTransition(USType.BaseAttack, Unit.TransitionType.Change);
					}
					else	//아직 공격시간이 아님
					{
					}
				}
				else
				{
					_unit.StateTransition(USType.Approach, Unit.TransitionType.Change);
				}
			}
			else
			{
				// Healers never search for a target here.
				if(_unit.Role != RoleType.Healer)
				{
					Unit target = null;
					
					// A unit under any Buff_Hide state does not search for targets.
					List< IState<USType> > usList = _unit.SearchState(USType.Buff_Hide);
					if(usList.Count > 0)
						return;
					
					// The search depends on game type. PvP searches opponents within Insight
					// around the unit's 2D position, other non-tutorial games search monsters, and
					// the tutorial searches nothing.
					if(GameManager.instance._GameType == GameType.Game_Type_PvP)
					{
						target = PvPGameManager.instance.SearchPvP(_unit.CurPos2D, _unit.Insight);
					}
					else if(GameManager.instance._GameType != GameType.Game_Type_Tutorial)
					{
						target = StageGameManager.instance.SearchMonster(_unit.CurPos2D, _unit.Insight);
					}
					
					if(target != null)
					{
						_unit.SetAttackTarget(target);
					}
				}
			}
		}
		
		public void Exit()
		{
		}
		
		public void Refresh(params object[] parameters) {}
	}
	
	/// <summary>
	/// Idle state for PvP units. Escape, weighted target change and skill AI are checked in that
	/// order, and the first that returns true takes the whole update.
	/// </summary>
	public class UnitPvPIdle : IState<USType>
	{
		private UnitPvP _unit;
		
		public UnitPvPIdle(Unit unit, params object[] parameters)
		{
			_unit = unit as UnitPvP;
		}
		
		public USType StateType
		{
			get { return USType.Idle; }
		}
		
		public void Enter()
		{
			_unit.SetAnimation(UObject.UOBJ_ANI.ani_idle);
		}
		
		public void Update()
		{
			// Nothing happens once GameManager reports IsAllDie.
			if(GameManager.instance.IsAllDie)
				return;

			if(_unit.CheckEscape() == true)
				return;

			if(_unit.ChangeWeightTarget() == true)
				return;
			
			if(_unit.CheckSkillAI() == true)
				return;

			if(_unit.Target != null)
			{
				if(_unit.Target.IsDie() == true)
				{
					_unit.SetAttackTarget(null);
					return;
				}
				
				if(_unit.AttType == AttackType.Sword && _unit.DestSlotNum < 0)	//생성된 Inven인지 체크
				{
					_unit.DestSlotNum = _unit.Target.GetEmptySlotNum(_unit);
					
					if(_unit.DestSlotNum < 0)
					{
						_unit.SetAttackTarget(null);
						return;
					}
				}
				
				_unit.UpdateDestPos();
				
				if(_unit.IsMustMove() == false)
				{
					if(_unit.AttackTimer.CurrentTime >= _unit.AttTime)
					{					
						_unit.StateTransition(USType.BaseAttack, Unit.TransitionType.Change);
					}
					else	//아직 공격시간이 아님
					{
					}
				}
				else
				{
					_unit.StateTransition(USType.Approach, Unit.TransitionType.Change);
				}
			}
			else if(_unit.Target_Sub != null)
			{
				_unit.SetAttackTarget(_unit.Target_Sub);
				_unit.Target_Sub = null;
				
				if(_unit.AttType != AttackType.Sword)
				{
					if(_unit.AttackTimer.CurrentTime >= _unit.AttTime)
					{					
						_unit.StateTransition(USType.BaseAttack, Unit.TransitionType.Change);
					}
					else	//아직 공격시간이 아님
					{
					}
				}
				else
				{
					_unit.StateTransition(USType.Approach, Unit.TransitionType.Change);
				}
			}
			else
			{
				
			}
		}
		
		public void Exit()
		{
		}
		
		public void Refresh(params object[] parameters) {}
	}
	
	/// <summary>
	/// Idle state for monsters, driven by aggro and, when it has no target, by a character search.
	/// </summary>
	public class UnitMonsterIdle : IState<USType>
	{
		private UnitMonster _unit;
		
		public UnitMonsterIdle(Unit unit, params object[] parameters)
		{
			_unit = unit as UnitMonster;
		}
		
		public USType StateType
		{
			get { return USType.Idle; }
		}
		
		public void Enter()
		{
			// Entering idle clears Unbeatable for any unit whose name contains Dragon.
			if(_unit.Name.Contains("Dragon"))
				_unit.Unbeatable = false;
			_unit.SetAnimation(UObject.UOBJ_ANI.ani_idle);
		}
		
		public void Update()
		{
			if(GameManager.instance.IsAllDie)
				return;

			if(GameManager.instance._GameType != GameType.Game_Type_Tutorial)
			{
				// Aggro info is reset once the aggro timer passes a positive ResetTime, and a
				// ResetTime of zero or below never resets it. With ResetTime 10, the reset happens
				// on the first update where the timer reads over 10.
				if(_unit.MonsterAggroInfo != null && _unit.MonsterAggroInfo.ResetTime > 0 &&
				   _unit.MonsterAggroInfo.ResetTime < _unit.AggroInitTimer.CurrentTime)
				{
					_unit.InitAggroInfo();
				}
			}

			// Outside the tutorial, an aggro-driven target change takes the whole update.
			if(GameManager.instance._GameType != GameType.Game_Type_Tutorial &&
			   _unit.ChangeAggroTarget() == true)
				return;

			if(_unit.Target != null)
			{
				if(_unit.Target.IsDie() == true)
				{
					_unit.SetAttackTarget(null);
					return;
				}
				
				if(_unit.AttType == AttackType.Sword && _unit.DestSlotNum < 0)	//생성된 Inven인지 체크
				{
					_unit.DestSlotNum = _unit.Target.GetEmptySlotNum(_unit);
					
					if(_unit.DestSlotNum < 0)
					{
						_unit.SetAttackTarget(null);
						return;
					}
				}
				
				// Monster AI runs after the slot check and before movement; when it acts, the
				// update ends.
				if(_unit.CheckAI() == true)
					return;

				_unit.UpdateDestPos();
				
				if(_unit.IsMustMove() == false)
				{
					if(_unit.AttackTimer.CurrentTime >= _unit.AttTime)
					{					
						_unit.StateTransition(USType.BaseAttack, Unit.TransitionType.Change);
					}
					else	//아직 공격시간이 아님
					{
					}
				}
				else
				{
					_unit.StateTransition(USType.Approach, Unit.TransitionType.Change);
				}
			}
			else if(_unit.Target_Sub != null)
			{
				_unit.SetAttackTarget(_unit.Target_Sub);
				_unit.Target_Sub = null;
				
				if(_unit.AttType != AttackType.Sword)
				{
					if(_unit.AttackTimer.CurrentTime >= _unit.AttTime)
					{					
						_unit.StateTransition(USType.BaseAttack, Unit.TransitionType.Change);
					}
					else	//아직 공격시간이 아님
					{
					}
				}
				else
				{
					_unit.StateTransition(USType.Approach, Unit.TransitionType.Change);
				}
			}
			else if(GameManager.instance._GameType != GameType.Game_Type_Tutorial && 
			        _unit.Target == null)
			{
				// A new target comes from SearchCharacter and is taken only if it is alive.
				Unit target = GameManager.instance.SearchCharacter(_unit, 1);
				if(target != null && target.IsDie() == false)
				{
					_unit.SetAttackTarget(target);
				}
			}
		}
		
		public void Exit()
		{
		}
		
		public void Refresh(params object[] parameters) {}
	}
}
