/*
 * Builds a blizzard attack state when the unit's blizzard type is BlizzardAttack, and returns null
 * for every other value.
 */
using UnityEngine;

namespace Ralratia.StateMachine
{
	public static class UnitBlizzardAttackFactory
	{
		public static IState<USType> CreateBlizzardAttack( Unit unit, params object[] parameters )
		{
			UnitBlizzardAttackType type = unit.StateTypes.blizzardAttackType;
			switch(type)
			{
			case UnitBlizzardAttackType.BlizzardAttack:
				return new UnitBlizzardAttack(unit, parameters);
			}
			
			return null;
		}
	}
}
