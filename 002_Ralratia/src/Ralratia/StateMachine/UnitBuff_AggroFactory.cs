/*
 * Creates UnitBuff_Aggro when the unit's buff_AggroType matches; any other type returns null.
 */
namespace Ralratia.StateMachine {
	public static class UnitBuff_AggroFactory {
		public static IState<USType> CreateBuff_Aggro( Unit unit, params object[] parameters ) {
			
			switch( unit.StateTypes.buff_AggroType ) {
			case UnitBuff_AggroType.Buff_Aggro:
				return new UnitBuff_Aggro( unit, parameters );
			}
			return null;
			
		}
	}
}
