/*
 * Works like the critical damage buff but on CriticalRate: Enter adds _Percentage, Exit takes the
 * same amount back, and nothing happens per frame.
 */
using UnityEngine;
using Ralratia;

namespace Ralratia.StateMachine
{
    public class UnitBuff_CriticalRateOnce : IState<USType>
    {
        private Unit _Unit;
        private int _Percentage;

        public UnitBuff_CriticalRateOnce(Unit unit, params object[] parameters)
        {
            _Unit = unit;
            _Percentage = (int)parameters[0];
        }

        public USType StateType
        {
            get { return USType.Buff_CriticalRateOnce; }
        }

        public void Enter()
        {
            _Unit.CriticalRate += _Percentage;
        }

        public void Update()
        {
        }

        public void Exit()
        {
            _Unit.CriticalRate -= _Percentage;
        }

        public void Refresh(params object[] parameters)
        {
            // Subtracting the old percentage first keeps the net bonus equal to the latest value;
            // 15 refreshed to 5 leaves +5, not +20.
            Exit();
            _Percentage = (int)parameters[0];
            _Unit.CriticalRate += _Percentage;
        }
    }
}
