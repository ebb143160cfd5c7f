/*
 * Raises a unit's critical damage for a duration. From unit.StateTypes.buff_CriticalDMGType the
 * factory picks UnitBuff_CriticalDMG, which scales a multiplier by the current CriticalDMG, or
 * UnitBuff_TargetCriticalDMG, which adds a flat amount; any other value gives null. Both states
 * follow the same cycle. Enter adds the amount and starts the timer, and Update asks the unit to
 * stop the state once the timer reaches the duration. Exit subtracts the same amount, and Refresh
 * runs Exit with the old values before applying new ones.
 */
using UnityEngine;
using Ralratia.StateMachine;

namespace Ralratia.StateMachine
{
    public static class UnitBuff_CriticalDMGFactory
    {
        public static IState<USType> CreateBuff_CriticalDMG(Unit unit, params object[] parameters)
        {
            switch(unit.StateTypes.buff_CriticalDMGType)
            {
                case UnitBuff_CriticalDMGType.Buff_CriticalDMG:
                    {
                        return new UnitBuff_CriticalDMG(unit, parameters);
                    } 
                case UnitBuff_CriticalDMGType.Buff_TargetCriticalDMG:
                    {
                        return new UnitBuff_TargetCriticalDMG(unit, parameters);
                    }
                default:
                    {
                        return null;
                    }
            }
        }
    }

    public class UnitBuff_CriticalDMG : IState<USType>
    {
        private Unit _Unit;
        private float _Time;
        private float _AddValue;
        private Timer _Timer;
        

        public UnitBuff_CriticalDMG(Unit unit, params object[] parameters)
        {

            _Unit = unit;
            _AddValue = (float)parameters[0];
            _Time = (float)parameters[1];

            // A duration of zero or less leaves _Timer null. The buff then has no time limit, and
            // every timer call below is guarded by the same check.
            if (_Time > 0.0f)
                _Timer = new Timer();
        }


        public USType StateType
        {
            get
            {
                return USType.Buff_CriticalDMG;
            }
        }


        public void Enter()
        {
            // Enter turns the stored multiplier into the absolute bonus in place, so Exit removes
            // exactly what was added. Example: CriticalDMG 1.5 and multiplier 0.2 give a bonus of
            // 0.3, raising it to 1.8; Exit brings it back to 1.5.
            _AddValue *= _Unit.CriticalDMG;
            _Unit.CriticalDMG += _AddValue;

            if (_Time > 0.0f)
                _Timer.Start();


        }

        public void Update()
        {
          

            // Only a timed buff ends here, once the elapsed time reaches the duration.
            if (_Time > 0.0f && _Timer.CurrentTime >= _Time)
            {
                _Unit.StopState(this);
            }
        }

        public void Exit()
        {
            _Unit.CriticalDMG -= _AddValue;

            if (_Time > 0.0f)
                _Timer.Stop();

        }


        public void Refresh(params object[] parameters)
        {
            Exit();

            // Here parameters[0] is read as a float multiplier and scaled by the current
            // CriticalDMG, as in Enter.
            _AddValue = (float)parameters[0];
            _AddValue *= _Unit.CriticalDMG;
            _Time = (float)parameters[1];

            _Unit.CriticalDMG += _AddValue;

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
    /// Flat variant: parameters[0] is added to CriticalDMG as it is, without scaling by the current
    /// value.
    /// </summary>
    public class UnitBuff_TargetCriticalDMG : IState<USType>
    {
        private Unit _Unit;
        private float _Time;
        private float _AddValue;
        private Timer _Timer;

        public UnitBuff_TargetCriticalDMG(Unit unit, params object[] parameters)
        {

            _Unit = unit;
            _AddValue = (float)parameters[0];
            _Time = (float)parameters[1];

            if (_Time > 0.0f)
                _Timer = new Timer();
        }

        public USType StateType
        {
            get
            {
                // Reports the same state type as UnitBuff_CriticalDMG.
                return USType.Buff_CriticalDMG;
            }
        }


        public void Enter()
        {
            _Unit.CriticalDMG += _AddValue;

            if (_Time > 0.0f)
                _Timer.Start();
        }

        public void Update()
        {
            if (_Time > 0.0f && _Timer.CurrentTime >= _Time)
            {
                _Unit.StopState(this);
            }
        }

        public void Exit()
        {
            _Unit.CriticalDMG -= _AddValue;

            if (_Time > 0.0f)
                _Timer.Stop();
        }


        public void Refresh(params object[] parameters)
        {
            Exit();

            // parameters[0] is read as a float, as in the constructor.
            _AddValue = (float)parameters[0];
            _Time = (float)parameters[1];

            _Unit.CriticalDMG += _AddValue;

            // Refresh restarts an existing timer, or creates and starts one when the earlier
            // duration was not positive and no timer exists yet.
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
