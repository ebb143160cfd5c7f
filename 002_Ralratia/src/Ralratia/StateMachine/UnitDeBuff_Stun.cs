/*
 * Stuns a unit for a set time using one of three classes chosen by the unit's deBuff_StunType. All
 * three report DeBuff_Stun as their state type. Each one plays the idle animation, switches on the
 * unit's SturnEffect and changes the face in Enter, then turns the effect off and sets the face
 * back to normal in Exit. Refresh runs Exit and restarts the timer with a new time. On expiry, the
 * character version returns to Idle only when GameManager reports no character-to-character
 * collision, while the PvP and monster versions always transition to Idle. The monster version
 * stops right away for Boss-grade units, and a time of zero or less gives it no timer, so it never
 * expires on its own.
 */
using UnityEngine;
using Ralratia.StateMachine;

namespace Ralratia.StateMachine
{
    public static class UnitDeBuff_StunFactory
    {
        /// <summary>
        /// Any other deBuff_StunType value gives null. Because all three classes share one
        /// StateType, a unit cannot tell them apart by type.
        /// </summary>
        public static IState<USType> CreateDeBuff_Stun(Unit unit, params object[] parameters)
        {
            switch (unit.StateTypes.deBuff_StunType)
            {
                case UnitDeBuff_StunType.DeBuff_CharacterStun:
                    return new UnitDeBuff_CharacterStun(unit, parameters);
                case UnitDeBuff_StunType.DeBuff_PvPStun:
                    return new UnitDeBuff_PvPStun(unit, parameters);
                case UnitDeBuff_StunType.DeBuff_MonsterStun:
                    return new UnitDeBuff_MonsterStun(unit, parameters);
            }

            return null;
        }
    }

    //---------------------------------------------
    /// <summary>
    /// 캐릭터 스턴
    /// </summary>
    public class UnitDeBuff_CharacterStun : IState<USType>
    {
        Unit _Unit;
        float _Time;
        Timer _Timer = new Timer();

        /// <summary>
        /// parameters[0] must be a boxed float duration. The timer is built with the instance, so a
        /// duration of zero or less ends the stun on the first Update.
        /// </summary>
        public UnitDeBuff_CharacterStun(Unit unit, params object[] parameters)
        {
            _Unit = unit;
            _Time = (float)parameters[0];
        }
        #region Ralratia.StateMachine.IState<USType> Members

        public USType StateType
        {
            get { return USType.DeBuff_Stun; }
        }

        public void Enter()
        {
            _Unit.SetAnimation(UObject.UOBJ_ANI.ani_idle);

            _Unit.SturnEffect.SetActiveRecursively(true);
            // The last argument here is false, while the PvP and monster versions pass true.
            _Unit.SturnEffect.GetComponent<Effect>().Play(null, Effect.RefPosType.NoTarget, false);

            _Unit.ModelCostume.FaceDamage();

            _Timer.Start();
        }

        public void Update()
        {
            if(_Timer.CurrentTime >= _Time)
            {
                // If the unit overlaps another character, the Idle transition is skipped and only
                // this state is stopped.
                if(!GameManager.instance.CheckCollisionCharacter_Character(_Unit))
                {
                    _Unit.StateTransition(USType.Idle, Unit.TransitionType.Change);
                }

                _Unit.StopState(this);
            }
        }

        public void Exit()
        {
            _Unit.SturnEffect.SetActiveRecursively(false);
            _Unit.ModelCostume.FaceNormal();
            _Timer.Stop();
        }

        /// <summary>
        /// Refresh measures the new time from now: with 1.5 seconds left on the old stun and a new
        /// time of 2, the stun ends 2 seconds after the refresh.
        /// </summary>
        public void Refresh(params object[] parameters)
        {
            Exit();
            _Time = (float)parameters[0];
            _Timer.Restart();
        }

        #endregion
    }
    /// <summary>
    /// PvP 스턴
    /// </summary>
    public class UnitDeBuff_PvPStun : IState<USType>
    {
        Unit _Unit;
        float _Time;
        Timer _Timer = new Timer();

