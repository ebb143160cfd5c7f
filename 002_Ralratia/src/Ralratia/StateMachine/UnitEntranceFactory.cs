/*
 * Builds the entrance state for a unit: UnitEntrance when its entranceType is Entrance, otherwise
 * null.
 */
using UnityEngine;
using Ralratia.StateMachine;

namespace Ralratia.StateMachine
{
    public static class UnitEntranceFactory
    {
        public static IState<USType> CreateEntrance(Unit unit, params object[] parameters)
        {
            switch (unit.StateTypes.entranceType)
            {
                case UnitEntranceType.Entrance:
                    return new UnitEntrance(unit, parameters);
            }

            return null;
        }
    }
}
