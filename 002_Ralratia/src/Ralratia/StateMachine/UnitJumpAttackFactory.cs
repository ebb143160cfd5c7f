/*
 * Builds the jump attack variant chosen by the unit's jumpAttackType (plain, IceWitch or Dragon);
 * all three report USType.JumpAttack, and any other type returns null.
 */
namespace Ralratia.StateMachine {
	public static class UnitJumpAttackFactory {
		public static IState<USType> CreateJumpAttack( Unit unit, params object[] parameters ) {
			switch( unit.StateTypes.jumpAttackType ) {
			case UnitJumpAttackType.JumpAttack:
				return new UnitJumpAttack( unit, parameters );
			case UnitJumpAttackType.JumpAttack_IceWitch:
				return new UnitJumpAttack_IceWitch( unit, parameters );
			case UnitJumpAttackType.JumpAttack_Dragon:
				return new UnitJumpAttack_Dragon( unit, parameters );
			}
			return null;
		}
	}
}
