/*
 * Builds the once-only critical damage buff for a unit when
 * unit.StateTypes.buff_CriticalDMGOnceType selects it, passing the parameters straight to its
 * constructor. Any other value returns null.
 */
using Ralratia.StateMachine;

namespace Ralratia.StateMachine
{
    public static class UnitBuff_CriticalDMGOnceFactory
    {
        public static IState<USType> CreateBuff_CriticalDMGOnce(Unit unit, params object[] parameters)
        {
            UnitBuff_CriticalDMGOnceType stateType = unit.StateTypes.buff_CriticalDMGOnceType;

            switch (stateType)
            {
                case UnitBuff_CriticalDMGOnceType.Buff_CriticalDMGOnce:
                    {
                        return new UnitBuff_CriticalDMGOnce(unit, parameters);
                    }
            }
            return null;
        }
    }
}
