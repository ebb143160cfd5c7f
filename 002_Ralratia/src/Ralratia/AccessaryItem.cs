/*
 * Accessory equipment item: it keeps the EquipItem category but prints its own debug dump and
 * makes its own copies. Copy carries over the shared item fields, the effect entries and the equip
 * part, class and initial-equip settings. It leaves stats, magic stone slots, enchant level and
 * enchant data at the values a new instance starts with.
 */
namespace Ralratia
{
    public class AccessaryItem : EquipItem
    {
        /// <summary>
        /// Sets the same category as the EquipItem constructor, so accessories are filed as
        /// equipment.
        /// </summary>
        public AccessaryItem()
        {
            Catagory = ItemManager.ItemCatagory.EquipItem;
        }

        /// <summary>
        /// Builds one "name = value" line per field after a leading newline, repeating the three
        /// effect lines for each EffectDatas entry. EffectDatas must be set, or reading its Length
        /// throws. Unlike the base version, the dump stops after InitialEquip.
        /// </summary>
        public override string DebugString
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
                for (int index = 0; index < EffectDatas.Length; index++)
                {
                    text = text + "Effect = " + EffectDatas[index].EffectType + "\n";
                    text = text + "EffectValueType = " + EffectDatas[index].EffectValueType + "\n";
                    text = text + "EffectValue = " + EffectDatas[index].EffectValue + "\n";
                }
                text = text + "EquipPart = " + EquipPart + "\n";
                text = text + "EquipClass = " + EquipClass + "\n";
                text = text + "InitialEquip = " + InitialEquip + "\n";

                return text;
            }
        }

        public override Item Copy()
        {
            AccessaryItem copy = new AccessaryItem();
            copy.Catagory = Catagory;
            copy.ItemID = ItemID;
            copy.Name = Name;
            copy.Script = Script;
            copy.Icon = Icon;
            copy.ItemLV = ItemLV;
            copy.ItemGrade = ItemGrade;
            copy.CashPrice = CashPrice;
            copy.CashIndex = CashIndex;
            copy.GoldPrice = GoldPrice;
            copy.SellPrice = SellPrice;
            copy.Band = Band;
            copy.BundleCount = BundleCount;
            // A new array of the same length is filled field by field, so later edits to either
            // item's effects do not reach the other.
            copy.EffectDatas = new ItemEffectData[EffectDatas.Length];
            for (int index = 0; index < EffectDatas.Length; index++)
            {
                copy.EffectDatas[index].EffectType = EffectDatas[index].EffectType;
                copy.EffectDatas[index].EffectValueType = EffectDatas[index].EffectValueType;
                copy.EffectDatas[index].EffectValue = EffectDatas[index].EffectValue;
            }
            copy.EquipPart = EquipPart;
            copy.EquipClass = EquipClass;
            copy.InitialEquip = InitialEquip;

            return copy;
        }
    }
}
