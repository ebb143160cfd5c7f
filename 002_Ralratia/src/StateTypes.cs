/*
 * A serializable bundle of enum choices, one for each kind of unit state, covering idle, movement,
 * attack, skill phases, buffs, debuffs and special moves. The only reader shown is
 * UnitApproachFactory, which switches on approachType.
 */
using UnityEngine;

using Ralratia.StateMachine;

/// <summary>
/// With System.Serializable and public fields, Unity saves these values with the component that
/// holds this object and shows them in the inspector.
/// </summary>
[System.Serializable]
public class StateTypes
{
    /// <summary>
    /// Fields with no initializer start at the enum member whose underlying value is 0 when the
    /// object is created in code.
    /// </summary>
    public UnitIdleType idleType;
    public UnitSelectType selectType;
    public UnitMoveType moveType;

    /// <summary>
    /// Read by UnitApproachFactory.CreateApproach; only CharacterApproach, PvPApproach and
    /// MonsterApproach produce a state there, and any other value gives null.
    /// </summary>
    public UnitApproachType approachType;

    public UnitBaseAttackType baseAttackType;
    public UnitSkillReadyType skillReadyType;
    public UnitSkillType skillType;
    public UnitSkillEndType skillEndType;

    public UnitDeadType deadType;
    public UnitDamageType damageType;
    public UnitStandType standType;

    public UnitSpawnType spawnType;
    public UnitEntranceType entranceType;

    /// <summary>
    /// New instances start with MonsterSkillCasting here and EtcDisappear below rather than the
    /// zero enum value. Values Unity has already serialized replace these initializers when the
    /// object is loaded.
    /// </summary>
    public UnitSkillCastingType skillcastingType = UnitSkillCastingType.MonsterSkillCasting;
    public UnitWaitType waitType;
    public UnitClearType clearType;
    public UnitDisappearType disappearType = UnitDisappearType.EtcDisappear;

    /// <summary>
    /// The buff selectors follow the core ones in the same object, so one StateTypes instance holds
    /// the choice for every state kind listed here.
    /// </summary>
    public UnitBuff_AddTargetDMGType buff_AddTargetDMGType;
    public UnitBuff_AddPoisonFromAttackType buff_AddPoisonFromAttackType;
    public UnitBuff_AddSkillFromAllSkillEndType buff_AddSkillFromAllSkillEndType;
    public UnitBuff_AddSkillFromAttackType buff_AddSkillFromAttackType;
    public UnitBuff_AddSkillFromDamageType buff_AddSkillFromDamageType;
    public UnitBuff_AddSkillFromSkillEndType buff_AddSkillFromSkillEndType;
    public UnitBuff_AddSkillFromSkillStartType buff_AddSkillFromSkillStartType;
    public UnitBuff_AggroType buff_AggroType;
    public UnitBuff_ArmourOfFaithType buff_ArmourOfFaithType;
    public UnitBuff_AssassinationType buff_AssassinationType;
    public UnitBuff_AttSPDType buff_AttSPDType;
    public UnitBuff_BrillianceType buff_BrillianceType;
    public UnitBuff_ColdSlowType buff_ColdSlowType;
    public UnitBuff_CriticalDMGType buff_CriticalDMGType;
    public UnitBuff_CriticalDMGOnceType buff_CriticalDMGOnceType;
    public UnitBuff_CriticalRateType buff_CriticalRateType;
    public UnitBuff_CriticalRateOnceType buff_CriticalRateOnceType;
    public UnitBuff_DMGTargetType buff_DMGTargetType;
    public UnitBuff_DRTargetType buff_DRTargetType;
    public UnitBuff_DMGType buff_DMGType;
    public UnitBuff_DoubleAttackType buff_DoubleAttackType;
    public UnitBuff_DRType buff_DRType;
    public UnitBuff_EvasionType buff_EvasionType;
    public UnitBuff_PoisonAreaType buff_PoisonAreaType;
    public UnitBuff_FlameAreaType buff_FlameAreaType;
    public UnitBuff_FlameCircleType buff_FlameCircleType;
    public UnitBuff_HealType buff_HealType;
    public UnitBuff_HealIncreaseType buff_HealIncreaseType;
    public UnitBuff_HealFromDamageType buff_HealFromDamageType;
    public UnitBuff_InvincibleType buff_InvincibleType;
    public UnitBuff_HideType buff_HideType;
    public UnitBuff_HPMaxType buff_HpMaxType;
    public UnitBuff_ShieldType buff_ShieldType;
    public UnitBuff_SkillTimerType buff_SkillTimerType;
    public UnitBuff_RebirthType buff_RebirthType;

    /// <summary>
    /// Debuff selectors are kept apart from the buffs; each field name starts with deBuff_ to match
    /// its enum type.
    /// </summary>
    public UnitDeBuff_BleedType deBuff_BleedType;
    public UnitDeBuff_ColdSlowType deBuff_ColdSlowType;
    public UnitDeBuff_CriticalDMGType deBuff_CriticalDMGType;
    public UnitDeBuff_CriticalRateType deBuff_CriticalRateType;
    public UnitDeBuff_DMGType deBuff_DMGType;
    public UnitDeBuff_DRType deBuff_DRType;
    public UnitDeBuff_EvasionType deBuff_EvasionType;
    public UnitDeBuff_FlameType deBuff_FlameType;
    public UnitDeBuff_HPMaxType deBuff_HpMaxType;
    public UnitDeBuff_KnockBackType deBuff_KnockBackType;
    public UnitDeBuff_KnockDownType deBuff_KnockDownType;
    public UnitDeBuff_PoisonArrowType deBuff_PoisonArrowType;
    public UnitDeBuff_PoisonSwordType deBuff_PoisonSwordType;
    public UnitDeBuff_PoisonCloudType deBuff_PoisonCloudType;
    public UnitDeBuff_StunType deBuff_StunType;

    /// <summary>
    /// Special attack selectors; each attack kind has its own field, so setting one does not affect
    /// the others.
    /// </summary>
    public UnitDashAttackType dashAttackType;
    public UnitChargeAttackType chargeAttackType;
    public UnitJumpAttackType jumpAttackType;
    public UnitBulletAttackType bulletAttackType;
    public UnitOneShotDeadAttackType oneShotDeadAttackType;
    public UnitDownAttackType downAttackType;
    public UnitMultiAttackType multiAttackType;
    public UnitBlizzardAttackType blizzardAttackType;
    public UnitIceFlowerAttackType iceFlowerAttackType;
    public UnitBreathAttackType breathAttackType;

    /// <summary>
    /// Movement and transfer selectors close the list and are set the same way as the rest, one
    /// enum value per field.
    /// </summary>
    public UnitBackStepType backStepType;
    public UnitTeleportType teleportType;
    public UnitTransferScaleType transferScaleType;
    public UnitTransferAggroType transferAggroType;
}
