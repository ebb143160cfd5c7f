/*
 * Monster using the Ifrit skill states. Moving starts false, and while it stays false, Move
 * reports arrival only when IsMustMove is false, without calling the base Move.
 */
using UnityEngine;

using Ralratia.StateMachine;

public class UnitBossIfrit : UnitMonster
{
	public UnitBossIfrit() {}
	
	public override void Awake()
	{
		base.Awake();

		this.StateTypes.skillcastingType = UnitSkillCastingType.BossIfritSkillCasting;
		this.StateTypes.skillType = UnitSkillType.BossIfritSkill;
	}
	
	public override void Start()
	{
		base.Start();

		Moving = false;
	}
	
	public override bool Move()
	{
		if(Moving)
			return base.Move();
		
		//진형 위치에 있지 않으면 도착하지 않은 것으로 처리
		if(IsMustMove())
		{
			return false;
		}

		return true;
	}
}
