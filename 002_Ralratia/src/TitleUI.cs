/*
 * Title screen flow. Awake shows or hides the grade, title and privacy objects by language, vendor
 * and emulator setting, and Start plays the title animation and music. EndTitle unlocks the
 * screen: it shows the version and blinks the touch prompt. StartGame then loads the next scene
 * once. Update first handles the exit popup, then reads the platform login ID and password once
 * after the title ends, on devices only.
 */
using UnityEngine;
using Ralratia;

public class TitleUI : MonoBehaviour {
	
	// Use this for initialization
	void Awake ()
	{
		m_bEnd = false;
		m_bTouchShow = false;
		
		// In the emulator m_bGetGLId starts true, so the login lookup in Update never runs there.
		if(Settings.instance._emulater == false)
		{
			m_bGetGLId = false;
		}
		else
		{
			m_bGetGLId = true;
		}

		// The grade object stays visible only for Korean on non-iOS builds.
		if(Settings.instance._lenguage != Lengauge.KOR || Settings.instance._vendor == Vendor.iOS)
		{
			m_Grade.SetActiveRecursively(false);
		}
		
		// English hides the second title image and always shows the privacy-policy object; other
		// languages show it only in the emulator.
		if(Settings.instance._lenguage == Lengauge.ENG)
		{
			m_TitleBI2.SetActiveRecursively(false);
			m_PrivacyPolicy.SetActiveRecursively(true);
		}
		else
		{
			if(Settings.instance._emulater == false)
			{
				m_PrivacyPolicy.SetActiveRecursively(false);
			}
			else
			{
				m_PrivacyPolicy.SetActiveRecursively(true);
			}
		}
		
		// The touch prompt stays hidden until EndTitle.
		m_TouchTheScreen.active = false;
	}
	
	void Start()
	{
		// Music plays only when MyInfo.BGM is above zero.
		if(MyInfo.instance.BGM > 0)
		{
			BGM.Play();
		}
		animation.Play();
		// Sample applies the animation's first frame right away instead of waiting for the next
		// update.
		animation.Sample();
	}
	
	// Update is called once per frame
	void Update ()
	{
		// Frames with a Menu or Home key press skip all other handling.
		if(Input.GetKeyDown(KeyCode.Menu) || Input.GetKeyDown(KeyCode.Home))
		{
			return;
		}
		
		// While an exit popup exists, Update only polls it; once Delete is set, YES calls
		// GameExit, and any result destroys the popup and clears the field so Escape can open a
		// new one.
		if(ExitPopup != null)
		{
			if(ExitPopup.GetComponentInChildren<Popup_Global>().Delete)
			{
				if(ExitPopup.GetComponentInChildren<Popup_Global>().Result == Popup_Result.YES)
				RalratiaADBinding.GameExit();
				
				Destroy(ExitPopup);
				ExitPopup = null;
			}
			
			return;
		}
		else if(Settings.instance._vendor == Vendor.Android && Input.GetKeyUp(KeyCode.Escape))
		{		
			// Escape opens the exit prompt on Android only, and the frame ends there.
			CreateExitPopup();
			return;
		}
		
		// m_bGetGLId is set before the lookup, so the lookup runs at most once, even when nobody
		// is logged in and nothing is stored.
		if(m_bEnd && Settings.instance._emulater == false && m_bGetGLId == false)
		{
			m_bGetGLId = true;
			if(Settings.instance._vendor == Vendor.iOS)
			{
				bool IsLogined = RalratiaBinding.NeoIsLogined();
				if(IsLogined == true)
 				{
					// The iOS binding returns the ID and password as bytes, stored as they are.
					Settings.instance._glID = RalratiaBinding.getRalratiaLiveID();
					Settings.instance._glPass = RalratiaBinding.getRalratiaLivePW();
				}					
			}
			else
			{
				// The non-iOS binding reports login as an int, where any value above zero counts
				// as logged in.
				int _Login = RalratiaADBinding.isRalratiaLiveLogined();
				if(_Login > 0)
				{
					Settings.instance._glID = RalratiaADBinding.getRalratiaLiveID();
					Settings.instance._glPass = RalratiaADBinding.getRalratiaLivePW();
				}
			}			
		}
	}
	
