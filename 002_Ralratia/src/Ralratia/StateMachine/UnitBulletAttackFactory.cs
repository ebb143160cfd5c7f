/*
 * Builds a bullet attack state when the unit's bullet type is BulletAttack, and returns null for
 * anything else.
 */
namespace Ralratia.StateMachine
{
	public static class UnitBulletAttackFactory
	{
		public static IState<USType> CreateBulletAttack( Unit unit, params object[] parameters )
		{
			UnitBulletAttackType type = unit.StateTypes.bulletAttackType;
			switch(type)
			{
			case UnitBulletAttackType.BulletAttack:
				return new UnitBulletAttack(unit, parameters);
			}

			return null;
		}
	}
}
