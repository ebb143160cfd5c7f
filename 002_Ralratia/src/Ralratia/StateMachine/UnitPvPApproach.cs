/*
 * PvP version of the approach state: after an all-dead check it gives the skill AI first chance to
 * act, then handles a missing or dead target and falls through to the same near and far
 * move-and-attack rules as the other approach states.
 */
using UnityEngine;

namespace Ralratia.StateMachine
{
	public class UnitPvPApproach : IState<USType>
	{
		private UnitPvP _unit;

		public UnitPvPApproach(Unit unit, params object[] parameters)
		{
			// A unit that is not a UnitPvP leaves _unit null, and Enter then throws.
			_unit = unit as UnitPvP;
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
			
			// The skill AI runs before the target checks, so it can act even with no target; a
			// true result ends the frame.
			if(_unit.CheckSkillAI() == true)
			{
				return;
			}
			
			if(_unit.Target == null)
			{
				_unit.StateTransition(USType.Idle, Unit.TransitionType.Change);
				return;
			}
			
			if (_unit.Target.IsDie())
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
		}
	}
}
