/*
 * Tip1 to Tip31 map directly to 1 through 31, so Max is 32 and the tip count is Max − 1.
 */
namespace Ralratia
{
	public enum StringTipNum
	{
		Tip1 = 1,
		Tip2,
		Tip3,
		Tip4,
		Tip5,
		Tip6,
		Tip7,
		Tip8,
		Tip9,
		Tip10,
		Tip11,
		Tip12,
		Tip13,
		Tip14,
		Tip15,
		Tip16,
		Tip17,
		Tip18,
		Tip19,
		Tip20,
		Tip21,
		Tip22,
		Tip23,
		Tip24,
		Tip25,
		Tip26,
		Tip27,
		Tip28,
		Tip29,
		Tip30,
		Tip31,
		Max
	}
}
