/*
 * Raises a unit's evasion rate by whole percentage points for a duration. The factory reads
 * unit.StateTypes.buff_EvasionType to build UnitBuff_Evasion or UnitBuff_TargetEvasion, and
 * returns null otherwise. The two classes behave the same and report the same state type. Enter
 * adds the points and starts the timer. Update asks the unit to stop the state when the timer
 * expires or when the unit is dead or has disappeared. Exit subtracts the points, and Refresh
 * undoes the old points with Exit and adds the new ones.
 */
using UnityEngine;
using Ralratia.StateMachine;

namespace Ralratia.StateMachine
{
    public static class UnitBuff_EvasionFactory
    {
        public static IState<USType> CreateBuff_Evasion(Unit unit, params object[] parameters)
        {
            switch(unit.StateTypes.buff_EvasionType)
            {
                case UnitBuff_EvasionType.Buff_Evasion:
                    {
                        return new UnitBuff_Evasion(unit, parameters);
                    } 
                case UnitBuff_EvasionType.Buff_TargetEvasion:
                    {
                        return new UnitBuff_TargetEvasion(unit, parameters);
                    }
                default:
                    {
                        return null;
                    }
            }
        }
    }

    public class UnitBuff_Evasion : IState<USType>
    {
        private Unit _Unit;
        private float _Time;
        private int _Percentage;
        private int _OldPercentage;
        private Timer _Timer;

        
        public UnitBuff_Evasion(Unit unit, params object[] parameters)
        {

            _Unit = unit;
            // parameters[0] must be a boxed int and parameters[1] a boxed float. A duration of
            // zero or less creates no timer.
            _Percentage = (int)parameters[0];
            _Time = (float)parameters[1];
            
            if (_Time > 0.0f)
                _Timer = new Timer();
        }
        

        public USType StateType
        {
            get
            {
                return USType.Buff_Evasion;
            }
        }


        public void Enter()
        {
            _OldPercentage = _Unit.EvasionRate;

            // Example: EvasionRate 5 with 20 points becomes 25.
            _Unit.EvasionRate += _Percentage;

            if (_Time > 0.0f)
                _Timer.Start();
        }

        public void Update()
        {
            // && binds tighter than ||, so the dead and disappear checks also apply to buffs
            // without a timer. _Timer is read only when the duration is positive.
            if (_Time > 0.0f && _Timer.CurrentTime >= _Time ||
                (_Unit.CurrentState == USType.Dead ||
                _Unit.CurrentState == USType.Disappear) )
            {
                _Unit.StopState(this);
            }
        }

        public void Exit()
        {
            // Removes only this buff's percentage, keeping evasion changes made by others.
            _Unit.EvasionRate -= _Percentage;

            if (_Time > 0.0f)
                _Timer.Stop();
        }


        public void Refresh(params object[] parameters)
        {
            // Exit runs with the old duration, so it stops the old timer before the new values
            // replace it.
            Exit();

            _Percentage = (int)parameters[0];
            _Time = (float)parameters[1];


            // Exit removed the previous percentage, so the new one is added here.
            _Unit.EvasionRate += _Percentage;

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


    /// <summary>
    /// Behaves the same as UnitBuff_Evasion and is chosen by the Buff_TargetEvasion type.
    /// </summary>
    public class UnitBuff_TargetEvasion : IState<USType>
    {
        private Unit _Unit;
        private float _Time;
        private int _Percentage;
        private int _OldPercentage;
        private Timer _Timer;

        public UnitBuff_TargetEvasion(Unit unit, params object[] parameters)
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
                // Shares Buff_Evasion with the untargeted class.
                return USType.Buff_Evasion;
            }
        }


        public void Enter()
        {
            _OldPercentage = _Unit.EvasionRate;

            _Unit.EvasionRate += _Percentage;

            if (_Time > 0.0f)
                _Timer.Start();
        }

        public void Update()
        {
            // Also stops the buff when the unit is dead or has disappeared, whatever the duration.
            if (_Time > 0.0f && _Timer.CurrentTime >= _Time ||
                (_Unit.CurrentState == USType.Dead ||
                _Unit.CurrentState == USType.Disappear) )
            {
                _Unit.StopState(this);
            }
        }

        public void Exit()
        {
            _Unit.EvasionRate -= _Percentage;

            if (_Time > 0.0f)
                _Timer.Stop();
        }


        public void Refresh(params object[] parameters)
        {
            Exit();

            _Percentage = (int)parameters[0];
            _Time = (float)parameters[1];


            // Exit removed the previous percentage, as in UnitBuff_Evasion.Refresh.
            _Unit.EvasionRate += _Percentage;

            if (_Time > 0.0f)
            {
                // With no earlier timer, one is created and started; otherwise the existing timer
                // restarts.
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
