/*
 * Popup types Yes, No and SELECT numbered 0 to 2; Max is 3.
 */
namespace Ralratia
{
	public enum Popup_Type
	{
		Yes = 0,
		No,
		SELECT,
		Max
	}
}
