/*
 * Builds and runs the skill-casting state of a unit. The factory picks one IState<USType> class
 * from unit.StateTypes.skillcastingType, and each class reports USType.SkillCasting. The
 * player-character class dims and shakes the screen and blocks skill input in Enter, then undoes
 * all of it in Exit, so those two must stay paired. The monster and boss classes first fire every
 * Buff_AddSkillFromSkillStart state with the current Target and SkillNum. They then map SkillNum
 * to a casting clip and fall back to another state when the unit has no such clip. Several bosses
 * also drop their target and set Unbeatable while casting, and UnitSkillEnd.Enter sets that flag
 * back to false.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Ralratia.StateMachine
{
    public static class UnitSkillCastingFactory
    {
        /// <summary>
        /// Reads the unit's configured casting type and returns a new state object on each call.
        /// Any type without a case here returns null, so callers get no state for it.
        /// </summary>
        public static IState<USType> CreateSkillCasting(Unit unit, params object[] parameters)
        {
            UnitSkillCastingType skillcastingType = unit.StateTypes.skillcastingType;

            switch (skillcastingType)
            {
                case UnitSkillCastingType.CharacterSkillCasting:
                    {
                        return new UnitCharacterSkillCasting(unit, parameters);
                    }

                case UnitSkillCastingType.PvPSkillCasting:
                    {
                        return new UnitPvPSkillCasting(unit, parameters);
                    }

                case UnitSkillCastingType.MonsterSkillCasting:
                    {
                        return new UnitMonsterSkillCasting(unit, parameters);
                    }

                case UnitSkillCastingType.BossNepenthesSkillCasting:
                    {
                        return new UnitBossNepenthesSkillCasting(unit, parameters);
                    }

                case UnitSkillCastingType.BossBaphometSkillCasting:
                    {
                        return new UnitBossBaphometSkillCasting(unit, parameters);
                    }

                case UnitSkillCastingType.BossIceWitchSkillCasting:
                    {
                        return new UnitBossIceWitchSkillCasting(unit, parameters);
                    }

                case UnitSkillCastingType.BossIfritSkillCasting:
                    {
                        return new UnitBossIfritSkillCasting(unit, parameters);
                    }

                case UnitSkillCastingType.BossDragonSkillCasting:
                    {
                        return new UnitBossDragonSkillCasting(unit, parameters);
                    }

            }

            return null;
        }
    }

    /// <summary>
    /// Casting state for player characters. It only sets up presentation and blocks skill input.
    /// Its Update is empty and never leaves the state, so the move out of SkillCasting is made
    /// outside this class.
    /// </summary>
    public class UnitCharacterSkillCasting : IState<USType>
    {
        private Unit _unit = null;

        public UnitCharacterSkillCasting(Unit unit, params object[] parameters)
        {
            _unit = unit;
        }

        public USType StateType
        {
            get
            {
                return USType.SkillCasting;
            }
        }



        /// <summary>
        /// Enter changes shared GameManager state, the screen effect and DisableSkill, which only
        /// Exit restores. If Exit never runs, skills stay disabled and the dark shaking effect
        /// stays on.
        /// </summary>
        public void Enter()
        {
            // 스킬시전 시간동안 스킬 (연타지만 시전중 시간이 추가 되는 버그) 지연시간 제거
            _unit.SetSkillTimeScale(GameManager.instance.SkillTimeScale, false);

            _unit.SetAnimation(UObject.UOBJ_ANI.ani_skill_casting);

            GameManager.instance.SetScreenEffect(ScreenEffectType.ScreenEffect_Dark_Shake, _unit.AniTimeScale);
            // This is set last, so skill input stays blocked for the whole cast. Exit clears it as
            // its first step.
            GameManager.instance.DisableSkill = true;

        }


        public void Update()
        {

        }

        public void Exit()
        {
            GameManager.instance.DisableSkill = false;
            GameManager.instance.SetScreenEffect(ScreenEffectType.ScreenEffect_Normal, _unit.AniTimeScale);
            // Restores the player's current time scale from MyInfo rather than a value saved in
            // Enter. It passes true here where Enter passed false.
            _unit.SetSkillTimeScale(MyInfo.instance.CurTimeScale, true);
        }
        public void Refresh(params object[] parameters)
        {

        }
    }

    /// <summary>
    /// PvP casting state with no casting phase of its own. Enter at once sends the unit back to
    /// Idle and adds SkillReady.
    /// </summary>
    public class UnitPvPSkillCasting : IState<USType>
    {
        private Unit _unit = null;

        public UnitPvPSkillCasting(Unit unit, params object[] parameters)
        {
            _unit = unit;
        }

        public USType StateType
        {
            get
            {
                return USType.SkillCasting;
            }
        }

        public void Enter()
        {
            // Idle is set by a Change and SkillReady is joined by an ExclusiveAdd. This is the
            // same two-step fallback the monster states use when a casting clip is missing.
            _unit.StateTransition(USType.Idle, Unit.TransitionType.Change);
            _unit.StateTransition(USType.SkillReady, Unit.TransitionType.ExclusiveAdd);
        }

        public void Update()
        {

        }

        public void Exit()
        {
        }

        public void Refresh(params object[] parameters)
        {

        }
    }

    /// <summary>
    /// Casting state for ordinary monsters. The boss classes below repeat its steps with their own
    /// skill cases.
    /// </summary>
    public class UnitMonsterSkillCasting : IState<USType>
    {
        private UnitMonster _unit = null;

        public UnitMonsterSkillCasting(Unit unit, params object[] parameters)
        {
            // The as cast gives null for a unit that is not a UnitMonster, and Enter then fails on
            // its first member access. The factory's type setting must therefore match the unit
            // class.
            _unit = unit as UnitMonster;
        }

        public USType StateType
        {
            get
            {
                return USType.SkillCasting;
            }
        }

        public void Enter()
        {
            // Every skill-start add-skill buff is triggered before the clip is chosen, using the
            // current Target and SkillNum. The direct cast assumes each state found under that
            // type is a UnitBuff_AddSkillFromSkillStart, and it throws otherwise.
            List<IState<USType>> cols = _unit.SearchState(USType.Buff_AddSkillFromSkillStart);
            foreach (IState<USType> state in cols)
            {
                UnitBuff_AddSkillFromSkillStart addSkillBuff = (UnitBuff_AddSkillFromSkillStart)state;
                addSkillBuff.Invoke(_unit.Target, _unit.SkillNum);
            }

            // The default keeps lv1 for any SkillNum without a case, so 3, 4 and any negative
            // value all play the lv1 casting clip.
            UObject.UOBJ_ANI animType = UObject.UOBJ_ANI.ani_skill_lv1_casting;
            switch (_unit.SkillNum)
            {
                case 0: { animType = UObject.UOBJ_ANI.ani_skill_lv1_casting; break; }
                case 1: { animType = UObject.UOBJ_ANI.ani_skill_lv2_casting; break; }
                case 2: { animType = UObject.UOBJ_ANI.ani_skill_lv3_casting; break; }
                // For ordinary monsters, skill numbers 5 and 6, not 3 and 4, map to the lv4 and
                // lv5 clips.
                case 5: { animType = UObject.UOBJ_ANI.ani_skill_lv4_casting; break; }
                case 6: { animType = UObject.UOBJ_ANI.ani_skill_lv5_casting; break; }
            }
            // The enum value's name is used as the clip name. The lookup finds a clip only if the
            // model has one with exactly that name, for example ani_skill_lv2_casting for SkillNum
            // 1.
            if (_unit.animation[animType.ToString()] == null)
            {
                // Without a clip the cast is skipped: the unit goes to Idle and SkillReady is
                // added again, the same pair of transitions the PvP state makes.
                _unit.StateTransition(USType.Idle, Unit.TransitionType.Change);
                _unit.StateTransition(USType.SkillReady, Unit.TransitionType.ExclusiveAdd);
            }
            else
            {
                _unit.SetAnimation(animType);
            }
        }

        public void Update()
        {

        }

        public void Exit()
        {
        }

        public void Refresh(params object[] parameters)
        {

        }
    }

    /// <summary>
    /// Casting state for the Nepenthes boss. For SkillNum 2 it also drops targeting, sets
    /// Unbeatable and plays its shadow's exit animation.
    /// </summary>
    public class UnitBossNepenthesSkillCasting : IState<USType>
    {
        private UnitMonster _unit = null;

        int PhaseMax = 0;
        int PhaseIndex = 0;

        public UnitBossNepenthesSkillCasting(Unit unit, params object[] parameters)
        {
            // The unit is cast to UnitBossNepenthes but stored as UnitMonster. Boss-only members
            // such as Shadow therefore need the cast again where they are used.
            _unit = unit as UnitBossNepenthes;
        }

        public USType StateType
        {
            get
            {
                return USType.SkillCasting;
            }
        }

        public void Enter()
        {
            List<IState<USType>> cols = _unit.SearchState(USType.Buff_AddSkillFromSkillStart);
            foreach (IState<USType> state in cols)
            {
                UnitBuff_AddSkillFromSkillStart addSkillBuff = (UnitBuff_AddSkillFromSkillStart)state;
                addSkillBuff.Invoke(_unit.Target, _unit.SkillNum);
            }

            UObject.UOBJ_ANI animType = UObject.UOBJ_ANI.ani_skill_lv1_casting;
            switch (_unit.SkillNum)
            {
                case 0: { animType = UObject.UOBJ_ANI.ani_skill_lv1_casting; } break;
                case 1: { animType = UObject.UOBJ_ANI.ani_skill_lv2_casting; } break;
                // These steps run after the buffs above have used the current Target and before
                // the clip check. They take effect even when the clip is missing and the unit
                // falls back to Idle.
                case 2:
                    {
                        animType = UObject.UOBJ_ANI.ani_skill_lv3_casting;
                        GameManager.instance.ResetTarget_Character(_unit);
                        _unit.ReleaseTarget();
                        _unit.InitSlot();
                        // ResetTarget_Character, ReleaseTarget and InitSlot are called in that
                        // order before Unbeatable is set. UnitSkillEnd.Enter sets Unbeatable back
                        // to false.
                        _unit.Unbeatable = true;

                        (_unit as UnitBossNepenthes).Shadow.animation.Play("ani_shadow_out");
                    }
                    break;

            }
            if (_unit.animation[animType.ToString()] == null)
            {
                _unit.StateTransition(USType.Idle, Unit.TransitionType.Change);
                _unit.StateTransition(USType.SkillReady, Unit.TransitionType.ExclusiveAdd);
            }
            else
            {
                _unit.SetAnimation(animType);
            }
        }

        public void Update()
        {

        }

        public void Exit()
        {
        }

        public void Refresh(params object[] parameters)
        {

        }
    }

    /// <summary>
    /// Casting state for the Baphomet boss. It only maps SkillNum 0 to 2 onto the lv1 to lv3 clips,
    /// and unlike the other boss states it never sets Unbeatable.
    /// </summary>
    public class UnitBossBaphometSkillCasting : IState<USType>
    {
        private UnitMonster _unit = null;

        int PhaseMax = 0;
        int PhaseIndex = 0;

        public UnitBossBaphometSkillCasting(Unit unit, params object[] parameters)
        {
            _unit = unit as UnitBossBaphomet;
        }

        public USType StateType
        {
            get
            {
                return USType.SkillCasting;
            }
        }

        public void Enter()
        {
            List<IState<USType>> cols = _unit.SearchState(USType.Buff_AddSkillFromSkillStart);
            foreach (IState<USType> state in cols)
            {
                UnitBuff_AddSkillFromSkillStart addSkillBuff = (UnitBuff_AddSkillFromSkillStart)state;
                addSkillBuff.Invoke(_unit.Target, _unit.SkillNum);
            }

            // Any SkillNum above 2 keeps the lv1 casting clip.
            UObject.UOBJ_ANI animType = UObject.UOBJ_ANI.ani_skill_lv1_casting;
            switch (_unit.SkillNum)
            {
                case 0: { animType = UObject.UOBJ_ANI.ani_skill_lv1_casting; } break;
                case 1: { animType = UObject.UOBJ_ANI.ani_skill_lv2_casting; } break;
                case 2: { animType = UObject.UOBJ_ANI.ani_skill_lv3_casting; } break;
            }
            if (_unit.animation[animType.ToString()] == null)
            {
                _unit.StateTransition(USType.Idle, Unit.TransitionType.Change);
                _unit.StateTransition(USType.SkillReady, Unit.TransitionType.ExclusiveAdd);
            }
            else
            {
                _unit.SetAnimation(animType);
            }
        }

        public void Update()
        {

        }

        public void Exit()
        {
        }

        public void Refresh(params object[] parameters)
        {

        }
    }

    /// <summary>
    /// Casting state for the Ice Witch boss, with the unit kept as UnitBossIceWitch. Here SkillNum
    /// 3 is the skill that maps to lv4.
    /// </summary>
    public class UnitBossIceWitchSkillCasting : IState<USType>
    {
        private UnitBossIceWitch _unit = null;

        public UnitBossIceWitchSkillCasting(Unit unit, params object[] parameters)
        {
            _unit = unit as UnitBossIceWitch;
        }

        public USType StateType
        {
            get
            {
                return USType.SkillCasting;
            }
        }

        public void Enter()
        {
            List<IState<USType>> cols = _unit.SearchState(USType.Buff_AddSkillFromSkillStart);
            foreach (IState<USType> state in cols)
            {
                UnitBuff_AddSkillFromSkillStart addSkillBuff = (UnitBuff_AddSkillFromSkillStart)state;
                addSkillBuff.Invoke(_unit.Target, _unit.SkillNum);
            }

            UObject.UOBJ_ANI animType = UObject.UOBJ_ANI.ani_skill_lv1_casting;
            switch (_unit.SkillNum)
            {
                case 0: { animType = UObject.UOBJ_ANI.ani_skill_lv1_casting; } break;
                case 1: { animType = UObject.UOBJ_ANI.ani_skill_lv2_casting; } break;

                // SkillNum 2 drops this boss from targeting and sets Unbeatable before its lv3
                // clip is picked, with the same call order as the Nepenthes case.
                case 2:
                    {
                        GameManager.instance.ResetTarget_Character(_unit);
                        _unit.ReleaseTarget();
                        _unit.InitSlot();
                        _unit.Unbeatable = true;
                        animType = UObject.UOBJ_ANI.ani_skill_lv3_casting;
                    } break;

                case 3: { animType = UObject.UOBJ_ANI.ani_skill_lv4_casting; } break;
            }
            if (_unit.animation[animType.ToString()] == null)
            {
                _unit.StateTransition(USType.Idle, Unit.TransitionType.Change);
                _unit.StateTransition(USType.SkillReady, Unit.TransitionType.ExclusiveAdd);
            }
            else
            {
                _unit.SetAnimation(animType);
            }
        }

        public void Update()
        {

        }

        public void Exit()
        {
        }

        public void Refresh(params object[] parameters)
        {

        }
    }

    /// <summary>
    /// Casting state for the Ifrit boss. SkillNum 3 is the skill that shows a casting effect, drops
    /// targeting and sets Unbeatable.
    /// </summary>
    public class UnitBossIfritSkillCasting : IState<USType>
    {
        private UnitMonster _unit = null;

        public UnitBossIfritSkillCasting(Unit unit, params object[] parameters)
        {
            _unit = unit as UnitBossIfrit;
        }

        public USType StateType
        {
            get
            {
                return USType.SkillCasting;
            }
        }

        public void Enter()
        {
            List<IState<USType>> cols = _unit.SearchState(USType.Buff_AddSkillFromSkillStart);
            foreach (IState<USType> state in cols)
            {
                UnitBuff_AddSkillFromSkillStart addSkillBuff = (UnitBuff_AddSkillFromSkillStart)state;
                addSkillBuff.Invoke(_unit.Target, _unit.SkillNum);
            }

            UObject.UOBJ_ANI animType = UObject.UOBJ_ANI.ani_skill_lv1_casting;
            switch (_unit.SkillNum)
            {
                case 0: { animType = UObject.UOBJ_ANI.ani_skill_lv1_casting; } break;
                case 1: { animType = UObject.UOBJ_ANI.ani_skill_lv2_casting; } break;
                case 2: { animType = UObject.UOBJ_ANI.ani_skill_lv3_casting; } break;

                case 3:
                    {
                        animType = UObject.UOBJ_ANI.ani_skill_lv4_casting;

                        // The effect object is switched on and its scale reset to 1 on every axis
                        // before Play. Any scale left from an earlier use is replaced.
                        _unit.SkillCastingEffect.SetActiveRecursively(true);
                        _unit.SkillCastingEffect.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
                        // The effect plays at the target position at a fixed speed of 1.0, not at
                        // the unit's AniTimeScale as the Dragon sub-effects do.
                        _unit.SkillCastingEffect.GetComponent<Effect>().Play(_unit, Effect.RefPosType.TargetPos, false, 1.0f);

                        GameManager.instance.ResetTarget_Character(_unit);
                        _unit.ReleaseTarget();
                        _unit.InitSlot();
                        _unit.Unbeatable = true;
                    } break;
            }
            if (_unit.animation[animType.ToString()] == null)
            {
                _unit.StateTransition(USType.Idle, Unit.TransitionType.Change);
                _unit.StateTransition(USType.SkillReady, Unit.TransitionType.ExclusiveAdd);
            }
            else
            {
                _unit.SetAnimation(animType);
            }
        }

        public void Update()
        {

        }

        public void Exit()
        {
        }

        public void Refresh(params object[] parameters)
        {

        }
    }

    /// <summary>
    /// Casting state for the Dragon boss. For every skill number it drops targeting, sets
    /// Unbeatable and closes its health bar, and a missing clip moves it straight to the Skill
    /// state.
    /// </summary>
    public class UnitBossDragonSkillCasting : IState<USType>
    {
        private UnitMonster _unit = null;
        private float MoveX = 0.0f;
        private float Dir = 0.0f;

        public UnitBossDragonSkillCasting(Unit unit, params object[] parameters)
        {
            _unit = unit as UnitBossDragon;
        }

        public USType StateType
        {
            get
            {
                return USType.SkillCasting;
            }
        }

        public void Enter()
        {
            List<IState<USType>> cols = _unit.SearchState(USType.Buff_AddSkillFromSkillStart);
            foreach (IState<USType> state in cols)
            {
                UnitBuff_AddSkillFromSkillStart addSkillBuff = (UnitBuff_AddSkillFromSkillStart)state;
                addSkillBuff.Invoke(_unit.Target, _unit.SkillNum);
            }

            // Unlike the other bosses, this runs for every SkillNum, before the clip is even
            // picked.
            GameManager.instance.ResetTarget_Character(_unit);
            _unit.ReleaseTarget();
            _unit.InitSlot();
            _unit.Unbeatable = true;

            // The health bar is closed here, and nothing in this class reopens it.
            _unit.HealthUI.Close();

            UObject.UOBJ_ANI animType = UObject.UOBJ_ANI.ani_skill_lv1_casting;
            switch (_unit.SkillNum)
            {
                case 0: { animType = UObject.UOBJ_ANI.ani_skill_lv1_casting; } break;
                case 1: { animType = UObject.UOBJ_ANI.ani_skill_lv2_casting; } break;
                case 2: { animType = UObject.UOBJ_ANI.ani_skill_lv3_casting; } break;
            }

            if (_unit.animation[animType.ToString()] == null)
            {
                // With no casting clip the dragon goes on to Skill directly instead of back to
                // Idle and SkillReady, so the skill is still used.
                _unit.StateTransition(USType.Skill, Unit.TransitionType.Change);
            }
            else
            {
                // SubSkillEffects is indexed by SkillNum, so it must have an entry at every skill
                // number that reaches here. A null entry just skips the effect.
                if (_unit.SubSkillEffects[_unit.SkillNum] != null)
                {
                    _unit.SubSkillEffects[_unit.SkillNum].SetActiveRecursively(true);
                    // Mirrors the effect to the unit's facing. A positive x scale on the unit
                    // gives (1, 1, 1), and zero or negative gives (-1, 1, 1).
                    _unit.SubSkillEffects[_unit.SkillNum].transform.localScale = _unit.Trans.localScale.x > 0.0f ? new Vector3(1.0f, 1.0f, 1.0f) : new Vector3(-1.0f, 1.0f, 1.0f);
                    _unit.SubSkillEffects[_unit.SkillNum].GetComponent<Effect>().Play(_unit, Effect.RefPosType.TargetDamage, true, _unit.AniTimeScale);
                }

                _unit.SetAnimation(animType);
            }
        }

        public void Update()
        {

        }

        public void Exit()
        {
        }

        public void Refresh(params object[] parameters)
        {

        }
    }
}
