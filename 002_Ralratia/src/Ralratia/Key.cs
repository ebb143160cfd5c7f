/*
 * Key item, tagged with the Key category and adding no fields of its own. DebugString prints the
 * shared item fields, one per line after a leading newline. Copy returns a new Key carrying the
 * same values.
 */
namespace Ralratia
{
    public class Key : Item
    {
        public Key()
        {
            Catagory = ItemManager.ItemCatagory.Key;
        }

        /// <summary>
        /// Not marked override, so this getter is reached only through a Key-typed reference.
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
                text = text + "BundleCount = " + BundleCount + "\n";

                return text;
            }
        }

        public override Item Copy()
        {
            // The initializer runs after the constructor, so Catagory ends up as this key's value
            // rather than the constructor's.
            return new Key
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
                BundleCount = BundleCount
            };
        }
    }
}
