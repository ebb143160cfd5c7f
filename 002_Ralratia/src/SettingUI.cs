/*
 * Runs the settings screen. Awake builds the tip carousel. Start loads the sound, speed, vibration
 * and push settings from MyInfo into paired toggle buttons and fills the about and data texts. The
 * tap handlers write changes back to MyInfo. Save, load and push changes go to NetworkManager with
 * RecieveDone and ErrorDone as callbacks, while a connect popup is up. Each popup has its own
 * field; Update polls it for its close flag and result. Popups sit at z -70 over the shared
 * background at -60, which rests at -40 when no popup is open.
 */
using UnityEngine;

public class SettingUI : MonoBehaviour
{
	public GameObject Popup_Global_Prefab;
	public GameObject Popup_Excption_Prefab;
	public GameObject Popup_Connect_Prefab;
	
	public GameObject m_OptionFrame;
	public GameObject m_TipFrame;
	public GameObject m_DataFrame;
	public GameObject m_AboutFrame;
	
	public GameObject m_BGPopup;
	
	/// <summary>
	/// Each setting has two buttons. Only [0] gets the tap handler, and [1] is set to match it. For
	/// on/off settings, state 0 means on and 1 means off.
	/// </summary>
	private UIStateToggleBtn[] m_BGMButton;
	private UIStateToggleBtn[] m_SFXButton;
	private UIStateToggleBtn[] m_SpeedButton;
	private UIStateToggleBtn[] m_VibButton;
	private UIStateToggleBtn[] m_PushButton;
	private bool m_bBGM;
	private bool m_bSFX;
	private bool m_bVIB;
	private bool m_bPush;
	private int m_iSpeed;
	
	/// <summary>
	/// Time.timeScale used when the stored speed is 0 (slow) or 2 and above (fast); speed 1 uses 1.
	/// </summary>
	public float m_fSlowSpeed = 0.5f;
	public float m_fFastSpeed = 1.5f;
	
	// 팁
	private bool m_bTipInit;
	private UIScrollList m_TipScroll;
	/// <summary>
	/// The current tip number is one-based. m_MaxTipIndex holds the tip count and is the bound the
	/// tip handlers compare against.
	/// </summary>
	private SpriteNumber m_CurTipIndex;
	private SpriteNumber m_MaxTipIndex;
	
	// about
	private bool m_bAboutPageOne;
	private SpriteText m_AboutText;
	
	// network 팝업
	private GameObject ExcptionPopup;
	private GameObject ConnectPopup;
	private GameObject NetErrorPopup;
	private GameObject LoginPopup;
	private GameObject SelSavePopup;
	private GameObject SuccessSavePopup;
	private GameObject SelLoadPopup;
	private GameObject SuccessLoadPopup;
	
	private void Awake()
	{
		// Needs at least two SpriteNumber children under the tip frame: the first shows the
		// current tip, the second the total.
		m_TipScroll = m_TipFrame.GetComponentInChildren<UIScrollList>();
		SpriteNumber[] spriteNumber = m_TipFrame.GetComponentsInChildren<SpriteNumber>();
		m_CurTipIndex = spriteNumber[0];
		m_MaxTipIndex = spriteNumber[1];
		m_TipScroll.AddItemSnappedDelegate( TipSnapEvent );
		
		m_AboutText = m_AboutFrame.GetComponentInChildren<SpriteText>();
		
		TipInit();
	}
	
