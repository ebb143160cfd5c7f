/*
 * Creates UnitBuff_AddSkillFromSkillStart, which reads four parameters, when the unit's
 * buff_AddSkillFromSkillStartType matches; any other type returns null.
 */
namespace Ralratia.StateMachine {
	public static class UnitBuff_AddSkillFromSkillStartFactory {
		public static IState<USType> CreateBuff_AddSkillFromSkillStart( Unit unit, params object[] parameters ) {
			switch( unit.StateTypes.buff_AddSkillFromSkillStartType ) {
			case UnitBuff_AddSkillFromSkillStartType.Buff_AddSkillFromSkillStart:
				return new UnitBuff_AddSkillFromSkillStart( unit, parameters );
			}
			return null;
				
		}
	}
}
