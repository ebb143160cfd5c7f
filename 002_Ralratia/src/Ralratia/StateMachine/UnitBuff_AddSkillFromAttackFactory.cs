/*
 * Maps the unit's buff_AddSkillFromAttackType to a new UnitBuff_AddSkillFromAttack built with the
 * same parameters; any other type returns null.
 */
namespace Ralratia.StateMachine {
	public static class UnitBuff_AddSkillFromAttackFactory {
		public static IState<USType> CreateBuff_AddSkillFromAttack( Unit unit, params object[] parameters ) {
			switch( unit.StateTypes.buff_AddSkillFromAttackType ) {
			case UnitBuff_AddSkillFromAttackType.Buff_AddSkillFromAttack:
				return new UnitBuff_AddSkillFromAttack( unit, parameters );
			}
			return null;
				
		}
	}
}
