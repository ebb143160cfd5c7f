/*
 * A timed buff state that adds a linked skill when its unit finishes one particular skill.
 * Construction and Refresh take boxed parameters in this order: skill number int, duration float,
 * level int, linked skill id int. A duration above 0 creates a timer that Update uses to stop the
 * state. A duration of 0 or less gives the state no expiry of its own.
 */
using UnityEngine;
using Ralratia;

namespace Ralratia.StateMachine
{
    public class UnitBuff_AddSkillFromSkillEnd : IState<USType>
    {
        private Unit _Unit;
        private int _SkillNum;
        private float _Time;
        private int _Level;
        private int _ConnectID;

        private Timer _Timer;

        public UnitBuff_AddSkillFromSkillEnd(Unit unit, params object[] parameters)
        {
            _Unit = unit;
            _SkillNum = (int)parameters[0];
            _Time = (float)parameters[1];
            _Level = (int)parameters[2];
            _ConnectID = (int)parameters[3];

            if(_Time > 0.0f)
                _Timer = new Timer();
        }

        public USType StateType
        {
            get { return USType.Buff_AddSkillFromSkillEnd; }
        }

        public void Enter()
        {
            if(_Time > 0.0f)
                _Timer.Start();
        }

        public void Update()
        {
            if (_Time > 0.0f 
                && _Timer.CurrentTime >= _Time)
            {
                _Unit.StopState(this);
            }
        }

        public void Invoke(Unit target, int skillnum )
        {
            // Fires only for the matching skill number; in this class a _ConnectID of 0 also
            // passes the check.
            if(_ConnectID >= 0 && _SkillNum == skillnum)
            { 
                // The unit's Target is swapped to the given target while the skill is added and
                // restored afterward. AddSkill therefore runs with the passed target, and the
                // unit's own target is unchanged once Invoke returns.
                Unit Origin_Target = _Unit.Target;
                _Unit.Target = target;

                if ( _Unit.ObjectType == UOBJ_Type.Character )
                 {
                     (_Unit as UnitCharacter).AddSkill(_ConnectID, _Level);
                 }
                else if ( _Unit.ObjectType == UOBJ_Type.PvP )
                {
                    (_Unit as UnitPvP).AddSkill(_ConnectID, _Level);
                }
                else
                {
                    (_Unit as UnitMonster).AddSkill(_ConnectID, false);
                }

                _Unit.Target = Origin_Target;
            }
        }

        public void Exit()
        {
            if(_Time > 0.0f)
                _Timer.Stop();
        }

        public void Refresh(params object[] parameters)
        {
            // Exit stops any running timer before the new values are read, so the restarted timer
            // counts only the new duration.
            Exit();

            _SkillNum = (int)parameters[0];
            _Time = (float)parameters[1];
            _Level = (int)parameters[2];
            _ConnectID = (int)parameters[3];

            if(_Time > 0.0f)
            {
                if(_Timer == null)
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
