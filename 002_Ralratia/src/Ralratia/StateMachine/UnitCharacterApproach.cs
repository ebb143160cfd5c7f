/*
 * Moves a character toward its target and switches to BaseAttack once in position with the attack
 * timer ready. A missing target sends it to Idle, and a dead one is released first; Sword units
 * use the near rule, all others the far rule.
 */
using UnityEngine;

namespace Ralratia.StateMachine
{
	public class UnitCharacterApproach : IState<USType>
	{
		private Unit _unit;

		public UnitCharacterApproach(Unit unit, params object[] parameters)
		{
			_unit = unit;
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
			if(_unit.Target == null)
			{
				_unit.StateTransition(USType.Idle, Unit.TransitionType.Change);
				return;
			}
			
			if( _unit.Target.IsDie() )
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

			// A melee unit may attack before arriving when the target is within reach, the timer
			// is ready and the target is itself moving or approaching.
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
			
			// On arrival a ranged unit attacks only once the timer is ready; until then it stays
			// in this state.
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
