/*
 * A basic attack state: entering it starts the unit's attack animation, while its update, exit and
 * refresh do nothing, so leaving it is up to code outside this class.
 */
using UnityEngine;

namespace Ralratia.StateMachine
{
	public class UnitBaseAttack : IState<USType>
	{
		private Unit _unit;

		public UnitBaseAttack( Unit unit, params object[] parameters )
		{
			_unit = unit;
		}

		public USType StateType
		{
			get
			{
				return USType.BaseAttack;
			}
		}

		public void Enter()
		{
			_unit.SetAnimation(UObject.UOBJ_ANI.ani_attack);
		}

		public void Update()
		{
		}

		public void Exit()
		{
		}

		public void Refresh( params object[] parameters )
		{
		}
		
	}
}
