/*
 * Defines enchant rate data and the magic stone item. ItemEnchantRate is a plain value triple of
 * success, fail and destroy rates. MagicStone is an item with three candidate values, a selected
 * value, and vampire, evasion and critical stats. Its Copy duplicates everything except the
 * selection, which it resets to -1.
 */
using UnityEngine;

public struct ItemEnchantRate
{
    public int SucessRate
    {
        get;
        set;
    }

    public int FailRate
    {
        get;
        set;
    }

    public int DestroyRate
    {
        get;
        set;
    }
}

namespace Ralratia
{
    public class MagicStone : Item
    {
        /// <summary>
        /// A new stone starts at 0 here, while a copy made by Copy starts at -1.
        /// </summary>
        public int SelectValue;
        /// <summary>
        /// Starts with three entries; DebugString and Copy index 0 to 2 directly.
        /// </summary>
        public int[] Candidates = new int[3];

        public MagicStone()
        {
            Catagory = ItemManager.ItemCatagory.MagicStone;
        }

        public int VampireVal
        {
            get;
            set;
        }

        public int EvasionRate
        {
            get;
            set;
        }

        public int CriticalRate
        {
            get;
            set;
        }

        /// <summary>
        /// Not marked override, so this getter is reached only through a MagicStone-typed
        /// reference. Candidates print as Candidate1 to Candidate3.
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
                text = text + "Candidate1 = " + Candidates[0] + "\n";
                text = text + "Candidate2 = " + Candidates[1] + "\n";
                text = text + "Candidate3 = " + Candidates[2] + "\n";
                text = text + "Vampireval = " + VampireVal + "\n";
                text = text + "EvasionRate = " + EvasionRate + "\n";
                text = text + "CriticalRate = " + CriticalRate + "\n";

                return text;
            }
        }

        /// <summary>
        /// Candidates are written into the copy's own array, so changing one stone's candidates
        /// leaves the other's alone.
        /// </summary>
        public override Item Copy()
        {
            MagicStone copy = new MagicStone();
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
            copy.Candidates[0] = Candidates[0];
            copy.Candidates[1] = Candidates[1];
            copy.Candidates[2] = Candidates[2];
            copy.SelectValue = -1;
            copy.VampireVal = VampireVal;
            copy.EvasionRate = EvasionRate;
            copy.CriticalRate = CriticalRate;

            return copy;
        }
    }
}
