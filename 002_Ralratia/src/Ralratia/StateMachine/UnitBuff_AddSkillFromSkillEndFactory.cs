/*
 * Maps the unit's buff_AddSkillFromSkillEndType to a new UnitBuff_AddSkillFromSkillEnd built with
 * the same parameters; any other type returns null.
 */
namespace Ralratia.StateMachine {
	public static class UnitBuff_AddSkillFromSkillEndFactory {
		public static IState<USType> CreateBuff_AddSkillFromSkillEnd( Unit unit, params object[] parameters ) {
			switch( unit.StateTypes.buff_AddSkillFromSkillEndType ) {
			case UnitBuff_AddSkillFromSkillEndType.Buff_AddSkillFromSkillEnd:
				return new UnitBuff_AddSkillFromSkillEnd( unit, parameters );
			}
			return null;
				
		}
	}
}