	private void Start()
	{
		// MyInfo stores these flags as numbers; any value above zero counts as on.
		m_bBGM				= MyInfo.instance.BGM		> 0 ? true : false;
		m_bSFX				= MyInfo.instance.SFX		> 0 ? true : false;
		m_bVIB				= MyInfo.instance.Vibration	> 0 ? true : false;
		m_bPush				= MyInfo.instance.Push		> 0 ? true : false;
		m_iSpeed			= MyInfo.instance.Speed;
		
		// 팁
		m_bTipInit			= false;
		
		// about
		m_bAboutPageOne		= true;
		
		// Relies on child order. There must be at least ten toggle buttons, taken in pairs: 0–1
		// BGM, 2–3 SFX, 4–5 speed, 6–7 vibration, 8–9 push.
		UIStateToggleBtn[] toggleButtons = m_OptionFrame.GetComponentsInChildren<UIStateToggleBtn>();
		
		// BGM
		m_BGMButton = new UIStateToggleBtn[2];
		m_BGMButton[0] = toggleButtons[0];
		m_BGMButton[1] = toggleButtons[1];
		
		m_BGMButton[0].AddInputDelegate( OptionButtonsEvent );
		
		if( !m_bBGM ) { m_BGMButton[0].SetToggleState( 1 ); m_BGMButton[1].SetToggleState( 1 ); }
		else { m_BGMButton[0].SetToggleState( 0 ); m_BGMButton[1].SetToggleState( 0 ); }
		
		// SFX
		m_SFXButton = new UIStateToggleBtn[2];
		m_SFXButton[0] = toggleButtons[2];
		m_SFXButton[1] = toggleButtons[3];
		
		m_SFXButton[0].AddInputDelegate( OptionButtonsEvent );
		
		if( !m_bSFX ) { m_SFXButton[0].SetToggleState( 1 ); m_SFXButton[1].SetToggleState( 1 ); }
		else { m_SFXButton[0].SetToggleState( 0 ); m_SFXButton[1].SetToggleState( 0 ); }
		
		// 속도
		m_SpeedButton = new UIStateToggleBtn[2];
		m_SpeedButton[0] = toggleButtons[4];
		m_SpeedButton[1] = toggleButtons[5];
		
		m_SpeedButton[0].AddInputDelegate( OptionButtonsEvent );
		
		// The speed toggle state is the speed index itself, from 0 to 2.
		m_SpeedButton[0].SetToggleState( m_iSpeed );
		m_SpeedButton[1].SetToggleState( m_iSpeed );
		
		// For example, speed 0 gives 0.5 with the default m_fSlowSpeed, and any value above 1
		// takes the default branch and gets m_fFastSpeed.
		switch( m_iSpeed )
		{
		case 0:
			Time.timeScale = m_fSlowSpeed;
			break;
		case 1:
			Time.timeScale = 1f;
			break;
		default:
			Time.timeScale = m_fFastSpeed;
			break;
		}
		
		MyInfo.instance.CurTimeScale = Time.timeScale;
		
		// 진동
		m_VibButton = new UIStateToggleBtn[2];
		m_VibButton[0] = toggleButtons[6];
		m_VibButton[1] = toggleButtons[7];
		
		m_VibButton[0].AddInputDelegate( OptionButtonsEvent );
		
		// On iOS devices whose model string contains "Pad" or "Pod", both vibration buttons are
		// deactivated. They stay in m_VibButton with the tap handler attached.
		if( (Settings.instance._vendor == Ralratia.Vendor.iOS) && (Settings.instance._phoneModel.Contains("Pad") || Settings.instance._phoneModel.Contains("Pod")))
		{
			//진동 사용 안함.
			m_VibButton[0].gameObject.SetActiveRecursively(false);
			m_VibButton[1].gameObject.SetActiveRecursively(false);
		}
		else
		{
			if( !m_bVIB ) { m_VibButton[0].SetToggleState( 1 ); m_VibButton[1].SetToggleState( 1 ); }
			else { m_VibButton[0].SetToggleState( 0 ); m_VibButton[1].SetToggleState( 0 ); }
		}
		
		// PUSH
		m_PushButton = new UIStateToggleBtn[2];
		m_PushButton[0] = toggleButtons[8];
		m_PushButton[1] = toggleButtons[9];
		
		m_PushButton[0].AddInputDelegate( OptionButtonsEvent );
		if( !m_bPush ) { m_PushButton[0].SetToggleState( 1 ); m_PushButton[1].SetToggleState( 1 ); }
		else { m_PushButton[0].SetToggleState( 0 ); m_PushButton[1].SetToggleState( 0 ); }
		
		// about
		string SettingUI_About_DES;

		if( Settings.instance._vendor == Ralratia.Vendor.iOS )
		{
			// The About1 format string takes the app version as argument 0 and the vendor's
			// contact email string as argument 1. Both about arrow handlers rebuild this same
			// text.
			SettingUI_About_DES = string.Format(
				StringManager.instance.GetAboutString( Ralratia.StringAboutNum.About1 ),
				Settings.instance._appVer,
				StringManager.instance.GetString( Ralratia.StringNum.About_Email_iOS ) );
		}
		else
		{
			SettingUI_About_DES = string.Format(
				StringManager.instance.GetAboutString( Ralratia.StringAboutNum.About1 ),
				Settings.instance._appVer,
				StringManager.instance.GetString( Ralratia.StringNum.About_Email_AD ) );
		}
		
		// Only Android and iOS get the SC_Code line, formatted with the device UUID and appended
		// after a blank line.
		if(Settings.instance._vendor == Ralratia.Vendor.Android || Settings.instance._vendor == Ralratia.Vendor.iOS)
		{
			string strSC_Code = string.Format(StringManager.instance.GetString(Ralratia.StringNum.SC_Code), MyInfo.instance.UUID);
	        
			SettingUI_About_DES = SettingUI_About_DES + "\n\n"+strSC_Code;
		}
		
		m_AboutFrame.GetComponentInChildren<SpriteText>().Text = SettingUI_About_DES;
		
		// Data
		SpriteText[] dataTexts = m_DataFrame.GetComponentsInChildren<SpriteText>();
		
		dataTexts[0].Text = StringManager.instance.GetString(Ralratia.StringNum.Head_Data_Mamager);
		dataTexts[1].Text = StringManager.instance.GetString(Ralratia.StringNum.Body_Data_Mamager);
		
		IsPopup = false;
	}
	
