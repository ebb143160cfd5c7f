/*
 * Popup answers YES at 0 and NO at 1; NULL sits at -1, outside that range, and MAX is 2.
 */
namespace Ralratia
{
	public enum Popup_Result
	{
		NULL = -1,
		YES,
		NO,
		MAX
	}
}
