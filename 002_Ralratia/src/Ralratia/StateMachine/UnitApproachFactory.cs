/*
 * Provides the shared transition logic for state factories and a selector for approach states.
 * BaseFactory keeps one current state: Transition exits it and replaces it with a newly created
 * state. TransitionAdd builds a state without touching the current one. UnitApproachFactory picks
 * the approach class from the unit's configured approachType.
 */
using UnityEngine;
using Ralratia;

namespace Ralratia.StateMachine
{
    public abstract class BaseFactory<T> : IFactory<T>
    {
        protected IState<T> _curStateObject = null;

        public abstract IState<T> CreateState(T state, params object[] parameters);

        /// <summary>
        /// Exit runs on the old state before the new one is created; the new state's Enter is not
        /// called here.
        /// </summary>
        public IState<T> Transition(T state, params object[] parameters)
        {
            if (_curStateObject != null)
            {
                _curStateObject.Exit();
            }
              
            _curStateObject = this.CreateState(state, parameters);
            return _curStateObject;
        }

        public IState<T> TransitionAdd(T state, params object[] parameters)
        {
            IState<T> newState = this.CreateState(state, parameters);
            return newState;
        }   
    }

    public static class UnitApproachFactory
    {
        public static IState<USType> CreateApproach(Unit unit, params object[] parameters)
        {
            switch (unit.StateTypes.approachType)
            {
                case UnitApproachType.CharacterApproach:
                    return new UnitCharacterApproach(unit, parameters);

                case UnitApproachType.PvPApproach:
                    return new UnitPvPApproach(unit, parameters);

                case UnitApproachType.MonsterApproach:
                    return new UnitMonsterApproach(unit, parameters);

                default:
                    // Any approachType other than the three listed yields null, so the caller gets
                    // no approach state.
                    return null;
            }
        }
    }
}