	/// <summary>
	/// Set to true by SetPopupTransform and cleared when a popup is handled or a push request
	/// finishes.
	/// </summary>
	public bool IsPopup;
	/// <summary>
	/// Polls the open popup once a frame. Popup_Global.Delete marks a popup the user has closed,
	/// and Result holds the choice. After acting on it, Update destroys the popup, clears its field
	/// and resets IsPopup.
	/// </summary>
	public void Update()
	{
		// While a request runs nothing is polled. A popup is only looked at after a callback has
		// destroyed ConnectPopup.
		if( ConnectPopup != null )
			return;
		
		if( SelSavePopup != null )
		{
			if( SelSavePopup.GetComponentInChildren<Popup_Global>().Delete )
			{
				if( SelSavePopup.GetComponentInChildren<Popup_Global>().Result == Ralratia.Popup_Result.YES )
				{
					// GetSaveData writes the save into NetworkManager._gameData and returns the
					// size that is sent along with PutGameData.
					int size = MyInfo.instance.GetSaveData( NetworkManager.instance._gameData );
					NetworkManager.instance.CreateConnect(
						RecieveDone,
						ErrorDone,
						Ralratia.NetworkProcess.PutGameData,
						size );
					
					ConnectPopup = Instantiate( Popup_Connect_Prefab ) as GameObject;
					ConnectPopup.GetComponentInChildren<Popup_Connect>()
						.SetPopup( string.Empty );
					
					SetPopupTransform( ConnectPopup );
				}
				else
				{
					// Declining hides the shared background and puts it back at its resting z of
					// -40.
					m_BGPopup.active = false;
					m_BGPopup.transform.localPosition = new Vector3( 0, 0, -40 );
				}
				
				Destroy( SelSavePopup );
				SelSavePopup = null;
				
				IsPopup = false;
			}
		}
		else if( SuccessSavePopup != null )
		{
			if( SuccessSavePopup.GetComponentInChildren<Popup_Global>().Delete )	
			{
				// Once an upload is confirmed, local prefs are deleted and the game exits.
				ALVIVEXPlayerPrefs.instance.Delete();
				
				Destroy( SuccessSavePopup );
				SuccessSavePopup = null;
				
				IsPopup = false;
				
				RalratiaADBinding.GameExit();
			}
		}
		else if( SelLoadPopup != null )
		{
			if( SelLoadPopup.GetComponentInChildren<Popup_Global>().Delete )
			{
				if( SelLoadPopup.GetComponentInChildren<Popup_Global>().Result == Ralratia.Popup_Result.YES ) 
				{
					NetworkManager.instance.CreateConnect(
						RecieveDone,
						ErrorDone,
						Ralratia.NetworkProcess.GetGameData );
					ConnectPopup = Instantiate( Popup_Connect_Prefab ) as GameObject;
					ConnectPopup.GetComponentInChildren<Popup_Connect>()
						.SetPopup( string.Empty );
					
					SetPopupTransform( ConnectPopup );
				}
				else
				{
					m_BGPopup.transform.localPosition = new Vector3( 0, 0, -40 );
					m_BGPopup.active = false;
				}
				
				Destroy( SelLoadPopup );
				SelLoadPopup = null;
				
				IsPopup = false;
			}
		}
		else if( SuccessLoadPopup != null )
		{
			if( SuccessLoadPopup.GetComponentInChildren<Popup_Global>().Delete )	
			{
				Destroy( SuccessLoadPopup );
				SuccessLoadPopup = null;
				
				IsPopup = false;
				
				// Local data was already replaced in CreateSuccessLoadPopup, so only the exit is
				// left to do.
				RalratiaADBinding.GameExit();
			}
		}
		else if( LoginPopup != null )
		{
			if( LoginPopup.GetComponentInChildren<Popup_Global>().Delete )
			{
				// Only YES starts a login, passing the scene object named RalratiaADListener.
				// Either answer closes the popup and the background.
				if( LoginPopup.GetComponentInChildren<Popup_Global>().Result == Ralratia.Popup_Result.YES ) 
					RalratiaADBinding.requestRalratiaLiveLogin( GameObject.Find("RalratiaADListener") );
				
				Destroy( LoginPopup );
				LoginPopup = null;
				
				IsPopup = false;
				
				m_BGPopup.transform.localPosition = new Vector3( 0, 0, -40 );
				m_BGPopup.active = false;
			}
		}
		else if( NetErrorPopup != null )
		{
			if( NetErrorPopup.GetComponentInChildren<Popup_Global>().Delete )	
			{
				Destroy( NetErrorPopup );
				NetErrorPopup = null;
				
				IsPopup = false;
				
				m_BGPopup.transform.localPosition = new Vector3( 0, 0, -40 );
				m_BGPopup.active = false;
			}
		}
		else if( ExcptionPopup != null )
		{
			if( ExcptionPopup.GetComponentInChildren<Popup_Global>().Delete )	
			{
				Destroy( ExcptionPopup );
				ExcptionPopup = null;
				
				IsPopup = false;
				
				m_BGPopup.transform.localPosition = new Vector3( 0, 0, -40 );
				m_BGPopup.active = false;
			}
		}
	}
	
