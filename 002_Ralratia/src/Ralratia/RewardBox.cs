/*
 * Reward box item, tagged with the RewardBox category and holding a KeyID, plus RewardBoxRateData,
 * a value triple of item id, rate and a one-byte sound value. DebugString prints the shared fields
 * and the key id, one per line. Copy returns a new box with the same values, KeyID included.
 */
namespace Ralratia
{
    public class RewardBox : Item
    {
        public RewardBox()
        {
            Catagory = ItemManager.ItemCatagory.RewardBox;
        }

        public int KeyID
        {
            get;
            set;
        }

        /// <summary>
        /// Prints KeyID under the label "Key". BundleCount is not printed here, although Copy does
        /// carry it.
        /// </summary>
        public string DebugString
        {
            get
            {
                string text = string.Empty;
                text += "\n";
                text = text + "Catagory = " + Catagory + "\n";
                text = text + "ItemID = " + ItemID + "\n";
                text = text + "Name = " + Name + "\n";
                text = text + "Script = " + Script + "\n";
                text = text + "Icon = " + Icon + "\n";
                text = text + "ItemLV = " + ItemLV + "\n";
                text = text + "ItemGrade = " + ItemGrade + "\n";
                text = text + "CashPrice = " + CashPrice + "\n";
                text = text + "CashIndex = " + CashIndex + "\n";
                text = text + "GoldPrice = " + GoldPrice + "\n";
                text = text + "SellPrice = " + SellPrice + "\n";
                text = text + "Band = " + Band + "\n";
                text = text + "Key = " + KeyID + "\n";

                return text;
            }
        }

        public override Item Copy()
        {
            // The initializer runs after the constructor, so Catagory ends up as this box's value
            // rather than the constructor's.
            return new RewardBox
            {
                Catagory = Catagory,
                ItemID = ItemID,
                Name = Name,
                Script = Script,
                Icon = Icon,
                ItemLV = ItemLV,
                ItemGrade = ItemGrade,
                CashPrice = CashPrice,
                CashIndex = CashIndex,
                GoldPrice = GoldPrice,
                SellPrice = SellPrice,
                Band = Band,
                BundleCount = BundleCount,
                KeyID = KeyID
            };
        }
    }

    public struct RewardBoxRateData
    {
        public int ItemId
        {
            get;
            set;
        }

        public int Rate
        {
            get;
            set;
        }

        public byte Sound
        {
            get;
            set;
        }
    }
}
