/*
 * Deals poison damage over time from an attacking unit. Every _Cycle seconds, AddPoisonDamage is
 * called with _Damage, and the unit either brightens or returns to normal color. _CycleTime is the
 * timer reading at which the next tick is due, starting at zero. The state ends with normal color
 * when the timer passes _Time or the unit is Dead or Disappear. Refresh replaces attacker, damage,
 * duration and cycle, and restarts the schedule without calling Exit.
 */
using UnityEngine;
using Ralratia.StateMachine;

namespace Ralratia.StateMachine
{
    public static class UnitDeBuff_PoisonArrowFactory
    {
        /// <summary>
        /// Any deBuff_PoisonArrowType value other than DeBuff_PoisonArrow gives null.
        /// </summary>
        public static IState<USType> CreateDeBuff_PoisonArrow(Unit unit, params object[] parameters)
        {
            switch (unit.StateTypes.deBuff_PoisonArrowType)
            {
                case UnitDeBuff_PoisonArrowType.DeBuff_PoisonArrow:
                    return new UnitDeBuff_PoisonArrow(unit, parameters);
            }

            return null;
        }
    }

    public class UnitDeBuff_PoisonArrow : IState<USType>
    {
        Unit _Unit;
        Unit _Attacker;
        float _CycleTime;
        int _Damage;
        float _Time;
        float _Cycle;

        Timer _Timer = new Timer();


        /// <summary>
        /// parameters must be, in order: the attacking Unit, a boxed int damage, a boxed float
        /// duration, and a boxed float cycle.
        /// </summary>
        public UnitDeBuff_PoisonArrow(Unit unit, params object[] parameters)
        {
            _Unit = unit;

            _Attacker = (Unit)parameters[0];
            _Damage = (int)parameters[1];
            _Time = (float)parameters[2];
            _Cycle = (float)parameters[3];
        }

        #region Ralratia.StateMachine.IState<USType> Members

        public USType StateType
        {
            get { return USType.DeBuff_PoisonArrow; }
        }

        public void Enter()
        {
            _Timer.Start();
        }

        /// <summary>
        /// There is no positive-duration test here, so every duration is finite: with _Time 0, the
        /// state ends once the timer reads anything above zero.
        /// </summary>
        public void Update()
        {
            // 타이머 갱신
            if (_Timer.CurrentTime > _Time || _Unit.CurrentState == USType.Dead || _Unit.CurrentState == USType.Disappear)
            {
                _Unit.Event_Color_Normal();
                _Unit.StopState(this);
            }
            else
            {
                // At most one tick is taken per frame. With _Time 2.5 and _Cycle 1, ticks are due
                // at 0, 1 and 2 seconds, giving three hits of _Damage.
                if (_Timer.CurrentTime >= _CycleTime)
                {
                    _CycleTime += _Cycle;

                    _Unit.AddPoisonDamage(_Attacker, _Damage);

                    // At 0.35 seconds, 0.35 % 0.3 is about 0.05, so the unit brightens. At 0.5 the
                    // remainder is 0.2, so normal color is set.
                    if ((_Timer.CurrentTime % 0.3f) < 0.1f)
                    {
                        _Unit.BrightEffect(true);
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
        }

        public void Refresh(params object[] parameters)
        {
            _Attacker = (Unit)parameters[0];
            _Damage = (int)parameters[1];
            _Time = (float)parameters[2];
            _Cycle = (float)parameters[3];
            _Timer.Restart();
            // The schedule restarts with the timer, so the first tick under the new values comes
            // on the next Update.
            _CycleTime = 0;
        }

        #endregion
    }
}
