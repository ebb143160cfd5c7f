/*
 * Holds a gold total and a purchase send's sequence, error codes and result.
 */
namespace Ralratia {

	public class IAPSave
	{
		public uint			_gold;

		public uint			_send_buy_seq;
		public uint			_send_error_code;
		public uint			_send_sub_error_code;
		public byte			_send_buy_result;
	}
	
}
