/*
 * Returns a dash attack state for the DashAttack type and null for any other dash type set on the
 * unit.
 */
namespace Ralratia.StateMachine
{
	public static class UnitDashAttackFactory
	{
		public static IState<USType> CreateDashAttack( Unit unit, params object[] parameters )
		{
			UnitDashAttackType type = unit.StateTypes.dashAttackType;
			switch(type)
			{
			case UnitDashAttackType.DashAttack:
				return new UnitDashAttack(unit, parameters);
			}

			return null;
		}
	}
}