	/// <summary>
	/// Handles taps on the [0] buttons. The first two characters of the tapped object's name are
	/// parsed as the setting number 1–5. A shorter or non-numeric name makes Substring or int.Parse
	/// throw. Any other number returns without a sound.
	/// </summary>
	private void OptionButtonsEvent( ref POINTER_INFO ptr )
	{
		if (ptr.evt == POINTER_INFO.INPUT_EVENT.TAP)
		{
			IUIObject target = ptr.targetObj;
			
			int index = int.Parse( target.name.Substring( 0, 2 ) );
			
			switch(index)
			{
			case 1: // BGM
			{
				// Turning BGM off returns inside this branch, so no move sound plays. Turning it
				// on falls through to the sound.
				m_bBGM = !m_bBGM;
				if( m_bBGM )
				{
					m_BGMButton[1].SetToggleState( 0 );
					MyInfo.instance.BGM = 1;
				}
				else
				{
					m_BGMButton[1].SetToggleState( 1 );
					MyInfo.instance.BGM = 0;
					return;
				}
			}
			break;
			case 2: // SFX
			{
				m_bSFX = !m_bSFX;
				if( m_bSFX )
				{
					m_SFXButton[1].SetToggleState( 0 );
					MyInfo.instance.SFX = 1;
				}
				else
				{
					m_SFXButton[1].SetToggleState( 1 );
					MyInfo.instance.SFX = 0;
				}
			}
			break;
			case 3: // 속도
			{
				// Cycles 0→1→2→0: the pre-increment bumps the field, and a result of 3 wraps to 0.
				m_iSpeed =++m_iSpeed > 2 ? 0 : m_iSpeed;
				m_SpeedButton[1].SetToggleState( m_iSpeed );
				MyInfo.instance.Speed = (byte)m_iSpeed;
			}
			break;
			case 4: // 진동
			{
				m_bVIB = !m_bVIB;
				if( m_bVIB )
				{
					m_VibButton[1].SetToggleState( 0 );
					MyInfo.instance.Vibration = 1;
					VibraterManager.instance.Play();
				}
				else
				{
					m_VibButton[1].SetToggleState( 1 );
					MyInfo.instance.Vibration = 0;
				}
			}
			// The vibration case returns instead of breaking, so the move sound never plays for
			// it.
			return;
			case 5: // PUSH
			{
				m_bPush = !m_bPush;
				if( m_bPush )
				{
					m_PushButton[1].SetToggleState( 0 );
					MyInfo.instance.Push = 1;
					RalratiaADBinding.setUserAcceptC2dm( true );
				}
				else
				{
					m_PushButton[1].SetToggleState( 1 );
					MyInfo.instance.Push = 0;
					RalratiaADBinding.setUserAcceptC2dm( false );
					
					RalratiaADBinding.cancelLocalPushNotification( 1 );
					RalratiaADBinding.cancelLocalPushNotification( 2 );
				}
				
				// Tells the server the new value as byte 1 or 0. The local flag and MyInfo already
				// hold it before any reply.
				NetworkManager.instance.CreateConnect(
					RecieveDone,
					ErrorDone,
					Ralratia.NetworkProcess.Set_Push,
					( m_bPush == false ) ? (byte)0 : (byte)1 );
				
				// The push button stays disabled until RecieveDone or ErrorDone re-enables it. The
				// connect popup keeps Update idle until then.
				m_PushButton[0].controlIsEnabled = false;
				
				ConnectPopup = Instantiate( Popup_Connect_Prefab ) as GameObject;
				ConnectPopup.GetComponentInChildren<Popup_Connect>()
					.SetPopup( string.Empty );
				
				SetPopupTransform( ConnectPopup );
			}
			break;
			default:
				return;
			}
			
			SFXManager.instance.PlaySound( (int)SFXList.SFX_Move );
		}
	}
	
	#region 팁
	/// <summary>
	/// Scrolls to the previous tip. Item names start with their one-based number n, so the previous
	/// tip is at zero-based index n-2. E.g. on tip 5 the counter shows 4 and the list scrolls over
	/// one second to index 3. On tip 1, or with nothing snapped, it wraps instantly: n becomes
	/// max+1, so with 31 tips the counter shows 31 and the list jumps to index 30.
	/// </summary>
	private void TipLeftButtonEvent()
	{
		int itemIndex = 0;
		if( m_TipScroll.SnappedItem != null )
			itemIndex = int.Parse( m_TipScroll.SnappedItem.name.Substring( 0, 2 ) );
		
		float sec = 1f;
		if( itemIndex < 2 )
		{
			itemIndex = m_MaxTipIndex.Number + 1;
			sec = 0f;
		}
		
		m_CurTipIndex.Number = --itemIndex;
		m_TipScroll.ScrollToItem( --itemIndex, sec );
		
		m_CurTipIndex.Refresh();
		
		SFXManager.instance.PlaySound( (int)SFXList.SFX_Move );
	}
	
