/*
 * A buff state that raises its unit's CriticalDMG by a fixed amount from Enter until Exit. It has
 * no timer, so Update does nothing and the bonus stays until Exit is called.
 */
using UnityEngine;
using Ralratia;

namespace Ralratia.StateMachine
{
    public class UnitBuff_CriticalDMGOnce : IState<USType>
    {
        private Unit _Unit;
        private int _Value;

        public UnitBuff_CriticalDMGOnce(Unit unit, params object[] parameters)
        {
            _Unit = unit;
            _Value = (int)parameters[0];
        }

        public USType StateType
        {
            get { return USType.Buff_CriticalDMGOnce; }
        }

        public void Enter()
        {
            _Unit.CriticalDMG += _Value;
        }

        public void Update()
        {
        }

        public void Exit()
        {
            _Unit.CriticalDMG -= _Value;
        }

        public void Refresh(params object[] parameters)
        {
            // Removes the old bonus before adding the new one: 20 refreshed to 30 gives +20, -20,
            // +30, a net +30.
            Exit();
            _Value = (int)parameters[0];
            _Unit.CriticalDMG += _Value;
        }
    }
}
