/*
 * Creates UnitOneShotDeadAttack, which reads five parameters, when oneShotDeadAttackType matches;
 * any other type returns null.
 */
namespace Ralratia.StateMachine {
	public static class UnitOneShotDeadAttackFactory {
		public static IState<USType> CreateOneShotDeadAttack( Unit unit, params object[] parameters ) {
			switch( unit.StateTypes.oneShotDeadAttackType ) {
			case UnitOneShotDeadAttackType.OneShotDeadAttack:
				return new UnitOneShotDeadAttack( unit, parameters );
			}
			return null;
		}
	}
}
