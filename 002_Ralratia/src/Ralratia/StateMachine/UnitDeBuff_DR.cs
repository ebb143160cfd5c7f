/*
 * Changes a unit's DR stat by a flat amount while the state is active. A factory picks the class
 * from the unit's deBuff_DRType. Enter adds the amount, plays a sound, and starts the shared DR
 * effect when SearchState reports at most one DR debuff. Exit subtracts the amount and hides the
 * effect when two or fewer are reported. Refresh runs Exit and then applies the new values, so
 * amounts replace each other instead of stacking. A positive time arms a Timer that Update checks;
 * with zero or less, the state lasts until it is stopped elsewhere.
 */
using System.Collections.Generic;
using UnityEngine;
using Ralratia.StateMachine;

namespace Ralratia.StateMachine
{
    public static class UnitDeBuff_DRFactory
    {
        /// <summary>
        /// Any deBuff_DRType value other than DeBuff_DR gives null.
        /// </summary>
        public static IState<USType> CreateDeBuff_DR(Unit unit, params object[] parameters)
        {
            switch (unit.StateTypes.deBuff_DRType)
            {
                case UnitDeBuff_DRType.DeBuff_DR:
                    return new UnitDeBuff_DR(unit, parameters);
            }

            return null;
        }
    }

    public class UnitDeBuff_DR : IState<USType>
    {
        Unit _Unit;
        Unit _Attacker;
        float _Time;
        int _AddValue;
        Timer _Timer;

        /// <summary>
        /// parameters[0] must be a boxed int amount and parameters[1] a boxed float duration in
        /// seconds, or the unboxing casts throw.
        /// </summary>
        public UnitDeBuff_DR(Unit unit, params object[] parameters)
        {
            _Unit = unit;

            _AddValue = (int)parameters[0];
            _Time = (float)parameters[1];

            // The timer is created only for a positive duration; every other use checks _Time
            // first, and Refresh creates the timer if it is missing.
            if (_Time > 0f) _Timer = new Timer();
        }

        #region Ralratia.StateMachine.IState<USType> Members

        public USType StateType
        {
            get { return USType.DeBuff_DR; }
        }

        public void Enter()
        {
            _Unit.DR += _AddValue;

            // The sound plays on every Enter, including stacked debuffs; Refresh does not play it
            // again.
            SFXManager.instance.Play(16);

            List<IState<USType>> arrState = _Unit.SearchState(USType.DeBuff_DR);
            // At most one reported DR debuff means the effect is started here; with more, it is
            // left as it is.
            if (arrState.Count <= 1)
            {
                _Unit.DRDebuffEffect.SetActiveRecursively(true);
                _Unit.DRDebuffEffect.GetComponent<Effect>().Play(null, Effect.RefPosType.NoTarget, true);
            }

            if (_Time > 0f) _Timer.Start();
        }

        public void Update()
        {
            if (_Time > 0f)
            {
                // With _Time 4, the stop is requested on the first frame at or past 4 seconds.
                if (_Timer.CurrentTime >= _Time)
                {
                    _Unit.StopState(this);
                }
            }            
        }

        public void Exit()
        {
            _Unit.DR -= _AddValue;

            List<IState<USType>> arrState = _Unit.SearchState(USType.DeBuff_DR);
            // The effect is hidden only when two or fewer DR debuffs are reported.
            if (arrState.Count <= 2) _Unit.DRDebuffEffect.SetActiveRecursively(false);

            if (_Time > 0f) _Timer.Stop();
        }

        public void Refresh(params object[] parameters)
        {
            // Exit removes the old amount first, so with an old value of -2 and a new value of -4
            // the stat ends 4 below its base, not 6.
            Exit();

            _AddValue = (int)parameters[0];
            _Time = (float)parameters[1];

            // Refresh starts the effect before adding the amount back, while Enter does it the
            // other way round. The stat ends at the new amount either way.
            List<IState<USType>> arrState = _Unit.SearchState(USType.DeBuff_DR);
            if (arrState.Count <= 1)
            {
                _Unit.DRDebuffEffect.SetActiveRecursively(true);
                _Unit.DRDebuffEffect.GetComponent<Effect>().Play(null, Effect.RefPosType.NoTarget, true);
            }

            _Unit.DR += _AddValue;

            // A state built without a duration gets its timer here. Otherwise Restart counts the
            // new duration from now.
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
