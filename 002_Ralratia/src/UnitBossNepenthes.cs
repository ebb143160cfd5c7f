/*
 * Monster using the Nepenthes skill states together with the monster skill ready and Baphomet
 * skill end states. It hides two skill arm parts at Start. Event_Down_Attack calls SkillDispatch
 * until it returns false.
 */
using UnityEngine;

using Ralratia.StateMachine;

public class UnitBossNepenthes : UnitMonster
{
	public GameObject Shadow;
	
	public UnitBossNepenthes() {}
	
	public override void Awake()
	{
		base.Awake();

		this.StateTypes.skillcastingType = UnitSkillCastingType.BossNepenthesSkillCasting;
		this.StateTypes.skillReadyType = UnitSkillReadyType.MonsterSkillReady;		
		this.StateTypes.skillType = UnitSkillType.BossNepenthesSkill;
		this.StateTypes.skillEndType = UnitSkillEndType.BossBaphometSkillEnd;
	}

	public override void Start()
	{
		base.Start();

		ModelCostume.HidePart("skill_arms1");
		ModelCostume.HidePart("skill_arms2");
	}
	
	public void Event_Down_Attack()
	{
		SkillEvent se = this.GetComponent<SkillEvent>();
		while(se.SkillDispatch()){}
	}
}
