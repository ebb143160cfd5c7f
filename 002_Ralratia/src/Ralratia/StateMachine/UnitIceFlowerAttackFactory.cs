/*
 * Creates UnitIceFlowerAttack when the unit's iceFlowerAttackType matches; any other type returns
 * null.
 */
namespace Ralratia.StateMachine {
	public static class UnitIceFlowerAttackFactory {
		public static IState<USType> CreateIceFlowerAttack( Unit unit, params object[] parameters ) {
			switch( unit.StateTypes.iceFlowerAttackType ) {
			case UnitIceFlowerAttackType.IceFlowerAttack:
				return new UnitIceFlowerAttack( unit, parameters );
			}
			return null;
		}
	}
}
