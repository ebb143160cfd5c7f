namespace Ralratia
{
	/// <summary>
	/// Item IDs the code names directly.
	/// </summary>
	public enum ItemCode
	{
		REBIRTH_STONE = 400,
	}
}
