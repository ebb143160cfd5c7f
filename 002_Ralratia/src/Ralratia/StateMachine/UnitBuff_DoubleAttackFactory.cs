/*
 * Builds the double attack buff for a unit when unit.StateTypes.buff_DoubleAttackType selects it,
 * passing the parameters straight to its constructor. Any other value returns null.
 */
using Ralratia.StateMachine;

namespace Ralratia.StateMachine
{
    public static class UnitBuff_DoubleAttackFactory
    {
        public static IState<USType> CreateBuff_DoubleAttack(Unit unit, params object[] parameters)
        {
            UnitBuff_DoubleAttackType stateType = unit.StateTypes.buff_DoubleAttackType;

            switch (stateType)
            {
                case UnitBuff_DoubleAttackType.Buff_DoubleAttack:
                    {
                        return new UnitBuff_DoubleAttack(unit, parameters);
                    }
            }
            return null;
        }
    }
}
