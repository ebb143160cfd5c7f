using UnityEngine;

public class RalratiaiOSIAPListener : MonoBehaviour
{
	public string StrItemID;
	
    #region ### IAP ###
	
	//strItemID = Market Product ID
	//strError = Unknown = 0, ClientInvalid = 1, PaymentCanceled = 2, PaymentInvalid = 3, PaymentNotAllowed = 4
    #endregion    
	

	// Use this for initialization
	void Start ()
	{
		StrItemID = string.Empty;
		Destroy(this.gameObject);
	}
	
	// Update is called once per frame
	void Update ()
	{
		// Forwards a purchase ID handed over by RalratiaiOSListener, but only once Main exists and
		// an ID has been set.
		if(Main.instance != null && StrItemID != string.Empty)
		{
			Main.instance.OnPurchasesComplete(StrItemID);
		}
	}
	
	public void OnPurchasesComplete(string strItemID)
	{
		StrItemID = strItemID;
	}


	
}//end class RalratiaiOSIAPListener 
