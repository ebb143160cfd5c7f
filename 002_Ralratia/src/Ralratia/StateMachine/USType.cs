/*
 * Names every unit state in one int-backed enum, numbered from 0 in declaration order, so Idle is
 * 1 and Move is 3. Inserting or reordering members shifts every later value, which matters
 * wherever these numbers are stored.
 */
using UnityEngine;

namespace Ralratia.StateMachine
	{
	public enum USType
		{
		/// <summary>
		/// Because it comes first, None is 0 and is the default for any unset USType field.
		/// </summary>
		None,

		Idle,
		Select,
		Move,
		Approach,
		BaseAttack,			// 평타
		SkillReady,
		SkillCasting,
		Skill,
		SkillEnd,
		Dead,
		Disappear,
		Damage,
		Stand,
		Entrance,
		Wait,				// 기다리기
		Spawn,
		Teleport,
		TransferScale,
		TransferAggro,

		/// <summary>
		/// Buff_ members follow the core states, and several have a same-named Unit...Type enum.
		/// </summary>
		Buff_HPMax,
		Buff_DMGTarget,
		Buff_DMG,
		Buff_DRTarget,
		Buff_DR,
		Buff_CriticalDMG,
		Buff_CriticalDMGOnce,
		Buff_Evasion,
		Buff_ColdSlow,
		Buff_CriticalRate,
		Buff_CriticalRateOnce,
		Buff_Shield,
		Buff_Hide,
		Buff_Heal,
		Buff_Aggro,
		Buff_ArmourOfFaith,
		Buff_AttSPD,
		Buff_HealIncrease,
		Buff_HealFromDamage,
		Buff_Invincible,
		Buff_AddTargetDMG,
		Buff_AddPoisonFromAttack,
		Buff_AddSkillFromSkillStart,
		Buff_AddSkillFromAllSkillEnd,
		Buff_AddSkillFromSkillEnd,
		Buff_AddSkillFromAttack,
		Buff_AddSkillFromDamage,
		Buff_AddDR,
		Buff_PoisonArea,
		Buff_FlameArea,
		Buff_FlameCircle,
		Buff_DoubleAttack,
		Buff_Assassination,
		Buff_SkillTimer,
		Buff_Brilliance,
		Buff_Rebirth,

		/// <summary>
		/// The DeBuff_ members follow, so Buff_ColdSlow and DeBuff_ColdSlow are distinct values.
		/// </summary>
		DeBuff_Bleed,
		DeBuff_ColdSlow,
		DeBuff_CriticalDMG,
		DeBuff_CriticalRate,
		DeBuff_DMG,
		DeBuff_DR,
		DeBuff_Evasion,
		DeBuff_Flame,
		DeBuff_HPMax,
		DeBuff_KnockBack,
		DeBuff_KnockDown,
		DeBuff_PoisonArrow,
		DeBuff_PoisonSword,
		DeBuff_PoisonCloud,
		DeBuff_Stun,

		DashAttack,
		ChargeAttack,
		JumpAttack,
		BulletAttack,
		OneShotDeadAttack,
		DownAttack,
		MultiAttack,
		BlizzardAttack,
		IceFlowerAttack,
		BreathAttack,

		BackStep,
		Clear,
		}
	}