        /// <summary>
        /// parameters[0] must be a boxed float duration. The timer always exists, so a time of zero
        /// or less ends the stun on the first Update.
        /// </summary>
        public UnitDeBuff_PvPStun(Unit unit, params object[] parameters)
        {
            _Unit = unit;
            _Time = (float)parameters[0];
        }
        #region Ralratia.StateMachine.IState<USType> Members

        public USType StateType
        {
            get { return USType.DeBuff_Stun; }
        }

        public void Enter()
        {
            _Timer.Start();

            _Unit.SetAnimation(UObject.UOBJ_ANI.ani_idle);

            _Unit.SturnEffect.SetActiveRecursively(true);
            _Unit.SturnEffect.GetComponent<Effect>().Play(null, Effect.RefPosType.NoTarget, true);

            // PvP and monster stuns use FaceDie, while the character stun uses FaceDamage.
            _Unit.ModelCostume.FaceDie();
        }

        public void Update()
        {
            if (_Timer.CurrentTime >= _Time)
            {
                // On expiry, the face and effect are reset here before StopState, and Exit resets
                // them again.
                _Unit.StateTransition(USType.Idle, Unit.TransitionType.Change);
                _Unit.ModelCostume.FaceNormal();
                _Unit.SturnEffect.SetActiveRecursively(false);
                _Unit.StopState(this);
            }
        }

        public void Exit()
        {
            _Unit.SturnEffect.SetActiveRecursively(false);
            _Unit.ModelCostume.FaceNormal();
            _Timer.Stop();
        }

        public void Refresh(params object[] parameters)
        {
            Exit();
            _Time = (float)parameters[0];
            _Timer.Restart();
        }

        #endregion
    }

    /// <summary>
    /// 몬스터 스턴
    /// </summary>
    public class UnitDeBuff_MonsterStun : IState<USType>
    {
        Unit _Unit;

        Timer _Timer;
        float _Time;

        /// <summary>
        /// parameters[0] must be a boxed float duration. A timer is made only when it is positive,
        /// and every use of it checks _Time first.
        /// </summary>
        public UnitDeBuff_MonsterStun(Unit unit, params object[] parameters)
        {
            _Unit = unit;
            _Time = (float)parameters[0];

            if (_Time > 0f) _Timer = new Timer();
        }

        #region Ralratia.StateMachine.IState<USType> Members

        public USType StateType
        {
            get { return USType.DeBuff_Stun; }
        }

        public void Enter()
        {
            // The cast relies on the unit being a UnitMonster; the factory returns this class only
            // for DeBuff_MonsterStun.
            if((_Unit as UnitMonster).Grade == Monster.GradeType.Boss)
            {
                _Unit.StopState(this);
                return;
            }

            _Unit.SetAnimation(UObject.UOBJ_ANI.ani_idle);

            _Unit.SturnEffect.SetActiveRecursively(true);
            _Unit.SturnEffect.GetComponent<Effect>().Play(null, Effect.RefPosType.NoTarget, true);

            _Unit.ModelCostume.FaceDie();

            if (_Time > 0f) _Timer.Start();
        }

        public void Update()
        {
            // With a time of zero or less there is no timer, so the stun lasts until something
            // else stops it.
            if (_Time > 0f)
            {
                if (_Timer.CurrentTime >= _Time)
                {
                    _Unit.StateTransition(USType.Idle, Unit.TransitionType.Change);
                    _Unit.ModelCostume.FaceNormal();
                    _Unit.SturnEffect.SetActiveRecursively(false);
                    _Unit.StopState(this);
                }
            }
        }

        public void Exit()
        {
            _Unit.SturnEffect.SetActiveRecursively(false);
            _Unit.ModelCostume.FaceNormal();

            if (_Time > 0f) _Timer.Stop();
        }

        public void Refresh(params object[] parameters)
        {
            Exit();

            _Time = (float)parameters[0];

            // A stun built without a duration gets its timer here. Otherwise Restart counts the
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
