/*
 * A plain data record for one phase entry: an int phase number, a string _monster_id, and int
 * values for the weights, spawn settings, drop settings and _group_cd. Each is an auto-property
 * with a public get and set.
 */
using UnityEngine;

namespace Ralratia
{
    public class GetPhaseInfo
    {
        public int _phase
        {
            get;
            set;
        }
        /// <summary>
        /// Left at its default, this property reads null rather than an empty string.
        /// </summary>
        public string _monster_id
        {
            get;
            set;
        }
        public int _hp_weight
        {
            get;
            set;
        }
        public int _dr_weight
        {
            get;
            set;
        }
        public int _dmg_weight
        {
            get;
            set;
        }
        public int _spawn_range
        {
            get;
            set;
        }
        public int _spawn_type
        {
            get;
            set;
        }
        public int _spawn_delay
        {
            get;
            set;
        }
        public int _item_name
        {
            get;
            set;
        }
        public int _drop_item_id
        {
            get;
            set;
        }
        public int _quantity
        {
            get;
            set;
        }
        public int _rate
        {
            get;
            set;
        }
        public int _group_cd
        {
            get;
            set;
        }

        
        /// <summary>
        /// Puts the record into a zeroed state: every int property to 0 and _monster_id to an empty
        /// string rather than null.
        /// </summary>
        private void Awake()
        {

            _phase = 0;
            _monster_id = string.Empty;
            _hp_weight = 0;
            _dr_weight =0;
            _dmg_weight = 0;
            _spawn_range = 0;
            _spawn_type = 0;
            _spawn_delay = 0;
            _item_name = 0;
            _drop_item_id = 0;
            _quantity = 0;
            _rate = 0;
            _group_cd = 0;
        }
    }
}
