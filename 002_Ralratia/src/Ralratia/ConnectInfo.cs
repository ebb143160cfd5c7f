/*
 * Holds connection-time account values: a user ID string, several byte flags or counters, and a
 * cash amount, all as settable properties.
 */
using Ralratia;
using UnityEngine;

namespace Ralratia
{
    public class ConnectInfo
    {
        public ConnectInfo()
        {
        }
        public string _userID { get; set; }
        public byte _force_Restore { get; set; }
        public byte _message { get; set; }
        public byte _mail { get; set; }
        public byte _backup { get; set; }
        public byte _entrance_Ticket { get; set; }
        public byte _challenge_Ticket { get; set; }
        public byte _day_Reward { get; set; }

        public int _cash { get; set; }

        /// <summary>
        /// Puts every property back to its cleared state: an empty ID, zero for each byte and zero
        /// cash.
        /// </summary>
        private void Awake()
        {
            _userID = "";
            _force_Restore = 0;

            _message = 0;
            _mail = 0;
            _backup = 0;
            _entrance_Ticket = 0;
            _challenge_Ticket = 0;

            _day_Reward = 0;

            _cash = 0;
        }
    }

}
