/*
 * Pushes a unit along the x axis over a fixed 0.2 seconds, clamped to the horizontal limits read
 * from GameManager. The constructor turns the requested distance into a speed. Update moves the
 * unit's local position by speed times frame time until the time is up or a limit is reached. For
 * Boss-grade monsters, Enter asks for the state to stop right away. Refresh replaces the speed and
 * restarts the window without calling Exit.
 */
using UnityEngine;
using Ralratia.StateMachine;

namespace Ralratia.StateMachine
{
    public static class UnitDeBuff_KnockBackFactory
    {
        /// <summary>
        /// Any deBuff_KnockBackType value other than DeBuff_KnockBack gives null.
        /// </summary>
        public static IState<USType> CreateDeBuff_KnockBack(Unit unit, params object[] parameters)
        {
            switch (unit.StateTypes.deBuff_KnockBackType)
            {
                case UnitDeBuff_KnockBackType.DeBuff_KnockBack:
                    return new UnitDeBuff_KnockBack(unit, parameters);
            }

            return null;
        }
    }

    public class UnitDeBuff_KnockBack : IState<USType>
    {
        const float KnockBackTime = 0.2f;

        Unit _Unit;
        float _KnockBack;
        Timer _Timer = new Timer();

        /// <summary>
        /// The limits are copied once at construction, so later changes to GameManager's limits do
        /// not affect an existing instance.
        /// </summary>
        readonly float MaxPosX;
        readonly float MinPosX;

        public UnitDeBuff_KnockBack(Unit unit, params object[] parameters)
        {
            _Unit = unit;

            MaxPosX = GameManager.instance.LimitPosMaxX;
            MinPosX = GameManager.instance.LimitPosMinX;

            // parameters[0] is a boxed float distance. A distance of 1 over 0.2 seconds gives 5
            // units per second, and its sign sets the direction.
            _KnockBack = (float)parameters[0] / KnockBackTime;
        }

        #region Ralratia.StateMachine.IState<USType> Members

        public USType StateType
        {
            get { return USType.DeBuff_KnockBack; }
        }

        public void Enter()
        {
            _Timer.Start();

            // The as-cast relies on every Monster-type unit being a UnitMonster; otherwise it
            // yields null and reading Grade throws.
            if(_Unit.ObjectType == UOBJ_Type.Monster)
            {
                if((_Unit as UnitMonster).Grade == Monster.GradeType.Boss)
                {
                    _Unit.StopState(this);
                    return;
                }
            }
        }

        public void Update()
        {
            // The time check comes before any movement, so no step is taken on the frame where the
            // window has ended.
            if (_Timer.CurrentTime >= KnockBackTime)
            {
                _Unit.StopState(this);
                return;
            }

            Vector3 pos = _Unit.Trans.localPosition;
            pos.x += _KnockBack * Time.deltaTime;
            
            // Only the limit in the direction of travel is checked: a positive speed clamps at
            // MaxPosX, and zero or negative clamps at MinPosX.
            if(_KnockBack > 0)
            {
                if (pos.x > MaxPosX)
                {
                    pos.x = MaxPosX;
                    // The clamped position is still written back below, after the stop request.
                    _Unit.StopState(this);
                }
            }
            else
            {
                if (pos.x < MinPosX)
                {
                    pos.x = MinPosX;
                    _Unit.StopState(this);
                }
            }

            _Unit.Trans.localPosition = pos;
        }

        public void Exit()
        {
            _Timer.Stop();
        }

        public void Refresh(params object[] parameters)
        {
            _KnockBack = (float)parameters[0] / KnockBackTime;
            // Refresh does not call Exit. Restarting the timer gives a fresh 0.2 second window at
            // the new speed.
            _Timer.Restart();
        }

        #endregion
    }
}
