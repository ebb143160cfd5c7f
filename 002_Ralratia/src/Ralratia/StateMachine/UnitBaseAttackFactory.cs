using UnityEngine;

namespace Ralratia.StateMachine
{
	/// <summary>
	/// Picks the base attack state from the unit's configured type.
	/// </summary>
	public static class UnitBaseAttackFactory
	{
		public static IState<USType> CreateBaseAttack( Unit unit, params object[] parameters )
		{
			UnitBaseAttackType type = unit.StateTypes.baseAttackType;
			switch(type)
			{
			case UnitBaseAttackType.BaseAttack:
				return new UnitBaseAttack(unit, parameters);
			}
			
			// Any type other than BaseAttack yields null; callers must handle it.
			return null;
		}
	}
}
