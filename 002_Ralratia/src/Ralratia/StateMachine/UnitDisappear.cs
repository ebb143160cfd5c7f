/*
 * Provides the Disappear state, chosen by the unit's disappearType. The monster version asks
 * StageGameManager to drop the monster's items once, on Enter. The other version does nothing in
 * any of its methods. Both report USType.Disappear, which the flame, evasion and poison debuffs
 * check in Update to end themselves.
 */
using UnityEngine;
using Ralratia.StateMachine;

namespace Ralratia.StateMachine
{
    public static class UnitDisappearFactory
    {
        /// <summary>
        /// Any disappearType value other than MonsterDisappear or EtcDisappear gives null.
        /// </summary>
        public static IState<USType> CreateDisappear(Unit unit, params object[] parameters)
        {
            switch (unit.StateTypes.disappearType)
            {
                case UnitDisappearType.MonsterDisappear:
                    return new UnitMonsterDisappear(unit, parameters);
                case UnitDisappearType.EtcDisappear:
                    return new UnitEtcDisappear(unit, parameters);
            }

            return null;
        }
    }
    #region 몬스터
    public class UnitMonsterDisappear : IState<USType>
    {
        UnitMonster _unit;

        public UnitMonsterDisappear(Unit unit, params object[] parameters)
        {
            // The as-cast yields null for a unit that is not a UnitMonster, and that value is what
            // Enter passes to AppearDropItem.
            _unit = unit as UnitMonster;
        }

        #region Ralratia.StateMachine.IState<USType> Members

        public USType StateType
        {
            get { return USType.Disappear; }
        }

        public void Enter()
        {
            // Items are dropped only when the state is entered; Refresh does not repeat the drop.
            StageGameManager.instance.AppearDropItem(_unit);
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
    #region 기타
    public class UnitEtcDisappear : IState<USType>
    {
        Unit _unit;

        public UnitEtcDisappear(Unit unit, params object[] parameters)
        {
            _unit = unit;
        }

        #region Ralratia.StateMachine.IState<USType> Members

        public USType StateType
        {
            get { return USType.Disappear; }
        }

        public void Enter()
        {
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
}
