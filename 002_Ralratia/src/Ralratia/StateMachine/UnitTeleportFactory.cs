using UnityEngine;

namespace Ralratia.StateMachine
{
    public static class UnitTeleportFactory
    {
        /// <summary>
        /// Builds the teleport state; only the Teleport type is handled, and other types give null.
        /// </summary>
        public static IState<USType> CreateTeleport(Unit unit, params object[] parameters)
        {
            UnitTeleportType teleportType = unit.StateTypes.teleportType;

            switch (teleportType)
            {
                case UnitTeleportType.Teleport:
                    {
                        return new UnitTeleport(unit, parameters);
                    }
            }

            return null;
        }
    }
}
