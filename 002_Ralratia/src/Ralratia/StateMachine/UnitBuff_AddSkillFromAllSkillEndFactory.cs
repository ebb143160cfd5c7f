/*
 * Builds UnitBuff_AddSkillFromAllSkillEnd when the unit's buff_AddSkillFromAllSkillEndType
 * matches, handing it the parameters unchanged; any other type returns null.
 */
namespace Ralratia.StateMachine {
	public static class UnitBuff_AddSkillFromAllSkillEndFactory {
		public static IState<USType> CreateBuff_AddSkillFromAllSkillEnd( Unit unit, params object[] parameters ) {
			switch( unit.StateTypes.buff_AddSkillFromAllSkillEndType ) {
			case UnitBuff_AddSkillFromAllSkillEndType.Buff_AddSkillFromAllSkillEnd:
				return new UnitBuff_AddSkillFromAllSkillEnd( unit, parameters );
			}
			return null;
				
		}
	}
}
