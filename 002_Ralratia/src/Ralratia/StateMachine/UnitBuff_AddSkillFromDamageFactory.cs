/*
 * Creates UnitBuff_AddSkillFromDamage, which unboxes four parameters, when
 * buff_AddSkillFromDamageType matches; any other type returns null.
 */
namespace Ralratia.StateMachine {
	public static class UnitBuff_AddSkillFromDamageFactory {
		public static IState<USType> CreateBuff_AddSkillFromDamage( Unit unit, params object[] parameters ) {
			switch( unit.StateTypes.buff_AddSkillFromDamageType ) {
			case UnitBuff_AddSkillFromDamageType.Buff_AddSkillFromDamage:
				return new UnitBuff_AddSkillFromDamage( unit, parameters );
			}
			return null;
				
		}
	}
}
