/*
 * Creates a down attack state when the unit's down attack type is DownAttack, otherwise returns
 * null.
 */
namespace Ralratia.StateMachine
{
	public static class UnitDownAttackFactory
	{
		public static IState<USType> CreateDownAttack( Unit unit, params object[] parameters )
		{
			UnitDownAttackType type = unit.StateTypes.downAttackType;
			switch(type)
			{
			case UnitDownAttackType.DownAttack:
				return new UnitDownAttack(unit, parameters);
			}
			
			return null;
		}
	}
}
