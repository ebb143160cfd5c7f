/*
 * Changes a unit's maximum HP by a flat amount and keeps the HealthUI bar, and the HealthIcon when
 * there is one, in step with it. Enter adds the amount to MaxHP and to the bar's maximum, then
 * copies the bar's value to the icon. Exit subtracts it the same way. Refresh runs Exit before
 * applying the new amount, so values replace each other. A positive duration arms a Timer that
 * Update checks; with zero or less, the state lasts until stopped elsewhere. A factory picks this
 * class from the unit's deBuff_HpMaxType.
 */
using UnityEngine;
using Ralratia.StateMachine;

namespace Ralratia.StateMachine
{
    public static class UnitDeBuff_HPMaxFactory
    {
        /// <summary>
        /// Any deBuff_HpMaxType value other than DeBuff_HPMax gives null.
        /// </summary>
        public static IState<USType> CreateDeBuff_HPMax(Unit unit, params object[] parameters)
        {
            switch (unit.StateTypes.deBuff_HpMaxType)
            {
                case UnitDeBuff_HPMaxType.DeBuff_HPMax:
                    return new UnitDeBuff_HPMax(unit, parameters);
            }

            return null;
        }
    }

    public class UnitDeBuff_HPMax : IState<USType>
    {
        Unit _Unit;
        float _Time;
        int _AddValue;
        Timer _Timer;

        /// <summary>
        /// parameters[0] must be a boxed int amount and parameters[1] a boxed float duration in
        /// seconds, or the unboxing casts throw.
        /// </summary>
        public UnitDeBuff_HPMax(Unit unit, params object[] parameters)
        {
            _Unit = unit;

            _AddValue = (int)parameters[0];
            _Time = (float)parameters[1];

            // The timer is created only for a positive duration, matching the _Time checks in
            // Enter, Update and Exit.
            if (_Time > 0f) _Timer = new Timer();
        }

        #region Ralratia.StateMachine.IState<USType> Members

        public USType StateType
        {
            get { return USType.DeBuff_HPMax; }
        }

        public void Enter()
        {
            // MaxHP and the bar's maximum are adjusted separately by the same amount, and Exit
            // reverses both so they stay matched.
            _Unit.MaxHP = _Unit.MaxHP + _AddValue;
            _Unit.HealthUI.MaxHealthPower = _Unit.HealthUI.MaxHealthPower + _AddValue;

            // HealthIcon is optional. When it exists, it is set from the bar instead of being
            // adjusted itself, so it is brought back in line with the bar each time.
            if(_Unit.HealthIcon != null)
            {
                _Unit.HealthIcon.MaxHealthPower = _Unit.HealthUI.MaxHealthPower;
            }

            if (_Time > 0f) _Timer.Start();
        }

        public void Update()
        {
            if (_Time > 0f)
            {
                if (_Timer.CurrentTime >= _Time)
                {
                    _Unit.StopState(this);
                }
            }            
        }

        public void Exit()
        {
            // With _AddValue -20, Enter lowered MaxHP by 20, and this raises it by 20 again.
            _Unit.MaxHP = _Unit.MaxHP - _AddValue;
            _Unit.HealthUI.MaxHealthPower = _Unit.HealthUI.MaxHealthPower - _AddValue;

            if (_Unit.HealthIcon != null)
            {
                _Unit.HealthIcon.MaxHealthPower = _Unit.HealthUI.MaxHealthPower;
            }

            if (_Time > 0f) _Timer.Stop();
        }

        public void Refresh(params object[] parameters)
        {
            // Exit restores the old amount first, so with an old value of -20 and a new value of
            // -30 the net change ends at -30, not -50.
            Exit();
            
            _AddValue = (int)parameters[0];
            _Time = (float)parameters[1];

            _Unit.MaxHP = _Unit.MaxHP + _AddValue;
            _Unit.HealthUI.MaxHealthPower = _Unit.HealthUI.MaxHealthPower + _AddValue;

            if (_Unit.HealthIcon != null)
            {
                _Unit.HealthIcon.MaxHealthPower = _Unit.HealthUI.MaxHealthPower;
            }

            // A state built without a duration gets its timer here. Otherwise Restart counts the
            // new duration from now.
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
