/*
 * Five vendor values, 0 to 4, with no Max entry; Android is 3 and iOS is 4.
 */
namespace Ralratia
{
	public enum Vendor
	{
		SKT = 0,
		KT,
		LGU,
		Android,
		iOS
	}
}
