/*
 * Maps the unit's buff_AddPoisonFromAttackType to a new UnitBuff_AddPoisonFromAttack built with
 * the same parameters; any other type returns null.
 */
namespace Ralratia.StateMachine {
	public static class UnitBuff_AddPoisonFromAttackFactory {
		public static IState<USType> CreateBuff_AddPoisonFromAttack( Unit unit, params object[] parameters ) {
			switch( unit.StateTypes.buff_AddPoisonFromAttackType ) {
			case UnitBuff_AddPoisonFromAttackType.Buff_AddPoisonFromAttack:
				return new UnitBuff_AddPoisonFromAttack( unit, parameters );
			}
			return null;
				
		}
	}
}
