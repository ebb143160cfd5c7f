/*
 * Value type for one enchant step: gold price, cash price and cash index, and the number of
 * scrolls used.
 */
namespace Ralratia
{
    public struct ItemEnchantData
    {
        public int GoldPrice
        {
            get;
            set;
        }

        public int CashPrice
        {
            get;
            set;
        }

        public int CashIndex
        {
            get;
            set;
        }

        public int UseScrollCount
        {
            get;
            set;
        }
    }
}
