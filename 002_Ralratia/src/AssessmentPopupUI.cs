/*
 * Shows a review prompt that matches the player's platform and language, then either opens a web
 * page or closes itself. On Start it hides all five panels of the other platform set. It then
 * hides four of the five panels of this platform's set, so only the panel for the current language
 * stays visible. At the same moment it sets MyInfo.instance.Assessment to 1. Both button handlers
 * turn off the parent Shop's DarkPopup and this popup's m_BGDark before destroying the popup, so
 * the popup must be a child of an object that has a Shop component.
 */
using UnityEngine;

public class AssessmentPopupUI : MonoBehaviour {
	
	/// <summary>
	/// Dark backdrop behind the popup; both button handlers switch it off just before the popup is
	/// destroyed.
	/// </summary>
	public GameObject m_BGDark;
	// Android
	public GameObject m_Kor;
	public GameObject m_Jap;
	public GameObject m_Eng;
	public GameObject m_Chn;
	public GameObject m_Twn;
	// iOS
	public GameObject m_Kor_iOS;
	public GameObject m_Jap_iOS;
	public GameObject m_Eng_iOS;
	public GameObject m_Chn_iOS;
	public GameObject m_Twn_iOS;
	
	// Use this for initialization
	void Start () {
		
		// Only the iOS vendor uses the _iOS panels; every other vendor value falls to the else
		// branch and keeps the non-iOS set.
		if (Settings.instance._vendor == Ralratia.Vendor.iOS)
		{
			// Because the whole opposite set is hidden here first, each language branch below only
			// has to hide the other four panels of its own set.
			m_Jap.SetActiveRecursively(false);
			m_Eng.SetActiveRecursively(false);
			m_Kor.SetActiveRecursively(false);
			m_Chn.SetActiveRecursively(false);
			m_Twn.SetActiveRecursively(false);
			
			// Exactly one panel is left active. For example, with JAP the Kor, Eng, Chn and Twn
			// panels are hidden and Jap stays. Any language value not matched by the four tests
			// keeps the English panel.
			if (Settings.instance._lenguage == Ralratia.Lengauge.KOR)
			{
				m_Jap_iOS.SetActiveRecursively(false);
				m_Eng_iOS.SetActiveRecursively(false);
				m_Chn_iOS.SetActiveRecursively(false);
				m_Twn_iOS.SetActiveRecursively(false);
			}
			else if (Settings.instance._lenguage == Ralratia.Lengauge.JAP)
			{
				m_Kor_iOS.SetActiveRecursively(false);
				m_Eng_iOS.SetActiveRecursively(false);
				m_Chn_iOS.SetActiveRecursively(false);
				m_Twn_iOS.SetActiveRecursively(false);
			}
			else if (Settings.instance._lenguage == Ralratia.Lengauge.CHN)
			{
				m_Kor_iOS.SetActiveRecursively(false);
				m_Jap_iOS.SetActiveRecursively(false);
				m_Eng_iOS.SetActiveRecursively(false);
				m_Twn_iOS.SetActiveRecursively(false);
			}
			else if (Settings.instance._lenguage == Ralratia.Lengauge.TWN)
			{
				m_Kor_iOS.SetActiveRecursively(false);
				m_Jap_iOS.SetActiveRecursively(false);
				m_Eng_iOS.SetActiveRecursively(false);
				m_Chn_iOS.SetActiveRecursively(false);
			}
			else
			{
				// lenguage automatic
				m_Kor_iOS.SetActiveRecursively(false);
				m_Jap_iOS.SetActiveRecursively(false);
				m_Chn_iOS.SetActiveRecursively(false);
				m_Twn_iOS.SetActiveRecursively(false);
			}

		}
		else
		{
			m_Jap_iOS.SetActiveRecursively(false);
			m_Eng_iOS.SetActiveRecursively(false);
			m_Kor_iOS.SetActiveRecursively(false);
			m_Chn_iOS.SetActiveRecursively(false);
			m_Twn_iOS.SetActiveRecursively(false);
			
			if (Settings.instance._lenguage == Ralratia.Lengauge.KOR)
			{
				m_Jap.SetActiveRecursively(false);
				m_Eng.SetActiveRecursively(false);
				m_Chn.SetActiveRecursively(false);
				m_Twn.SetActiveRecursively(false);
			}
			else if (Settings.instance._lenguage == Ralratia.Lengauge.JAP)
			{
				m_Kor.SetActiveRecursively(false);
				m_Eng.SetActiveRecursively(false);
				m_Chn.SetActiveRecursively(false);
				m_Twn.SetActiveRecursively(false);
			}
			else if (Settings.instance._lenguage == Ralratia.Lengauge.CHN)
			{
				m_Kor.SetActiveRecursively(false);
				m_Jap.SetActiveRecursively(false);
				m_Eng.SetActiveRecursively(false);
				m_Twn.SetActiveRecursively(false);
			}
			else if (Settings.instance._lenguage == Ralratia.Lengauge.TWN)
			{
				m_Kor.SetActiveRecursively(false);
				m_Jap.SetActiveRecursively(false);
				m_Eng.SetActiveRecursively(false);
				m_Chn.SetActiveRecursively(false);
			}
			else
			{
				// lenguage automatic
				m_Kor.SetActiveRecursively(false);
				m_Jap.SetActiveRecursively(false);
				m_Chn.SetActiveRecursively(false);
				m_Twn.SetActiveRecursively(false);
			}
		}
				
		// Set when the popup starts rather than on a button press, so the flag is recorded
		// whichever button the player then presses.
		MyInfo.instance.Assessment = 1;
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	void EventNoButton()
	{
		// Reaches the overlay through the parent's Shop component, so this fails unless the popup
		// sits directly under a Shop.
		gameObject.transform.parent.GetComponent<Shop>().DarkPopup.active = false;
		m_BGDark.active = false;
		
		Destroy( this.gameObject );
	}
	
	void EventOkButton()
	{
		// The page is chosen by vendor first, then by sale code: SALE_CODE_ANDROID_FREE gets the
		// free-edition page and any other sale code gets the paid page. A vendor with no matching
		// branch opens nothing but still closes the popup.
		if (Settings.instance._vendor == Ralratia.Vendor.Android) // Google
		{
			if(Settings.instance._selCode == Ralratia.SelCode.SALE_CODE_ANDROID_FREE)
			{
				//무료버전 구글
				Application.OpenURL("http://promo.example/event/r/ep/sf.php");	
			}
			else //유료버전 구글
			{
				Application.OpenURL("http://promo.example/event/r/ep/sp.php");
			}			
		}
		else if (Settings.instance._vendor == Ralratia.Vendor.KT) // KT
		{
			if(Settings.instance._selCode == Ralratia.SelCode.SALE_CODE_ANDROID_FREE)
			{
				//무료버전 KT
				Application.OpenURL("http://promo.example/event/r/ep/kf.php");	
			}
			else //유료버전 KT
			{
				Application.OpenURL("http://promo.example/event/r/ep/kp.php");
			}
		}
		else if (Settings.instance._vendor == Ralratia.Vendor.LGU) // LGU+
		{
			if(Settings.instance._selCode == Ralratia.SelCode.SALE_CODE_ANDROID_FREE)
			{
				//무료버전 LGU+
				Application.OpenURL("http://promo.example/event/r/ep/lf.php");	
			}
			else //유료버전 LGU+
			{
				Application.OpenURL("http://promo.example/event/r/ep/lp.php");
			}
		}
		else
		{
			if (Settings.instance._vendor == Ralratia.Vendor.Android)
			{
				Application.OpenURL("http://promo.example/event/r/ep/google.php");
			}
		}
		
		// Same teardown as EventNoButton, run after the page request has been made.
		gameObject.transform.parent.GetComponent<Shop>().DarkPopup.active = false;
		m_BGDark.active = false;
		
		Destroy( this.gameObject );		
	}
}//end public class AssessmentPopupUI : MonoBehaviour {
