/*
 * Shifts a unit's EvasionRate by a percentage for a limited or unlimited time. A factory creates
 * it based on the unit's deBuff_EvasionType. Enter adds the percentage and Exit subtracts the same
 * value. Update stops the state when a positive duration runs out, or when the unit is Dead or
 * Disappear. Refresh swaps in a new percentage and duration.
 */
using UnityEngine;
using Ralratia.StateMachine;

namespace Ralratia.StateMachine
{
    public static class UnitDeBuff_EvasionFactory
    {
        /// <summary>
        /// Any deBuff_EvasionType value other than DeBuff_Evasion gives null.
        /// </summary>
        public static IState<USType> CreateDeBuff_Evasion(Unit unit, params object[] parameters)
        {
            switch (unit.StateTypes.deBuff_EvasionType)
            {
                case UnitDeBuff_EvasionType.DeBuff_Evasion:
                    return new UnitDeBuff_Evasion(unit, parameters);
            }

            return null;
        }
    }

    public class UnitDeBuff_Evasion : IState<USType>
    {
        Unit _Unit;
        float _Time;
        int _Percentage;
        int _OldPercentage;
        Timer _Timer;

        /// <summary>
        /// parameters[0] must be a boxed int percentage and parameters[1] a boxed float duration in
        /// seconds, or the unboxing casts throw.
        /// </summary>
        public UnitDeBuff_Evasion(Unit unit, params object[] parameters)
        {
            _Unit = unit;

            _Percentage = (int)parameters[0];
            _Time = (float)parameters[1];

            // No timer is made for a duration of zero or less; such a state ends only through the
            // death or disappear checks in Update, or by being stopped elsewhere.
            if (_Time > 0f) _Timer = new Timer();
        }

        #region Ralratia.StateMachine.IState<USType> Members

        public USType StateType
        {
            get { return USType.DeBuff_Evasion; }
        }

        public void Enter()
        {
            // Saves the rate before the change; Exit subtracts only this state's percentage.
            _OldPercentage = _Unit.EvasionRate;
            _Unit.EvasionRate += _Percentage;
            
            if (_Time > 0f) _Timer.Start();
        }

        public void Update()
        {
            // The && short-circuits, so _Timer is never read when _Time is zero or less and no
            // timer exists. The Dead and Disappear checks end even unlimited debuffs.
            if ((_Time > 0f && _Timer.CurrentTime >= _Time) || _Unit.CurrentState == USType.Dead || _Unit.CurrentState == USType.Disappear)
            {
                _Unit.StopState(this);
            }
        }

        public void Exit()
        {
            // Removes only this state's percentage, keeping any evasion change made by others while
            // this was active.
            _Unit.EvasionRate -= _Percentage;

            if (_Time > 0f) _Timer.Stop();
        }

        public void Refresh(params object[] parameters)
        {
            // Exit removes the current percentage first, so the new percentage replaces it rather
            // than stacking.
            Exit();

            _Percentage = (int)parameters[0];
            _Time = (float)parameters[1];

            _Unit.EvasionRate += _Percentage;

            // Refreshing an unlimited state with a time of 3 creates and starts a timer here, so
            // the state now expires 3 seconds after the refresh.
            if (_Time > 0f)
            {
                if (_Timer == null)
                {
                    _Timer = new Timer();
                    _Timer.Start();
                }
                else
                {
                    _Timer.Restart();
                }
            }
        }

        #endregion
    }
}
