/*
 * Deals repeated damage in a circle around a unit. The factory builds UnitBuff_FlameCircle when
 * unit.StateTypes.buff_FlameCircleType selects it and returns null otherwise. Enter starts the
 * timer. Each Update either ends the state when a positive duration is reached or, when the next
 * tick is due, calls area damage centred on the unit's current position with _Range. The call goes
 * through the manager that matches the unit's kind and the game type.
 */
using UnityEngine;
using Ralratia.StateMachine;

namespace Ralratia.StateMachine
{
    public static class UnitBuff_FlameCircleFactory
    {
        public static IState<USType> CreateBuff_FlameCircle(Unit unit, params object[] parameters)
        {
            UnitBuff_FlameCircleType stateType = unit.StateTypes.buff_FlameCircleType;

            switch (stateType)
            {
                case UnitBuff_FlameCircleType.Buff_FlameCircle:
                    {
                        return new UnitBuff_FlameCircle(unit, parameters);
                    }
            }
            return null;
        }
    }

    public class UnitBuff_FlameCircle : IState<USType>
    {
        private Unit _Unit;
        private float _Range;
        private int _Damage;
        private float _Time;
        private float _Cycle;
        
        private Timer _Timer;

        private float _CycleTime;


        public UnitBuff_FlameCircle(Unit unit, params object[] parameters)
        {

            _Unit = unit;
            _Range = (float)parameters[0];
            _Damage = (int)parameters[1];
            _Time = (float)parameters[2];
            _Cycle = (float)parameters[3];


            _Timer = new Timer();
        }

        public USType StateType
        {
            get
            {
                return USType.Buff_FlameCircle;
            }
        }


        public void Enter()
        {
            _Timer.Start();
            
        }

        public void Update()
        {
            if (_Time > 0.0f && _Timer.CurrentTime >= _Time)
            {
                _Unit.StopState(this);
            }
            else if (_Timer.CurrentTime >= _CycleTime)
            {
                // Each due tick pushes the next one a single interval later, so with _CycleTime
                // starting at 0 the first hit lands on the first Update.
                _CycleTime += _Cycle;

                // Characters route damage through the PvP or stage manager depending on the game
                // type; other units use GameManager, as in UnitBuff_FlameArea.
                if (_Unit.ObjectType == UOBJ_Type.Character)
                {
                    if (GameManager.instance._GameType == GameType.Game_Type_PvP)
                    {
                        PvPGameManager.instance.AddAreaDamage_PvP(_Unit, _Unit.CurPos, _Range, _Damage);
                    }
                    else
                    {
                        StageGameManager.instance.AddAreaDamage_Monster(_Unit, _Unit.CurPos, _Range, _Damage);
                    }
                }
                else
                {
                    GameManager.instance.AddAreaDamage(_Unit, _Unit.CurPos, _Range, _Damage);
                }
            }
        }

        public void Exit()
        {        
            // The timer always exists here, so Exit stops it whatever the duration.
            _Timer.Stop();
        }


        public void Refresh(params object[] parameters)
        {
            Exit();
                    
            _Range = (float)parameters[0];
            _Damage = (int)parameters[1];
            _Time = (float)parameters[2];
            _Cycle = (float)parameters[3];
            
            _Timer.Restart();

            // The ticks restart with the timer, so the first new hit falls on the next Update.
            _CycleTime = 0.0f;
        }
    }
}
