/// <summary>
/// The callbacks that the native bridge (RalratiaADBinding) sends by name to the listener object:
/// store, carrier billing, gift, sign-in and music events, each with the bridge's string argument.
/// </summary>
public interface IRalratiaADListener
{
	void onItemQueryComplete(string arg);
	void onItemPurchaseComplete(string arg);
	void onError(string arg);
	void onDlgError(string arg);
	void onDlgPurchaseCancel(string arg);
	void lguIABonItemPurchaseComplete(string arg);
	void lguIABonError(string arg);
	void lguIABonDlgPurchaseCancel(string arg);
	void onPurchaseChange(string arg);
	void onRequestPurchaseCallback(string arg);
	void OnKTResultPurchase(string arg);
	void OnKTError(string arg);
	void onGetGiftFailed(string arg);
	void onGetGift(string arg);
	void RalratiaLiveShowLoadingDialog(string arg);
	void RalratiaLiveHideLoadingDialog(string arg);
	void RalratiaLiveOnEvent(string arg);
	void BGMContinue(string arg);
}
