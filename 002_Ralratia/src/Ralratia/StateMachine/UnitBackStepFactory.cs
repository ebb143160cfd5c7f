/*
 * Creates the back step state when the unit's backStepType is BackStep; any other value returns
 * null.
 */
namespace Ralratia.StateMachine {
	public static class UnitBackStepFactory {
		public static IState<USType> CreateBackStep( Unit unit, params object[] parameters ) {
			switch( unit.StateTypes.backStepType ) {
			case UnitBackStepType.BackStep:
				return new UnitBackStep( unit, parameters );
			}
			return null;
		}
	}
}
