/*
 * A monster whose Awake swaps in dragon idle, skill casting, skill and jump attack state types,
 * and whose health bar sits at the top of its collider.
 */
using UnityEngine;
using Ralratia;
using Ralratia.StateMachine;

public class UnitBossDragon : UnitMonster
{
	public int LengthBreath;
	

	public UnitBossDragon()
	{
	}

	public override void Awake ()
	{
		base.Awake();
		StateTypes.idleType = UnitIdleType.MonsterIdle;
		StateTypes.skillcastingType = UnitSkillCastingType.BossDragonSkillCasting;
		StateTypes.skillType = UnitSkillType.BossDragonSkill;
		StateTypes.jumpAttackType = UnitJumpAttackType.JumpAttack_Dragon;
	}
	
	public override void UpdateHealthUI()
	{
		if(HealthUI == null)
			return;
		
		// A collider centre 1.5 above the pivot with height 2 gives 2.5, scaled by
		// OrigRatioHeight.
		HealthUI.Trans.localPosition = new Vector3(0, (collider.bounds.center.y-transform.position.y + collider.bounds.size.y/2) * MultiResolution.instance.OrigRatioHeight, -10f	);
	}
}
