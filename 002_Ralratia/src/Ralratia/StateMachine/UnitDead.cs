/*
 * Handles a unit's death through one of three classes chosen by the unit's deadType, all reporting
 * USType.Dead. Each does its work in Enter. The character version vibrates, deselects the unit,
 * refreshes the party slots, clears the unit as a target, releases its slot on its own target, and
 * hides the stun and debuff effects. It then updates the skill time scale, closes the health bar
 * and plays the die animation. The PvP and monster versions clear targeting through
 * ResetTarget_Character and play the die animation, and the monster version also closes the health
 * bar. Update, Exit and Refresh are empty, so nothing happens while the state is active.
 */
using UnityEngine;
using Ralratia.StateMachine;

namespace Ralratia.StateMachine
{
    public static class UnitDeadFactory
    {
        /// <summary>
        /// Any deadType value other than the three listed gives null.
        /// </summary>
        public static IState<USType> CreateDead(Unit unit, params object[] parameters)
        {
            switch (unit.StateTypes.deadType)
            {
                case UnitDeadType.CharacterDead:
                    return new UnitCharacterDead(unit, parameters);
                case UnitDeadType.PvPDead:
                    return new UnitPvPDead(unit, parameters);
                case UnitDeadType.MonsterDead:
                    return new UnitMonsterDead(unit, parameters);
            }

            return null;
        }
    }
    #region 케릭터
    public class UnitCharacterDead : IState<USType>
    {
        Unit _unit;

        public UnitCharacterDead(Unit unit, params object[] parameters)
        {
            _unit = unit;
        }

        #region Ralratia.StateMachine.IState<USType> Members

        public USType StateType
        {
            get { return USType.Dead; }
        }

        public void Enter()
        {
            // 진동
            VibraterManager.instance.Play();
            // 자기 선택 해제
            GameManager.instance.DeselectCharacter(_unit);
            // 다시 정렬
            GameManager.instance.RefreshPartySlot();
            // The target reset depends on the game type: PvP matches use ResetTarget_PvP, and
            // every other game type uses ResetTarget_Monster.
            if (GameManager.instance._GameType == GameType.Game_Type_PvP)
                GameManager.instance.ResetTarget_PvP(_unit);
            else
                GameManager.instance.ResetTarget_Monster(_unit);
            // The slot is released only when there is a target and DestSlotNum is zero or more.
            // SortSlot then reorders the slots after the release.
            if (_unit.Target != null && _unit.DestSlotNum >= 0)
            {
                _unit.Target.ReleaseSlot(_unit.DestSlotNum);
                _unit.SortSlot();
            }
            // 스턴 이펙트 끄기
            _unit.SturnEffect.SetActiveRecursively(false);
            // Both stat-debuff effects are hidden no matter how many DMG or DR debuffs SearchState
            // would still report.
            _unit.DMGDebuffEffect.SetActiveRecursively(false);
            _unit.DRDebuffEffect.SetActiveRecursively(false);
            // 타임 스케줄 계산
            _unit.SetSkillTimeScale(MyInfo.instance.CurTimeScale, true);
            // 체력바 감추기
            _unit.HealthUI.Close();
            // 죽었다고 애니메이션 재생
            _unit.SetAnimation(UObject.UOBJ_ANI.ani_die);
        }

        public void Update()
        {
            // 다른 곳으로 쫓아 가지 못하게..
        }

        public void Exit()
        {
        }

        public void Refresh(params object[] parameters)
        {
        }

        #endregion
    }

    #endregion
    #region PvP
    public class UnitPvPDead : IState<USType>
    {
        Unit _unit;

        public UnitPvPDead(Unit unit, params object[] parameters)
        {
            _unit = unit;
        }

        #region Ralratia.StateMachine.IState<USType> Members

        public USType StateType
        {
            get { return USType.Dead; }
        }

        /// <summary>
        /// Unlike the character version, there is no vibration, deselection, slot release, effect
        /// cleanup or health bar change here.
        /// </summary>
        public void Enter()
        {
            // 다시 정렬
            GameManager.instance.ResetTarget_Character(_unit);            
            
            // 죽었다고 애니메이션 재생
            _unit.SetAnimation(UObject.UOBJ_ANI.ani_die);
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

        #endregion
    }
    #endregion
    #region 몬스터
    public class UnitMonsterDead : IState<USType>
    {
        Unit _unit;

        public UnitMonsterDead(Unit unit, params object[] parameters)
        {
            _unit = unit;
        }

        #region Ralratia.StateMachine.IState<USType> Members

        public USType StateType
        {
            get { return USType.Dead; }
        }

        /// <summary>
        /// Targets are cleared before the animation plays, and the health bar is closed last.
        /// </summary>
        public void Enter()
        {
            // 다시 정렬
            GameManager.instance.ResetTarget_Character(_unit);
            // 죽었다고 애니메이션 재생
            _unit.SetAnimation(UObject.UOBJ_ANI.ani_die);
            // 체력 바 끄기
            _unit.HealthUI.Close();
        }

        public void Update()
        {
            // 다른 곳으로 쫓아 가지 못하게..
        }

        public void Exit()
        {
        }

        public void Refresh(params object[] parameters)
        {
        }

        #endregion

    }
    #endregion
}
