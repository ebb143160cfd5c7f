namespace Ralratia
{
	/// <summary>
	/// The statistics "type" byte sent with the upload (NetworkManager._statistics). NONE is the
	/// automatic send from the menu timer; SHOW is the play-info button, which shows the result.
	/// </summary>
	public enum StatisticsKind
	{
		NONE = 0,
		SHOW,
	}
}
