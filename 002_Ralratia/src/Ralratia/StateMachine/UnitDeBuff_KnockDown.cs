/*
 * Knocks a unit down by playing the die animation. After a positive duration, it sends the unit
 * back to Stand through StateTransition. For Boss-grade monsters, Enter asks for the state to stop
 * right away. Exit resets the face to normal and stops the timer. Refresh runs Exit and restarts
 * the duration with a new value. A factory selects this class from the unit's
 * deBuff_KnockDownType.
 */
using UnityEngine;
using Ralratia.StateMachine;

namespace Ralratia.StateMachine
{
    public static class UnitDeBuff_KnockDownFactory
    {
        /// <summary>
        /// Any deBuff_KnockDownType value other than DeBuff_KnockDown gives null.
        /// </summary>
        public static IState<USType> CreateDeBuff_KnockDown(Unit unit, params object[] parameters)
        {
            switch (unit.StateTypes.deBuff_KnockDownType)
            {
                case UnitDeBuff_KnockDownType.DeBuff_KnockDown:
                    return new UnitDeBuff_KnockDown(unit, parameters);
            }

            return null;
        }
    }

    public class UnitDeBuff_KnockDown : IState<USType>
    {
        Unit _Unit;
        float _Time;

        Timer _Timer;

        /// <summary>
        /// parameters[0] must be a boxed float duration. A timer is made only when it is positive.
        /// </summary>
        public UnitDeBuff_KnockDown(Unit unit, params object[] parameters)
        {
            _Unit = unit;
            _Time = (float)parameters[0];

            if (_Time > 0f) _Timer = new Timer();
        }

        #region Ralratia.StateMachine.IState<USType> Members

        public USType StateType
        {
            get { return USType.DeBuff_KnockDown; }
        }

        public void Enter()
        {
            if (_Unit.ObjectType == UOBJ_Type.Monster)
            {
                if ((_Unit as UnitMonster).Grade == Monster.GradeType.Boss)
                {
                    _Unit.StopState(this);
                    return;
                }
            }

            // The die animation is used for the downed pose; the unit's state is not set to Dead
            // here.
            _Unit.SetAnimation(UObject.UOBJ_ANI.ani_die);

            if (_Time > 0f) _Timer.Start();
        }

        public void Update()
        {
            if (_Time > 0f)
            {
                // Expiry changes the unit's state to Stand instead of calling StopState. With
                // _Time 2, this happens on the first frame at or past 2 seconds. With zero or
                // less, there is no automatic recovery.
                if (_Timer.CurrentTime >= _Time)
                {
                    _Unit.StateTransition(USType.Stand, Unit.TransitionType.Change);
                }
            }
        }

        public void Exit()
        {
            _Unit.ModelCostume.FaceNormal();

            if (_Time > 0f) _Timer.Stop();
        }

        public void Refresh(params object[] parameters)
        {
            // Refresh does not replay the die animation; it only resets the face through Exit and
            // renews the duration.
            Exit();

            _Time = (float)parameters[0];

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
