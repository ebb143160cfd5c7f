/*
 * Picks the attack speed state by buff_AttSPDType: Buff_AttSPD builds UnitBuff_AttSPD,
 * Buff_TargetAttSPD builds UnitBuff_TargetAttSPD, and any other value returns null.
 */
namespace Ralratia.StateMachine {
	public static class UnitBuff_AttSPDFactory {
		public static IState<USType> CreateBuff_AttSPD( Unit unit, params object[] parameters ) {
			
			switch( unit.StateTypes.buff_AttSPDType ) {
			case UnitBuff_AttSPDType.Buff_AttSPD:
				return new UnitBuff_AttSPD( unit, parameters );
			case UnitBuff_AttSPDType.Buff_TargetAttSPD:
				return new UnitBuff_TargetAttSPD( unit, parameters );
				
			}
			
			return null;
			
		}
	}
}
