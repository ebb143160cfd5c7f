/*
 * Builds the state a unit is in while its skill winds down. The factory picks the common or the
 * Baphomet variant from unit.StateTypes.skillEndType and returns null for other types. Both
 * variants stop the skill's sound and play the matching end clip, or go to Idle when there is
 * none. Both set SkillNum to -1 in Exit, so SkillNum is still valid during Enter and is cleared
 * only when the state is left.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Ralratia.StateMachine
{
    public static class UnitSkillEndFactory
    {
        public static IState<USType> CreateSkillEnd(Unit unit, params object[] parameters)
        {
            UnitSkillEndType skillEndType = unit.StateTypes.skillEndType;

            switch (skillEndType)
            {
                case UnitSkillEndType.SkillEnd:
                    {
                        return new UnitSkillEnd(unit, parameters);
                    }

                case UnitSkillEndType.BossBaphometSkillEnd:
                    {
                        return new UnitBossBaphometSkillEnd(unit, parameters);
                    }
            }

            return null;
        }
    }

    public class UnitSkillEnd : IState<USType>
    {
        private Unit _unit = null;

        public UnitSkillEnd(Unit unit, params object[] parameters)
        {
            _unit = unit;
        }

        public USType StateType
        {
            get
            {
                return USType.SkillEnd;
            }
        }

        public void Enter()
        {
            // Sound slots are two apart per skill: SkillNum 0 stops slot 11, 1 stops slot 13 and 2
            // stops slot 15.
            _unit.StopSound(11 + (_unit.SkillNum * 2));

            // Clears the Unbeatable flag that several boss casting states set.
            _unit.Unbeatable = false;

            // SkillNum 0 to 4 map to the lv1 to lv5 end clips, and any other value keeps lv1. This
            // numbering differs from the monster casting state, which uses 5 and 6 for lv4 and
            // lv5.
            UObject.UOBJ_ANI animType = UObject.UOBJ_ANI.ani_skill_lv1_end;
            switch (_unit.SkillNum)
            {
                case 0: { animType = UObject.UOBJ_ANI.ani_skill_lv1_end; } break;
                case 1: { animType = UObject.UOBJ_ANI.ani_skill_lv2_end; } break;
                case 2: { animType = UObject.UOBJ_ANI.ani_skill_lv3_end; } break;
                case 3: { animType = UObject.UOBJ_ANI.ani_skill_lv4_end; } break;
                case 4: { animType = UObject.UOBJ_ANI.ani_skill_lv5_end; } break;
            }
            // A missing end clip ends the skill at once by changing to Idle.
            if (_unit.animation[animType.ToString()] == null)
            {
                _unit.StateTransition(USType.Idle, Unit.TransitionType.Change);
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
            // -1 is written on every exit, so any later state reading SkillNum sees -1 until a new
            // skill number is set.
            _unit.SkillNum = -1;
        }

        public void Refresh(params object[] parameters)
        {

        }
    }

    /// <summary>
    /// Baphomet end state. It works like UnitSkillEnd except that it leaves Unbeatable unchanged
    /// and, for skill 1, may also remove cold-slow buffs from the boss.
    /// </summary>
    public class UnitBossBaphometSkillEnd : IState<USType>
    {
        private Unit _unit = null;

        public UnitBossBaphometSkillEnd(Unit unit, params object[] parameters)
        {
            _unit = unit;
        }

        public USType StateType
        {
            get
            {
                return USType.SkillEnd;
            }
        }

        public void Enter()
        {
            _unit.StopSound(11 + (_unit.SkillNum * 2));

            UObject.UOBJ_ANI animType = UObject.UOBJ_ANI.ani_skill_lv1_end;
            switch (_unit.SkillNum)
            {
                case 0: { animType = UObject.UOBJ_ANI.ani_skill_lv1_end; } break;
                case 1:
                    {
                        _unit.StopSound(13);

                        // The cast to UnitMonster requires this unit to be a monster. When the
                        // skill's group is not ADD, every Buff_ColdSlow state on the unit is
                        // stopped through StopState.
                        if ((_unit as UnitMonster).MonsterSkillInfo.SkillGroup != CommandType.ADD) // 온풍기는 강화로, 빙결해제 안함
                        {
                            List<IState<USType>> cols = _unit.SearchState(USType.Buff_ColdSlow);
                            foreach (IState<USType> state in cols)
                            {
                                UnitBuff_ColdSlow coldSlow = (UnitBuff_ColdSlow)state;
                                _unit.StopState(coldSlow);
                            }
                        }

                        animType = UObject.UOBJ_ANI.ani_skill_lv2_end;
                    }
                    break;
                case 2: { animType = UObject.UOBJ_ANI.ani_skill_lv3_end; } break;
                case 3: { animType = UObject.UOBJ_ANI.ani_skill_lv4_end; } break;
                case 4: { animType = UObject.UOBJ_ANI.ani_skill_lv5_end; } break;
            }
            if (_unit.animation[animType.ToString()] == null)
            {
                _unit.StateTransition(USType.Idle, Unit.TransitionType.Change);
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
            _unit.SkillNum = -1;
        }

        public void Refresh(params object[] parameters)
        {

        }
    }
}