	/// <summary>
	/// Scrolls to the next tip; for tip number n, the next tip is at zero-based index n. E.g. on
	/// tip 5 it scrolls to index 5 and the counter shows 6. At or past the last tip it jumps
	/// instantly to index 0 and shows 1. With nothing snapped it starts from 1 and moves to the
	/// second tip.
	/// </summary>
	private void TipRightButtonEvent()
	{
		int itemIndex = 1;
		if( m_TipScroll.SnappedItem != null )
			itemIndex = int.Parse( m_TipScroll.SnappedItem.name.Substring( 0, 2 ) );
		
		float sec = 1f;
		if( itemIndex >= m_MaxTipIndex.Number )
		{
			itemIndex = 0;
			sec = 0f;
		}
		
		m_TipScroll.ScrollToItem( itemIndex++, sec );
		m_CurTipIndex.Number = itemIndex;
		m_CurTipIndex.Refresh();
		
		SFXManager.instance.PlaySound( (int)SFXList.SFX_Move );
	}
	
	/// <summary>
	/// Fills the tip list once from the UI/Tip/Tip resource: 31 tips, or 30 for Korean on iOS. Each
	/// copy gets a "TIP. n" heading, the tip text for index n-1, and the name "n Tip". The tip
	/// handlers parse the first two characters of that name back to n; "1 " parses as 1 because
	/// trailing spaces are allowed. The prefab needs at least two SpriteText children.
	/// </summary>
	void TipInit()
	{
		if( m_bTipInit )
			return;
		
		int tipCount = 31;
		if( tipCount < 1 )
			return;
		
		if( Settings.instance._vendor == Ralratia.Vendor.iOS && Settings.instance._lenguage == Ralratia.Lengauge.KOR )
			tipCount--;
		
		m_CurTipIndex.Number = 1;
		m_CurTipIndex.Refresh();
		
		m_MaxTipIndex.Number = tipCount;
		m_MaxTipIndex.Refresh();
		
		GameObject obj = Resources.Load("UI/Tip/Tip") as GameObject;
		
		GameObject go;
		SpriteText[] spText;
		for( int i = 0; i < tipCount; i++ )
		{
			go = Instantiate( obj ) as GameObject;
			
			spText = go.GetComponentsInChildren<SpriteText>();
			spText[0].Text = string.Format( "TIP. {0}", ( i+1 ).ToString() );
			spText[1].Text = TipStringManager.instance.GetTipString( i );
			
			go.name = string.Format( "{0} Tip", ( i+1 ).ToString() );
			
			m_TipScroll.AddItem( go );
		}
		
		// Item 1 gets the neighbour look that TipSnapEvent gives items beside the snapped one: 0.8
		// scale and z 100. This needs at least two tips.
		IUIListObject tip = m_TipScroll.GetItem( 1 );
		tip.transform.localScale = new Vector3( 0.8f, 0.8f, 0.8f );
		
		Vector3 pos = tip.transform.localPosition;
		pos.z = 100;
		tip.transform.localPosition = pos;
		
		m_bTipInit = true;
	}
	
	/// <summary>
	/// Called by name through Invoke in TipSnapEvent, so renaming this method means changing those
	/// strings too.
	/// </summary>
	void TipLeftCycling()
	{
		m_CurTipIndex.Number = m_MaxTipIndex.Number;
		m_TipScroll.ScrollToItem( m_MaxTipIndex.Number - 1, 0f );
		m_CurTipIndex.Refresh();
	}
	
	void TipRightCycling()
	{
		m_TipScroll.ScrollToItem( 0, 0f );
		m_CurTipIndex.Number = 1;
		m_CurTipIndex.Refresh();
	}
	
	/// <summary>
	/// Runs when the list snaps to an item. A scroll position below 0 or above 1 means the list was
	/// dragged past an end, so after 0.1 s it jumps to the opposite end. Otherwise tip n is shown
	/// at full size and z 0 at index n-1. Its neighbours at n-2 and n, where they exist, shrink to
	/// 0.8 at z 100. E.g. snapping tip 1 resizes indices 0 and 1; snapping tip 31 of 31 resizes 30
	/// and 29.
	/// </summary>
	void TipSnapEvent( IUIListObject item )
	{
		if( m_TipScroll.ScrollPosition < 0.0f )
		{
			Invoke( "TipLeftCycling", 0.1f );
			return;
		}
		else if( m_TipScroll.ScrollPosition > 1.0f )
		{
			Invoke( "TipRightCycling", 0.1f );
			return;
		}
		
		int itemIndex = int.Parse( item.name.Substring( 0, 2 ) );
		
		m_CurTipIndex.Number = itemIndex;
		m_CurTipIndex.Refresh();
		
		itemIndex--;
		IUIListObject child = m_TipScroll.GetItem( itemIndex );
		child.transform.localScale = Vector3.one;
		Vector3 pos = child.transform.localPosition;
		pos.z = 0;
		child.transform.localPosition = pos;
		
		itemIndex--;
		if( itemIndex > -1  )
		{
			child = m_TipScroll.GetItem( itemIndex );
			child.transform.localScale = new Vector3( 0.8f, 0.8f, 0.8f );
			pos = child.transform.localPosition;
			pos.z = 100;
			child.transform.localPosition = pos;
		}
		
		itemIndex += 2;
		if( itemIndex < m_MaxTipIndex.Number  )
		{
			child = m_TipScroll.GetItem( itemIndex );
			child.transform.localScale = new Vector3( 0.8f, 0.8f, 0.8f );
			pos = child.transform.localPosition;
			pos.z = 100;
			child.transform.localPosition = pos;
		}
	}
	#endregion
	
