/*
 * Slows a unit's movement animation for a set time. The factory builds UnitBuff_ColdSlow when the
 * unit's cold-slow type selects it and returns null otherwise. The state turns a percentage into
 * an absolute speed when it is constructed and applies it in Enter. It restores the speed saved in
 * Enter when its timer runs out, and again in Exit. Refresh undoes the slow and reapplies it with
 * new parameters.
 */
using UnityEngine;
using Ralratia.StateMachine;

namespace Ralratia.StateMachine
{
    public static class UnitBuff_ColdSlowFactory
    {
        public static IState<USType> CreateBuff_ColdSlow(Unit unit, params object[] parameters)
        {
            UnitBuff_ColdSlowType stateType = unit.StateTypes.buff_ColdSlowType;

            switch (stateType)
            {
                case UnitBuff_ColdSlowType.Buff_ColdSlow:
                    {
                        return new UnitBuff_ColdSlow(unit, parameters);
                    }
            }
            return null;
        }
    }

    public class UnitBuff_ColdSlow : IState<USType>
    {
        private Unit _Unit;
        private Timer _Timer;

        private float _Time;
        private float _Speed;
        private float _OrgSpeed;

       

        public UnitBuff_ColdSlow(Unit unit, params object[] parameters)
        {
            _Unit = unit;

            // parameters[0] must be a boxed int percentage and parameters[1] a boxed float
            // duration; unboxing any other boxed type throws InvalidCastException.
            _Speed = (int)parameters[0];
            // Example: Speed 6 with 50 gives a slowed speed of 3.0. The base is _Unit.Speed at
            // construction, not at Enter.
            _Speed = _Unit.Speed * (_Speed / 100.0f);

            _Time = (float)parameters[1];

            if (_Time > 0.0f)
                _Timer = new Timer();
        }

        public USType StateType
        {
            get
            {
                return USType.Buff_ColdSlow;
            }
        }

        public void Enter()
        {
            _OrgSpeed = _Unit.Speed;
            _Unit.InitMoveAniSpeed(_Speed);

            if (_Time > 0.0f)
                _Timer.Start();
        }

        public void Update()
        {
            // A duration of zero or less creates no timer, so the slow stays until something else
            // stops the state.
            if (_Time > 0.0f && _Timer.CurrentTime >= _Time)
            {
                _Unit.InitMoveAniSpeed(_OrgSpeed);

                _Unit.StopState(this);
            }
        }

        public void Exit()
        {
            _Unit.InitMoveAniSpeed(_OrgSpeed);

            if (_Time > 0.0f)
                _Timer.Stop();
        }


        public void Refresh(params object[] parameters)
        {
            Exit();

            _Speed = (int)parameters[0];
            _Speed = _Unit.Speed * (_Speed / 100.0f);
            
            //지속시간!
            _Time = (float)parameters[1];

            _OrgSpeed = _Unit.Speed;
            _Unit.InitMoveAniSpeed(_Speed);

            // Exit ran with the old duration, so a timer left from a timed slow was already
            // stopped before this restarts it or creates one.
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
