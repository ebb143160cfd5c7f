/*
 * Handles native iOS callbacks, which arrive by method name with a single string argument, for
 * purchases, product data and moving to the background or foreground. m_reciveOBJ holds the object
 * whose Popup_IAP started a purchase. A completion whose id is contained in StrItemID is handled
 * for that popup; any other id is passed to the RalratiaiOSIAPListener object. Error codes are
 * routed to the popup's fail or cancel handler. On returning to the foreground, music is restored
 * according to the scene that is loaded.
 */
using System;
using UnityEngine;

public class RalratiaiOSListener : MonoBehaviour
{
	
	/// <summary>
	/// Purchase receiver. It is cleared after a completion, so later errors only write to the log.
	/// </summary>
	[HideInInspector] public GameObject m_reciveOBJ;
	[HideInInspector] public GameObject m_CPIReciveOBJ;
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
	
	}
	
	public void OnPurchasesComplete(string strItemID)
	{
		// Both ids are trimmed so surrounding whitespace does not affect the Contains check, which
		// is a substring test.
		strItemID = strItemID.Trim();
		StrItemID = StrItemID.Trim();
		
		if(!StrItemID.Contains(strItemID))
		{
			// An id that does not match is given to the scene object named RalratiaiOSIAPListener,
			// which stores it and passes it to Main in its own Update.
			GameObject go = GameObject.Find("RalratiaiOSIAPListener");
			go.GetComponent<RalratiaiOSIAPListener>().OnPurchasesComplete(strItemID);
			return;
		}
		
		// Only a receiver named exactly Popup_IAP gets the completion call, but the reference is
		// cleared in every case.
		if (m_reciveOBJ.name == "Popup_IAP")
		{
			m_reciveOBJ.GetComponentInChildren<Popup_IAP>().ItemPurchaseCompleteGB();
		}
		
		m_reciveOBJ = null;
	}
	
	public void OnPurchasesError(string strError)
	{
		// int.Parse throws on text that is not a number; codes not listed in the switch fall to
		// SKErrorUnknown.
		if (int.Parse(strError) == (int)INAPP_ERROR.SKErrorPaymentCanceled)
		{
			SKErrorPaymentCanceled();
		}
		
		switch (int.Parse(strError))
		{
		case (int)INAPP_ERROR.SKErrorUnknown:
			SKErrorUnknown();
			break;
		case (int)INAPP_ERROR.SKErrorClientInvalid:
			SKErrorClientInvalid();
			break;
		case (int)INAPP_ERROR.SKErrorPaymentCanceled:
			SKErrorPaymentCanceled();
			break;
		case (int)INAPP_ERROR.SKErrorPaymentInvalid:
			SKErrorPaymentInvalid();
			break;
		case (int)INAPP_ERROR.SKErrorPaymentNotAllowed:
			SKErrorPaymentNotAllowed();
			break;
		default:
			SKErrorUnknown();			
			break;
		}
	}	
	#region ### Error Reporter ###
    /// <summary>
    /// Each reporter below calls the receiver's Popup_IAP: cancellation calls iOS_Buy_Item_Cancel,
    /// every other error calls iOS_Buy_Item_Fail, and with no receiver only a log line is written.
    /// </summary>
    private void SKErrorUnknown()
    {          
		if (m_reciveOBJ != null)
		{
			m_reciveOBJ.GetComponentInChildren<Popup_IAP>().iOS_Buy_Item_Fail();
		}
		else	{
			Debug.Log("RalratiaiOSListener - SKErrorUnknown");
		}
    }
	
    private void SKErrorClientInvalid()
    {   
		if (m_reciveOBJ != null)
		{
			m_reciveOBJ.GetComponentInChildren<Popup_IAP>().iOS_Buy_Item_Fail();
		}
		else	{
			Debug.Log("RalratiaiOSListener - SKErrorClientInvalid");
		}
    }
    private void SKErrorPaymentCanceled()
    {       
		if (m_reciveOBJ != null)
		{
			m_reciveOBJ.GetComponentInChildren<Popup_IAP>().iOS_Buy_Item_Cancel();
		}
		else	{
			Debug.Log("RalratiaiOSListener - SKErrorPaymentCanceled");
		}
    }
	
    private void SKErrorPaymentInvalid()
    {
		if (m_reciveOBJ != null)
		{
			m_reciveOBJ.GetComponentInChildren<Popup_IAP>().iOS_Buy_Item_Fail();
		}
		else	{
			Debug.Log("RalratiaiOSListener - SKErrorPaymentInvalid");
		}
    }
	
    private void SKErrorPaymentNotAllowed()
    {
		if (m_reciveOBJ != null)
		{
			m_reciveOBJ.GetComponentInChildren<Popup_IAP>().iOS_Buy_Item_Fail();
		}
		else	{
			Debug.Log("RalratiaiOSListener - SKErrorPaymentNotAllowed");
		}
    }
    #endregion
	
	//Ralratia---------------------------------------------------------------------------
	public void GoExitRalratia(string strError)
	{
		// The argument is ignored; this callback always quits the application.
		Application.Quit();
	}
	
	void OnApplicationQuit()
	{
		Debug.Log("[Unity] OnApllicationQuit");
	}
	
	public void onrequestProductData(string arg)
	{
		string[] iStr = arg.Split('/');
		
		if (m_reciveOBJ.name == "Popup_IAP")
		{
		}
	}
	
	//--------------------------------------------------------
	public void onDidBackground(string arg)
	{
		// Music is stopped through BGMManager, and onDidForeground resumes it.
		if (BGMManager.instance != null)
		{
			BGMManager.instance.Stop();
		}
	}
	
	public void onDidForeground(string arg)
	{
		// Scenes before the title get no music handling on resume.
		if (Application.loadedLevelName == "Init" ||
			Application.loadedLevelName == "Logo" ||
			Application.loadedLevelName == "DataLoading")
			return;
		
		if (Application.loadedLevelName == "Title" ||
			Application.loadedLevelName == "Title_Pad")
		{
			// Title scenes restart the AudioSource on the scene's BGM object directly instead of
			// going through BGMManager.
			GameObject bgm = GameObject.Find("BGM").gameObject;
			if (bgm != null)
			{
				Debug.Log("bgm = " + bgm.name);
				bgm.GetComponent<AudioSource>().Play();
			}
			return;
		}
		
		if (Application.loadedLevelName == "Opening" ||
			Application.loadedLevelName == "Opening_Pad" )
		{
			// Restores the time scale stored in MyInfo, because OpeningManager sets it to zero on
			// pause, then plays the track chosen by the shake count.
			Time.timeScale = MyInfo.instance.CurTimeScale;
			OpeningManager opening = GameObject.Find("Opening").GetComponent<OpeningManager>();
			if (opening.shake < 2)
			{
				opening.m_BGM1.audio.Play();
			}
			else
			{
				opening.m_BGM2.audio.Play();
			}
			return;
		}
		
		// Every other scene resumes through BGMManager, the counterpart of the Stop in
		// onDidBackground.
		if (BGMManager.instance != null)
		{
			BGMManager.instance.Continue();
			
		}
	}
}//end class RalratiaiOSListener 
