/*
 * Value pair of a cash price and the index that goes with it.
 */
namespace Ralratia
{
    public struct CashValue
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
