/*
 * Holds one mail's fields: the sequence sent with claim and erase requests, user ID, status, gold,
 * cash, item code and count, and a receive date string.
 */
using UnityEngine;

namespace Ralratia
{
	public class MailInfo
	{
		public int _sequence { get; set; }
		public byte _status { get; set; }
		public string _userID { get; set; }
		public int _gold { get; set; }
		public int _cash { get; set; }
		public int _item_Code { get; set; }
		public int _item_Count { get; set; }
		public string _receiveDate { get; set; }
		
		void Awake()
		{
			_sequence = 0;
			_status = 0;
			_userID = string.Empty;
			_gold = 0;
			_cash = 0;
			_item_Code = 0;
			_item_Count = 0;
			_receiveDate = string.Empty;
		}
	}
}
