/*
 * Raises a unit's DR stat by a flat amount for a duration. The factory reads
 * unit.StateTypes.buff_DRType to build UnitBuff_DR or UnitBuff_TargetDR, and returns null for any
 * other value. Both classes add the amount in Enter and subtract it in Exit. Both end a timed buff
 * through the unit once the timer reaches the duration, and on Refresh they undo the old amount
 * before adding the new one. They differ only in feedback: UnitBuff_DR plays a visual effect and a
 * sound, and UnitBuff_TargetDR plays neither.
 */
using UnityEngine;
using Ralratia.StateMachine;

namespace Ralratia.StateMachine
{
    public static class UnitBuff_DRFactory
    {
        public static IState<USType> CreateBuff_DR(Unit unit, params object[] parameters)
        {
            switch(unit.StateTypes.buff_DRType)
            {
                case UnitBuff_DRType.Buff_DR:
                    {
                        return new UnitBuff_DR(unit, parameters);
                    } 
                case UnitBuff_DRType.Buff_TargetDR:
                    {
                        return new UnitBuff_TargetDR(unit, parameters);
                    }
                default:
                    {
                        return null;
                    }
            }
        }
    }

    public class UnitBuff_DR : IState<USType>
    {
        private Unit _Unit;
        private float _Time;
        private int _AddValue;
        private Timer _Timer;


        public UnitBuff_DR(Unit unit, params object[] parameters)
        {

            _Unit = unit;
            _AddValue = (int)parameters[0];
            _Time = (float)parameters[1];

            // The visual effect fires when the state is constructed, not in Enter, so it plays
            // even if the state is never entered.
            _Unit.GetComponent<AnimationEvent>().Event_DR_Effect();


            if (_Time > 0.0f)
                _Timer = new Timer();
        }


        public USType StateType
        {
            get
            {
                return USType.Buff_DR;
            }
        }


        public void Enter()
        {
            // The sound plays on each Enter. Refresh plays neither the sound nor the effect.
            SFXManager.instance.Play((int)SFXList.SFX_Buff_DR, false);

            _Unit.DR += _AddValue;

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
            // Subtracts only the amount that Enter or Refresh added, so other DR changes made in
            // the meantime stay. Example: DR 30 with 10 gives 40, and Exit returns it to 30 if
            // nothing else changed.
            _Unit.DR -= _AddValue;

            if (_Time > 0.0f)
                _Timer.Stop();
        }


        public void Refresh(params object[] parameters)
        {
            // Exit sees the old duration, so it stops the old timer before the new values are
            // read.
            Exit();
            
            _AddValue = (int)parameters[0];
            _Time = (float)parameters[1];

            _Unit.DR += _AddValue;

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
    /// Handles the stat the same way as UnitBuff_DR but plays no effect or sound, and reports the
    /// same Buff_DR state type.
    /// </summary>
    public class UnitBuff_TargetDR : IState<USType>
    {
        
        private Unit _Unit;
        private float _Time;
        private int _AddValue;
        private Timer _Timer;

        public UnitBuff_TargetDR(Unit unit, params object[] parameters)
        {

            _Unit = unit;
            _AddValue = (int)parameters[0];
            _Time = (float)parameters[1];

            if (_Time > 0.0f)
                _Timer = new Timer();
        }

        
        public USType StateType
        {
            get
            {
                return USType.Buff_DR;
            }
        }


        public void Enter()
        {        
            _Unit.DR += _AddValue;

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
            _Unit.DR -= _AddValue;

            if (_Time > 0.0f)
                _Timer.Stop();
        }

        public void Refresh(params object[] parameters)
        {
            Exit();

            _AddValue = (int)parameters[0];
            _Time = (float)parameters[1];

            _Unit.DR += _AddValue;

            if (_Time > 0.0f)
            {
                // A timer exists only if an earlier duration was positive; otherwise one is
                // created and started here.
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
