/*
 * Builds a breath attack state when the unit's breath type is BreathAttack, and returns null for
 * every other value.
 */
using UnityEngine;

namespace Ralratia.StateMachine
{
	public static class UnitBreathAttackFactory
	{
		public static IState<USType> CreateBreathAttack( Unit unit, params object[] parameters )
		{
			UnitBreathAttackType type = unit.StateTypes.breathAttackType;
			switch(type)
			{
			case UnitBreathAttackType.BreathAttack:
				return new UnitBreathAttack(unit, parameters);
			}
			
			return null;
		}
	}
}
