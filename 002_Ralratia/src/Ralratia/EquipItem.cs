/*
 * Equipment item that stores base damage and damage reduction, per-level bonuses, an enchant level
 * and a destroyed flag, and computes effective DMG and DR from them. The DMG and DR getters add
 * DMGUp or DRUp times EnchantLV to the stored base, halve the sum when Destroy is set, and round
 * to the nearest integer. GetDMG and GetDR do the same sum for a given enchant level but skip the
 * halving. Copy builds a new item that folds the current enchant bonus into its base values,
 * resets EnchantLV to 0 and starts with empty magic stone slots.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Ralratia
{
    public class EquipItem : Item
    {
        public enum EquipPartType
        {
            Helmet,
            Armor,
            Weapon,
            Shield,
            Accessary
        }

        /// <summary>
        /// Base damage before the enchant bonus and the destroyed halving; only the DMG setter
        /// writes it.
        /// </summary>
        private int _dmg;
        /// <summary>
        /// Base damage reduction, written only by the DR setter.
        /// </summary>
        private int _dr;
        /// <summary>
        /// Effect entries read by DebugString and Copy, so this must be set before either runs.
        /// </summary>
        public ItemEffectData[] EffectDatas;
        /// <summary>
        /// Price data per enchant step; it starts empty, and Copy clones each entry into the copy's
        /// own list.
        /// </summary>
        public List<ItemEnchantData> ItemEnchantDatas = new List<ItemEnchantData>();

        public EquipItem()
        {
            Catagory = ItemManager.ItemCatagory.EquipItem;
        }

        public EquipPartType EquipPart
        {
            get;
            set;
        }

        public ClassType EquipClass
        {
            get;
            set;
        }

        public ClassType InitialEquip
        {
            get;
            set;
        }

        /// <summary>
        /// Number of magic stone slots; Copy sizes the copy's MagicStoneSlots array from it.
        /// </summary>
        public int MsSlot
        {
            get;
            set;
        }

        public MagicStone[] MagicStoneSlots
        {
            get;
            set;
        }

        /// <summary>
        /// The setter writes only the base, so reading back gives the enchanted value. The sum is
        /// an integer, so only the halving can leave a fraction, which the +0.5 rounds up. Example:
        /// base 11, DMGUp 2, EnchantLV 1 gives 13; destroyed, that is 6.5, then 7.0, truncated to
        /// 7.
        /// </summary>
        public int DMG
        {
            get
            {
                float dmg = _dmg + DMGUp * EnchantLV;
                if (Destroy)
                {
                    dmg = dmg * 0.5f;
                }
                return (int)(dmg + 0.5f);
            }
            set
            {
                _dmg = value;
            }
        }

        /// <summary>
        /// Same sum as DMG for any enchant level, without the Destroy halving. Example: base 10,
        /// DMGUp 3, enchant 5 gives 25.
        /// </summary>
        public int GetDMG(int enchant)
        {
            float dmg = _dmg + DMGUp * enchant;
            return (int)(dmg + 0.5f);
        }

        /// <summary>
        /// Same rule as DMG, using _dr, DRUp and EnchantLV; for example, base 4, DRUp 1, EnchantLV
        /// 3 and destroyed gives 3.5, rounded to 4.
        /// </summary>
        public int DR
        {
            get
            {
                float dr = _dr + DRUp * EnchantLV;
                if (Destroy)
                {
                    dr = dr * 0.5f;
                }
                return (int)(dr + 0.5f);
            }
            set
            {
                _dr = value;
            }
        }

        public int GetDR(int enchant)
        {
            float dr = _dr + DRUp * enchant;
            return (int)(dr + 0.5f);
        }

        public int DMGUp
        {
            get;
            set;
        }

        public int DRUp
        {
            get;
            set;
        }

        /// <summary>
        /// When true, DMG and DR report half of their enchanted value, rounded.
        /// </summary>
        public bool Destroy
        {
            get;
            set;
        }

        public int EnchantLV
        {
            get;
            set;
        }

        /// <summary>
        /// Virtual so that AccessaryItem can replace it. DMG and DR are printed as effective
        /// values, after enchant and Destroy. Enchant entries are numbered from 1 and show gold,
        /// scroll count and cash, but not CashIndex.
        /// </summary>
        public virtual string DebugString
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
                text = text + "MsSlot = " + MsSlot + "\n";
                text = text + "DMG = " + DMG + "\n";
                text = text + "DR = " + DR + "\n";
                text = text + "DMGUp = " + DMGUp + "\n";
                text = text + "DRUp = " + DRUp + "\n";
                text = text + "Destroy = " + Destroy + "\n";
                text = text + "EnchantLV = " + EnchantLV + "\n";
                for (int index = 0; index < ItemEnchantDatas.Count; index++)
                {
                    text = text + "Enchant " + (index + 1) + "= GoldCoast : " + ItemEnchantDatas[index].GoldPrice + ", UseScrollCount : " + ItemEnchantDatas[index].UseScrollCount + ", CashCoast : " + ItemEnchantDatas[index].CashPrice + "\n";
                }

                return text;
            }
        }

        public override Item Copy()
        {
            EquipItem copy = new EquipItem();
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
            // The copy gets three effect entries, and the loop fills as many of them as this item
            // has.
            copy.EffectDatas = new ItemEffectData[3];
            for (int index = 0; index < EffectDatas.Length; index++)
            {
                copy.EffectDatas[index].EffectType = EffectDatas[index].EffectType;
                copy.EffectDatas[index].EffectValueType = EffectDatas[index].EffectValueType;
                copy.EffectDatas[index].EffectValue = EffectDatas[index].EffectValue;
            }
            copy.EquipPart = EquipPart;
            copy.EquipClass = EquipClass;
            copy.InitialEquip = InitialEquip;
            copy.MsSlot = MsSlot;
            // Slots start empty whatever this item holds; new array elements are already null, and
            // the loop sets them null again.
            copy.MagicStoneSlots = new MagicStone[MsSlot];
            for (int index = 0; index < MsSlot; index++)
            {
                copy.MagicStoneSlots[index] = null;
            }
            // DMG and DR store the enchanted values without the destroyed halving, so the enchant
            // bonus becomes the copy's new base values and the copied Destroy flag halves them.
            copy.DMG = GetDMG(EnchantLV);
            copy.DR = GetDR(EnchantLV);
            copy.DMGUp = DMGUp;
            copy.DRUp = DRUp;
            copy.Destroy = Destroy;
            // Example: base 10, DMGUp 3 and EnchantLV 2 give a copy with base 16 and level 0, so
            // its DMG also reads 16, and further enchanting adds on top of 16.
            copy.EnchantLV = 0;
            // Each entry, including CashIndex, is copied field by field into a new element of the
            // copy's list, which starts empty from the field initializer.
            for (int index = 0; index < ItemEnchantDatas.Count; index++)
            {
                ItemEnchantData enchantData = new ItemEnchantData();
                enchantData.GoldPrice = ItemEnchantDatas[index].GoldPrice;
                enchantData.UseScrollCount = ItemEnchantDatas[index].UseScrollCount;
                enchantData.CashPrice = ItemEnchantDatas[index].CashPrice;
                enchantData.CashIndex = ItemEnchantDatas[index].CashIndex;
                copy.ItemEnchantDatas.Add(enchantData);
            }

            return copy;
        }
    }
}
