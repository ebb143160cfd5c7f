/*
 * Sale codes run 0 to 10, then jump to 14 and 18, so SALE_CODE_MAX is 20 and not an entry count.
 */
namespace Ralratia
{
	public enum SelCode
	{
		SALE_CODE_NONE = 0,
		SALE_CODE_FULL,
		SALE_CODE_DC,
		SALE_CODE_FREE,
		SALE_CODE_BIGI,
		SALE_CODE_W2P,
		SALE_CODE_LIMITED,
		SALE_CODE_APP_STORE,
		SALE_CODE_LGT_FREE_PAY,
		SALE_CODE_TRIAL,
		SALE_CODE_ANDROID,
		SALE_CODE_ANDROID_FREE = 14,
		SALE_CODE_IPHONE_PLUS = 18,
		SALE_CODE_IPHONE_FREEMIUM,
		SALE_CODE_MAX
	}
}
