using UnityEngine;

using Ralratia.StateMachine;

public class UnitBossBaphomet : UnitMonster
{
	public UnitBossBaphomet() {}
	
	public override void Awake()
	{
		// While the game is paused, Awake returns before base.Awake, so none of the state types
		// below are set.
		if(GameManager.instance.GamePause)
			return;

		base.Awake();

		this.StateTypes.skillcastingType = UnitSkillCastingType.BossBaphometSkillCasting;
		this.StateTypes.skillType = UnitSkillType.BossBaphometSkill;
		this.StateTypes.skillEndType = UnitSkillEndType.BossBaphometSkillEnd;
	}
	
}
