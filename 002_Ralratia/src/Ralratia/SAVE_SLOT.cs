namespace Ralratia
{
	/// <summary>
	/// Save files of ALVIVEXPlayerPrefs.Save: SLOT_1 is file 0, the area common to all slots
	/// (GameSaveInt, GameSaveByte, GameSaveString).
	/// </summary>
	public enum SAVE_SLOT
	{
		SLOT_1 = 0,
	}
}
