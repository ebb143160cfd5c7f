/*
 * Builds the state in which a unit waits until it can use its chosen skill. The factory picks the
 * character, PvP or monster variant from unit.StateTypes.skillReadyType and returns null for other
 * types. Each variant checks its skill data in Update every frame. When the target and casting
 * range allow the skill, it updates the destination, changes the unit to Skill and stops itself.
 * The character and PvP variants keep waiting when the check fails, while the monster variant
 * gives up and goes to Idle.
 */
using UnityEngine;

namespace Ralratia.StateMachine
{
    public static class UnitSkillReadyFactory
    {
        public static IState<USType> CreateSkillReady(Unit unit, params object[] parameters)
        {
            UnitSkillReadyType skillReadyType = unit.StateTypes.skillReadyType;

            switch (skillReadyType)
            {
                case UnitSkillReadyType.CharacterSkillReady:
                    {
                        return new UnitCharacterSkillReady(unit, parameters);
                    }

                case UnitSkillReadyType.PvPSkillReady:
                    {
                        return new UnitPvPSkillReady(unit, parameters);
                    }

                case UnitSkillReadyType.MonsterSkillReady:
                    {
                        return new UnitMonsterSkillReady(unit, parameters);
                    }

            }

            return null;
        }
    }

    /// <summary>
    /// Character variant. Enter does nothing, and all the work is in Update.
    /// </summary>
    public class UnitCharacterSkillReady : IState<USType>
    {
        private UnitCharacter _unit = null;

        public UnitCharacterSkillReady(Unit unit, params object[] parameters)
        {
            _unit = unit as UnitCharacter;
        }

        public USType StateType
        {
            get
            {
                return USType.SkillReady;
            }
        }

        public void Enter()
        {
        }

        public void Update()
        {
            // With no skill table the state does nothing this frame and stays.
            if (_unit.CharacterSkillInfos != null)
            {
                // The table is read at SkillNum + 1, so skill 0 uses entry 1.
                if (_unit.CharacterSkillInfos[_unit.SkillNum + 1].NeedTarget)
                {
                    // With no target the state just waits, and nothing here times it out.
                    if (_unit.Target != null)
                    {
                        int skillRange = _unit.CharacterSkillInfos[_unit.SkillNum + 1].CastingRange;
                        // A negative range casts at once toward the target, whatever the distance.
                        if (_unit.CharacterSkillInfos[_unit.SkillNum + 1].CastingRange < 0)
                        {
                            // 셋다 타겟을 향함
                            _unit.UpdateDestPos();

                            _unit.StateTransition(USType.Skill, Unit.TransitionType.Change);
                            // Removes this ready state right after the change to Skill. Every exit
                            // path in this method makes the same pair of calls.
                            _unit.StopState(this);
                        }
                        else if (skillRange == 0) // 넉백 or 근접
                        {
                            // 워리어와 아쳐들은 공격범위 안쪽으로 들어오지 않으면 움직이면서 타격(이동공격), 넉백 또는 1칸 근접공격이면서 Target이 NotAttackEnable가 true일때만.(0:공격 중지)
                            if (!_unit.IsMustMove() || _unit.IsAttackEnableTarget())
                            {
                                // Reached when the unit need not move or the target can be
                                // attacked. Otherwise the state keeps polling each frame.
                                _unit.UpdateDestPos();
                                _unit.StateTransition(USType.Skill, Unit.TransitionType.Change);
                                _unit.StopState(this);
                            }
                        }
                        else
                        {
                            if (_unit.Target != null)
                            {
                                // Casts only once the distance is at least the range. With range
                                // 3, a target 5 away starts the skill, while a target 2 away keeps
                                // the state waiting.
                                if (Vector2.Distance(_unit.CurPos2D, _unit.Target.CurPos2D) >= skillRange)
                                {
                                    _unit.UpdateDestPos();
                                    _unit.StateTransition(USType.Skill, Unit.TransitionType.Change);
                                    _unit.StopState(this);
                                }
                            }
                        }
                    }
                }
                else
                {
                    // 필요없으니 위치 업데이트 안함.
                    _unit.StateTransition(USType.Skill, Unit.TransitionType.Change);
                    _unit.StopState(this);
                }
            }
            else
            {
            }
        }

        public void Exit()
        {
        }
        public void Refresh(params object[] parameters)
        {

        }
    }

    /// <summary>
    /// PvP variant. It makes the same decision as the character variant, using a UnitPvP and its
    /// CharacterSkillInfos; the as cast gives null for other unit classes, and Update then fails.
    /// </summary>
    public class UnitPvPSkillReady : IState<USType>
    {
        private UnitPvP _unit = null;

        public UnitPvPSkillReady(Unit unit, params object[] parameters)
        {
            _unit = unit as UnitPvP;
        }

        public USType StateType
        {
            get
            {
                return USType.SkillReady;
            }
        }

        public void Enter()
        {
        }

