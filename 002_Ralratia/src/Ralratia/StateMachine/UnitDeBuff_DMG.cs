/*
 * Adds a flat amount to a unit's DMG stat while this state is active, either for a set time or
 * without limit. Enter applies the amount and Exit removes it, so each instance is responsible
 * only for its own share. Refresh replaces the old amount with a new one. The shared DMG effect
 * object is started or hidden depending on how many DMG debuffs SearchState reports. A positive
 * time starts a Timer, and Update asks the unit to stop the state once that time passes.
 */
using System.Collections.Generic;
using UnityEngine;
using Ralratia.StateMachine;

namespace Ralratia.StateMachine
{
    public class UnitDeBuff_DMG : IState<USType>
    {
        Unit _Unit;
        Unit _Attacker;
        float _Time;
        int _AddValue;
        Timer _Timer;

        /// <summary>
        /// parameters[0] must be a boxed int (the amount) and parameters[1] a boxed float
        /// (seconds); the unboxing casts throw InvalidCastException for any other type.
        /// </summary>
        public UnitDeBuff_DMG(Unit unit, params object[] parameters)
        {
            _Unit = unit;

            _AddValue = (int)parameters[0];
            _Time = (float)parameters[1];

            // The timer exists only for a positive duration, and every later use of it is guarded
            // by the same _Time > 0 test or created on demand in Refresh.
            if (_Time > 0f) _Timer = new Timer();
        }

        #region Ralratia.StateMachine.IState<USType> Members

        public USType StateType
        {
            get { return USType.DeBuff_DMG; }
        }

        public void Enter()
        {
            _Unit.DMG += _AddValue;

            List<IState<USType>> arrState = _Unit.SearchState(USType.DeBuff_DMG);
            // The effect is started only when SearchState reports at most one DMG debuff, so a
            // second stacked debuff does not restart it.
            if (arrState.Count <= 1)
            {
                _Unit.DMGDebuffEffect.SetActiveRecursively(true);
                _Unit.DMGDebuffEffect.GetComponent<Effect>().Play(null, Effect.RefPosType.NoTarget, true);
            }

            if (_Time > 0f) _Timer.Start();
        }

        public void Update()
        {
            if (_Time > 0f)
            {
                // With _Time 5, the stop is requested on the first frame where the timer reads 5
                // seconds or more.
                if (_Timer.CurrentTime >= _Time)
                {
                    _Unit.StopState(this);
                }
            }            
        }

        public void Exit()
        {
            _Unit.DMG -= _AddValue;

            List<IState<USType>> arrState = _Unit.SearchState(USType.DeBuff_DMG);
            // The effect is hidden only when two or fewer DMG debuffs are reported, and it stays
            // on while more are registered.
            if (arrState.Count <= 2) 
                _Unit.DMGDebuffEffect.SetActiveRecursively(false);

            if (_Time > 0f) _Timer.Stop();
        }

        /// <summary>
        /// Exit takes off the old amount before the new one is added, so with an old value of 3 and
        /// a new value of 5 the stat ends 5 above its base, not 8.
        /// </summary>
        public void Refresh(params object[] parameters)
        {
            Exit();

            _AddValue = (int)parameters[0];
            _Time = (float)parameters[1];

            _Unit.DMG += _AddValue;

            List<IState<USType>> arrState = _Unit.SearchState(USType.DeBuff_DMG);
            if (arrState.Count <= 1)
            {
                _Unit.DMGDebuffEffect.SetActiveRecursively(true);
                _Unit.DMGDebuffEffect.GetComponent<Effect>().Play(null, Effect.RefPosType.NoTarget, true);

            }

            // If the state was built with no duration, a timer is created here. Otherwise Restart
            // measures the new duration from now. A new time of zero or less leaves any timer
            // stopped.
            if (_Time > 0f)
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

        #endregion
    }
}
