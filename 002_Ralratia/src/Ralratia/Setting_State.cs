/*
 * Setting states Menu, Option, Tip and About, 0 to 3; Max is 4.
 */
namespace Ralratia
{
	public enum Setting_State
	{
		Menu = 0,
		Option,
		Tip,
		About,
		Max
	}
}
