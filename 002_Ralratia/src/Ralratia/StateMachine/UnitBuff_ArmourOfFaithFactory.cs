/*
 * Creates UnitBuff_ArmourOfFaith when buff_ArmourOfFaithType matches, handing it the parameters
 * unchanged; any other type returns null.
 */
namespace Ralratia.StateMachine {
	public static class UnitBuff_ArmourOfFaithFactory {
		public static IState<USType> CreateBuff_ArmourOfFaith( Unit unit, params object[] parameters ) {
			switch( unit.StateTypes.buff_ArmourOfFaithType ) {
			case UnitBuff_ArmourOfFaithType.Buff_ArmourOfFaith:
				return new UnitBuff_ArmourOfFaith( unit, parameters );
			}
			return null;
			
		}
	}
}
