/*
 * Builds the max-HP buff for a unit from unit.StateTypes.buff_HpMaxType. Both Buff_HPMax and
 * Buff_TargetHPMax produce a UnitBuff_HPMax with the same parameters, and any other value returns
 * null.
 */
using UnityEngine;
using Ralratia.StateMachine;

namespace Ralratia.StateMachine
{
    public static class UnitBuff_HPMaxFactory
    {
        public static IState<USType> CreateBuff_HPMax(Unit unit, params object[] parameters)
        {
            switch(unit.StateTypes.buff_HpMaxType)
            {
                case UnitBuff_HPMaxType.Buff_HPMax:
                    {
                        return new UnitBuff_HPMax(unit, parameters);
                    } 
                case UnitBuff_HPMaxType.Buff_TargetHPMax:
                    {
                        return new UnitBuff_HPMax(unit, parameters);
                    }
                default:
                    {
                        return null;
                    }
            }
        }
    }
}
