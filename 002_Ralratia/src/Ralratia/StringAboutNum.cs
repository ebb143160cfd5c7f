/*
 * About string numbers start at 1, so Max is 3 with two entries.
 */
namespace Ralratia
{
	public enum StringAboutNum
	{
		About1 = 1,
		About2,
		Max
	}
}
