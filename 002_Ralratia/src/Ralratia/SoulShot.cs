/*
 * Soul shot item, tagged with the SoulShot category and carrying a single DMG value. DebugString
 * prints the shared item fields, BundleCount and DMG, one per line. Copy returns a new SoulShot
 * with the same values.
 */
namespace Ralratia
{
    public class SoulShot : Item
    {
        public SoulShot()
        {
            Catagory = ItemManager.ItemCatagory.SoulShot;
        }

        /// <summary>
        /// A plain stored value, unlike EquipItem's DMG, which is computed from the enchant level
        /// and Destroy.
        /// </summary>
        public int DMG
        {
            get;
            set;
        }

        /// <summary>
        /// Not marked override, so this getter is reached only through a SoulShot-typed reference.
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
                text = text + "DMG = " + DMG + "\n";

                return text;
            }
        }

        public override Item Copy()
        {
            // The initializer runs after the constructor, so Catagory ends up as this item's value
            // rather than the constructor's.
            return new SoulShot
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
                DMG = DMG
            };
        }
    }
}