	#region Data
	/// <summary>
	/// Shows the data frame by giving it z -50 and sending the option, tip and about frames to z
	/// 1000.
	/// </summary>
	private void DataBackupButtonEvent()
	{
		SFXManager.instance.PlaySound( (int)SFXList.SFX_Move );
		
		Vector3 pos = m_OptionFrame.transform.localPosition;
		pos.z = 1000;
		m_OptionFrame.transform.localPosition = pos;
		
		pos = m_TipFrame.transform.localPosition;
		pos.z = 1000;
		m_TipFrame.transform.localPosition = pos;
		
		pos = m_DataFrame.transform.localPosition;
		pos.z = -50;
		m_DataFrame.transform.localPosition = pos;
		
		pos = m_AboutFrame.transform.localPosition;
		pos.z = 1000;
		m_AboutFrame.transform.localPosition = pos;
	}
	
	/// <summary>
	/// With the emulator flag set, the login check is skipped. Otherwise a non-zero login result
	/// opens the save confirmation and zero opens the login prompt. DataLoadButtonEvent applies the
	/// same rule to loading.
	/// </summary>
	private void DataSaveButtonEvent()
	{
		if( Settings.instance._emulater )
		{
			CreateSavePopup();
			return;
		}
		
		int result = RalratiaADBinding.isRalratiaLiveLogined();

		// 로그인 O
		if( result != 0 )
			CreateSavePopup();
		else
			CreateLoginPopup();
	}
	
	private void DataLoadButtonEvent()
	{
		if( Settings.instance._emulater )
		{
			CreateLoadPopup();
			return;
		}
		
		int result = RalratiaADBinding.isRalratiaLiveLogined();

		// 로그인 O
		if( result != 0 )
			CreateLoadPopup();
		else
			CreateLoginPopup();
	}
	#endregion
	
	#region ABOUT
	/// <summary>
	/// Both about arrows switch between two pages. Page one is About1, rebuilt centred as in Start;
	/// page two is About2, left-aligned. m_bAboutPageOne is true while page one is showing, so the
	/// handler shows the other page and then flips the flag.
	/// </summary>
	private void AboutLeftButtonEvent()
	{
		if( m_bAboutPageOne )
		{
			m_AboutText.Text = StringManager.instance.GetAboutString( Ralratia.StringAboutNum.About2 );
			m_AboutText.SetAlignment( SpriteText.Alignment_Type.Left );
		}
		else
		{
			string SettingUI_About_DES;

			if( Settings.instance._vendor == Ralratia.Vendor.iOS )
			{
				SettingUI_About_DES = string.Format(
					StringManager.instance.GetAboutString( Ralratia.StringAboutNum.About1 ),
					Settings.instance._appVer,
					StringManager.instance.GetString( Ralratia.StringNum.About_Email_iOS ) );
			}
			else
			{
				SettingUI_About_DES = string.Format(
					StringManager.instance.GetAboutString( Ralratia.StringAboutNum.About1 ),
					Settings.instance._appVer,
					StringManager.instance.GetString( Ralratia.StringNum.About_Email_AD ) );
			}
			
			if(Settings.instance._vendor == Ralratia.Vendor.Android || Settings.instance._vendor == Ralratia.Vendor.iOS)
			{
				string strSC_Code = string.Format(StringManager.instance.GetString(Ralratia.StringNum.SC_Code), MyInfo.instance.UUID);
		        
				SettingUI_About_DES = SettingUI_About_DES + "\n\n"+strSC_Code;
			}

			m_AboutText.Text = SettingUI_About_DES;
			m_AboutText.SetAlignment( SpriteText.Alignment_Type.Center );
		}
		SFXManager.instance.PlaySound( (int)SFXList.SFX_Move );
		m_bAboutPageOne = !m_bAboutPageOne;
	}
	