        public void Update()
        {
            if (_unit.CharacterSkillInfos != null)
            {
                if (_unit.CharacterSkillInfos[_unit.SkillNum + 1].NeedTarget)
                {
                    if (_unit.Target != null)
                    {
                        int skillRange = _unit.CharacterSkillInfos[_unit.SkillNum + 1].CastingRange;
                        if (_unit.CharacterSkillInfos[_unit.SkillNum + 1].CastingRange < 0)
                        {
                            // 셋다 타겟을 향함
                            _unit.UpdateDestPos();
                            _unit.StateTransition(USType.Skill, Unit.TransitionType.Change);
                            _unit.StopState(this);
                        }
                        else if (skillRange == 0) // 넉백 or 근접
                        {
                            // 워리어와 아쳐들은 공격범위 안쪽으로 들어오지 않으면 움직이면서 타격(이동공격), 넉백 또는 1칸 근접공격이면서 Target이 NotAttackEnable가 true일때만.(0:공격 중지)
                            if (!_unit.IsMustMove() || _unit.IsAttackEnableTarget())
                            {
                                _unit.UpdateDestPos();
                                _unit.StateTransition(USType.Skill, Unit.TransitionType.Change);
                                _unit.StopState(this);
                            }
                        }
                        else
                        {
                            if (_unit.Target != null)
                            {
                                if (Vector2.Distance(_unit.CurPos2D, _unit.Target.CurPos2D) >= skillRange)
                                {
                                    _unit.UpdateDestPos();
                                    _unit.StateTransition(USType.Skill, Unit.TransitionType.Change);
                                    _unit.StopState(this);
                                }
                            }
                        }
                    }
                }
                else
                {
                    // 필요없으니 위치 업데이트 안함.
                    _unit.StateTransition(USType.Skill, Unit.TransitionType.Change);
                    _unit.StopState(this);
                }
            }
            else
            {
            }
        }

        public void Exit()
        {
        }
        public void Refresh(params object[] parameters)
        {

        }
    }

    /// <summary>
    /// Monster variant. It reads one MonsterSkillInfo instead of a table indexed by SkillNum, and
    /// every failed check sends the unit to Idle rather than waiting.
    /// </summary>
    public class UnitMonsterSkillReady : IState<USType>
    {
        private UnitMonster _unit = null;

        public UnitMonsterSkillReady(Unit unit, params object[] parameters)
        {
            _unit = unit as UnitMonster;
        }

        public USType StateType
        {
            get
            {
                return USType.SkillReady;
            }
        }

        public void Enter()
        {
 
        }

        public void Update()
        {
            if (_unit.MonsterSkillInfo != null)
            {
                int skillRange = _unit.MonsterSkillInfo.CastingRange;
                if (_unit.MonsterSkillInfo.NeedTarget)
                {
                    if (skillRange > 0)
                    {
                        if (_unit.Target != null)
                        {
                            // For example, range 4 and a target 6 away starts the skill, while a
                            // target 2.5 away sends the unit to Idle.
                            if (Vector2.Distance(_unit.CurPos2D, _unit.Target.CurPos2D) >= skillRange)
                            {
                                _unit.UpdateDestPos();

                                _unit.StateTransition(USType.Skill, Unit.TransitionType.Change);
                                _unit.StopState(this);
                            }
                            else
                            {
                                _unit.StateTransition(USType.Idle, Unit.TransitionType.Change);
                                _unit.StopState(this);
                            }
                        }
                        else
                        {
                            // Without a target the skill is dropped and the unit goes to Idle.
                            _unit.StateTransition(USType.Idle, Unit.TransitionType.Change);
                            _unit.StopState(this);
                        }
                    }
                    else if (skillRange == 0)
                    {
                        // 몬스터의 스킬범위 제자리는 움직이지 않는다.
                        if (_unit.Target != null)
                        {
                            // Same test as the character variant, but failing it drops the skill
                            // and goes to Idle.
                            if (!_unit.IsMustMove() || _unit.IsAttackEnableTarget())
                            {
                                _unit.UpdateDestPos();
                                _unit.StateTransition(USType.Skill, Unit.TransitionType.Change);
                                _unit.StopState(this);
                            }
                            else
                            {
                                _unit.StateTransition(USType.Idle, Unit.TransitionType.Change);
                                _unit.StopState(this);
                            }
                        }
                        else
                        {
                            _unit.StateTransition(USType.Idle, Unit.TransitionType.Change);
                            _unit.StopState(this);
                        }
                    }
                    else
                    {
                        // A negative range goes to Skill without UpdateDestPos, unlike the
                        // character variants, which update the destination first.
                        _unit.StateTransition(USType.Skill, Unit.TransitionType.Change);
                        _unit.StopState(this);
                    }
                }
                else
                {
                    // 필요없으니 위치 업데이트 안함.
                    _unit.StateTransition(USType.Skill, Unit.TransitionType.Change);
                    _unit.StopState(this);
                }
            }
            else
            {
            }
        }

        public void Exit()
        {
        }

        public void Refresh(params object[] parameters)
        {


        }
    }
}
