/*
 * Value pair of a price and an index, with the same shape as CashValue.
 */
using System;

namespace Ralratia
{
    public struct LevelValue
    {
        public int Price
        {
            get;
            set;
        }

        public int Index
        {
            get;
            set;
        }
    }
}
