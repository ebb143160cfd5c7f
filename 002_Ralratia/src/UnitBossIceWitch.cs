/*
 * Monster that, after the base Awake, uses the ice witch jump attack, skill casting and skill
 * states. It clears Moving once the base Start has run.
 */
using UnityEngine;

using Ralratia.StateMachine;

public class UnitBossIceWitch : UnitMonster
{
	private Vector3 MoveDir;
	private float MoveLength;
	
	public UnitBossIceWitch() {}
	
	public override void Awake()
	{
		base.Awake();
		
		this.StateTypes.jumpAttackType = UnitJumpAttackType.JumpAttack_IceWitch;
		this.StateTypes.skillcastingType = UnitSkillCastingType.BossIceWitchSkillCasting;
		this.StateTypes.skillType = UnitSkillType.BossIceWitchSkill;
	}

	public override void Start()
	{
		base.Start();

		Moving = false;
	}
}
