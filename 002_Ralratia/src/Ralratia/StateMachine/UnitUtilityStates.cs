/*
 * Two states for the unit state machine. UnitMultiAttack raises DMG and CriticalDMG for as long as
 * it is active, fires one bullet at each eligible opponent and counts the shots. It then expects
 * Invoke to be called once per shot; the call that exhausts the count dispatches pending skill
 * events, ends the skill and can queue a follow-up skill. UnitBackStep moves the unit to one side
 * of its target, scales its critical damage, notifies buff states and plays the attack animation.
 * In both states, Exit undoes the stat changes made in Enter.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Ralratia.StateMachine
{
    public class UnitMultiAttack : IState<USType>
    {
        /// <summary>
        /// The constructor casts parameters[0] to parameters[2] to int, so callers must pass three
        /// boxed ints in the order damage bonus, level, connected skill ID. Fewer than three
        /// throws, and another type fails the cast.
        /// </summary>
        public Unit _Unit;
        private int _DMGValue;
        public int _Level;
        public int _ConnectID;
        private int _TargetNum;
        private Unit _OldTarget;

        public UnitMultiAttack(Unit unit, params object[] parameters)
		{
			_Unit = unit;
            _DMGValue = (int)parameters[0];
            _Level = (int)parameters[1];
            _ConnectID = (int)parameters[2];
		}

        #region IState 멤버

		public USType StateType
		{
			get
			{
				return USType.MultiAttack;
			}
		}
		
		public void Enter()
		{
            // This bonus is removed again in Exit, so Enter and Exit must be paired to leave the
            // unit's stats unchanged.
            _Unit.DMG += _DMGValue;
            _Unit.CriticalDMG += _DMGValue;
            _TargetNum = 0;
            AttackTarget();
            // If no bullet was fired, a character or PvP unit calls Invoke here, taking the count
            // from 0 to -1, so the skill still ends. A monster gets no such call.
            if (_TargetNum == 0 && (_Unit.ObjectType == UOBJ_Type.Character || _Unit.ObjectType == UOBJ_Type.PvP))
            {
                Invoke();
            }
		}
		
		public void Update()
		{
		}

        public void AttackTarget()
        {
            // Each shot temporarily retargets the unit, so the original target is saved and put
            // back after each loop.
            _OldTarget = _Unit.Target;
            Unit target;
            if (_Unit.ObjectType == UOBJ_Type.Character)
            {
                if (GameManager.instance._GameType == GameType.Game_Type_PvP)
                {
                    for (int i = _TargetNum; i < PvPGameManager.instance.PvPs.Count; ++i)
                    {
                        target = PvPGameManager.instance.PvPs[i];
                        // Opponents that are unbeatable, dead, or casting or using a skill are
                        // skipped and get no bullet.
                        if (target.Unbeatable || target.IsDie() || target.CurrentState == USType.SkillCasting || target.CurrentState == USType.Skill)
                        {
                            continue;
                        }

                        // _TargetNum counts the bullets fired.
                        _Unit.Target = target;
                        _Unit.GetComponent<AnimationEvent>().Event_Attack_Bullet(0);
                        ++_TargetNum;
                    }
                    _Unit.Target = _OldTarget;
                }
                else
                {
                    for (int i = _TargetNum; i < StageGameManager.instance.Monsters.Count; ++i)
                    {
                        target = StageGameManager.instance.Monsters[i];
                        // Monsters are skipped only when unbeatable or dead; their skill states
                        // are not checked.
                        if (target.Unbeatable || target.IsDie())
                        {
                            continue;
                        }

                        _Unit.Target = target;
                        _Unit.GetComponent<AnimationEvent>().Event_Attack_Bullet(0);
                        ++_TargetNum;
                    }
                    _Unit.Target = _OldTarget;
                }
            }
            else if (_Unit.ObjectType == UOBJ_Type.PvP)
            {
                // A PvP unit shoots at every player character, using the same filters as the
                // character's PvP branch.
                for (int i = _TargetNum; i < GameManager.instance.Characters.Count; ++i)
                {
                    target = GameManager.instance.Characters[i];
                    if (target.Unbeatable || target.IsDie() || target.CurrentState == USType.SkillCasting || target.CurrentState == USType.Skill)
                    {
                        continue;
                    }

                    _Unit.Target = target;
                    _Unit.GetComponent<AnimationEvent>().Event_Attack_Bullet(0);
                    ++_TargetNum;
                }
                _Unit.Target = _OldTarget;
            }
        }

        public void Invoke()
        {
            // AttackTarget()가 동작한 횟수만큼 다시 Invoke()가 발동한다
            --_TargetNum;
            // For example, three bullets set the count to 3. The first two Invoke calls only
            // decrement it, and the third reaches 0 and ends the skill.
            if (_TargetNum <= 0)
            {
                var skillEvent = _Unit.GetComponent<SkillEvent>();
                while (skillEvent.SkillDispatch()) ;
                skillEvent.Event_Skill_End(0);

                // A negative ID means there is no follow-up skill. Monsters are given the flag
                // false instead of the level.
                if (_ConnectID >= 0)
                { // 전이 대상의 스킬이 있는 경우
                    if (_Unit.ObjectType == UOBJ_Type.Character)
                    {
                        (_Unit as UnitCharacter).AddSkill(_ConnectID, _Level);
                    }
                    else if (_Unit.ObjectType == UOBJ_Type.PvP)
                    {
                        (_Unit as UnitPvP).AddSkill(_ConnectID, _Level);
                    }
                    else
                    {
                        (_Unit as UnitMonster).AddSkill(_ConnectID, false);
                    }
                }
            }
        }
        
		public void Exit()
		{
            _Unit.DMG -= _DMGValue;
            _Unit.CriticalDMG -= _DMGValue;
            _Unit.Target = _OldTarget;
		}
		
		public void Refresh(params object[] parameters)
		{
		}

        #endregion
    }




    /// <summary>
    /// 뒤로 한걸음
    /// </summary>
    public class UnitBackStep : IState<USType>
    {
        /// <summary>
        /// parameters[0] must be a boxed float; it is the fraction added to critical damage.
        /// </summary>
        private Unit _Unit;
        private float _CriticalDMG;
        private float _OldCriticalDMG;

        public UnitBackStep(Unit unit, params object[] parameters)
        {
            _Unit = unit;
            _CriticalDMG = (float)parameters[0];
        }

        #region IState 멤버

        public USType StateType
        {
            get
            {
                return USType.BackStep;
            }
        }

        public void Enter()
        {
            // Whatever invulnerability the unit had is switched off on entering this state.
            _Unit.Unbeatable = false;

            // 뒤로 이동
            Vector3 pos = _Unit.Target.Trans.localPosition;
            Vector3 scale = new Vector3(1.0f, 1.0f, 1.0f);
            // A target with a negative x-scale places the unit on its +x side, and otherwise on
            // its -x side. The offset is the unit's attack range plus the target's damage range.
            // If that spot falls past the play-area limit, the other side is used without a second
            // check. The unit's own scale is set to -1 on the +x side and to 1 on the -x side.
            if (_Unit.Target.Trans.localScale.x < 0.0f)
            {
                if ((pos.x + (_Unit.AttRange + _Unit.Target.DamageRange)) > GameManager.instance.LimitPosMaxX)
                {
                    pos.x -= _Unit.AttRange + _Unit.Target.DamageRange;
                    scale.x = 1.0f;
                }
                else
                {
                    pos.x += _Unit.AttRange + _Unit.Target.DamageRange;
                    scale.x = -1.0f;
                }
            }
            else
            {
                if ((pos.x - (_Unit.AttRange + _Unit.Target.DamageRange)) < GameManager.instance.LimitPosMinX)
                {
                    pos.x += _Unit.AttRange + _Unit.Target.DamageRange;
                    scale.x = -1.0f;
                }
                else
                {
                    pos.x -= _Unit.AttRange + _Unit.Target.DamageRange;
                    scale.x = 1.0f;
                }
            }

            // 치명타 증가
            _OldCriticalDMG = _Unit.CriticalDMG;
            // Critical damage becomes old × (1 + fraction), so 100 with 0.5 gives 150. Exit writes
            // the saved value back, so any other change to CriticalDMG made during this state is
            // also dropped.
            _Unit.CriticalDMG += _Unit.CriticalDMG * _CriticalDMG;
            
            // 다음 스킬 MP 회복
            List<IState<USType>> buffStates = _Unit.SearchState(USType.Buff_AddSkillFromSkillEnd);
            // Each Buff_AddSkillFromSkillEnd state is told about the next skill number. The cast
            // throws if SearchState returns a state of another class.
            foreach (var state in buffStates)
            {
                var buffState = (UnitBuff_AddSkillFromSkillEnd)state;
                buffState.Invoke(_Unit, _Unit.SkillNum + 1);
            }

            _Unit.Trans.localPosition = pos;
            _Unit.Trans.localScale = scale;
            _Unit.GetComponent<SkillEvent>().Event_Skill_AttackEffect(global::Effect.RefPosType.TargetPos);
            _Unit.SetAnimation(UObject.UOBJ_ANI.ani_attack);
        }

        public void Update()
        {
        }

        public void Exit()
        {
            _Unit.CriticalDMG = _OldCriticalDMG;
        }

        public void Refresh(params object[] parameters)
        {
        }

        #endregion
    }
}
