namespace Ralratia
{
	/// <summary>
	/// Values of the "SelectMenu" pref, which Menu reads to show a section (as Loading sets them).
	/// BOARD and RANK are not sections of Menu; no code sets them.
	/// </summary>
	public enum Menu
	{
		MAIN = 0,
		INVEN = 1,
		SHOP = 2,
		SKILL = 3,
		PARTY = 4,
		DUNGEON = 5,
		BOARD = 6,
		RANK = 7,
	}
}
