/*
 * Builds the once-only critical rate buff for a unit when
 * unit.StateTypes.buff_CriticalRateOnceType selects it, passing the parameters straight to its
 * constructor. Any other value returns null.
 */
using Ralratia.StateMachine;

namespace Ralratia.StateMachine
{
    public static class UnitBuff_CriticalRateOnceFactory
    {
        public static IState<USType> CreateBuff_CriticalRateOnce(Unit unit, params object[] parameters)
        {
            UnitBuff_CriticalRateOnceType stateType = unit.StateTypes.buff_CriticalRateOnceType;

            switch (stateType)
            {
                case UnitBuff_CriticalRateOnceType.Buff_CriticalRateOnce:
                    {
                        return new UnitBuff_CriticalRateOnce(unit, parameters);
                    }
            }
            return null;
        }
    }
}
