/*
 * Runs a burning ground effect that deals repeated damage in a region. The factory builds
 * UnitBuff_FlameArea when unit.StateTypes.buff_FlameAreaType selects it and returns null
 * otherwise. Enter places one of the unit's sub-skill effects at the given position and starts a
 * timer. Each Update after that either ends the state once a positive duration is reached or, when
 * the next tick is due, applies damage using the effect's mesh bounds. Refresh hides the effect,
 * reads new parameters, shows the effect again and restarts the ticks.
 */
using UnityEngine;
using Ralratia.StateMachine;

namespace Ralratia.StateMachine
{
    public static class UnitBuff_FlameAreaFactory
    {
        public static IState<USType> CreateBuff_FlameArea(Unit unit, params object[] parameters)
        {
            UnitBuff_FlameAreaType stateType = unit.StateTypes.buff_FlameAreaType;

            switch (stateType)
            {
                case UnitBuff_FlameAreaType.Buff_FlameArea:
                    {
                        return new UnitBuff_FlameArea(unit, parameters);
                    }
            }
            return null;
        }
    }

    public class UnitBuff_FlameArea : IState<USType>
    {
        private Unit _Unit;
        private Vector3 _Pos;
        private float _Range;
        private int _Damage;
        private float _Time;
        private float _Cycle;

        private int _SubEffectID;
        private Effect _Effect;
        private Timer _Timer;

        private float _CycleTime;


        public UnitBuff_FlameArea(Unit unit, params object[] parameters)
        {

            _Unit = unit;
            // Parameters come in this order: position, range, damage, duration, tick interval and
            // sub-effect index, each boxed with its exact type.
            _Pos = (Vector3)parameters[0];
            _Range = (float)parameters[1];
            _Damage = (int)parameters[2];
            _Time = (float)parameters[3];
            _Cycle = (float)parameters[4];
            _SubEffectID = (int)parameters[5];


            // Unlike the stat buffs, the timer always exists here, since Update reads it for ticks
            // even when the duration is zero or less.
            _Timer = new Timer();
        }

        public USType StateType
        {
            get
            {
                return USType.Buff_FlameArea;
            }
        }


        public void Enter()
        {
            _Effect = _Unit.SubSkillEffects[_SubEffectID].GetComponent<Effect>();

            _Effect.gameObject.SetActiveRecursively(true);

            // Z is forced to 100 before the position is used for the effect and for the damage
            // calls.
            _Pos.z = 100.0f;
            _Effect.transform.localPosition = _Pos;
            _Effect.Play( null, Effect.RefPosType.NoTarget, false );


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
                // Only one tick happens per Update. _CycleTime starts at 0, so the first damage
                // lands on the first Update, then every _Cycle after that. Example: interval 0.5
                // and duration 3 give ticks at 0, 0.5 and so on through 2.5. An interval of 0
                // ticks on every Update.
                _CycleTime += _Cycle;

                Effect effect = _Unit.SubSkillEffects[_SubEffectID].GetComponent<Effect>();            
                GameObject GoModel = effect.transform.GetChild(0).gameObject;
                // The damage region is the bounds of the first child's skinned mesh, not _Range.
                Bounds boundBox = GoModel.GetComponent<SkinnedMeshRenderer>().bounds;

                // Characters route damage through the PvP or stage manager depending on the game
                // type. All other units use GameManager.
                if (_Unit.ObjectType == UOBJ_Type.Character)
                {
                    if (GameManager.instance._GameType == GameType.Game_Type_PvP)
                    {
                        PvPGameManager.instance.AddRegionFlameDamage_PvP(_Unit, _Pos, boundBox, _Damage);
                    }
                    else
                    {
                        StageGameManager.instance.AddRegionFlameDamage_Monster(_Unit, _Pos, boundBox, _Damage);
                    }
                }
                else
                {
                    GameManager.instance.AddRegionFlameDamage(_Unit, _Pos, boundBox, _Damage);
                }            
            }
        }

        public void Exit()
        {        
            _Effect.gameObject.SetActiveRecursively(false);

            if (_Time > 0.0f)
                _Timer.Stop();
        }


        public void Refresh(params object[] parameters)
        {
            Exit();

            _Pos = (Vector3)parameters[0];
            _Range = (float)parameters[1];
            _Damage = (int)parameters[2];
            _Time = (float)parameters[3];
            _Cycle = (float)parameters[4];
            _SubEffectID = (int)parameters[5];

            _Effect = _Unit.SubSkillEffects[_SubEffectID].GetComponent<Effect>();

            _Effect.gameObject.SetActiveRecursively(true);

            _Pos.z = 100.0f;
            _Effect.transform.localPosition = _Pos;
            _Effect.Play(null, Effect.RefPosType.NoTarget, false);

            _Timer.Restart();

            // Resetting _CycleTime along with the restarted timer makes the first tick fall on the
            // next Update.
            _CycleTime = 0.0f;
        }
    }
}
