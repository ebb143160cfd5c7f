/*
 * Monster version of the approach state. Each Update runs its checks in a fixed order, and any
 * that acts ends the frame: everyone dead, an expired aggro timer, an aggro target change outside
 * tutorials, a missing target, the AI taking over, then a dead target. Only after all of them does
 * it move and attack by the near or far rule.
 */
using UnityEngine;

namespace Ralratia.StateMachine
{
	public class UnitMonsterApproach : IState<USType>
	{
		private UnitMonster _unit;

		public UnitMonsterApproach(Unit unit, params object[] parameters)
		{
			// A unit that is not a UnitMonster leaves _unit null, and Enter then throws
			// NullReferenceException.
			_unit = unit as UnitMonster;
		}

		public USType StateType
		{
			get
			{
				return USType.Approach;
			}
		}

		public void Enter()
		{
			_unit.SetAnimation(UObject.UOBJ_ANI.ani_move);
		}

		public void Update()
		{
			if (GameManager.instance.IsAllDie)
			{
				_unit.StateTransition(USType.Idle, Unit.TransitionType.Change);
				return;
			}
			
			if(_unit.MonsterAggroInfo != null)
			{
				// A ResetTime of zero or less turns the reset off; with 5 seconds, a timer at 5.2
				// triggers InitAggroInfo.
				if(_unit.MonsterAggroInfo.ResetTime > 0 && _unit.MonsterAggroInfo.ResetTime < _unit.AggroInitTimer.CurrentTime)
				{
					_unit.InitAggroInfo();
				}
			}
			
			// The inner if is this line's only body, so ChangeAggroTarget is not called at all in
			// tutorials.
			if(GameManager.instance._GameType != GameType.Game_Type_Tutorial)
				if(_unit.ChangeAggroTarget() == true)
				{
					return;
				}
			
			if(_unit.Target == null)
			{
				_unit.StateTransition(USType.Idle, Unit.TransitionType.Change);
				return;
			}
			
			if(_unit.CheckAI() == true)
			{
				return;
			}
			
			if(_unit.Target.IsDie())
			{
				_unit.ReleaseTarget();
				_unit.StateTransition(USType.Idle, Unit.TransitionType.Change);
				return;
			}

			if(_unit.AttType == AttackType.Sword)
			{
				Update_Near();
			}
			else
			{
				Update_Far();
			}
		}

		public void Exit()
		{
		}

		public void Refresh(params object[] parameters)
		{
		}

		private void Update_Near()
		{
			_unit.UpdateDestPos();

			if(_unit.IsAttackEnableTarget() == true && _unit.AttackTimer.CurrentTime >= _unit.AttTime && (_unit.Target.CurrentState == USType.Move || _unit.Target.CurrentState == USType.Approach))
			{
				_unit.StateTransition(USType.BaseAttack, Unit.TransitionType.Change);
			}
			else
			{
				if(_unit.Move() == true)
				{
					if(_unit.AttackTimer.CurrentTime >= _unit.AttTime)
					{
						_unit.StateTransition(USType.BaseAttack, Unit.TransitionType.Change);
					}
					else
					{
						_unit.StateTransition(USType.Idle, Unit.TransitionType.Change);
					}
				}
			}
		}
		
		private void Update_Far()
		{
			_unit.UpdateDestPos();
			
			if(_unit.Move() == true)
			{
				if(_unit.AttackTimer.CurrentTime >= _unit.AttTime)
				{
					_unit.StateTransition(USType.BaseAttack, Unit.TransitionType.Change);
				}
			}
			
			// The far rule checks the AI again after moving; the result is not used.
			_unit.CheckAI();
		}
	}
}
