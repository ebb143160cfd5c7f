/*
 * Creates UnitMultiAttack when the unit's multiAttackType matches; any other type returns null.
 */
namespace Ralratia.StateMachine {
	public static class UnitMultiAttackFactory {
		public static IState<USType> CreateMultiAttack( Unit unit, params object[] parameters ) {
			switch( unit.StateTypes.multiAttackType ) {
			case UnitMultiAttackType.MultiAttack:
				return new UnitMultiAttack( unit, parameters );
			}
			return null;
		}
	}
}
