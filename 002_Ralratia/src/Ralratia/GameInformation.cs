/*
 * Two plain data holders in the Ralratia namespace: BuyItemInfo groups the fields of one
 * purchasable item, and SkillGetInfo pairs a skill number with a usable flag and an enchant value.
 */
using UnityEngine;


namespace Ralratia
{
    public class BuyItemInfo
    {
        public BuyItemInfo() { }

        #region Properties
        public int _buy_item_seq { get; set; }
        public byte _type { get; set; }
        public int _item_code { get; set; }
        public int _amount { get; set; }
        public int _price { get; set; }
        public int _bonus_amount { get; set; }
        public string _pay_code { get; set; }
        #endregion

        void Awake()
        {
            _buy_item_seq = 0;
            _type = 0;
            _item_code = 0;
            _amount = 0;
            _price = 0;
            _bonus_amount = 0;
        }
    }

    /// <summary>
    /// Unity's serializer stores public fields such as SkillEnchant, not auto-properties.
    /// </summary>
    [System.Serializable]
    public class SkillGetInfo
    {

        #region Properties
        public int SkillNum { get; set; }
        public bool Useable { get; set; }
        #endregion


        public int SkillEnchant;

    }




}
