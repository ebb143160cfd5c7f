/*
 * Monster that, after the base Awake, selects the Baphomet boss skill casting, skill and skill end
 * states.
 */
using UnityEngine;

using Ralratia.StateMachine;

public class UnitBossBaphomet : UnitMonster
{
	public UnitBossBaphomet() {}
	
	public override void Awake()
	{
		base.Awake();

		this.StateTypes.skillcastingType = UnitSkillCastingType.BossBaphometSkillCasting;
		this.StateTypes.skillType = UnitSkillType.BossBaphometSkill;
		this.StateTypes.skillEndType = UnitSkillEndType.BossBaphometSkillEnd;
	}
	
}
