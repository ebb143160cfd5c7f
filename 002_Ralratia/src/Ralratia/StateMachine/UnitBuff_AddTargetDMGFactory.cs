/*
 * Builds UnitBuff_AddTargetDMG when buff_AddTargetDMGType matches, passing the parameters through;
 * any other type returns null.
 */
namespace Ralratia.StateMachine {
	public static class UnitBuff_AddTargetDMGFactory {
		public static IState<USType> CreateBuff_AddTargetDMG( Unit unit, params object[] parameters ) {
			
			switch( unit.StateTypes.buff_AddTargetDMGType ) {
			case UnitBuff_AddTargetDMGType.Buff_AddTargetDMG:
				return new UnitBuff_AddTargetDMG( unit, parameters );
			}
			return null;
			
		}
	}
}
