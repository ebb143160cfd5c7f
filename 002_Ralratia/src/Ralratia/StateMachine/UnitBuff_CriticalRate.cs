/*
 * Raises a unit's critical rate by a whole number of percentage points for a duration. The factory
 * reads unit.StateTypes.buff_CriticalRateType to pick UnitBuff_CriticalRate or
 * UnitBuff_TargetCriticalRate, and returns null for any other value. The two classes behave the
 * same and report the same state type. Enter adds the points and starts the timer, and Update asks
 * the unit to stop the state when the timer expires. Exit subtracts the points, and Refresh swaps
 * in new points and a new duration.
 */
using UnityEngine;
using Ralratia.StateMachine;

namespace Ralratia.StateMachine
{
    public static class UnitBuff_CriticalRateFactory
    {
        public static IState<USType> CreateBuff_CriticalRate(Unit unit, params object[] parameters)
        {
            switch(unit.StateTypes.buff_CriticalRateType)
            {
                case UnitBuff_CriticalRateType.Buff_CriticalRate:
                    {
                        return new UnitBuff_CriticalRate(unit, parameters);
                    } 
                case UnitBuff_CriticalRateType.Buff_TargetCriticalRate:
                    {
                        return new UnitBuff_TargetCriticalRate(unit, parameters);
                    }
                default:
                    {
                        return null;
                    }
            }
        }
    }

    /// <summary>
    /// Adds percentage points to CriticalRate. Exit subtracts them again.
    /// </summary>
    public class UnitBuff_CriticalRate : IState<USType>
    {
        private Unit _Unit;
        private float _Time;
        private int _Percentage;
        private int _OldPercentage;
        private Timer _Timer;

        public UnitBuff_CriticalRate(Unit unit, params object[] parameters)
        {

            _Unit = unit;
            // parameters[0] is a boxed int of percentage points and parameters[1] a boxed float
            // duration. A duration that is not positive means no timer is created.
            _Percentage = (int)parameters[0];
            _Time = (float)parameters[1];

            if (_Time > 0.0f)
                _Timer = new Timer();
        }


        public USType StateType
        {
            get
            {
                return USType.Buff_CriticalRate;
            }
        }


        public void Enter()
        {
            _OldPercentage = _Unit.CriticalRate;

            // Example: CriticalRate 10 with 15 points becomes 25, and Exit returns it to 10 if
            // nothing else changed it.
            _Unit.CriticalRate += _Percentage;
            
            if (_Time > 0.0f)
                _Timer.Start();
        }

        public void Update()
        {
            // A timed buff ends once the elapsed time reaches the duration; an untimed one never
            // ends here.
            if (_Time > 0.0f && _Timer.CurrentTime >= _Time)
            {
                _Unit.StopState(this);
            }
        }

        public void Exit()
        {
            // Only this buff's percentage is removed, so changes made by others while the buff is
            // active are kept.
            _Unit.CriticalRate -= _Percentage;

            if (_Time > 0.0f)
                _Timer.Stop();
        }


        public void Refresh(params object[] parameters)
        {
            // Exit runs before the new values are read, so it removes the old points and stops the
            // old timer using the old duration.
            Exit();

            _Percentage = (int)parameters[0];
            _Time = (float)parameters[1];

            // Exit removed the previous percentage, so the new one is added here.
            _Unit.CriticalRate +=  _Percentage;

            if (_Time > 0.0f)
            {
                // When the earlier duration was not positive, no timer exists yet, so one is made
                // and started; otherwise the existing timer restarts.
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
    }


    /// <summary>
    /// Behaves the same as UnitBuff_CriticalRate and is chosen by the Buff_TargetCriticalRate type.
    /// </summary>
    public class UnitBuff_TargetCriticalRate : IState<USType>
    {
        private Unit _Unit;
        private float _Time;
        private int _Percentage;
        private int _OldPercentage;
        private Timer _Timer;

        public UnitBuff_TargetCriticalRate(Unit unit, params object[] parameters)
        {

            _Unit = unit;
            _Percentage = (int)parameters[0];
            _Time = (float)parameters[1];

            if (_Time > 0.0f)
                _Timer = new Timer();
        }

        public USType StateType
        {
            get
            {
                // Shares Buff_CriticalRate with the untargeted class.
                return USType.Buff_CriticalRate;
            }
        }


        public void Enter()
        {
            _OldPercentage = _Unit.CriticalRate;
            
            _Unit.CriticalRate += _Percentage;
            
            if (_Time > 0.0f)
                _Timer.Start();
        }

        public void Update()
        {
            // Ends a timed buff when the elapsed time reaches the duration.
            if (_Time > 0.0f && _Timer.CurrentTime >= _Time)
            {
                _Unit.StopState(this);
            }
        }

        public void Exit()
        {
            _Unit.CriticalRate -= _Percentage;

            if (_Time > 0.0f)
                _Timer.Stop();
        }
        
        public void Refresh(params object[] parameters)
        {
            Exit();

            _Percentage = (int)parameters[0];
            _Time = (float)parameters[1];


            // Exit removed the previous percentage, as in UnitBuff_CriticalRate.Refresh.
            _Unit.CriticalRate += _Percentage;

            if (_Time > 0.0f)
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
    }
}
