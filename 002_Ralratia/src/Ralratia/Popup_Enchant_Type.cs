/*
 * Separates item enchanting (0) from skill enchanting (1); MAX is 2.
 */
namespace Ralratia
{
	public enum Popup_Enchant_Type
	{
		Item = 0,
		Skill,
		MAX
	}
}