	void OnDestroy()
	{
	}
	
	public void CreateExitPopup()
	{
		ExitPopup = Instantiate(Popup_Global_Prefab) as GameObject;
		ExitPopup.GetComponentInChildren<Popup_Global>().SetPopup(StringManager.instance.GetString(StringNum.Head_Notice),
            StringManager.instance.GetString(StringNum.Select_Exit), Popup_Type.SELECT);
		// The popup is parented to the title at unit scale and placed at z -750 relative to it.
		ExitPopup.transform.parent = transform;
		ExitPopup.transform.localScale = new Vector3(1f, 1f, 1f);
		ExitPopup.transform.localPosition = new Vector3(0f, 0f, -750f);
		
	}
	
	public void EndTitle()
	{
		m_bEnd = true;
		// The prompt starts visible; InvokeRepeating then toggles it every 0.7 s, starting 0.7 s
		// from now.
		m_bTouchShow = true;
		m_TouchTheScreen.active = true;
		// The version label appends Settings._appVer to a fixed prefix.
		m_Version.GetComponent<SpriteText>().Text = "2012 RALRATIA INC. V " + Settings.instance._appVer;
		m_TouchTheScreen.renderer.enabled = m_bTouchShow;
		InvokeRepeating("TouchTheScreenEffect", 0.7f, 0.7f);
	}
	
	void StartGame()
	{
		// bStart stops repeated calls from starting a second scene load.
		if(bStart == true)
			return;
		
		// StartGame does nothing until EndTitle has run.
		if(m_bEnd)
		{
			CancelInvoke("TouchTheScreenEffect");
			// GetInt returns 0 when the key is missing, so the first run stores 1 and loads
			// BGMManager; later runs go straight to GameStart.
			if(PlayerPrefs.GetInt("InitManager") <= 0)
			{
				PlayerPrefs.SetInt("InitManager", 1);
				Utils.LoadDataAsync("BGMManager");
				bStart = true;
			}
			else
			{
				Utils.LoadLevelAsync("GameStart");
				bStart = true;
			}
		}
	}
	
	void TouchTheScreenEffect()
	{
		// Flips the prompt's renderer on each InvokeRepeating tick, which makes it blink.
		m_bTouchShow = !m_bTouchShow;
		m_TouchTheScreen.renderer.enabled = m_bTouchShow;
	}
	
	void PrivacyPolicy()
	{
		Debug.Log("111");
		// Opens the privacy-policy page in the system browser.
		Application.OpenURL("http://us.ralratia.example/news.php?m=policy");
	}
	
	void OnApplicationPause(bool pause)
	{
		// Pausing freezes game time; resuming stops the title music and restores
		// MyInfo.CurTimeScale.
		if(pause)
		{
			Time.timeScale = 0f;
		}
		else
		{
			BGM.Stop();
			Time.timeScale = MyInfo.instance.CurTimeScale;
		}
	}
	
	public GameObject m_TitleBI2;
	public GameObject m_WhiteScreen;
	public GameObject m_TouchTheScreen;
	public GameObject m_Version;
	public GameObject m_Grade;
	public GameObject m_PrivacyPolicy;
	public AudioSource BGM;
	public GameObject Popup_Global_Prefab;
	
	/// <summary>
	/// Set by EndTitle; it gates StartGame and the login lookup.
	/// </summary>
	private bool m_bEnd;
	/// <summary>
	/// Current blink phase of the touch prompt.
	/// </summary>
	private bool m_bTouchShow;
	private bool m_bGetGLId;
	
	/// <summary>
	/// Live exit popup; it is null when none is shown.
	/// </summary>
	GameObject ExitPopup;
	
	private bool bStart;
}