	/// <summary>
	/// Behaves exactly like AboutLeftButtonEvent, since there are only two pages.
	/// </summary>
	private void AboutRightButtonEvent()
	{
		if( m_bAboutPageOne )
		{
			m_AboutText.Text = StringManager.instance.GetAboutString( Ralratia.StringAboutNum.About2 );
			m_AboutText.SetAlignment( SpriteText.Alignment_Type.Left );
		}
		else
		{
			string SettingUI_About_DES;

			if( Settings.instance._vendor == Ralratia.Vendor.iOS )
			{
				SettingUI_About_DES = string.Format(
					StringManager.instance.GetAboutString( Ralratia.StringAboutNum.About1 ),
					Settings.instance._appVer,
					StringManager.instance.GetString( Ralratia.StringNum.About_Email_iOS ) );
			}
			else
			{
				SettingUI_About_DES = string.Format(
					StringManager.instance.GetAboutString( Ralratia.StringAboutNum.About1 ),
					Settings.instance._appVer,
					StringManager.instance.GetString( Ralratia.StringNum.About_Email_AD ) );
			}
			
			if(Settings.instance._vendor == Ralratia.Vendor.Android || Settings.instance._vendor == Ralratia.Vendor.iOS)
			{
				string strSC_Code = string.Format(StringManager.instance.GetString(Ralratia.StringNum.SC_Code), MyInfo.instance.UUID);
		        
				SettingUI_About_DES = SettingUI_About_DES + "\n\n"+strSC_Code;
			}
			
			m_AboutText.Text = SettingUI_About_DES;
			m_AboutText.SetAlignment( SpriteText.Alignment_Type.Center );
		}
		
		SFXManager.instance.PlaySound( (int)SFXList.SFX_Move );
		
		m_bAboutPageOne = !m_bAboutPageOne;
	}
	#endregion
	
	#region network
	/// <summary>
	/// Opens a one-button popup titled Head_NetError with the server's message. Update closes it
	/// and hides the background.
	/// </summary>
	private void CreateNetErrortPopup( string errormassage )
	{
		NetErrorPopup = Instantiate( Popup_Global_Prefab ) as GameObject;

		NetErrorPopup.GetComponentInChildren<Popup_Global>()
			.SetPopup( 	StringManager.instance.GetString( Ralratia.StringNum.Head_NetError ),
						errormassage,
						Ralratia.Popup_Type.Yes );
		
		SetPopupTransform( NetErrorPopup );
	}
	/// <summary>
	/// Uses the exception prefab and passes exit through to Popup_Exception. ErrorDone takes this
	/// path when NetworkManager's ack is -50 or lower.
	/// </summary>
	private void CreateExceptiionPopup( string errormassage, bool exit )
	{
		ExcptionPopup = Instantiate( Popup_Excption_Prefab ) as GameObject;

		ExcptionPopup.GetComponentInChildren<Popup_Exception>()
			.SetPopup( 	StringManager.instance.GetString( Ralratia.StringNum.Head_NetError ),
						errormassage,
						Ralratia.Popup_Type.Yes,
						exit );
		
		SetPopupTransform( ExcptionPopup );
	}
	
	/// <summary>
	/// The body is the save-success text followed by the exit text. When it is dismissed, Update
	/// deletes local prefs and exits the game.
	/// </summary>
	private void CreateSuccessSavePopup()
	{
		string body = StringManager.instance.GetString( Ralratia.StringNum.Success_Data_Save ) +
						StringManager.instance.GetString( Ralratia.StringNum.Game_Exit );
		
		SuccessSavePopup = Instantiate( Popup_Global_Prefab ) as GameObject;
		
		SuccessSavePopup.GetComponentInChildren<Popup_Global>()
			.SetPopup( StringManager.instance.GetString( Ralratia.StringNum.Head_Data_Save ),
						body,
						Ralratia.Popup_Type.Yes );
		
		SetPopupTransform( SuccessSavePopup );
	}
	
	/// <summary>
	/// A SELECT popup, so Update reads its Result: YES starts a GetGameData request.
	/// </summary>
	private void CreateLoadPopup()
	{
		SelLoadPopup = Instantiate( Popup_Global_Prefab ) as GameObject;
		
		SelLoadPopup.GetComponentInChildren<Popup_Global>()
			.SetPopup( StringManager.instance.GetString( Ralratia.StringNum.Head_Data_Load ),
						StringManager.instance.GetString( Ralratia.StringNum.Select_Data_Load ),
						Ralratia.Popup_Type.SELECT );
		
		SetPopupTransform( SelLoadPopup );
	}
	
	private void CreateSuccessLoadPopup()
	{
		// Local prefs are wiped only once the download is confirmed, just before the server's data
		// is written, so a failed download leaves local data as it was.
		ALVIVEXPlayerPrefs.instance.Delete();
		MyInfo.instance.SetSaveData( NetworkManager.instance._gameData );
		
		string body = StringManager.instance.GetString( Ralratia.StringNum.Success_Data_Load ) +
						StringManager.instance.GetString( Ralratia.StringNum.Game_Exit );
		
		SuccessLoadPopup = Instantiate( Popup_Global_Prefab ) as GameObject;

		SuccessLoadPopup.GetComponentInChildren<Popup_Global>()
			.SetPopup( StringManager.instance.GetString( Ralratia.StringNum.Head_Data_Load ),
						body,
						Ralratia.Popup_Type.Yes );
		
		SetPopupTransform( SuccessLoadPopup );
	}
	
