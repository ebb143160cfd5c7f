/*
 * Builds the brilliance buff state for a unit. The value of unit.StateTypes.buff_BrillianceType
 * picks the class, and the parameters pass unchanged to its constructor. Any other value returns
 * null.
 */
using Ralratia.StateMachine;

namespace Ralratia.StateMachine
{
    public static class UnitBuff_BrillianceFactory
    {
        public static IState<USType> CreateBuff_Brilliance(Unit unit, params object[] parameters)
        {
            UnitBuff_BrillianceType stateType = unit.StateTypes.buff_BrillianceType;

            switch (stateType)
            {
                case UnitBuff_BrillianceType.Buff_Brilliance:
                    {
                        return new UnitBuff_Brilliance(unit, parameters);
                    }
            }
            return null;
        }
    }
}
