/*
 * Turns a unit into a spreading poison source. Every _Cycle seconds, it asks a game manager to
 * apply a poison-arrow debuff within _Range of the unit's current position, passing along
 * attacker, damage, duration and cycle. The manager depends on the unit's ObjectType: Character
 * goes to GameManager, PvP to PvPGameManager, and any other type to StageGameManager. The state
 * ends when a positive _Time is reached; with zero or less, it keeps spreading until stopped
 * elsewhere. Refresh takes new values and restarts both the timer and the schedule.
 */
using UnityEngine;
using Ralratia.StateMachine;

namespace Ralratia.StateMachine
{
    public static class UnitDeBuff_PoisonCloudFactory
    {
        /// <summary>
        /// Any deBuff_PoisonCloudType value other than DeBuff_PoisonCloud gives null.
        /// </summary>
        public static IState<USType> CreateDeBuff_PoisonCloud(Unit unit, params object[] parameters)
        {
            switch (unit.StateTypes.deBuff_PoisonCloudType)
            {
                case UnitDeBuff_PoisonCloudType.DeBuff_PoisonCloud:
                    return new UnitDeBuff_PoisonCloud(unit, parameters);
            }

            return null;
        }
    }

    public class UnitDeBuff_PoisonCloud : IState<USType>
    {
        Unit _Unit;
        Unit _Attacker;
        float _Range;
        int _Damage;
        float _Time;
        float _Cycle;

        Timer _Timer;

        float _CycleTime;


        /// <summary>
        /// parameters must be, in order: the attacking Unit, a boxed float range, a boxed int
        /// damage, a boxed float duration, and a boxed float cycle. The timer is always created,
        /// even for an unlimited duration.
        /// </summary>
        public UnitDeBuff_PoisonCloud(Unit unit, params object[] parameters)
        {
            _Unit = unit;

            _Attacker = (Unit)parameters[0];
            _Range = (float)parameters[1];
            _Damage = (int)parameters[2];
            _Time = (float)parameters[3];
            _Cycle = (float)parameters[4];

            _Timer = new Timer();
        }

        #region Ralratia.StateMachine.IState<USType> Members

        public USType StateType
        {
            get { return USType.DeBuff_PoisonCloud; }
        }

        public void Enter()
        {
            _Timer.Start();
        }

        public void Update()
        {
            // The positive-duration test means a _Time of zero or less never ends the state here.
            if(_Time > 0f && _Timer.CurrentTime >= _Time)
            {
                _Unit.StopState(this);
            }
            else
            {
                // The first spread happens on the first Update, because _CycleTime starts at zero,
                // and at most one spread happens per frame.
                if(_Timer.CurrentTime >= _CycleTime)
                {
                    _CycleTime += _Cycle;

                    // Character units spread through GameManager and PvP units through
                    // PvPGameManager. Every other object type, monsters included, falls through to
                    // StageGameManager.
                    if(_Unit.ObjectType == UOBJ_Type.Character)
                    {
                        // The area is centred on the unit's position at the moment of each spread,
                        // so a moving carrier spreads along its path. Each spread passes on the
                        // same _Time and _Cycle it was given.
                        GameManager.instance.AddAreaPoisonArrowDeBuff(_Attacker, _Unit.CurPos, _Range, _Damage, _Time, _Cycle);
                    }                    
                    else if(_Unit.ObjectType == UOBJ_Type.PvP)
                    {
                        PvPGameManager.instance.AddAreaPoisonArrowDeBuff_PvP(_Attacker, _Unit.CurPos, _Range, _Damage, _Time, _Cycle);
                    }
                    else
                    {
                        StageGameManager.instance.AddAreaPoisonArrowDeBuff_Monster(_Attacker, _Unit.CurPos, _Range, _Damage, _Time, _Cycle);
                    }

                    // _CycleTime grows once per spread, so spreads fall every _Cycle; with
                    // _Cycle 1 they come at 0, 1, 2 seconds.
                }
            }
                
        }

        public void Exit()
        {            
        }

        public void Refresh(params object[] parameters)
        {
            Exit();

            _Attacker = (Unit)parameters[0];
            _Range = (float)parameters[1];
            _Damage = (int)parameters[2];
            _Time = (float)parameters[3];
            _Cycle = (float)parameters[4];

            // The timer and _CycleTime restart together, so spreads follow the new timer.
            _CycleTime = 0f;
            _Timer.Restart();
        }

        #endregion
    }
}
