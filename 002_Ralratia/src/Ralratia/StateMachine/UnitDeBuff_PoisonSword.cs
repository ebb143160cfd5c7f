/*
 * Deals poison damage over time from an attacking unit. Each time the timer reaches _CycleTime,
 * AddPoisonDamage applies _Damage, and _CycleTime moves on by _Cycle. Each hit either brightens
 * the unit or sets normal color, depending on the timer reading. The state ends with normal color
 * once the timer exceeds _Time or the unit is Dead or Disappear. Refresh takes new values and
 * restarts the timer and the schedule in place.
 */
using UnityEngine;
using Ralratia.StateMachine;

namespace Ralratia.StateMachine
{
    public static class UnitDeBuff_PoisonSwordFactory
    {
        /// <summary>
        /// Any deBuff_PoisonSwordType value other than DeBuff_PoisonSword gives null.
        /// </summary>
        public static IState<USType> CreateDeBuff_PoisonSword(Unit unit, params object[] parameters)
        {
            switch (unit.StateTypes.deBuff_PoisonSwordType)
            {
                case UnitDeBuff_PoisonSwordType.DeBuff_PoisonSword:
                    return new UnitDeBuff_PoisonSword(unit, parameters);
            }

            return null;
        }
    }

    public class UnitDeBuff_PoisonSword : IState<USType>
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
        public UnitDeBuff_PoisonSword(Unit unit, params object[] parameters)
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
            get { return USType.DeBuff_PoisonSword; }
        }

        public void Enter()
        {
            _Timer.Start();
        }

        /// <summary>
        /// Every duration is finite here, since the timer check has no positive-duration guard: a
        /// _Time of 0 ends the state as soon as the timer reads above zero.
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
                // At most one hit is taken per frame. With _Cycle 0.5 and _Time 1.2, hits are due
                // at 0, 0.5 and 1.0 seconds.
                if (_Timer.CurrentTime >= _CycleTime)
                {
                    _CycleTime += _Cycle;

                    _Unit.AddPoisonDamage(_Attacker, _Damage);

                    // At 0.62 seconds, 0.62 % 0.3 is about 0.02, which is under 0.1, so the unit
                    // brightens. At 0.75 the remainder is 0.15, so normal color is set.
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

            // Clearing _CycleTime along with the restart makes the next Update deal a hit at once
            // under the new values.
            _CycleTime = 0;
        }

        #endregion
    }
}
