/*
 * Adds a float to a unit's AttTime for a duration and reports the Buff_AttSPD state type. Enter
 * adds the value and starts a timer when the duration is positive. Update asks the unit to stop
 * the state once the timer reaches the duration. Exit subtracts the value, and Refresh undoes the
 * old value before applying the new one.
 */
using Ralratia.StateMachine;

namespace Ralratia.StateMachine
{
    public class UnitBuff_TargetAttSPD : IState<USType>
    {
        private Unit _Unit;
        private float _Time;
        private float _AddValue;
        private Timer _Timer;

        public UnitBuff_TargetAttSPD(Unit unit, params object[] parameters)
        {

            _Unit = unit;

            //가산 수치
            _AddValue = (float)parameters[0];

            //지속시간!
            _Time = (float)parameters[1];

            if (_Time > 0.0f)
                _Timer = new Timer();
        }


        public USType StateType
        {
            get
            {
                return USType.Buff_AttSPD;
            }
        }


        public void Enter()
        {
            // Exit subtracts this same value, so AttTime returns to where it was if nothing else
            // changed it. Example: AttTime 1.2 plus 0.3 gives 1.5.
            _Unit.AttTime += _AddValue;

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
            _Unit.AttTime -= _AddValue;

            if (_Time > 0.0f)
                _Timer.Stop();
        }


        public void Refresh(params object[] parameters)
        {
            Exit();

            //가산 수치
            _AddValue = (float)parameters[0];

            //지속시간!
            _Time = (float)parameters[1];

            _Unit.AttTime += _AddValue;
            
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
