/*
 * Four screen effect modes, 0 to 3, the last pairing Dark with Shake.
 */
namespace Ralratia
{
	public enum ScreenEffectType
	{
		ScreenEffect_Normal = 0,
		ScreenEffect_Dark,
		ScreenEffect_Shake,
		ScreenEffect_Dark_Shake
	}
}
