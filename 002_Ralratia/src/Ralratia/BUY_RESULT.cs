namespace Ralratia
{
	/// <summary>
	/// IAPSave._send_buy_result: READY when nothing is pending; COMPLETE when a store result still
	/// has to be registered with the server (GameStartUI resends it while the value is not 0).
	/// </summary>
	public enum BUY_RESULT
	{
		READY = 0,
		COMPLETE = 1,
	}
}
