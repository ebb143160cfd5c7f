/*
 * Creates UnitBuff_Assassination, which reads a target and an HP limit, when
 * buff_AssassinationType matches; any other type returns null.
 */
namespace Ralratia.StateMachine {
	public static class UnitBuff_AssassinationFactory {
		public static IState<USType> CreateBuff_Assassination( Unit unit, params object[] parameters ) {
			
			switch( unit.StateTypes.buff_AssassinationType ) {
			case UnitBuff_AssassinationType.Buff_Assassination:
				return new UnitBuff_Assassination( unit, parameters );
			}
			return null;
			
		}
	}
}
