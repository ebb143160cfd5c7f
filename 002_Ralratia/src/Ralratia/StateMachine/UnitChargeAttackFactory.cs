/*
 * Builds a charge attack state when the unit's charge type is ChargeAttack, and returns null
 * otherwise.
 */
namespace Ralratia.StateMachine
{
	public static class UnitChargeAttackFactory
	{
		public static IState<USType> CreateChargeAttack( Unit unit, params object[] parameters )
		{
			UnitChargeAttackType type = unit.StateTypes.chargeAttackType;
			switch(type)
			{
			case UnitChargeAttackType.ChargeAttack:
				return new UnitChargeAttack(unit, parameters);
			}
			
			return null;
		}
	}
}
