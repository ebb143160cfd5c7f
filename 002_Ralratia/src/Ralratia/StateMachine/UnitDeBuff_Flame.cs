/*
 * Applies fire damage over time: every _Cycle seconds, the unit takes _Damage from the stored
 * source unit through AddFlameDamage. _CycleTime holds the timer reading at which the next tick is
 * due. It starts at zero, so the first tick lands on the first Update. The state ends and restores
 * normal color when a positive duration is exceeded or when the unit is Dead or Disappear. Refresh
 * resets both the timer and the tick schedule with new values.
 */
using UnityEngine;
using Ralratia.StateMachine;

namespace Ralratia.StateMachine
{
    public static class UnitDeBuff_FlameFactory
    {
        /// <summary>
        /// Any deBuff_FlameType value other than DeBuff_Flame gives null.
        /// </summary>
        public static IState<USType> CreateDeBuff_Flame(Unit unit, params object[] parameters)
        {
            switch (unit.StateTypes.deBuff_FlameType)
            {
                case UnitDeBuff_FlameType.DeBuff_Flame:
                    return new UnitDeBuff_Flame(unit, parameters);
            }

            return null;
        }
    }

    public class UnitDeBuff_Flame : IState<USType>
    {
        Unit _Unit;
        Unit _Target;
        float _CycleTime;
        int _Damage;
        float _Time;
        float _Cycle;

        /// <summary>
        /// The timer is created with the instance, so Enter starts it without a duration check,
        /// even when _Time is zero or less.
        /// </summary>
        Timer _Timer = new Timer();

        /// <summary>
        /// parameters must be, in order: the source Unit, a boxed int damage, a boxed float
        /// duration, and a boxed float cycle.
        /// </summary>
        public UnitDeBuff_Flame(Unit unit, params object[] parameters)
        {
            _Unit = unit;
            _Target = (Unit)parameters[0];
            _Damage = (int)parameters[1];
            _Time = (float)parameters[2];
            _Cycle = (float)parameters[3];
        }

        #region Ralratia.StateMachine.IState<USType> Members

        public USType StateType
        {
            get { return USType.DeBuff_Flame; }
        }

        public void Enter()
        {
            _Timer.Start();
        }

        public void Update()
        {
            // A _Time of zero or less never expires in this branch; only death or disappearance
            // ends such a state here.
            if (_Time > 0f && _Timer.CurrentTime > _Time)
            {
                _Unit.Event_Color_Normal();
                _Unit.StopState(this);
            }
            else if(_Unit.CurrentState == USType.Dead || _Unit.CurrentState == USType.Disappear)
            {
                _Unit.Event_Color_Normal();
                _Unit.StopState(this);
            }
            else
            {
                // At most one tick happens per frame. With _Cycle 0.5, ticks are due at 0, 0.5 and
                // 1.0 seconds. If one frame spans several cycles, the ticks that are behind are
                // taken one per frame afterwards.
                if (_Timer.CurrentTime >= _CycleTime)
                {
                    _CycleTime += _Cycle;

                    _Unit.AddFlameDamage(_Target, _Damage);

                    // The color depends on where the reading falls in a 0.3 second window. At 0.65
                    // seconds, 0.65 % 0.3 is about 0.05, which is under 0.1, so the damage color
                    // shows. At 0.8 the remainder is 0.2, so normal color is set.
                    if ((_Timer.CurrentTime % 0.3f) < 0.1f)
                    {
                        _Unit.Event_Color_Damage();
                    }
                    else
                    {
                        _Unit.Event_Color_Normal();
                    }
                }
            }
        }

        public void Exit()
        {
            _Timer.Stop();
        }

        public void Refresh(params object[] parameters)
        {
            Exit();
            _Target = (Unit)parameters[0];
            _Damage = (int)parameters[1];
            _Time = (float)parameters[2];
            _Cycle = (float)parameters[3];
            _Timer.Restart();
            // Resetting _CycleTime to zero along with the restarted timer makes the next Update
            // tick at once under the new values.
            _CycleTime = 0;
        }

        #endregion
    }
}