	private void CreateSavePopup()
	{
		SelSavePopup = Instantiate( Popup_Global_Prefab ) as GameObject;
		
		SelSavePopup.GetComponentInChildren<Popup_Global>()
			.SetPopup( StringManager.instance.GetString( Ralratia.StringNum.Head_Data_Save ),
						StringManager.instance.GetString( Ralratia.StringNum.Select_Data_Save ),
						Ralratia.Popup_Type.SELECT );
		
		SetPopupTransform( SelSavePopup );
	}
	
	private void CreateLoginPopup()
	{
		LoginPopup = Instantiate( Popup_Global_Prefab ) as GameObject;
		
		LoginPopup.GetComponentInChildren<Popup_Global>()
			.SetPopup( 	StringManager.instance.GetString( Ralratia.StringNum.Head_Notice ),
						StringManager.instance.GetString( Ralratia.StringNum.Select_GL_Login ),
						Ralratia.Popup_Type.SELECT );
		
		SetPopupTransform( LoginPopup );
	}
	
	/// <summary>
	/// Every popup goes through here. It sets IsPopup, shows the background at z -60 and parents
	/// the popup to this object at z -70, in front of the background. The closing paths move the
	/// background back to -40.
	/// </summary>
	private void SetPopupTransform( GameObject popup )
	{
		IsPopup = true;
		
		m_BGPopup.active = true;
		m_BGPopup.transform.localPosition = new Vector3( 0, 0, -60 );
		
		popup.transform.parent 			= transform;
		popup.transform.localScale 		= Vector3.one;
		popup.transform.localPosition 	= new Vector3( 0, 0, -70 );
	}
	
	/// <summary>
	/// Moves the background to -60 without changing whether it is active.
	/// </summary>
	public void BackButton()
	{
		m_BGPopup.transform.localPosition = new Vector3( 0, 0, -60 );
	}
	
	/// <summary>
	/// Success callback for every request made here, branching on NetworkManager's last process.
	/// The Confirm steps of save and load open their success popups. Set_Push restores the push
	/// button to match m_bPush and hides the background. The connect popup is destroyed in every
	/// case, which lets Update poll again.
	/// </summary>
	public void RecieveDone()
	{
		if( NetworkManager.instance._lastProcess == Ralratia.NetworkProcess.PutGameDataConfirm )
		{
			CreateSuccessSavePopup();
		}
		else if( NetworkManager.instance._lastProcess == Ralratia.NetworkProcess.GetGameDataConfirm )
		{
			CreateSuccessLoadPopup();
		}
		else if( NetworkManager.instance._lastProcess == Ralratia.NetworkProcess.Set_Push )
		{
			IsPopup = false;
			
			m_PushButton[0].controlIsEnabled = true;
			
			if( m_bPush ) m_PushButton[0].SetToggleState( 0 );
			else m_PushButton[0].SetToggleState( 1 );
			
			m_BGPopup.active = false;
			m_BGPopup.transform.localPosition = new Vector3( 0, 0, -40 );
		}
		
		Destroy( ConnectPopup );
		ConnectPopup = null;
	}
	
	/// <summary>
	/// Failure callback. An ack of -50 or lower comes first and shows the exception popup with
	/// NetworkManager's exit flag. Save or load failures at either step show the network error
	/// popup, and a push failure re-enables the button and hides the background. The connect popup
	/// is removed in every case.
	/// </summary>
	public void ErrorDone()
	{
		if( NetworkManager.instance._ack <= -50)
		{
			CreateExceptiionPopup( NetworkManager.instance.retMessage, NetworkManager.instance._exceptionExit );
		}
		else if( 	NetworkManager.instance._lastProcess == Ralratia.NetworkProcess.PutGameData ||
					NetworkManager.instance._lastProcess == Ralratia.NetworkProcess.PutGameDataConfirm )
		{
			CreateNetErrortPopup( NetworkManager.instance.retMessage );
		}
		else if( 	NetworkManager.instance._lastProcess == Ralratia.NetworkProcess.GetGameData ||
					NetworkManager.instance._lastProcess == Ralratia.NetworkProcess.GetGameDataConfirm )
		{
			CreateNetErrortPopup( NetworkManager.instance.retMessage );
		}
		else if( NetworkManager.instance._lastProcess == Ralratia.NetworkProcess.Set_Push )
		{
			IsPopup = false;
			
			m_PushButton[0].controlIsEnabled = true;
			
			m_BGPopup.active = false;
			m_BGPopup.transform.localPosition = new Vector3( 0, 0, -40 );
		}
		
		Destroy( ConnectPopup );
		ConnectPopup = null;
	}
	#endregion
}
