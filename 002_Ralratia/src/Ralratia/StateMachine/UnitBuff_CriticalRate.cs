using UnityEngine;
using Ralratia.StateMachine;

namespace Ralratia.StateMachine
{
    /// <summary>
    /// Returns null for any CriticalRate type other than the two handled here.
    /// </summary>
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
    /// Adds percentage points to CriticalRate. Exit writes back the value saved on Enter instead of
    /// subtracting.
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
            // Exit restores this snapshot, so any change to CriticalRate made by others while the
            // buff is active is overwritten.
            _OldPercentage = _Unit.CriticalRate;

            _Unit.CriticalRate += _Percentage;
            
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
            // On a refresh this restores the snapshot taken on Enter. The snapshot is not taken
            // again in Refresh.
            _Unit.CriticalRate = _OldPercentage;

            if (_Time > 0.0f)
                _Timer.Stop();
        }


        public void Refresh(params object[] parameters)
        {
            Exit();

            _Percentage = (int)parameters[0];
            _Time = (float)parameters[1];

            // After a refresh, the parameter value is added to the base restored by Exit.
            _Unit.CriticalRate +=  _Percentage;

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
    /// Same behaviour as UnitBuff_CriticalRate, and it shares the Buff_CriticalRate state type.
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
            if (_Time > 0.0f && _Timer.CurrentTime >= _Time)
            {
                _Unit.StopState(this);
            }
        }

        public void Exit()
        {
            _Unit.CriticalRate = _OldPercentage;

            if (_Time > 0.0f)
                _Timer.Stop();
        }
        
        public void Refresh(params object[] parameters)
        {
            Exit();

            _Percentage = (int)parameters[0];
            _Time = (float)parameters[1];


            // The parameter value is added to the restored base, as in UnitBuff_CriticalRate.Refresh.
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
