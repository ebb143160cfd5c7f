/*
 * Runs a unit's active skill as a chain of data-driven effects. Event_Skill_Start picks the target
 * and target position from the skill's first effect. Event_Skill_Execute then calls SkillDispatch
 * in a loop: each pass reads the effect at the unit's SubSkillNum, computes a level-scaled value,
 * duration, range and cycle, and hands them to one handler per effect type. Handlers act through
 * the caster, the target or the GameManager, StageGameManager and PvPGameManager singletons,
 * choosing an all-party, all-enemy, area or single-target route from the effect's target type and
 * the caster's ObjectType. A handler returning true lets the loop move on to the next effect; most
 * attack and movement handlers return false after switching the unit into their own state, which
 * ends the loop. Event_Skill_End and the RepeatSkill coroutine then either replay the skill after
 * a delay or finish it, firing end-of-skill trigger buffs and stopping one-shot critical buffs.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Ralratia;
using Ralratia.StateMachine;

/// <summary>
/// Must sit on the same GameObject as a Unit component, because Awake is the only place _unit is
/// assigned. The public Event_* methods are the entry points, and one cast runs them in order:
/// Start resolves the target, Execute dispatches the effects, End repeats or finishes the skill.
/// </summary>
public class SkillEvent : MonoBehaviour
{
    /// <summary>
    /// Cached in Awake and read by every method. Its ObjectType (Character, PvP, or anything else
    /// handled as a monster) decides which skill table is read and which manager receives area and
    /// all-target effects.
    /// </summary>
    Unit _unit = null;
    /// <summary>
    /// Holds the result of the most recently dispatched effect. It survives from one effect to the
    /// next within a cast, so a later effect whose ParamProperty is PrevValue can build on it.
    /// Event_Skill_Start resets it to 0 before the first effect.
    /// </summary>
    float _finalProperty = 0f;
    /// <summary>
    /// Chosen by Event_Skill_Start and kept until the next start; the PrevTarget-style target types
    /// leave it untouched. Handlers that use it directly expect it to be non-null, and
    /// SkillDispatch only checks that when the skill's NeedTarget flag is set.
    /// </summary>
    public Unit _target = null;
    /// <summary>
    /// Skill type of a character or PvP skill, read only while the first effect is dispatched.
    /// AddSkillFromSkillStartEffect compares it with Passive.
    /// </summary>
    CharacterSkillInfo.SkillType _type;
    /// <summary>
    /// Level that multiplies the LvUp columns. It is set from a character or PvP skill on the first
    /// effect. The monster branch of SkillDispatch never assigns it, so for monsters it keeps its
    /// previous value, which is 0 on a fresh component.
    /// </summary>
    int _level;
    /// <summary>
    /// ConnectNo of the current skill. It is forwarded to several states, passed to SetSkill in
    /// InvokeSkillEffect, and used as a key into the monster's linked skill group in
    /// BlizzardAttackEffect.
    /// </summary>
    int _Connectid;
    /// <summary>
    /// Duration, range and cycle of the current effect, recomputed by SkillDispatch for every
    /// effect; _range is also reset to 0 at skill start. In most area-capable handlers a range
    /// above 0 selects the area branch, and 0 or less selects the single-target branch.
    /// </summary>
    float _time;
    float _range;
    float _cycle;
    /// <summary>
    /// Target type of the effect being dispatched, refreshed for every effect. It only routes the
    /// effect, through IsAllPartyTarget, IsAllEnemyTarget and GetTargetPos. The actual _target is
    /// resolved once, from the first effect's target type, in Event_Skill_Start.
    /// </summary>
    SkillEffect.TargetType _targetType;
    /// <summary>
    /// Point used by area effects whose target type name contains Pos. FlameArea, PoisonArea and
    /// MeteorAttack read it directly, whatever the target type is.
    /// </summary>
    Vector3 _targetPos;
    /// <summary>
    /// Index into _unit.SkillEffects for the visual that Event_Skill_AttackEffect plays; a negative
    /// value suppresses that visual. It is also passed to the FlameArea and PoisonArea states.
    /// </summary>
    int _effectID;

    void Awake()
    {
        // This is the only setup step, so the Unit has to be present on this GameObject by the
        // time Awake runs; every later method dereferences _unit.
        _unit = this.gameObject.GetComponent<Unit>();
    }

    // skill effect
    public bool SkillDispatch()
    {
        // Handles exactly one effect per call and tells Event_Skill_Execute whether to keep
        // looping. It picks the effect at _unit.SubSkillNum, advances SubSkillNum, computes
        // _finalProperty and returns the handler's result. It returns false once SubSkillNum has
        // passed the last effect, and also for an effect type that has no case.
        BaseSkillInfo skillInfo;
        if (_unit.ObjectType == UOBJ_Type.Character)
        {
            // Character and PvP skills are keyed by SkillNum + 1 in CharacterSkillInfos, so
            // SkillNum 0 reads key 1. Level, ConnectNo and type are read only for the first effect
            // (SubSkillNum 0) and are reused by the later effects of the same cast.
            skillInfo = (BaseSkillInfo)(_unit as UnitCharacter).CharacterSkillInfos[_unit.SkillNum + 1];
            if (_unit.SubSkillNum == 0)
            {
                _level = skillInfo.SkillLV;
                _Connectid = skillInfo.ConnectNo;
                _type = (skillInfo as CharacterSkillInfo).Type;
            }
        }
        else  if (_unit.ObjectType == UOBJ_Type.PvP)
        {
            skillInfo = (BaseSkillInfo)(_unit as UnitPvP).CharacterSkillInfos[_unit.SkillNum + 1];
            if (_unit.SubSkillNum == 0)
            {
                _level = skillInfo.SkillLV;
                _Connectid = skillInfo.ConnectNo;
                _type = (skillInfo as CharacterSkillInfo).Type;
            }
        }
        else
        {
            // Monsters carry a single MonsterSkillInfo. Its ConnectNo is read on every effect, and
            // its Unbeatable flag is copied onto the unit; RepeatSkill sets Unbeatable back to
            // false when the skill finishes normally.
            skillInfo = (BaseSkillInfo)(_unit as UnitMonster).MonsterSkillInfo;
			_Connectid = skillInfo.ConnectNo;
            _unit.Unbeatable = (_unit as UnitMonster).MonsterSkillInfo.Unbeatable;
        }

        // Normal end of the Execute loop: after the last effect, SubSkillNum equals the effect
        // count and false stops the loop. An empty SkillEffects list ends the loop on the first
        // call.
        if (_unit.SubSkillNum >= skillInfo.SkillEffects.Count)
            return false;

        SkillEffect pSkill = skillInfo.SkillEffects[_unit.SubSkillNum];
        Unit _refChara = null;
        float referenceProperty = 0;
        SkillEffect.EffectType effectType = pSkill.Type;
        SkillEffect.ParamRefType cRefType = pSkill.ParamRef;
        SkillEffect.ParamPropertyType cProportyType = pSkill.ParamProperty;
        SkillEffect.ParamTypeType cTypeType = pSkill.ParamType;
        _targetType = pSkill.Target;
        int basicvaluemode = pSkill.ValueBasic;
        int levelupmode = pSkill.ValueLvUp;
        // Level-scaled integer value. For example, ValueBasic 10, ValueLvUp 2 and level 3 give 10
        // + 2 * 3 = 16. Time and range below follow the same basic + LvUp * level rule in floats.
        int basic = basicvaluemode + (levelupmode * _level);

        float basictimemode = pSkill.TimeBasic;
        float levelupTimemode = pSkill.TimeLvUp;
        this._time = basictimemode + (levelupTimemode * _level);

        float basicRangemode = pSkill.RangeBasic;
        float levelupRangemode = pSkill.RangeLvUp;
        this._range = basicRangemode + (levelupRangemode * _level);

        _cycle = pSkill.Cycle;

        // A target-dependent skill whose target is missing or dead is aborted. The repeat counter
        // is set to RepeatCount, SubSkillNum is pushed past the last effect, and
        // Event_Skill_End(1) sends the unit to Idle. Returning true makes the Execute loop call
        // again; that call hits the SubSkillNum check and returns false, so no further effect
        // runs.
        if (skillInfo.NeedTarget)
        {
            if (_target == null || _target.IsDie() == true)
            {
                skillInfo.CurrentRepeatCount = skillInfo.RepeatCount;
                _unit.SubSkillNum = skillInfo.SkillEffects.Count;
                Event_Skill_End(1);
                return true;
            }
        }

        // Advanced before the handler runs. A handler that returns true therefore lets the next
        // pass pick up the following effect, and a handler that ends the loop still leaves
        // SubSkillNum pointing past the effect it applied.
        _unit.SubSkillNum++;

        // Chooses whose stats feed a percentage value: the caster, the current _target, or nobody.
        // With None the property switch below is skipped and referenceProperty stays 0.
        switch (cRefType)
        {
            case SkillEffect.ParamRefType.Sender:
                {
                    _refChara = _unit;
                }
                break;

            case SkillEffect.ParamRefType.Receiver:
                {
                    _refChara = _target;
                }
                break;

            case SkillEffect.ParamRefType.None:
                {
                    _refChara = null;
                }
                break;
        }

        if (cRefType != SkillEffect.ParamRefType.None)
        {
            // A dead or missing reference unit contributes 0. PrevValue chains from the previous
            // effect's _finalProperty. The multiplier-like properties listed further down use 1,
            // so a percentage on them becomes a plain ratio.
            switch (cProportyType)
            {
                case SkillEffect.ParamPropertyType.DMG:
                    {
                        if (_refChara == null || _refChara.IsDie() == true)
                            referenceProperty = 0;
                        else
                            referenceProperty = _refChara.BasicDMG;
                    }
                    break;
                case SkillEffect.ParamPropertyType.DR:
                    {
                        if (_refChara == null || _refChara.IsDie() == true)
                            referenceProperty = 0;
                        else
                            referenceProperty = _refChara.BasicDR;
                    }
                    break;
                case SkillEffect.ParamPropertyType.HPMax:
                    {
                        if (_refChara == null || _refChara.IsDie() == true)
                            referenceProperty = 0;
                        else
                            referenceProperty = _refChara.BasicHP;
                    }
                    break;
                case SkillEffect.ParamPropertyType.AttSPD:
                    {
                        if (_refChara == null || _refChara.IsDie() == true)
                            referenceProperty = 0;
                        else
                            referenceProperty = _refChara.AttTime;
                    }
                    break;
                case SkillEffect.ParamPropertyType.PrevValue:
                    {
                        referenceProperty = _finalProperty;
                    }
                    break;

                // With a reference of 1, a Percentage value of 150 becomes 150 * 1 * 0.01 = 1.5,
                // which is a factor rather than an absolute amount.
                case SkillEffect.ParamPropertyType.CriticalDMG:
                case SkillEffect.ParamPropertyType.MoveSPD:
                case SkillEffect.ParamPropertyType.Aggro:
                case SkillEffect.ParamPropertyType.Scale:
                case SkillEffect.ParamPropertyType.Damage:
                    {
                        referenceProperty = 1;
                    }
                    break;

                case SkillEffect.ParamPropertyType.None:
                    {
                        referenceProperty = 0;
                    }
                    break;
                 
            }
        }

        // Percentage scales the reference stat: for example, basic 20 with a BasicDMG of 350 gives
        // 350 * 20 * 0.01 = 70. Any other ParamType uses the level-scaled value itself and ignores
        // the reference.
        if (cTypeType == SkillEffect.ParamTypeType.Percentage)
        {
            _finalProperty =  (referenceProperty * basic * 0.01f); 
        }
        else
        {
            _finalProperty = basic;
        }

        // Every handler reads the fields set above. Those returning true let Event_Skill_Execute
        // continue with the next effect; those returning false end the loop. The MoveSPD effect is
        // served by ColdSlowEffect, and Hide by HIdeEffect.
        switch (effectType)
        {
            case SkillEffect.EffectType.AggroInit:
                return AggroInitEffect();
                
            case SkillEffect.EffectType.Aggro:
                return AggroEffect();

            case SkillEffect.EffectType.AggroUp:
                return AggroUpEffect();

            case SkillEffect.EffectType.DR:
                return DREffect();
               
            case SkillEffect.EffectType.DMG:
                return DMGEffect();

            case SkillEffect.EffectType.TargetDMG:
                return TargetDMGEffect();
               
            case SkillEffect.EffectType.CriticalDMG:
                return CriticalDMGEffect();

            case SkillEffect.EffectType.CriticalDMGOnce:
                return CriticalDMGOnceEffect();
               
            case SkillEffect.EffectType.HPMax:
                return HPMaxEffect();

            case SkillEffect.EffectType.Evasion:
                return EvasionEffect();

            case SkillEffect.EffectType.Invincible:
                return InvincibleEffect();

            case SkillEffect.EffectType.CriticalRate:
                return CriticalRateEffect();

            case SkillEffect.EffectType.CriticalRateOnce:
                return CriticalRateOnceEffect();
               
            case SkillEffect.EffectType.Regeneration:
                return RegenerationEffect();
               
            case SkillEffect.EffectType.Attack:
                return AttackEffect();

            case SkillEffect.EffectType.DashAttack:
                return DashAttackEffect();

            case SkillEffect.EffectType.ChargeAttack:
                return ChargeAttackEffect();

            case SkillEffect.EffectType.JumpAttack:
                return JumpAttackEffect();

            case SkillEffect.EffectType.DownAttack:
                return DownAttackEffect();

            case SkillEffect.EffectType.MultiAttack:
                return MultiAttackEffect();

            case SkillEffect.EffectType.DoubleAttack:
                return DoubleAttackEffect();

            case SkillEffect.EffectType.BulletAttack:
                return BulletAttackEffect();
            case SkillEffect.EffectType.OneShotDeadAttack:
                return OneShotDeadAttackEffect();
                
            case SkillEffect.EffectType.MeteorAttack:
                return MeteorAttackEffect();

            case SkillEffect.EffectType.BlizzardAttack:
                return BlizzardAttackEffect();

            case SkillEffect.EffectType.IceFlowerAttack:
                return IceFlowerAttackEffect();

            case SkillEffect.EffectType.BreathAttack:
                return BreathAttackEffect();

            case SkillEffect.EffectType.BackStep:
                return BackStepEffect();

            case SkillEffect.EffectType.Damage:
                return DamageEffect();

            case SkillEffect.EffectType.Heal:
                return HealEffect();

            case SkillEffect.EffectType.HealFromDamage:
                return HealFromDamageEffect();

            case SkillEffect.EffectType.Shield:
                return ShieldEffect();

            case SkillEffect.EffectType.Hide:
                return HIdeEffect();

            case SkillEffect.EffectType.AttSPD:
                return AttSPDEffect();

            case SkillEffect.EffectType.HealIncrease:
                return HealIncreaseEffect();

            case SkillEffect.EffectType.Teleport:
                return TeleportEffect();

            case SkillEffect.EffectType.Knockback:
                return KnockbackEffect();

            case SkillEffect.EffectType.Knockdown:
                return KnockdownEffect();
			case SkillEffect.EffectType.Bleed:
                return BleedEffect();

            case SkillEffect.EffectType.PoisonSword:
				return PoisonSwordEffect();
			case SkillEffect.EffectType.PoisonArrow:
				return PoisonArrowEffect();
			case SkillEffect.EffectType.Poisonus:
				return PoisonusEffect();
			case SkillEffect.EffectType.PoisonCloud:
				return PoisonCloudEffect();
			case SkillEffect.EffectType.Flame:
				return FlameEffect();
			case SkillEffect.EffectType.FlameArea:
				return FlameAreaEffect();
			case SkillEffect.EffectType.PoisonArea:
				return PoisonAreaEffect();
			case SkillEffect.EffectType.FlameCircle:
				return FlameCircleEffect();
            case SkillEffect.EffectType.Brilliance:
                return BrillianceEffect();

            case SkillEffect.EffectType.ArmourOfFaith:
                return ArmourOfFaithEffect();

            case SkillEffect.EffectType.Stun:
                return StunEffect();

            case SkillEffect.EffectType.MoveSPD:
                return ColdSlowEffect();

            case SkillEffect.EffectType.TransferScale:
                return TransferScaleEffect();

            case SkillEffect.EffectType.TransferAggro:
                return TransferAggroEffect();

            case SkillEffect.EffectType.TransferDR:
                return TransferDREffect();

            case SkillEffect.EffectType.Assassination:
                return AssassinationEffect();
					
			case SkillEffect.EffectType.AddTargetDMG:
				return AddTargetDMGEffect();
					
			case SkillEffect.EffectType.AddTargetDR:
				return AddTargetDREffect();
					
			case SkillEffect.EffectType.AddPoisonFromAttack:
				return AddPoisonFromAttackEffect();
					
			case SkillEffect.EffectType.AddSkillFromAllSkillEnd:
				return AddSkillFromAllSkillEndEffect();
                	
            case SkillEffect.EffectType.AddSkillFromSkillStart:
                return AddSkillFromSkillStartEffect();

            case SkillEffect.EffectType.AddSkillFromSkillEnd:
                return AddSkillFromSkillEndEffect();

            case SkillEffect.EffectType.AddSkillFromAttack:
                return AddSkillFromAttackEffect();

            case SkillEffect.EffectType.AddSkillFromDamage:
                return AddSkillFromDamageEffect();

            case SkillEffect.EffectType.SkillTime:
                return SkillTimeEffect();

            case SkillEffect.EffectType.SkillCoolTime:
                return SkillCoolTimeEffect();

            case SkillEffect.EffectType.SkillRange:
                return SkillRangeEffect();

            case SkillEffect.EffectType.SkillTimer:
                return SkillTimerEffect();

            case SkillEffect.EffectType.RemoveDebuff:
                return RemoveDebuffEffect();

            case SkillEffect.EffectType.InvokeSkill:
                return InvokeSkillEffect();

            case SkillEffect.EffectType.Summon:
                return SummonEffect();
                    
            // An unlisted effect type applies nothing and returns false, which ends the effect
            // loop for this cast.
            default:
                break;
        }
        return false;
    }

    /// <summary>
    /// True when the effect should reach every unit on the side handled by GameManager's AddAll*
    /// calls. For a Character caster that is the Party target type; for any other caster it is
    /// AllEnemy, so party and enemy swap meaning with the caster's side.
    /// </summary>
    bool IsAllPartyTarget()
    {
        if ((_unit.ObjectType == UOBJ_Type.Character && _targetType == SkillEffect.TargetType.Party) ||
            (_unit.ObjectType != UOBJ_Type.Character && _targetType == SkillEffect.TargetType.AllEnemy))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Mirror of IsAllPartyTarget: a Character caster matches AllEnemy, and any other caster
    /// matches Party. Handlers send these effects to PvPGameManager in PvP games and to
    /// StageGameManager otherwise.
    /// </summary>
    bool IsAllEnemyTarget()
    {
        if ((_unit.ObjectType == UOBJ_Type.Character && _targetType == SkillEffect.TargetType.AllEnemy) ||
            (_unit.ObjectType != UOBJ_Type.Character && _targetType == SkillEffect.TargetType.Party))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Returns the stored _targetPos when the target type's enum name contains Pos (such as
    /// SelfPos, TargetPos, PrevTargetPos, PrevPos, RandomEnemyPos or RandomPos); otherwise it
    /// returns the live position of _target. Because the test matches on the name text, renaming an
    /// enum member changes which branch is taken. The second branch needs a non-null _target.
    /// </summary>
    Vector2 GetTargetPos()
    {
        Vector2 pos;
		if(_targetType.ToString().Contains("Pos"))
		{
            pos = _targetPos;
            
		}
        else
		{
            pos = _target.CurPos2D;
		}
        return pos;
    }

    private bool TransferAggroEffect()
    {
        // Only a Character caster outside PvP passes its rounded value and duration to the stage's
        // aggro transfer. In every other case nothing happens, but the loop still continues.
        if (_unit.ObjectType == UOBJ_Type.Character && GameManager.instance._GameType != GameType.Game_Type_PvP)
            StageGameManager.instance.AddMonsterTransferAggro(_unit, (int)(_finalProperty + 0.5f), _time);

        return true;
    }

    /// <summary>
    /// Stat-buff pattern shared with DMG, DR, CriticalDMG, CriticalRate and Evasion. All-party goes
    /// to GameManager; all-enemy goes to PvPGameManager or StageGameManager depending on game type.
    /// Otherwise only a range of 0 or less applies the buff to the single _target, and a positive
    /// range applies nothing. _isMonster becomes true for a non-Character caster on the party
    /// route, a Character caster on the enemy route, or a single target whose ObjectType differs
    /// from the caster's.
    /// </summary>
    private bool HPMaxEffect()
    {
        bool _isMonster = false;

        if (IsAllPartyTarget())
        {
            if (_unit.ObjectType != UOBJ_Type.Character)
                _isMonster = true;

            // Adding 0.5 before the int cast rounds half up for non-negative values: 12.5 becomes
            // 13 and 12.4 becomes 12.
            GameManager.instance.AddAllHPMaxBuff((int)(_finalProperty + 0.5f), _time, _isMonster);
        }
        else if(IsAllEnemyTarget())
        {
            if (_unit.ObjectType == UOBJ_Type.Character)
                _isMonster = true;

            if (GameManager.instance._GameType == GameType.Game_Type_PvP)
                PvPGameManager.instance.AddAllHPMaxBuff_PvP((int)(_finalProperty + 0.5f), _time, _isMonster);
            else
                StageGameManager.instance.AddAllHPMaxBuff_Monster((int)(_finalProperty + 0.5f), _time, _isMonster);
        }
        else
        {
            if (_range <= 0)
            {
                if (_unit.ObjectType != _target.ObjectType)
                    _isMonster = true;

                _target.AddHPMaxBuff((int)(_finalProperty + 0.5f), _time, _isMonster);
            }
        }
        return true;
    }

    /// <summary>
    /// Same routing and _isMonster rule as HPMaxEffect, applied to the damage buff with the rounded
    /// value.
    /// </summary>
    bool DMGEffect()
    {
        bool _isMonster = false;

        if (IsAllPartyTarget())
        {
            if (_unit.ObjectType != UOBJ_Type.Character)
                _isMonster = true;

            GameManager.instance.AddAllDMGBuff((int)(_finalProperty + 0.5f), _time, _isMonster);
        }
        else if(IsAllEnemyTarget())
        {
            if (_unit.ObjectType == UOBJ_Type.Character)
                _isMonster = true;

            if (GameManager.instance._GameType == GameType.Game_Type_PvP)
                PvPGameManager.instance.AddAllDMGBuff_PvP((int)(_finalProperty + 0.5f), _time, _isMonster);
            else
                StageGameManager.instance.AddAllDMGBuff_Monster((int)(_finalProperty + 0.5f), _time, _isMonster);
        }
        else
        {
            if (_range <= 0)
            {
                if (_unit.ObjectType != _target.ObjectType)
                    _isMonster = true;

                _target.AddDMGBuff((int)(_finalProperty + 0.5f), _time, _isMonster);
            }
        }

        return true;
    }

    /// <summary>
    /// Same routing and _isMonster rule as HPMaxEffect, applied to the DR buff with the rounded
    /// value.
    /// </summary>
    bool DREffect()
    {
        bool _isMonster = false;

        if (IsAllPartyTarget())
        {
            if (_unit.ObjectType != UOBJ_Type.Character)
                _isMonster = true;

            GameManager.instance.AddAllDRBuff((int)(_finalProperty + 0.5f), _time, _isMonster);
        }
        else if(IsAllEnemyTarget())
        {
            if (_unit.ObjectType == UOBJ_Type.Character)
                _isMonster = true;

            if (GameManager.instance._GameType == GameType.Game_Type_PvP)
                PvPGameManager.instance.AddAllDRBuff_PvP((int)(_finalProperty + 0.5f), _time, _isMonster);
            else
                StageGameManager.instance.AddAllDRBuff_Monster((int)( _finalProperty + 0.5f), _time, _isMonster);
        }
        else
        {
            if (_range <= 0)
            {
                if (_unit.ObjectType != _target.ObjectType)
                    _isMonster = true;

                _target.AddDRBuff((int)(_finalProperty + 0.5f), _time, _isMonster);
            }
        }

        return true;
    }

    /// <summary>
    /// Same routing as HPMaxEffect, but the value is passed as an unrounded float. A Percentage
    /// effect on a reference of 1 therefore keeps ratios such as 1.5 intact.
    /// </summary>
    bool CriticalDMGEffect()
    {
        bool _isMonster = false;

        if (IsAllPartyTarget())
        {
            if (_unit.ObjectType != UOBJ_Type.Character)
                _isMonster = true;

            GameManager.instance.AddAllCriticalDMGBuff(_finalProperty, _time, _isMonster);
        }
        else if(IsAllEnemyTarget())
        {
            if (_unit.ObjectType == UOBJ_Type.Character)
                _isMonster = true;

            if (GameManager.instance._GameType == GameType.Game_Type_PvP)
                PvPGameManager.instance.AddAllCriticalDMGBuff_PvP(_finalProperty, _time, _isMonster);
            else
                StageGameManager.instance.AddAllCriticalDMGBuff_Monster(_finalProperty, _time, _isMonster);
        }
        else
        {
            if (_range <= 0)
            {
                if (_unit.ObjectType != _target.ObjectType)
                    _isMonster = true;

                _target.AddCriticalDMGBuff(_finalProperty, _time, _isMonster);
            }
        }

        return true;
    }

    /// <summary>
    /// Same routing as HPMaxEffect. The value is truncated rather than rounded, so 7.9 becomes 7.
    /// </summary>
    bool CriticalRateEffect()
    {
        bool _isMonster = false;

        if (IsAllPartyTarget())
        {
            if (_unit.ObjectType != UOBJ_Type.Character)
                _isMonster = true;

            GameManager.instance.AddAllCriticalRateBuff((int)_finalProperty, _time, _isMonster);
        }
        else if(IsAllEnemyTarget())
        {
            if (_unit.ObjectType == UOBJ_Type.Character)
                _isMonster = true;

            if (GameManager.instance._GameType == GameType.Game_Type_PvP)
                PvPGameManager.instance.AddAllCriticalRateBuff_PvP((int)_finalProperty , _time, _isMonster);
            else
                StageGameManager.instance.AddAllCriticalRateBuff_Monster((int)_finalProperty, _time, _isMonster);
        }
        else
        {
            if (_range <= 0)
            {
                if (_unit.ObjectType != _target.ObjectType)
                    _isMonster = true;

                _target.AddCriticalRateBuff((int)_finalProperty, _time, _isMonster);
            }
        }

        return true;
    }

    /// <summary>
    /// Same routing and truncation as CriticalRateEffect, applied to evasion.
    /// </summary>
    bool EvasionEffect()
    {
        bool _isMonster = false;

        if (IsAllPartyTarget())
        {
            if (_unit.ObjectType != UOBJ_Type.Character)
                _isMonster = true;

            GameManager.instance.AddAllEvasionBuff((int)_finalProperty, _time, _isMonster);
        }
        else if(IsAllEnemyTarget())
        {
            if (_unit.ObjectType == UOBJ_Type.Character)
                _isMonster = true;

            if (GameManager.instance._GameType == GameType.Game_Type_PvP)
                PvPGameManager.instance.AddAllEvasionBuff_PvP((int)_finalProperty, _time, _isMonster);
            else
                StageGameManager.instance.AddAllEvasionBuff_Monster((int)_finalProperty, _time, _isMonster);
        }
        else
        {
            if (_range <= 0)
            {
                if (_unit.ObjectType != _target.ObjectType)
                    _isMonster = true;

                _target.AddEvasionBuff((int)_finalProperty, _time, _isMonster);
            }
        }

        return true;
    }

    /// <summary>
    /// Unlike the stat buffs, a positive range here applies the shield in an area around
    /// GetTargetPos. The area call goes to the caster's own manager: GameManager for a Character,
    /// PvPGameManager for PvP, StageGameManager for anything else. No _isMonster flag is passed.
    /// </summary>
    bool ShieldEffect()
    {
        if (IsAllPartyTarget())
        {
            GameManager.instance.AddAllShieldBuff((int)(_finalProperty + 0.5f), _time);
        }
        else if(IsAllEnemyTarget())
        {
            if (GameManager.instance._GameType == GameType.Game_Type_PvP)
                PvPGameManager.instance.AddAllShieldBuff_PvP((int)(_finalProperty + 0.5f), _time);
            else
                StageGameManager.instance.AddAllShieldBuff_Monster((int)(_finalProperty + 0.5f), _time);
        }
        else
        {
            if (_range > 0)
            {
                Vector2 pos = GetTargetPos();
                if (_unit.ObjectType == UOBJ_Type.Character)
                    GameManager.instance.AddAreaShieldBuff(pos, _range, (int)(_finalProperty + 0.5f), _time);
                else if(_unit.ObjectType == UOBJ_Type.PvP)
                    PvPGameManager.instance.AddAreaShieldBuff_PvP(pos, _range, (int)(_finalProperty + 0.5f), _time);
                else
                    StageGameManager.instance.AddAreaShieldBuff_Monster(pos, _range, (int)(_finalProperty + 0.5f), _time);
            }
            else
            {
                _target.AddShieldBuff((int)(_finalProperty + 0.5f), _time);
            }
        }
        return true;
    }

    /// <summary>
    /// Same routing as ShieldEffect for the regeneration buff. The caster and _cycle are passed
    /// along with the rounded value and _time.
    /// </summary>
    bool RegenerationEffect()
    {
        if (IsAllPartyTarget())
        {
            GameManager.instance.AddAllHealBuff(_unit, (int)(_finalProperty + 0.5f), _time, _cycle);
        }
        else if(IsAllEnemyTarget())
        {
            if (GameManager.instance._GameType == GameType.Game_Type_PvP)
                PvPGameManager.instance.AddAllHealBuff_PvP(_unit, (int)(_finalProperty + 0.5f), _time, _cycle);
            else
                StageGameManager.instance.AddAllHealBuff_Monster(_unit, (int)(_finalProperty + 0.5f), _time, _cycle);
        }
        else
        {
            if (_range > 0)
            {
                Vector2 pos = GetTargetPos();
                if (_unit.ObjectType == UOBJ_Type.Character)
                    GameManager.instance.AddAreaHealBuff(_unit, pos, _range, (int)(_finalProperty + 0.5f), _time, _cycle);
                else if(_unit.ObjectType == UOBJ_Type.PvP)
                    PvPGameManager.instance.AddAreaHealBuff_PvP(_unit, pos, _range, (int)(_finalProperty + 0.5f), _time, _cycle);
                else
                    StageGameManager.instance.AddAreaHealBuff_Monster(_unit, pos, _range, (int)(_finalProperty + 0.5f), _time, _cycle);
            }
            else
            {
                _target.AddHealBuff(_unit, (int)(_finalProperty + 0.5f), _time, _cycle);
            }
        }
        return true;
    }

    /// <summary>
    /// Instant heal with the unrounded float value, routed like ShieldEffect, with the caster
    /// passed as the healer.
    /// </summary>
    bool HealEffect()
    {
        if (IsAllPartyTarget())
        {
            GameManager.instance.AddAllHeal(_unit, _finalProperty);
        }
        else if(IsAllEnemyTarget())
        {
            if (GameManager.instance._GameType == GameType.Game_Type_PvP)
                PvPGameManager.instance.AddAllHeal_PvP(_unit, _finalProperty);
            else
                StageGameManager.instance.AddAllHeal_Monster(_unit, _finalProperty);
        }
        else
        {
            if (_range > 0)
            {
                Vector2 pos = GetTargetPos();
                if(_unit.ObjectType == UOBJ_Type.Character)
                    GameManager.instance.AddAreaHeal(_unit, pos, _range, _finalProperty);
                else if(_unit.ObjectType == UOBJ_Type.PvP)
                    PvPGameManager.instance.AddAreaHeal_PvP(_unit, pos, _range, _finalProperty);
                else
                    StageGameManager.instance.AddAreaHeal_Monster(_unit, pos, _range, _finalProperty);
            }
            else
            {
               _target.AddHeal(_unit, _finalProperty);
            }
        }
        return true;
    }

	private bool PoisonSwordEffect()
	{
	    // Damage-over-time debuff. For a positive range the manager choice is the reverse of the
	    // heal and shield handlers: a Character caster hits the PvP or stage side depending on
	    // game type, while any other caster hits the GameManager side. Among the debuff handlers,
	    // this single-target branch is the only one that skips a null or dead _target.
	    if (IsAllPartyTarget())
	    {
            GameManager.instance.AddAllPoisonSwordDeBuff(_unit, (int)(_finalProperty + 0.5f), _time, _cycle);
	    }
        else if(IsAllEnemyTarget())
        {
            if (GameManager.instance._GameType == GameType.Game_Type_PvP)
                PvPGameManager.instance.AddAllPoisonSwordDeBuff_PvP(_unit, (int)(_finalProperty + 0.5f), _time, _cycle);
            else
                StageGameManager.instance.AddAllPoisonSwordDeBuff_Monster(_unit, (int)(_finalProperty + 0.5f), _time, _cycle);
        }
	    else
	    {
            if (_range > 0)
            {
                Vector2 pos = GetTargetPos();
                if (_unit.ObjectType == UOBJ_Type.Character)
                {
                    if (GameManager.instance._GameType == GameType.Game_Type_PvP)
                        PvPGameManager.instance.AddAreaPoisonSwordDeBuff_PvP(_unit, pos, _range, (int)(_finalProperty + 0.5f), _time, _cycle);
                    else
                        StageGameManager.instance.AddAreaPoisonSwordDeBuff_Monster(_unit, pos, _range, (int)(_finalProperty + 0.5f), _time, _cycle);
                }
                else
                    GameManager.instance.AddAreaPoisonSwordDeBuff(_unit, pos, _range, (int)(_finalProperty + 0.5f), _time, _cycle);
            }
            else
            {
                if (_target != null && !_target.IsDie())
                    _target.AddPoisonSwordDeBuff(_unit, (int)(_finalProperty + 0.5f), _time, _cycle);
            }
	    }
	    return true;
	}

	private bool PoisonArrowEffect()
	{
        // Same routing as PoisonSwordEffect. The single-target branch calls _target without a null
        // or death check, so it needs a live target.
        if (IsAllPartyTarget())
        {
            GameManager.instance.AddAllPoisonArrowDeBuff(_unit, (int)(_finalProperty + 0.5f), _time, _cycle);
        }
        else if(IsAllEnemyTarget())
        {
            if (GameManager.instance._GameType == GameType.Game_Type_PvP)
                PvPGameManager.instance.AddAllPoisonArrowDeBuff_PvP(_unit, (int)(_finalProperty + 0.5f), _time, _cycle);
            else
                StageGameManager.instance.AddAllPoisonArrowDeBuff_Monster(_unit, (int)(_finalProperty + 0.5f), _time, _cycle);
        }
        else
        {
            if (_range > 0)
            {
				Vector2 pos = GetTargetPos();
                if (_unit.ObjectType == UOBJ_Type.Character)
                {
                    if (GameManager.instance._GameType == GameType.Game_Type_PvP)
                        PvPGameManager.instance.AddAreaPoisonArrowDeBuff_PvP(_unit, pos, _range, (int)(_finalProperty + 0.5f), _time, _cycle);
                    else
                        StageGameManager.instance.AddAreaPoisonArrowDeBuff_Monster(_unit, pos, _range, (int)(_finalProperty + 0.5f), _time, _cycle);
                }
                else
                    GameManager.instance.AddAreaPoisonArrowDeBuff(_unit, pos, _range, (int)(_finalProperty + 0.5f), _time, _cycle);
			}
            else
            {
				_target.AddPoisonArrowDeBuff(_unit, (int)(_finalProperty + 0.5f), _time, _cycle);
			}
         }
	    return true;
	}

	private bool PoisonusEffect()
	{
	    // Accepts the effect without applying anything and lets the loop continue.
	    return true;
	}

	private bool FlameEffect()
	{
	    // Same routing as PoisonArrowEffect, for the flame debuff; the single target is again used
	    // without a check.
	    if (IsAllPartyTarget())
        {
            GameManager.instance.AddAllFlameDeBuff(_unit, (int)(_finalProperty + 0.5f), _time, _cycle);
        }
	    else if(IsAllEnemyTarget())
	    {
            if (GameManager.instance._GameType == GameType.Game_Type_PvP)
                PvPGameManager.instance.AddAllFlameDeBuff_PvP(_unit, (int)(_finalProperty + 0.5f), _time, _cycle);
            else
                StageGameManager.instance.AddAllFlameDeBuff_Monster(_unit, (int)(_finalProperty + 0.5f), _time, _cycle);
	    }
        else
        {
		    if (_range > 0)
		    {
			    Vector2 pos = GetTargetPos();
                if (_unit.ObjectType == UOBJ_Type.Character)
                {
                    if (GameManager.instance._GameType == GameType.Game_Type_PvP)
                        PvPGameManager.instance.AddAreaFlameDeBuff_PvP(_unit, pos, _range, (int)(_finalProperty + 0.5f), _time, _cycle);
                    else
                        StageGameManager.instance.AddAreaFlameDeBuff_Monster(_unit, pos, _range, (int)(_finalProperty + 0.5f), _time, _cycle);
                }
                else
				    GameManager.instance.AddAreaFlameDeBuff(_unit, pos, _range, (int)(_finalProperty + 0.5f), _time, _cycle);
		    }
            else
            {
				_target.AddFlameDeBuff(_unit, (int)(_finalProperty + 0.5f), _time, _cycle);
			}
        }
	    return true;
	}

    bool BleedEffect()
    {
        // Same routing as PoisonArrowEffect, for the bleed debuff, with the caster, rounded value,
        // _time and _cycle.
        if (IsAllPartyTarget())
        {
            GameManager.instance.AddAllBleedDeBuff(_unit, (int)(_finalProperty + 0.5f), _time, _cycle);
        }
        else if (IsAllEnemyTarget())
        {
            if (GameManager.instance._GameType == GameType.Game_Type_PvP)
                PvPGameManager.instance.AddAllBleedDeBuff_PvP(_unit, (int)(_finalProperty + 0.5f), _time, _cycle);
            else
                StageGameManager.instance.AddAllBleedDeBuff_Monster(_unit, (int)(_finalProperty + 0.5f), _time, _cycle);
        }
        else
        {
            if (_range > 0)
            {
                Vector2 pos = GetTargetPos();
                if (_unit.ObjectType == UOBJ_Type.Character)
                {
                    if (GameManager.instance._GameType == GameType.Game_Type_PvP)
                        PvPGameManager.instance.AddAreaBleedDeBuff_PvP(_unit, pos, _range, (int)(_finalProperty + 0.5f), _time, _cycle);
                    else
                        StageGameManager.instance.AddAreaBleedDeBuff_Monster(_unit, pos, _range, (int)(_finalProperty + 0.5f), _time, _cycle);
                }
                else
                    GameManager.instance.AddAreaBleedDeBuff(_unit, pos, _range, (int)(_finalProperty + 0.5f), _time, _cycle);
            }
            else
            {
                _target.AddBleedDeBuff(_unit, (int)(_finalProperty + 0.5f), _time, _cycle);
            }
        }
        return true;
    }

    bool KnockbackEffect()
    {
        // The all-target variants push from the caster's localPosition, and the area variant
        // pushes from GetTargetPos, each with the unrounded _finalProperty. As with the debuffs,
        // the area call goes to the side opposite the caster.
        if (IsAllPartyTarget())
        {
            GameManager.instance.AddAllKnockBack(_unit.Trans.localPosition, _finalProperty);
        }
        else if(IsAllEnemyTarget())
        {
            if (GameManager.instance._GameType == GameType.Game_Type_PvP)
                PvPGameManager.instance.AddAllKnockBack_PvP(_unit.Trans.localPosition, _finalProperty);
            else
                StageGameManager.instance.AddAllKnockBack_Monster(_unit.Trans.localPosition, _finalProperty);
        }
        else
        {
            if (_range > 0)
            {
                Vector2 pos = GetTargetPos();
                if (_unit.ObjectType == UOBJ_Type.Character)
                {
                    if (GameManager.instance._GameType == GameType.Game_Type_PvP)
                        PvPGameManager.instance.AddAreaKnockBack_PvP(pos, _range, _finalProperty);
                    else
                        StageGameManager.instance.AddAreaKnockBack_Monster(pos, _range, _finalProperty);
                }
                else
                    GameManager.instance.AddAreaKnockBack(pos, _range, _finalProperty);
            }
            else
            {
                // The source x is the caster's x minus its localScale.x. The push origin therefore
                // shifts by one scale unit in a direction set by the sign of the scale, which
                // Event_Skill_AttackEffect also uses to mirror visuals.
                _target.AddKnockBack(_unit.Trans.localPosition.x - _unit.Trans.localScale.x,_finalProperty);
            }
        }

        return true;
    }

    bool KnockdownEffect()
    {
        // Uses _time rather than _finalProperty, so only the effect's duration matters. Routing
        // matches KnockbackEffect, and a single target receives only the caster's x.
        if (IsAllPartyTarget())
        {
            GameManager.instance.AddAllKnockDown(_unit.Trans.localPosition, _time);
        }
        else if(IsAllEnemyTarget())
        {
            if (GameManager.instance._GameType == GameType.Game_Type_PvP)
                PvPGameManager.instance.AddAllKnockDown_PvP(_unit.Trans.localPosition, _time);
            else
                StageGameManager.instance.AddAllKnockDown_Monster(_unit.Trans.localPosition, _time);
        }
        else
        {
            if (_range > 0)
            {
                Vector2 pos = GetTargetPos();
                if (_unit.ObjectType == UOBJ_Type.Character)
                {
                    if (GameManager.instance._GameType == GameType.Game_Type_PvP)
                        PvPGameManager.instance.AddAreaKnockDown_PvP(pos, _range, _time);
                    else
                        StageGameManager.instance.AddAreaKnockDown_Monster(pos, _range, _time);
                }
                else
                    GameManager.instance.AddAreaKnockDown(pos, _range, _time);
            }
            else
            {
                _target.AddKnockDown(_unit.Trans.localPosition.x, _time);
            }
        }

        return true;
    }

    bool StunEffect()
    {
        // Stun needs only the duration. Area and all-target routing match the other debuffs.
        if (IsAllPartyTarget())
        {
            GameManager.instance.AddAllStun(_time);
        }
        else if(IsAllEnemyTarget())
        {
            if (GameManager.instance._GameType == GameType.Game_Type_PvP)
                PvPGameManager.instance.AddAllStun_PvP(_time);
            else
                StageGameManager.instance.AddAllStun_Monster(_time);
        }
        else
        {
            if (_range > 0)
            {
                Vector2 pos = GetTargetPos();
                if (_unit.ObjectType == UOBJ_Type.Character)
                {
                    if (GameManager.instance._GameType == GameType.Game_Type_PvP)
                        PvPGameManager.instance.AddAreaStun_PvP(pos, _range, _time);
                    else
                        StageGameManager.instance.AddAreaStun_Monster(pos, _range, _time);
                }
                else
                    GameManager.instance.AddAreaStun(pos, _range, _time);
            }
            else
            {
                _target.AddStun(_time);
            }
        }
        return true;
    }

    bool ColdSlowEffect()
    {
        // Slows by the truncated value for _time, routed like the debuffs.
        if (IsAllPartyTarget())
        {
            GameManager.instance.AddAllColdSlow((int)_finalProperty, _time);
        }
        else if(IsAllEnemyTarget())
        {
            if (GameManager.instance._GameType == GameType.Game_Type_PvP)
                PvPGameManager.instance.AddAllColdSlow_PvP((int)_finalProperty, _time);
            else
                StageGameManager.instance.AddAllColdSlow_Monster((int)_finalProperty, _time);
        }
        else
        {
            if (_range > 0)
            {
                Vector2 pos = GetTargetPos();
                if (_unit.ObjectType ==UOBJ_Type.Character)
                {
                    if (GameManager.instance._GameType == GameType.Game_Type_PvP)
                        PvPGameManager.instance.AddAreaColdSlow_PvP(pos, _range, (int)_finalProperty, _time);
                    else
                        StageGameManager.instance.AddAreaColdSlow_Monster(pos, _range, (int)_finalProperty, _time);
                }
                else
                    GameManager.instance.AddAreaColdSlow(pos, _range, (int)_finalProperty, _time);
            }
            else
            {
                _target.AddColdSlow((int)_finalProperty, _time);
            }
        }
        return true;
    }

    bool DamageEffect()
    {
        // Instant damage with the unrounded value. Area damage goes to the side opposite the
        // caster, and a single target is hit with DamageType.Normal.
        if (IsAllPartyTarget())
        {
            GameManager.instance.AddAllDamage(_unit, _finalProperty);
        }
        else if(IsAllEnemyTarget())
        {
            if (GameManager.instance._GameType == GameType.Game_Type_PvP)
                PvPGameManager.instance.AddAllDamage_PvP(_unit, _finalProperty);
            else
                StageGameManager.instance.AddAllDamage_Monster(_unit, _finalProperty);
        }
        else
        {
            if (_range > 0)
            {
                Vector2 pos = GetTargetPos();
                if(_unit.ObjectType == UOBJ_Type.Character)
                {
                    if (GameManager.instance._GameType == GameType.Game_Type_PvP)
                        PvPGameManager.instance.AddAreaDamage_PvP(_unit, pos, _range, _finalProperty);
                    else
                        StageGameManager.instance.AddAreaDamage_Monster(_unit, pos, _range, _finalProperty);
                }
                else
                    GameManager.instance.AddAreaDamage(_unit, pos, _range, _finalProperty);
            }
            else
            {
                _target.AddDamage(_unit, _finalProperty, DamageType.Normal);
            }
        }
        return true;
    }

    bool AttackEffect()
    {
        // A Shoot or Magic caster fires a skill projectile with the same skill key, SkillNum + 1,
        // and returns false, so no later effect of the cast runs in this loop. Other casters fall
        // through to the same routing as DamageEffect and continue.
        if (_unit.AttType == AttackType.Shoot || _unit.AttType == AttackType.Magic)
        {
            // Shoot, Magic 타입은 스킬이펙트의 타겟 정보에 상관없이 Unit의 Target을 지정
            _unit.SetAttackTarget(_target, false);
            _unit.ShootBullet(_unit.SkillNum + 1, DamageType.Skill, _finalProperty, _range);
            return false;
        }
        else
        {
            if (IsAllPartyTarget())
            {
                GameManager.instance.AddAllDamage(_unit, _finalProperty);
            }
            else if(IsAllEnemyTarget())
            {
                if (GameManager.instance._GameType == GameType.Game_Type_PvP)
                    PvPGameManager.instance.AddAllDamage_PvP(_unit, _finalProperty);
                else
                    StageGameManager.instance.AddAllDamage_Monster(_unit, _finalProperty);
            }
            else
            {
                if (_range > 0)
                {
                    Vector2 pos = GetTargetPos();
                    if (_unit.ObjectType == UOBJ_Type.Character)
                    {
                        if (GameManager.instance._GameType == GameType.Game_Type_PvP)
                            PvPGameManager.instance.AddAreaDamage_PvP(_unit, pos, _range, _finalProperty);
                        else
                            StageGameManager.instance.AddAreaDamage_Monster(_unit, pos, _range, _finalProperty);
                    }
                    else
                        GameManager.instance.AddAreaDamage(_unit, pos, _range, _finalProperty);
                }
                else
                {
                    _target.AddDamage(_unit, _finalProperty, DamageType.Normal);
                }
            }
        }
        return true;
    }

    bool SummonEffect()
    {
        // Shifts the stage phase by the value and wraps it into 1 .. PhaseCount - 1. With
        // PhaseIndex 2 and PhaseCount 4: a value of 1 summons phase 3; a value of 2 reaches 4 and
        // wraps to 1; a value of -2 reaches 0 and wraps to 3. It works through StageGameManager
        // whatever the caster type.
        int targetPhase = StageGameManager.instance.PhaseIndex;
        targetPhase += (int)_finalProperty;
        if (targetPhase >= StageGameManager.instance.CurrentStage.PhaseCount)
            targetPhase = 1;
        else if (targetPhase < 1)
            targetPhase = StageGameManager.instance.CurrentStage.PhaseCount - 1;
        
        StageGameManager.instance.SummonMonster(targetPhase);
        return true;
    }

    bool AggroEffect()
    {
        // Only a Character caster outside PvP adds aggro. The target is cast to UnitMonster there,
        // so it has to be a monster.
        if (_unit.ObjectType == UOBJ_Type.Character && GameManager.instance._GameType != GameType.Game_Type_PvP)
            (_target as UnitMonster).AddSkillAggroInfo(_unit, (int)(_finalProperty + 0.5f));

        return true;
    }

    bool TransferDREffect()
    {
        // Splits the value evenly across the party and gives each member its share as a DR buff;
        // for example, 90 over 3 members gives 30 each. PvP casters use UserInfo's party count and
        // PvPGameManager; every other caster uses MyInfo and GameManager. _isMonster is always
        // false here.
        int count;
        int resultValue;

        if(_unit.ObjectType == UOBJ_Type.PvP)
        {
            count = UserInfo.instance.PartyCount;
            resultValue = (int)(_finalProperty / count + 0.5f);
            PvPGameManager.instance.AddAllDRBuff_PvP(resultValue, _time, false);
        }
        else
        {
            count = MyInfo.instance.PartyCount;
            resultValue = (int)(_finalProperty / count + 0.5f);
            GameManager.instance.AddAllDRBuff(resultValue, _time, false);
        }
       

        return true;
    }

    bool SkillTimeEffect()
    {
        // Here _finalProperty is a skill key, not an amount. The method adds _time to TimeBasic of
        // every effect of that skill, changing the stored SkillEffect objects. The longer duration
        // then applies to all later casts and grows each time this effect runs. Missing keys and
        // monster casters are ignored.
        CharacterSkillInfo characterSkillInfo;
        if (_unit.ObjectType == UOBJ_Type.Character)
        {
            if ((_unit as UnitCharacter).CharacterSkillInfos.ContainsKey((int)_finalProperty))
            {
                characterSkillInfo = (_unit as UnitCharacter).CharacterSkillInfos[(int)_finalProperty];
                foreach (SkillEffect effect in characterSkillInfo.SkillEffects)
                {
                    effect.TimeBasic += _time;
                }
            }
        }
        else if (_unit.ObjectType == UOBJ_Type.PvP)
        {
            if ((_unit as UnitPvP).CharacterSkillInfos.ContainsKey((int)_finalProperty))
            {
                characterSkillInfo = (_unit as UnitPvP).CharacterSkillInfos[(int)_finalProperty];
                foreach (SkillEffect effect in characterSkillInfo.SkillEffects)
                {
                    effect.TimeBasic += _time;
                }
            }
        }
        else
        {

        }
        return true;
    }

    bool SkillCoolTimeEffect()
    {
        // Uses _finalProperty as the skill key and forwards _time to the manager's SetCoolTime for
        // the unit's name. The indexer lookup requires the key to exist. Monsters do nothing.
        CharacterSkillInfo characterSkillInfo;
        if (_unit.ObjectType == UOBJ_Type.Character)
        {
            characterSkillInfo = (_unit as UnitCharacter).CharacterSkillInfos[(int)_finalProperty];
            GameManager.instance.SetCoolTime(_unit.Name, (int)_finalProperty, _time);
        }
        else if (_unit.ObjectType == UOBJ_Type.PvP)
        {
            characterSkillInfo = (_unit as UnitPvP).CharacterSkillInfos[(int)_finalProperty];
            PvPGameManager.instance.SetCoolTime_PvP(_unit.Name, (int)_finalProperty, _time);
        }
        else
        {

        }
        return true;
    }

    bool SkillRangeEffect()
    {
        // Adds the range, truncated to int, to RangeBasic of every effect of the skill keyed by
        // _finalProperty; for example, 2.7 adds 2. The change is stored in the SkillEffect objects
        // and accumulates over casts.
        CharacterSkillInfo characterSkillInfo;
        if (_unit.ObjectType == UOBJ_Type.Character)
        {
            characterSkillInfo = (_unit as UnitCharacter).CharacterSkillInfos[(int)_finalProperty];
            foreach (SkillEffect effect in characterSkillInfo.SkillEffects)
            {
                effect.RangeBasic += (int)_range;
            }
        }
        else if (_unit.ObjectType == UOBJ_Type.PvP)
        {
            characterSkillInfo = (_unit as UnitPvP).CharacterSkillInfos[(int)_finalProperty];
            foreach (SkillEffect effect in characterSkillInfo.SkillEffects)
            {
                effect.RangeBasic += (int)_range;
            }
        }
        else
        {

        }
        return true;
    }

    bool AggroUpEffect()
    {
        // Only a Character caster outside PvP with an all-enemy target type changes anything; it
        // passes the unrounded value to the stage's skill aggro.
        if (_unit.ObjectType == UOBJ_Type.Character)
        {
            if (GameManager.instance._GameType != GameType.Game_Type_PvP)
            {
                if (IsAllEnemyTarget())
                {
                    StageGameManager.instance.AddSkillAggro(_unit, _finalProperty);
                }
                else if (_range > 0)
                {
                }
            }          
        }
        else
        {

        }
        return true;
    }

    bool TransferScaleEffect()
    {
        // Applied to the caster, not the target, with the unrounded value and _time.
        _unit.AddTransferScale(_finalProperty, _time);
        return true;
    }

    bool HIdeEffect()
    {
        // Passes _cycle, not _time, as the second argument, and acts on _target.
        _target.AddHideBuff(_finalProperty, _cycle);
        return true;
    }

    bool RemoveDebuffEffect()
    {
        // Random.Range with int bounds excludes the upper bound, so randomValue runs from 1 to 99
        // and the success chance is (value - 1) / 99. A value of 50 succeeds on 1..49, about 49.5
        // percent; 1 or less never succeeds, and 100 or more always does.
        int randomValue = UnityEngine.Random.Range(1, 100);
        if (randomValue < (int)_finalProperty)
        {
            _target.RemoveDebuff();
        }
        return true;
    }

    bool InvokeSkillEffect()
    {
        // Same roll as RemoveDebuffEffect. On success the linked ConnectNo skill is set with
        // SetSkill; any non-Character caster is cast to UnitPvP.
        int randomValue = UnityEngine.Random.Range(1, 100);
        if (randomValue < (int)_finalProperty)
        {
            if (_unit.ObjectType == UOBJ_Type.Character)
                (_unit as UnitCharacter).SetSkill(_Connectid);
            else
                (_unit as UnitPvP).SetSkill(_Connectid);
        }
        return true;
    }

    bool AggroInitEffect()
    {
        // A Character caster asks the stage to reset aggro with the truncated value; any other
        // caster resets its own aggro table as a UnitMonster.
        if (_unit.ObjectType == UOBJ_Type.Character)
        {
            StageGameManager.instance.AddInitAggro(_unit,(int)_finalProperty);
        }
        else
        {
            (_unit as UnitMonster).InitAggroInfo();
        }
        return true;
    }


	private bool PoisonCloudEffect()
	{
		// 일정시간(_time) 동안 독 데미지(_finalProperty)를 입힘. Cycle(_cycle)마다 데미지
		_target.StateTransition(USType.DeBuff_PoisonCloud, Unit.TransitionType.ExclusiveAdd, new object[] { _unit, _range, (int)(_finalProperty + 0.5f), _time, _cycle });
		// Acts on _target rather than the caster, and also passes the caster and _range to the
		// state.
		return true;
	}

	private bool TargetDMGEffect()
	{
		// Places the DMG target buff on _target, recording the rounded value and the caster.
		// AddTargetDMGEffect applies the same state with a truncated value.
		_target.StateTransition(USType.Buff_DMGTarget, Unit.TransitionType.ExclusiveAdd, new object[] { (int)(_finalProperty + 0.5f), _unit } );
		return true;
	}

    bool SkillTimerEffect()
    {
        // Puts a skill-timer state on the caster, with _range first and the truncated value
        // second.
        _unit.StateTransition(USType.Buff_SkillTimer, Unit.TransitionType.ExclusiveAdd, new object[] { _range, ((int)_finalProperty) });
        return true;
    }

    bool TeleportEffect()
    {
        // Switches the caster into Teleport with a Change transition yet returns true, so the
        // remaining effects still dispatch in the same loop.
        _unit.StateTransition(USType.Teleport, Unit.TransitionType.Change, new object[] { _target, _range, _time });
        return true;
    }

    bool FlameAreaEffect()
    {
        // FlameArea and PoisonArea read _targetPos directly instead of going through GetTargetPos,
        // and they also pass _effectID.
        _unit.StateTransition(USType.Buff_FlameArea, Unit.TransitionType.ExclusiveAdd, new object[] { _targetPos, _range, (int)(_finalProperty + 0.5f), _time, _cycle, _effectID });
        return true;
    }

    bool PoisonAreaEffect()
    {
        _unit.StateTransition(USType.Buff_PoisonArea, Unit.TransitionType.ExclusiveAdd, new object[] { _targetPos, _range, (int)(_finalProperty + 0.5f), _time, _cycle, _effectID });
        return true;
    }

    bool FlameCircleEffect()
    {
        // This circle variant carries no position, only range, rounded value, time and cycle.
        _unit.StateTransition(USType.Buff_FlameCircle, Unit.TransitionType.ExclusiveAdd, new object[] { _range, (int)(_finalProperty + 0.5f), _time, _cycle });
        return true;
    }

    bool AttSPDEffect()
    {
        // The attack-speed value is passed unrounded as a float.
        _unit.StateTransition(USType.Buff_AttSPD, Unit.TransitionType.ExclusiveAdd, new object[] { _finalProperty, _time });
        return true;
    }

    bool HealIncreaseEffect()
    {
        // HealIncrease uses MultipleAdd, while the neighbouring HealFromDamage uses ExclusiveAdd.
        _unit.StateTransition(USType.Buff_HealIncrease, Unit.TransitionType.MultipleAdd, new object[] { (int)_finalProperty, _time });
        return true;
    }

    bool HealFromDamageEffect()
    {
        _unit.StateTransition(USType.Buff_HealFromDamage, Unit.TransitionType.ExclusiveAdd, new object[] { (int)_finalProperty, _time });
        return true;
    }

    bool AddDREffect()
    {
        // Passes _time, level and ConnectNo rather than a value.
        _unit.StateTransition(USType.Buff_AddDR, Unit.TransitionType.ExclusiveAdd, new object[] { _time, _level, _Connectid });
        return true;
    }

    bool InvincibleEffect()
    {
        // The invincible state receives the truncated value and _time.
        _unit.StateTransition(USType.Buff_Invincible, Unit.TransitionType.ExclusiveAdd, new object[] { (int)_finalProperty, _time });
        return true;
    }

    bool CriticalRateOnceEffect()
    {
        // RepeatSkill stops every state of this type and of CriticalDMGOnce when the skill
        // finishes normally.
        _unit.StateTransition(USType.Buff_CriticalRateOnce, Unit.TransitionType.ExclusiveAdd, new object[] { (int)(_finalProperty + 0.5f) });
        return true;
    }

    bool CriticalDMGOnceEffect()
    {
        _unit.StateTransition(USType.Buff_CriticalDMGOnce, Unit.TransitionType.ExclusiveAdd, new object[] { (int)(_finalProperty + 0.5f) });
        return true;
    }

    bool DashAttackEffect()
    {
        // Hands target, float value and range to the Dash state and returns false, so later
        // effects of this cast are not dispatched in this loop.
        _unit.StateTransition(USType.DashAttack, Unit.TransitionType.Change, new object[] { _target, _finalProperty, _range });
        return false;
    }

    bool ChargeAttackEffect()
    {
        // Only monsters enter the charge state. The third effect (index 2) of the monster skill
        // supplies a time value, so such skills need at least three effects. Other casters apply
        // nothing but still end the loop.
        if (_unit.ObjectType == UOBJ_Type.Monster)
        {
            BaseSkillInfo baseSkillinfo = (_unit as UnitMonster).MonsterSkillInfo;

            _unit.StateTransition(USType.ChargeAttack, Unit.TransitionType.Change, new object[] { _finalProperty, _range, baseSkillinfo.SkillEffects[2].TimeBasic });
        }
        return false;
    }

    bool JumpAttackEffect()
    {
        // Same arguments as DashAttackEffect, sent to the JumpAttack state; ends the loop.
        _unit.StateTransition(USType.JumpAttack, Unit.TransitionType.Change, new object[] { _target, _finalProperty, _range });
        return false;
    }

    bool DownAttackEffect()
    {
        // Resolves the landing point through GetTargetPos before switching state, so non-Pos
        // target types use the target's current position.
        Vector2 pos = GetTargetPos();
        _unit.StateTransition(USType.DownAttack, Unit.TransitionType.Change, new object[] { pos, (int)(_finalProperty + 0.5f), _range, _time });
        return false;
    }

    bool MultiAttackEffect()
    {
        // Passes the rounded value together with level and ConnectNo, then ends the loop.
        _unit.StateTransition(USType.MultiAttack, Unit.TransitionType.Change, new object[] { (int)(_finalProperty + 0.5f), _level, _Connectid });
        return false;
    }

    bool BackStepEffect()
    {
        // Only the unrounded value is passed; ends the loop.
        _unit.StateTransition(USType.BackStep, Unit.TransitionType.Change, new object[] { _finalProperty });
        return false;
    }

    bool BulletAttackEffect()
    {
        // Both projectile-style states, this one and OneShotDeadAttack, receive target, rounded
        // value, range, level and ConnectNo, and each ends the loop.
        _unit.StateTransition(USType.BulletAttack, Unit.TransitionType.Change, new object[] { _target, (int)(_finalProperty + 0.5f), _range, _level, _Connectid });
        return false;
    }

    bool OneShotDeadAttackEffect()
    {
        _unit.StateTransition(USType.OneShotDeadAttack, Unit.TransitionType.Change, new object[] { _target, (int)(_finalProperty + 0.5f), _range, _level, _Connectid });
        return false;
    }

    bool MeteorAttackEffect()
    {
        // Fires at the stored _targetPos, bypassing GetTargetPos, with the same skill key as
        // AttackEffect.
        _unit.ShootMeteor(_unit.SkillNum + 1, _targetPos, DamageType.Skill, (int)(_finalProperty + 0.5f), _range);
        return false;
    }

    bool BlizzardAttackEffect()
    {
        int slowRate = 0;
        float slowTime = 0;
        float colliderRange = 0;

        // The caster is cast to UnitMonster here, so this effect is for monster casters.
        if ((_unit as UnitMonster).MonsterAISkill != null)
        {
            // Slow settings come from the linked skill under Ralratia.CommandType.ADD: its effect 0
            // gives rate and time, and effect 1 gives the collider range. With no AI skill the
            // values stay 0.
            MonsterSkillManager.SkillGroup skillGroup = (_unit as UnitMonster).MonsterAISkill.MonsterSkillInfos[Ralratia.CommandType.ADD];
            MonsterSkillInfo subSkillCharInfo = skillGroup.MonsterSkillInfos[_Connectid];

            SkillEffect pSkillEffect = subSkillCharInfo.SkillEffects[0];
            slowRate = pSkillEffect.ValueBasic;
            slowTime = pSkillEffect.TimeBasic;

            pSkillEffect = subSkillCharInfo.SkillEffects[1];
            colliderRange = pSkillEffect.RangeBasic;
        }

        // Besides the linked slow values, the state receives the current unrounded value, range,
        // _time and _cycle.
        _unit.StateTransition(USType.BlizzardAttack, Unit.TransitionType.Change, new object[] { _finalProperty, _range, colliderRange, slowRate, slowTime, _time, _cycle });
        return false;
    }

    bool IceFlowerAttackEffect()
    {
        // Value truncated to int, with range and _time.
        _unit.StateTransition(USType.IceFlowerAttack, Unit.TransitionType.Change, new object[] { (int)_finalProperty, _range, _time});
        return false;
    }

    bool BreathAttackEffect()
    {
        _unit.StateTransition(USType.BreathAttack, Unit.TransitionType.Change, new object[] { _finalProperty, _range });
        return false;
    }

    bool DoubleAttackEffect()
    {
        // A buff state despite its name; it returns true, so the loop continues.
        _unit.StateTransition(USType.Buff_DoubleAttack, Unit.TransitionType.ExclusiveAdd, new object[] { (int)_finalProperty });
        return true;
    }

    bool AssassinationEffect()
    {
        // Records the target and the rounded value on the caster.
        _unit.StateTransition(USType.Buff_Assassination, Unit.TransitionType.ExclusiveAdd, new object[] { _target, (int)(_finalProperty + 0.5f) });
        return true;
    }

    bool BrillianceEffect()
    {
        // Passes the truncated value, _time, level and ConnectNo to the caster's Brilliance state.
        _unit.StateTransition(USType.Buff_Brilliance, Unit.TransitionType.ExclusiveAdd, new object[] { (int)_finalProperty,_time , _level, _Connectid});
        return true;
    }

    bool ArmourOfFaithEffect()
    {
        // Passes the truncated value and _time to the caster's ArmourOfFaith state.
        _unit.StateTransition(USType.Buff_ArmourOfFaith, Unit.TransitionType.ExclusiveAdd, new object[] { (int)_finalProperty, _time });
        return true;
    }

    bool AddSkillFromAllSkillEndEffect()
    {
        // Added with MultipleAdd. RepeatSkill invokes every state of this type it finds when a
        // skill finishes.
        _unit.StateTransition(USType.Buff_AddSkillFromAllSkillEnd, Unit.TransitionType.MultipleAdd, new object[] { (int)_finalProperty, _time, _level, _Connectid });
        return true;
    }

    bool AddSkillFromSkillStartEffect()
    {
        // For Character and PvP casters, the trigger is added only from a Passive skill, and only
        // when IsSkillActive reports the skill keyed by _finalProperty as usable. Monster casters
        // always add it.
        if (_unit.ObjectType == UOBJ_Type.Character || _unit.ObjectType == UOBJ_Type.PvP)
        {
            if (_type == CharacterSkillInfo.SkillType.Passive)
            {
                if (IsSkillActive())
                {
                    _unit.StateTransition(USType.Buff_AddSkillFromSkillStart, Unit.TransitionType.MultipleAdd, new object[] { (int)_finalProperty, _time, _level, _Connectid });
                }
            }
        }
        else
        {
            _unit.StateTransition(USType.Buff_AddSkillFromSkillStart, Unit.TransitionType.MultipleAdd, new object[] { (int)_finalProperty, _time, _level, _Connectid });
        }
        return true;
    }

    bool AddSkillFromSkillEndEffect()
    {
        // RepeatSkill invokes every state of this type with the current target and the skill
        // number when a skill finishes.
        _unit.StateTransition(USType.Buff_AddSkillFromSkillEnd, Unit.TransitionType.MultipleAdd, new object[] { (int)_finalProperty, _time, _level, _Connectid });
        return true;
    }

    bool AddSkillFromAttackEffect()
    {
        _unit.StateTransition(USType.Buff_AddSkillFromAttack, Unit.TransitionType.MultipleAdd, new object[] { (int)_finalProperty, _time, _level, _Connectid });
        return true;
    }

	private bool AddTargetDMGEffect()
	{
		// Same state as TargetDMGEffect, but the value is truncated instead of rounded.
		_target.StateTransition(USType.Buff_DMGTarget, Unit.TransitionType.ExclusiveAdd, new object[] { (int)_finalProperty, _unit } );
		return true;
	}

	private bool AddTargetDREffect()
	{
	
		// DR counterpart, applied to _target with the caster recorded.
		_target.StateTransition(USType.Buff_DRTarget, Unit.TransitionType.ExclusiveAdd, new object[] { (int)_finalProperty, _unit } );
		return true;
	}

	private bool AddPoisonFromAttackEffect()
	{
        // Puts the poison-on-attack trigger on the caster with value, time, level and ConnectNo.
        _unit.StateTransition(USType.Buff_AddPoisonFromAttack, Unit.TransitionType.ExclusiveAdd, new object[] { (int)_finalProperty, _time, _level, _Connectid });
		return true;
	}

    bool AddSkillFromDamageEffect()
    {
        // A value of 0 is replaced by 100 before the state is added. The replacement is written to
        // _finalProperty, so a following PrevValue effect sees 100.
        if (_finalProperty == 0)
        {
            _finalProperty = 100;
        }
        _unit.StateTransition(USType.Buff_AddSkillFromDamage, Unit.TransitionType.ExclusiveAdd, new object[] { (int)_finalProperty, _time, _level, _Connectid });
        return true;
    }

    /// <summary>
    /// Prepares a cast: resets SubSkillNum, _finalProperty and _range, reads the first effect's
    /// target type and the skill's EffectID, and resolves _target and _targetPos. It must run
    /// before Event_Skill_Execute, because SkillDispatch relies on SubSkillNum starting at 0 and on
    /// the target chosen here.
    /// </summary>
    public void Event_Skill_Start()
    {
        _unit.SubSkillNum = 0;
        _finalProperty = 0;
        _range = 0;
        SkillEffect.TargetType targetType;

        if (_unit.ObjectType == UOBJ_Type.Character)
        {
            // Only the first effect's target type is resolved here; later effects of the cast
            // reuse this target and position.
            targetType = (_unit as UnitCharacter).CharacterSkillInfos[_unit.SkillNum + 1].SkillEffects[_unit.SubSkillNum].Target;
            _effectID = (_unit as UnitCharacter).CharacterSkillInfos[_unit.SkillNum + 1].EffectID;
        }
        else if (_unit.ObjectType == UOBJ_Type.PvP)
        {
            targetType = (_unit as UnitPvP).CharacterSkillInfos[_unit.SkillNum + 1].SkillEffects[_unit.SubSkillNum].Target;
            _effectID = (_unit as UnitPvP).CharacterSkillInfos[_unit.SkillNum + 1].EffectID;
        }
        else
        {
            targetType = (_unit as UnitMonster).MonsterSkillInfo.SkillEffects[_unit.SubSkillNum].Target;
            _effectID = (_unit as UnitMonster).MonsterSkillInfo.EffectID;
        }

        // Cases not listed, and the monster-only cases reached by a non-monster caster, leave
        // _target and _targetPos as the previous cast left them.
        switch (targetType)
        {
            // All-target and self types still point _target at the caster. Handlers that touch
            // _target then find the caster, and the NeedTarget check below passes.
            case SkillEffect.TargetType.AllEnemy:
            case SkillEffect.TargetType.Self:
			case SkillEffect.TargetType.Party:
                {
                    _target = _unit;
                    _targetPos = _unit.CurPos2D;
                }
                break;

            case SkillEffect.TargetType.SelfPos:
                {
                    _target = _unit;
                    _targetPos = _unit.CurPos2D;
                }
                break;

            case SkillEffect.TargetType.Target:
                {
                    // If the unit has no current target, _target becomes null and _targetPos keeps
                    // its old value.
                    _target = _unit.Target;
					if(_target != null)
						_targetPos = _target.CurPos2D;
                }
                break;
				
			case SkillEffect.TargetType.PrevTarget:
			case SkillEffect.TargetType.PrevTargetPos:
			case SkillEffect.TargetType.PrevPos:
				{
					// do nothing. 그 전에 지정된 값으로 세팅됨.
				}
				break;

			case SkillEffect.TargetType.TargetPos:
				{
                    _target = _unit.Target;
                    if ( _target != null )
					{
                        // The point stops short of the target by the caster's attack range plus
                        // the target's damage range. For example, a distance of 10 with AttRange 3
                        // and DamageRange 1 puts it 6 units along the line toward the target. A
                        // negative remainder places the point behind the caster.
                        Vector2 dir = (_target.CurPos2D - _unit.CurPos2D).normalized;
                        float dis = Vector2.Distance(_unit.CurPos2D, _target.CurPos2D) - _unit.AttRange - _target.DamageRange;
                        _targetPos = _unit.CurPos2D + dir *dis;
                     
                    }           
				}
                break;

            case SkillEffect.TargetType.WeakestAlly:
                {
                    // LowestCharacter is dereferenced without a check, so it has to be non-null.
                    _target = GameManager.instance.LowestCharacter;
                    _targetPos = _target.CurPos2D;
                }
                break;

            case SkillEffect.TargetType.RandomEnemy:
                {
                    if (_unit.ObjectType == UOBJ_Type.Monster)
                    {
                        // The number passed to SearchCharacter selects its search mode. When
                        // nothing is found the method returns at once, skipping the NeedTarget
                        // check at the end; _target is null, so SkillDispatch's NeedTarget check
                        // ends such a skill instead.
                        _target = GameManager.instance.SearchCharacter(_unit, 1);

                        if (_target == null)
                        {
                            return;
                        }
                        _targetPos = _target.CurPos2D;
                    }
                }
                break;

            case SkillEffect.TargetType.RandomEnemyExceptHealer:
                {
                    if (_unit.ObjectType == UOBJ_Type.Monster)
                    {
                        _target = GameManager.instance.SearchCharacter(_unit, 2);

                        if (_target == null)
                        {
                            return;
                        }
                        _targetPos = _target.CurPos2D;
                    }
                }
                break;

            case SkillEffect.TargetType.RandomEnemyExceptTanker:
                {
                    if (_unit.ObjectType == UOBJ_Type.Monster)
                    {
                        _target = GameManager.instance.SearchCharacter(_unit, 3);

                        if (_target == null)
                        {
                            return;
                        }
                        _targetPos = _target.CurPos2D;
                    }
                }
                break;

            case SkillEffect.TargetType.FarFromTargetEnemy:
                {
                    if (_unit.ObjectType == UOBJ_Type.Monster)
                    {
                        _target = GameManager.instance.SearchCharacter(_unit, 5);

                        if (_target == null)
                        {
                            return;
                        }
                        _targetPos = _target.CurPos2D;
                    }
                }
                break;

            case SkillEffect.TargetType.RandomEnemyPos:
                {
                    if (_unit.ObjectType == UOBJ_Type.Monster)
                    {
                        // Same search and early return as RandomEnemy; the Pos in the name makes
                        // GetTargetPos use the stored point.
                        _target = GameManager.instance.SearchCharacter(_unit, 1);

                        if (_target == null)
                        {
                            return;
                        }
                        _targetPos = _target.CurPos2D;
                    }
                }
                break;

            case SkillEffect.TargetType.RandomPos:
                {
                    if (_unit.ObjectType == UOBJ_Type.Monster)
                    {
                        // Picks a point across the full screen width and across the height minus
                        // LimitPosMaxY, both shifted so the screen centre is 0. With width 1280,
                        // height 720 and LimitPosMaxY 200, x falls in -640..640 and y in
                        // -360..160. _target is left unchanged.
                        float width = MultiResolution.instance.Width;
                        float height = (MultiResolution.instance.Height - GameManager.instance.LimitPosMaxY);

                        _targetPos.x = UnityEngine.Random.Range(0f, width) - MultiResolution.instance.Width * 0.5f;
                        _targetPos.y = UnityEngine.Random.Range(0f, height) - MultiResolution.instance.Height * 0.5f;
                    }
                }
                break;

            case SkillEffect.TargetType.Aggro2:
                {
                    if (_unit.ObjectType == UOBJ_Type.Monster)
                    {
                        // Same search as RandomEnemy.
                        _target = GameManager.instance.SearchCharacter(_unit, 1);

                        if (_target == null)
                        {
                            return;
                        }
                        _targetPos = _target.CurPos2D;
                    }
                }
                break;
            case SkillEffect.TargetType.Aggro3:
                {
                    if (_unit.ObjectType == UOBJ_Type.Monster)
                    {
                        // Asks the monster's aggro list for a target. _targetPos is updated only
                        // on the fallback to the unit's current target, which is taken when the
                        // search returns nobody or a dead unit; a successful search keeps the
                        // previous _targetPos.
                        _target = (_unit as UnitMonster).SearchAggroTarget(2);
                        if (_target == null || _target.IsDie())
                        {
                            _target = _unit.Target;
                            _targetPos = _target.CurPos2D;
                        }
                    }
                }
                break;
            case SkillEffect.TargetType.Aggro4:
                {
                    if (_unit.ObjectType == UOBJ_Type.Monster)
                    {
                        // Same rule as Aggro3 with a different argument to SearchAggroTarget.
                        _target = (_unit as UnitMonster).SearchAggroTarget(3);
                        if (_target == null || _target.IsDie())
                        {
                            _target = _unit.Target;
                            _targetPos = _target.CurPos2D;
                        }
                    }
                }
                break;
        }

        // A NeedTarget skill with no resolved target ends here and the unit goes to Idle.
        // SkillDispatch repeats the check for targets that die or vanish later.
        if (_unit.ObjectType == UOBJ_Type.Character && (_unit as UnitCharacter).CharacterSkillInfos[_unit.SkillNum + 1].NeedTarget && _target == null)
        {
            Event_Skill_End(1);
        }
        else if (_unit.ObjectType == UOBJ_Type.PvP && (_unit as UnitPvP).CharacterSkillInfos[_unit.SkillNum + 1].NeedTarget && _target == null)
        {
            Event_Skill_End(1);
        }
        else if (_unit.ObjectType == UOBJ_Type.Monster && (_unit as UnitMonster).MonsterSkillInfo.NeedTarget && _target == null)
        {
            Event_Skill_End(1);
        }
    }

    public void Event_Skill_AttackEffect(Effect.RefPosType refPosType)
    {
        // Plays the skill's visual only when _target is set and _effectID is not negative, and
        // mirrors it horizontally when this object's x scale is negative. SelfTarget plays on the
        // caster. Target plays on _target with the third argument true. SelfPos plays on the
        // caster with TargetPos as the reference type. Any other type plays on _target.
        if (_target != null && _effectID >= 0)
        {
            Effect effect = _unit.SkillEffects[_effectID].GetComponent<Effect>();

            effect.gameObject.SetActiveRecursively(true);

            if (transform.localScale.x > 0)
                effect.transform.localScale = new Vector3(1f, 1f, 1f);
            else
                effect.transform.localScale = new Vector3(-1f, 1f, 1f);

            if (refPosType == Effect.RefPosType.SelfTarget)
                effect.Play(_unit, refPosType, false, _unit.AniTimeScale, false);
            else if (refPosType == Effect.RefPosType.SelfTarget)
                effect.Play(_unit, refPosType, false, _unit.AniTimeScale, false);
            else if (refPosType == Effect.RefPosType.Target)
                effect.Play(_target, refPosType, true, _unit.AniTimeScale, false);
            else if (refPosType == Effect.RefPosType.SelfPos)
                effect.Play(_unit, Effect.RefPosType.TargetPos, false, _unit.AniTimeScale, false);
            else
                effect.Play(_target, refPosType, false, _unit.AniTimeScale, false);
        }
    }

    bool IsSkillActive()
    {
        // Treats _finalProperty as a skill number and asks the owning Character record whether it
        // can be used: MyInfo for Character units, UserInfo's party for PvP units. Every other
        // unit passes.
        if (_unit.ObjectType == UOBJ_Type.Character)
        {
            Character character = MyInfo.instance.GetCharacter(_unit.ID);

            if (character.IsUseableSkill((int)_finalProperty) == false)
            {
                return false;
            }
        }
        else if(_unit.ObjectType == UOBJ_Type.PvP)
        {
            Character character = UserInfo.instance.GetPartyCharacter(_unit.ID);

            if (character.IsUseableSkill((int)_finalProperty) == false)
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Runs SkillDispatch effect after effect until one returns false. If a handler returns true on
    /// the last effect, the loop stops on the next pass, at the SubSkillNum check.
    /// </summary>
    public void Event_Skill_Execute()
    {
        while(this.SkillDispatch());
    }
    public void Event_Skill_End(int endtype )
    {
        // 0 schedules the repeat-or-finish step. Any other value sends the unit straight to Idle
        // without touching repeat counters or end-of-skill buffs. Starting the coroutine by name
        // is what lets StopCoroutine with the same name cancel a pending one first, so only one
        // RepeatSkill runs.
        if (endtype == 0)
        {
            StopCoroutine("RepeatSkill");
            StartCoroutine("RepeatSkill");
        }
        else
        {
            _unit.StateTransition(USType.Idle);
        }
    }
    /// <summary>
    /// Counts one finished run. While the count is below RepeatCount, it waits RepeatDelaytime and
    /// re-enters the Skill state; with RepeatCount 3, the first two ends repeat and the third
    /// finishes. The abort path in SkillDispatch sets the count to RepeatCount, so a later call
    /// goes straight to the finishing branch.
    /// </summary>
    public IEnumerator RepeatSkill()
    {
        BaseSkillInfo skillInfo;

        if (_unit.ObjectType == UOBJ_Type.Character)
            skillInfo = (_unit as UnitCharacter).CharacterSkillInfos[_unit.SkillNum + 1];
        else if (_unit.ObjectType == UOBJ_Type.PvP)
            skillInfo = (_unit as UnitPvP).CharacterSkillInfos[_unit.SkillNum + 1];
        else
            skillInfo = (_unit as UnitMonster).MonsterSkillInfo;

        skillInfo.CurrentRepeatCount += 1;

        if (skillInfo.CurrentRepeatCount < skillInfo.RepeatCount)
        {
            yield return new WaitForSeconds(skillInfo.RepeatDelaytime);
            _unit.StateTransition(USType.Skill);
        }
        else
        {
            // The finishing work runs only when every effect was dispatched. Otherwise the unit
            // just returns to the idle animation, and the counter is not reset.
            if (_unit.SubSkillNum >= skillInfo.SkillEffects.Count)
            {
                // Each end-of-skill trigger found on the unit is invoked; the SkillEnd variant
                // also receives the current target and this skill's number.
                List<IState<USType>> _states = _unit.SearchState(USType.Buff_AddSkillFromAllSkillEnd);
                foreach (IState<USType> state in _states)
                {
                    UnitBuff_AddSkillFromAllSkillEnd _addskillAllBuff = (UnitBuff_AddSkillFromAllSkillEnd)state;
                    _addskillAllBuff.Invoke();
                }
                _states = _unit.SearchState(USType.Buff_AddSkillFromSkillEnd);
                foreach (IState<USType> state in _states)
                {
                    UnitBuff_AddSkillFromSkillEnd _addskillBuff = (UnitBuff_AddSkillFromSkillEnd)state;
                    _addskillBuff.Invoke(_target, skillInfo.No);
                }
                // The one-shot critical buffs are stopped here, so they end with the skill that
                // finished.
                _states = _unit.SearchState(USType.Buff_CriticalDMGOnce);
                foreach (IState<USType> state in _states)
                {
                    UnitBuff_CriticalDMGOnce _criticalDMGOnceBuff = (UnitBuff_CriticalDMGOnce)state;
                    _unit.StopState(_criticalDMGOnceBuff);
                }
                _states = _unit.SearchState(USType.Buff_CriticalRateOnce);
                foreach (IState<USType> state in _states)
                {
                    UnitBuff_CriticalRateOnce _criticalRateOnceBuff = (UnitBuff_CriticalRateOnce)state;
                    _unit.StopState(_criticalRateOnceBuff);
                }

                // Resets the counter for the next cast, enters SkillEnd and clears the Unbeatable
                // flag that SkillDispatch copies from a monster skill.
                skillInfo.CurrentRepeatCount = 0;
                _unit.StateTransition(USType.SkillEnd);
                _unit.Unbeatable = false;
            }
            else
            {
                _unit.SetAnimation(UObject.UOBJ_ANI.ani_idle);
            }
        }
    }

    /// <summary>
    /// Direct Idle transition with no repeat or end-of-skill processing.
    /// </summary>
    public void ChangeStateToIdle()
    {
        _unit.StateTransition(USType.Idle);
    }
}
