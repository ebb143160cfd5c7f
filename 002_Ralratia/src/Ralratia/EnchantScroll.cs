/*
 * Enchant scroll item, tagged with the EnchantScroll category and carrying a Target of Item or
 * Skill. DebugString prints the shared item fields, BundleCount and Target, one per line. Copy
 * returns a new scroll with the same values.
 */
namespace Ralratia
{
    public class EnchantScroll : Item
    {
        public enum TargetType
        {
            Item,
            Skill
        }

        public EnchantScroll()
        {
            Catagory = ItemManager.ItemCatagory.EnchantScroll;
        }

        /// <summary>
        /// Defaults to Item, the first enum member, until it is set.
        /// </summary>
        public TargetType Target
        {
            get;
            set;
        }

        /// <summary>
        /// Not marked override, so this getter is reached only through an EnchantScroll-typed
        /// reference.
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
                text = text + "Target = " + Target + "\n";

                return text;
            }
        }

        public override Item Copy()
        {
            // The initializer runs after the constructor, so Catagory ends up as this scroll's own
            // value rather than the constructor's.
            return new EnchantScroll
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
                Target = Target
            };
        }
    }
}
