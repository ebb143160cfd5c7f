/*
 * Runs the main menu screen. On entry it works through a chain of one-time server requests: a
 * ticket grant, the day reward, class data, statistics and, on Android, the purchase item list.
 * While each request runs, a connect popup is shown, and at the end the chain asks the ad listener
 * for a gift. Every request goes through NetworkManager.CreateConnect with ReceiveDone and
 * ErrorDone as callbacks. Those callbacks branch on the last process, apply the result to MyInfo,
 * open a result popup and then destroy the connect popup. Update polls the open popups one per
 * frame and resumes the chain through RequestDayReward once none is open. PlayerPrefs flags keep
 * each step from repeating, and the menu buttons either load a scene or hand off to Menu.
 */
using System;
using UnityEngine;
using Ralratia;
using System.Collections.Generic;

/// <summary>
/// Acts as the scene's singleton. It owns every popup it creates and destroys each one once the
/// popup's Popup_Global reports Delete.
/// </summary>
public class Main : MonoBehaviour
{
	/// <summary>
	/// Shows gold and cash and holds the purchase popup. It is refreshed after every reward or
	/// purchase that changes MyInfo.Gold or MyInfo.Cash, and Escape handling checks its IAPPopup
	/// first.
	/// </summary>
	public GoldCash _GoldCash;
	public Menu		Menu;

	public UIButton		Button_Shop;
	public UIButton		Button_Inventory;
	public UIButton		Button_Party;
	public UIButton		Button_Skill;
	public UIButton		Button_Dongeon;
	public UIButton		Button_PvP;
	public UIButton		Button_Mercentary; // 용병 시스템
	public UIButton		Button_Mail;		// 메일 시스템
	public UIButton 	Button_Statistics;
	
	public GameObject	Button_Home;
	public GameObject	Button_CPI;
	public GameObject	Button_Menu;
	
	/// <summary>
	/// Dimming layer behind popups. SetPopupTransform turns it on, and each popup's close path or
	/// the end of RequestDayReward turns it off again.
	/// </summary>
	public GameObject	DarkPopup;
	public GameObject	Popup_Global_Prefab;
	public GameObject	Popup_Connect_Prefab;
	public GameObject	Popup_Excption_Prefab;
	public GameObject 	Popup_Exit_Prefab;

	/// <summary>
	/// Non-null while a server request is running. Update returns early while it exists, so no
	/// other popup is handled and Escape is ignored.
	/// </summary>
	GameObject			ConnectPopup;
	/// <summary>
	/// Each of these fields is non-null while its popup is open. Update handles at most one of them
	/// per frame, in a fixed order, and returns.
	/// </summary>
	GameObject			NetErrorPopup;
	GameObject	 		DeletePopup;
	GameObject	 		DayRewardPopup;
	GameObject	 		CPIRewardPopup;
	GameObject 			TicketPopup;
	GameObject 			FullInvenPopup;
	GameObject			ExcptionPopup;
	GameObject 			ExitPopup;
	GameObject			NoPlayInfoPopup;
	GameObject			SuccessPlayInfoPopup;
	GameObject			DisablePlayInfoPopup;
	GameObject			FailPlayInfoPopup;
	GameObject 			NotCreateFilePopup;
	GameObject 			LoginPopup;
	GameObject 			SuccessBuyPoupup;
	
	/// <summary>
	/// Makes sure the gift request in RequestDayReward is sent at most once per Init.
	/// </summary>
	private bool m_bShowCommunity = false;
	private bool m_bCPIChecked = false;
	
	public static Main instance = null;
	
	/// <summary>
	/// These three flags form the statistics step of the startup chain. Check means a send is due,
	/// Send means the step has started, and Recieve means a reply, an error or an earlier send has
	/// finished it. The gift request waits until both Send and Recieve are true.
	/// </summary>
	bool CheckStatistics;
	bool SendStatistics;
	bool RecieveStatistics;
	
	/// <summary>
	/// The current hour as a ten-digit yyyyMMddHH number. The digits have a fixed width and run
	/// from largest unit to smallest, so a later hour always gives a larger number and plain
	/// integer comparison works.
	/// </summary>
	private string _datetime;
	private ulong currenttime;
	DateTime time;
	
	/// <summary>
	/// Update does nothing until Init sets this. The Sel* methods clear it, so this screen stops
	/// polling popups once the player leaves it.
	/// </summary>
	bool IsInit;
	/// <summary>
	/// Created only on Android and iOS. On Android the same list reference is handed to
	/// NetworkManager._buyItemInfos, so the server fills the list this class reads by index in
	/// ReceiveDone.
	/// </summary>
	List<Ralratia.BuyItemInfo> IAPInfos;
	bool IsRequestItemList;
	
	/// <summary>
	/// Holds the Escape key-up state from the last frame that got past the Escape check. A key-up
	/// is acted on only when this is false, so a release in the frame Init runs is not taken as a
	/// press.
	/// </summary>
	bool Escape;
	
	void Awake()
	{
		// Set before anything else, so other objects can reach this instance through Main.instance
		// from the start.
		instance = this;
		if (NetworkManager.instance._connectInfo == null){}
		// 메일 받음 표시
  		if( NetworkManager.instance._connectInfo._mail <= 0 )
		{
	        Button_Mail.gameObject.transform.FindChild("NewMail").gameObject.SetActiveRecursively(false);
  		}
		
		
		// Only Android and iOS get a purchase list. Other vendors leave IAPInfos null and keep the
		// Home button.
		if (Settings.instance._vendor == Vendor.Android)
		{
			IAPInfos = new List<Ralratia.BuyItemInfo>();	
			Button_Home.SetActiveRecursively(false);
		}
		else if(Settings.instance._vendor == Vendor.iOS)
		{
			IAPInfos = new List<Ralratia.BuyItemInfo>();
			Button_Home.SetActiveRecursively(false);
			// iOS also hides the CPI button.
			Button_CPI.SetActiveRecursively(false);
		}
		
	}
	// Use this for initialization
	void Start ()
	{
	}
	
	/// <summary>
	/// Resets the per-entry state, hides the dimming layer at z -30 so it sits behind popups placed
	/// at z -50, and registers this object with the ad listener as the receiver of CPI results.
	/// </summary>
	public void Init()
	{
		m_bShowCommunity = false;
		m_bCPIChecked = false;
		
		CheckStatistics = false;
		SendStatistics = false;
		RecieveStatistics = false;
		
		DarkPopup.transform.localPosition = new Vector3(0,0,-30);
		DarkPopup.SetActiveRecursively(false);
		
		GameObject.Find("RalratiaADListener").GetComponent<RalratiaADListener>().m_CPIReciveOBJ = gameObject;
		
		Escape = Input.GetKeyUp(KeyCode.Escape);
		
		IsInit = true;
	}
	
	/// <summary>
	/// Entry point of the menu. It runs Init and then starts the startup chain with the first
	/// network step that is still pending, either the ticket request or RequestDayReward. After
	/// that it plays the menu animation and music and unlocks input. The chain continues through
	/// ReceiveDone, ErrorDone and Update.
	/// </summary>
	public void SetMenu()
	{
		Init();
		
		// PlayerPrefs.GetInt returns 0 for a missing key, so this file check runs only the first
		// time. If either save file is missing, the method stops here with the not-created popup,
		// and Update exits the game once that popup is dismissed.
		if(PlayerPrefs.GetInt("CheckFile") <= 0)
		{
			PlayerPrefs.SetInt("CheckFile", 1);
			if(MyInfo.instance.IsFileExist(MyInfo.instance.SlotNum) == false || StatisticsInfo.instance.IsFileExist() == false)
			{
				CreateNotCreateFilePopup();
				return;
			}
		}
		
		// Compared with the last send time plus the interval, both in the same yyyyMMddHH digit
		// form. Because of the fixed width, hour 09 of a day (…09) compares below hour 10 (…10).
		time = DateTime.Now;
		_datetime = time.ToString("yyyyMMddHH");
		currenttime = Convert.ToUInt64(_datetime);
		
		if(currenttime >= MyInfo.instance.SendStatisInfoTime_1 + MyInfo.instance.NextStatisInfoTime_1)
		{
			CheckStatistics = true;			
		}
		
		// The ticket step is flagged as done before the request is sent, so a failed request is
		// not retried on the next entry. When there is no ticket to collect, the chain goes
		// straight on to the day reward.
		if(PlayerPrefs.GetInt("GetTicket") <= 0)
		{
			if(NetworkManager.instance._connectInfo._entrance_Ticket > 0)
			{
				PlayerPrefs.SetInt("GetTicket", 1);
				
				NetworkManager.instance.CreateConnect(new NetworkManager.DoneDele(ReceiveDone),new NetworkManager.ErrorDele(ErrorDone),NetworkProcess.GetTicket);
				
				ConnectPopup = Instantiate(Popup_Connect_Prefab) as GameObject;
				ConnectPopup.GetComponentInChildren<Popup_Connect>().SetPopup(string.Empty);
				SetPopupTransform(ConnectPopup);
			}
			else
			{
				PlayerPrefs.SetInt("GetTicket", 1);
				RequestDayReward();	
			}
		}
		else
		{
			RequestDayReward();	
		}
		
		// This runs even when a request was just started, so the animation, music and unlocked
		// input begin while the connect popup is still up.
		animation.Play("ani_menu");
		
		InputManager.instance.Locked = false;
		BGMManager.instance.Play((int)BGMList.BGM_Menu, true);
	}
	
	void OnDestroy()
	{

	}
	
	
	// Update is called once per frame
	void Update ()
	{
		if (IsInit == false)
		{
			return;
		}
		
		// This check comes before the connect-popup check, so dismissing the missing-file popup
		// exits the game even while a request is running.
		if(NotCreateFilePopup != null && NotCreateFilePopup.GetComponentInChildren<Popup_Global>().Delete)
		{
			RalratiaADBinding.GameExit();
		}
		
		
		if (ConnectPopup != null)
		{
			return;	
		}
		
		
		if (ExitPopup != null)
		{
			if( ExitPopup.GetComponentInChildren<Popup_Global>().Delete )
			{
				// Yes on the exit popup loads GameStart. Any other answer just unlocks the input
				// that CreateExitPopup locked.
				if (ExitPopup.GetComponentInChildren<Popup_Global>().Result == Popup_Result.YES)
				{
					Utils.LoadLevelAsync("GameStart");
				}
				else
				{
					InputManager.instance.Locked = false;
				}
				Destroy(ExitPopup);
				ExitPopup = null;
			}
			return;
		}
		else
		{
			// Escape is ignored while a socket is open. An open purchase popup takes priority, and
			// CreateExitPopup then cancels that popup instead of opening the exit popup. On
			// Android, Escape acts like MenuButton, but only when no result popup is open and the
			// menu button is active. Other vendors open the exit popup.
			if (Escape == false && Input.GetKeyUp(KeyCode.Escape)) 
			{
				if (NetworkManager.instance._sock == null)
				{
					if (_GoldCash.IAPPopup != null)
					{
						if (NetworkManager.instance._sock == null)
						{
							CreateExitPopup();
						}
					}
					else if (Settings.instance._vendor == Vendor.Android)
					{
						if (_GoldCash.IAPPopup == null &&
							TicketPopup == null &&
							DayRewardPopup == null &&
							FullInvenPopup == null &&
							NoPlayInfoPopup == null &&
							CPIRewardPopup == null &&
							SuccessPlayInfoPopup == null &&
							DisablePlayInfoPopup == null &&
							LoginPopup == null &&
							NetErrorPopup == null &&
							ExcptionPopup == null &&
							SuccessBuyPoupup == null &&
							Button_Menu.active)
						{
							MenuButton();
						}
					}
					else
					{
						CreateExitPopup();
					}
				}
				// Returning here also skips the update of Escape below, so the stored state stays
				// as it was before this key-up.
				return;
			}
		}
		
		
		// Only frames that get past the popup and Escape checks above store the key state here.
		Escape =Input.GetKeyUp(KeyCode.Escape);
		
		// 티켓 지급 팝업
		if (TicketPopup != null)
		{
			// Closing the ticket popup takes over the day-reward step of the chain. With no reward
			// to collect, nothing is requested, and the chain resumes on a later frame through
			// RequestDayReward.
			if( TicketPopup.GetComponentInChildren<Popup_Global>().Delete )
			{
				DarkPopup.SetActiveRecursively(false);
				Destroy(TicketPopup);
				TicketPopup = null;
				
				// The day reward normally comes from RequestDayReward. After a ticket grant, it is
				// chained from here instead, and marked as asked for as RequestDayReward marks it.
				PlayerPrefs.SetInt("GetDayReward", 1);
				if (NetworkManager.instance._connectInfo._day_Reward > 0)
				{
					NetworkManager.instance.CreateConnect(new NetworkManager.DoneDele(ReceiveDone),new NetworkManager.ErrorDele(ErrorDone),NetworkProcess.DayRewardV2);
					
					ConnectPopup = Instantiate(Popup_Connect_Prefab) as GameObject;
					ConnectPopup.GetComponentInChildren<Popup_Connect>().SetPopup(string.Empty);
					SetPopupTransform(ConnectPopup);
				}
			}
			return;
		}
		
		// 출석 보상 팝업
		if (DayRewardPopup != null)
		{
			// Each result popup below follows the same pattern: once it reports Delete, it is
			// destroyed, its field is cleared and the dimming layer is hidden. Until then the
			// frame returns, so the chain waits.
			if( DayRewardPopup.GetComponentInChildren<Popup_Global>().Delete )
			{
				DarkPopup.SetActiveRecursively(false);
				Destroy(DayRewardPopup);
				DayRewardPopup = null;
			}
			return;
		}
		
		if (FullInvenPopup != null)
		{
			if( FullInvenPopup.GetComponentInChildren<Popup_Global>().Delete )
			{
				DarkPopup.SetActiveRecursively(false);
				Destroy(FullInvenPopup);
				FullInvenPopup = null;
			}
			return;
		}
		
		if (NoPlayInfoPopup != null)
		{
			if( NoPlayInfoPopup.GetComponentInChildren<Popup_Global>().Delete )
			{
				Destroy(NoPlayInfoPopup);
				NoPlayInfoPopup = null;
				DarkPopup.active = false;
			}
			return;
		}
		
		if (CPIRewardPopup != null)
		{
			if( CPIRewardPopup.GetComponentInChildren<Popup_Global>().Delete )
			{
				Destroy(CPIRewardPopup);
				CPIRewardPopup = null;
				DarkPopup.active = false;
			}
			return;
		}
		
		if (SuccessPlayInfoPopup != null)
		{
			if( SuccessPlayInfoPopup.GetComponentInChildren<Popup_Global>().Delete )
			{
				Destroy(SuccessPlayInfoPopup);
				SuccessPlayInfoPopup = null;
				DarkPopup.active = false;
			}
			return;
		}
		
		if (DisablePlayInfoPopup != null)
		{
			if( DisablePlayInfoPopup.GetComponentInChildren<Popup_Global>().Delete )
			{
				Destroy(DisablePlayInfoPopup);
				DisablePlayInfoPopup = null;
				DarkPopup.active = false;
			}
			return;
		}
		
		// 로그인 팝업
		if (LoginPopup != null)
		{
			if( LoginPopup.GetComponentInChildren<Popup_Global>().Delete )
			{
				// Yes asks the ad binding to start a login through the listener object. The popup
				// then closes whatever the answer.
				if (LoginPopup.GetComponentInChildren<Popup_Global>().Result == Popup_Result.YES)
				{
					RalratiaADBinding.requestRalratiaLiveLogin(GameObject.Find("RalratiaADListener"));
				}
				DarkPopup.SetActiveRecursively(false);
				Destroy(LoginPopup);
				LoginPopup = null;
			}
			return;
		}
		
		if (NetErrorPopup != null)
		{
			if( NetErrorPopup.GetComponentInChildren<Popup_Global>().Delete )
			{
				DarkPopup.SetActiveRecursively(false);
				Destroy(NetErrorPopup);
				NetErrorPopup = null;
			}
			return;
		}
		
		if (ExcptionPopup != null)
		{
			if( ExcptionPopup.GetComponentInChildren<Popup_Global>().Delete )
			{
				DarkPopup.SetActiveRecursively(false);
				Destroy(ExcptionPopup);
				ExcptionPopup = null;
			}
			return;
		}
		
		// 구매 성공 팝업
		if (SuccessBuyPoupup != null)
		{
			if( SuccessBuyPoupup.GetComponentInChildren<Popup_Global>().Delete )
			{
				Destroy(SuccessBuyPoupup);
				SuccessBuyPoupup = null;
				// Closing the purchase-success popup does not hide the dimming layer. It only
				// moves it to z 5, which is further back than its z -30 position from Init.
				DarkPopup.transform.localPosition = new Vector3(0,0,5);
			}
			return;
		}
		
		// On Android the item list is requested once per PlayerPrefs key, and the flag is set
		// right after the request is sent. While that request runs, the connect popup makes Update
		// return early, so the chain continues on a later frame.
		if (Settings.instance._vendor == Vendor.Android)
		{
			if (PlayerPrefs.GetInt("GetBuyItemListGB") <= 0)
			{
				NetworkManager.instance._buyItemInfos = IAPInfos;
				
				NetworkManager.instance.CreateConnect(new NetworkManager.DoneDele(ReceiveDone),new NetworkManager.ErrorDele(ErrorDone),NetworkProcess.GetBuyItemListGB);
				PlayerPrefs.SetInt("GetBuyItemListGB", 1);
				ConnectPopup = Instantiate(Popup_Connect_Prefab) as GameObject;
				ConnectPopup.GetComponentInChildren<Popup_Connect>().SetPopup(string.Empty);
				SetPopupTransform(ConnectPopup);
			}
			// Once the list has been asked for, the startup chain below goes on, as on the other vendors.
			else
			{
				IsRequestItemList = true;
			}
		}
		else
		{
			IsRequestItemList = true;
		}
		
		// Once this is set, RequestDayReward runs on every frame that has no open popup. Its
		// PlayerPrefs flags and state flags make each network step fire at most once, so later
		// calls only hide the dimming layer and unlock input.
		if (IsRequestItemList == true)
		{
			RequestDayReward();
		}
	}
	
	public void TouchDown(int fingerId, InputManager.TouchInfo touch)
	{
	    
	}
	
	public void TouchMove(int fingerId, InputManager.TouchInfo touch)
	{

	}
	
	public void TouchUp(int fingerId, InputManager.TouchInfo touch)
	{
	}
	
	public void TouchCancel(int fingerId, InputManager.TouchInfo touch)
	{
	  
	}
	
	
	/// <summary>
	/// Continues the startup chain: the day reward, then class data, then statistics when due, then
	/// the gift request. Each step that sends a request returns right away, and the chain resumes
	/// from Update once the reply has closed the connect popup. The flag for each step is set
	/// before its request is sent.
	/// </summary>
	void RequestDayReward()
	{
		// 일일 보상 입니다.
		if (PlayerPrefs.GetInt("GetDayReward") <= 0)
		{
			PlayerPrefs.SetInt("GetDayReward", 1);
			
			// A zero day-reward count in the connect info skips the request, but the flag stays
			// set, so no request is made later from this path.
			if (NetworkManager.instance._connectInfo._day_Reward > 0)
			{
				InputManager.instance.Locked = true;
				NetworkManager.instance.CreateConnect(new NetworkManager.DoneDele(ReceiveDone),new NetworkManager.ErrorDele(ErrorDone),NetworkProcess.DayRewardV2);
				
				ConnectPopup = Instantiate(Popup_Connect_Prefab) as GameObject;
				ConnectPopup.GetComponentInChildren<Popup_Connect>().SetPopup(string.Empty);
				SetPopupTransform(ConnectPopup);
				return;
			}
		}
		
		
		// 클래스 보상
		if (PlayerPrefs.GetInt("SendClassData") <= 0)
		{
			PlayerPrefs.SetInt("SendClassData", 1);
			
			NetworkManager.instance.CreateConnect(new NetworkManager.DoneDele(ReceiveDone),new NetworkManager.ErrorDele(ErrorDone),NetworkProcess.PutClassData);
			
			ConnectPopup = Instantiate(Popup_Connect_Prefab) as GameObject;
			ConnectPopup.GetComponentInChildren<Popup_Connect>().SetPopup(string.Empty);
			SetPopupTransform(ConnectPopup);
			return;
		}
		

		// 유저 정보를 보냅니다.
		if (CheckStatistics == true)
		{
			// When the Statistics pref is already set, this step is counted as both sent and
			// received without any request, which lets the gift request go ahead.
			if (PlayerPrefs.GetInt("Statistics") <= 0)
			{
				CheckStatistics = false;
				SendStatistics = true;
				
				
				// The NONE kind marks the automatic upload. PlayInfoButton sends SHOW, and
				// ReceiveDone and ErrorDone both branch on that kind.
				NetworkManager.instance.CreateConnect(new NetworkManager.DoneDele(ReceiveDone),new NetworkManager.ErrorDele(ErrorDone),NetworkProcess.Statistics,(byte)StatisticsKind.NONE);
			
				ConnectPopup = Instantiate(Popup_Connect_Prefab) as GameObject;
				ConnectPopup.GetComponentInChildren<Popup_Connect>().SetPopup(string.Empty);
				SetPopupTransform(ConnectPopup);
				return;
			}
			else
			{
				CheckStatistics = false;
				SendStatistics = true;
				RecieveStatistics = true;
			}
			
		}

		// The gift request waits until statistics have finished, whether by success, by error or
		// because they were skipped. The listener's reply comes back through CreateCPIRewardPopup,
		// because Init registered this object as the receiver.
		if (SendStatistics == true && RecieveStatistics == true && m_bCPIChecked == false)
		{
			m_bCPIChecked = true;
			RalratiaADBinding.requestRalratiaGift(GameObject.Find("RalratiaADListener"));	
		}
		
		
		if (DarkPopup.active == true)
		{
			DarkPopup.active = false;
		}
		
		if (InputManager.instance.Locked == true)
		{
			InputManager.instance.Locked = false;	
		}
	}
	
	
	/// <summary>
	/// When a purchase popup is open, Escape cancels that popup instead. Otherwise this opens the
	/// Yes/No exit popup, placed like SetPopupTransform places popups but without the dimming
	/// layer, and locks input until Update handles the answer.
	/// </summary>
	public void CreateExitPopup()
	{
		if (_GoldCash.IAPPopup != null)
		{
			_GoldCash.IAPPopup.GetComponentInChildren<Popup_IAP>().CancelButton();
		}
		else
		{
			SFXManager.instance.PlaySound((int)SFXList.SFX_Cancel);
				
			ExitPopup = Instantiate(Popup_Exit_Prefab) as GameObject;
			ExitPopup.GetComponentInChildren<Popup_Global>().SetPopup(
				StringManager.instance.GetString(StringNum.Head_Notice),
				StringManager.instance.GetString(StringNum.Select_Menu),
				Popup_Type.SELECT);
			
			ExitPopup.transform.parent = transform;
			ExitPopup.transform.localScale = new Vector3(1, 1, 1);
			ExitPopup.transform.localPosition = new Vector3(0, 0, -50);
	
			InputManager.instance.Locked = true;
		}
	}
	
	/// <summary>
	/// A reward of zero or less shows the no-reward text. Otherwise the amount is formatted into
	/// the reward text.
	/// </summary>
	void CreateDayRewardPopup(int reward)
	{
		string msg;
		
		if (reward <= 0)
		{
			msg = StringManager.instance.GetString(StringNum.No_DayReward);
		}
		else
		{
			msg = string.Format(StringManager.instance.GetString(StringNum.Get_DayReward), reward);
		}
		DayRewardPopup = Instantiate(Popup_Global_Prefab) as GameObject;
		DayRewardPopup.GetComponentInChildren<Popup_Global>().SetPopup(StringManager.instance.GetString(StringNum.Head_DayReward),msg,Popup_Type.Yes);
		SetPopupTransform(DayRewardPopup);
	}
	
	/// <summary>
	/// The today and tomorrow labels read gold when the matching flag is true and cash otherwise.
	/// The message also shows the current streak count and the next day's count.
	/// </summary>
	void CreateDayReward_V2_Popup(bool todaygold, bool tomorrowgold, int today_rwd, int tomorrow_rwd)
	{
		string msg = string.Empty;
		
		if (today_rwd <= 0)
		{
			msg = StringManager.instance.GetString(StringNum.No_DayReward);
		}
		else
		{
			string todaytype;
			string tomorrowtype;
			
			if (todaygold == true)
			{
				todaytype = StringManager.instance.GetString(StringNum.Gold);
			}
			else
			{
				todaytype = StringManager.instance.GetString(StringNum.Cash);
			}
			
			if (tomorrowgold == true)
			{
				tomorrowtype = StringManager.instance.GetString(StringNum.Gold);
			}
			else
			{
				tomorrowtype = StringManager.instance.GetString(StringNum.Cash);
			}
			
			
			// The streak runs from 1 to 10 and then starts over. For example, a count of 3 gives
			// next day 4, and a count of 10 gives 11, which wraps to 1.
			int nextday = NetworkManager.instance._continue_num + 1;
			if (nextday > 10){ nextday = 1; }
			
			msg = string.Format(StringManager.instance.GetString(StringNum.Get_DayReward),
						  		NetworkManager.instance._continue_num,
						  		today_rwd,
						  		todaytype,
								nextday,
								tomorrow_rwd,
								tomorrowtype);
		}
		DayRewardPopup = Instantiate(Popup_Global_Prefab) as GameObject;
		DayRewardPopup.GetComponentInChildren<Popup_Global>().SetPopup(StringManager.instance.GetString(StringNum.Head_DayReward),msg,Popup_Type.Yes);
		SetPopupTransform(DayRewardPopup);
	}

	/// <summary>
	/// Names item 200 in the gift text. This is the same item ReceiveDone adds to the inventory for
	/// a ticket grant.
	/// </summary>
	void CreateGetTicketPopup()
	{
		Item item = ItemManager.instance.GetItem(200);
		
		string msg;
		
		msg = string.Format(StringManager.instance.GetString(StringNum.Get_Gift), item.Name);
		
		TicketPopup = Instantiate(Popup_Global_Prefab) as GameObject;
		TicketPopup.GetComponentInChildren<Popup_Global>().SetPopup(StringManager.instance.GetString(StringNum.Head_Gift),msg,Popup_Type.Yes);
		SetPopupTransform(TicketPopup);
	}
	
	void CreateFullInvenPopup()
	{
		Item item = ItemManager.instance.GetItem(200);
		
		string msg;
		// The template receives the name of the Etc inventory tab and then the ticket item's name
		// twice.
		msg = string.Format(StringManager.instance.GetString(StringNum.InvenFull_Ticket), 
						   StringManager.instance.GetString(StringNum.Etc), 
						   item.Name,
						   item.Name);
		
		FullInvenPopup = Instantiate(Popup_Global_Prefab) as GameObject;
		FullInvenPopup.GetComponentInChildren<Popup_Global>().SetPopup(StringManager.instance.GetString(StringNum.Head_Gift),msg,Popup_Type.Yes);
		SetPopupTransform(FullInvenPopup);
	}
	
	void CreateNoPlayDataPopup()
	{
		NoPlayInfoPopup = Instantiate(Popup_Global_Prefab) as GameObject;
		NoPlayInfoPopup.GetComponentInChildren<Popup_Global>().SetPopup(StringManager.instance.GetString(StringNum.Head_Notice),
				StringManager.instance.GetString(StringNum.No_PlayDate), Popup_Type.Yes);
		
		SetPopupTransform(NoPlayInfoPopup);
	}
	
	void CreateSuccessPlayDataPopup()
	{
		// Puts the new interval, stored by ReceiveDone just before this call, into the success
		// text.
		string msg = string.Format(StringManager.instance.GetString(StringNum.Success_PlayDate), MyInfo.instance.NextStatisInfoTime_2);

		SuccessPlayInfoPopup = Instantiate(Popup_Global_Prefab) as GameObject;
		SuccessPlayInfoPopup.GetComponentInChildren<Popup_Global>().SetPopup(StringManager.instance.GetString(StringNum.Head_Notice),
					msg, Popup_Type.Yes);
					
		SetPopupTransform(SuccessPlayInfoPopup);
		
	}
	
	/// <summary>
	/// time is the remaining wait that PlayInfoButton computed in the yyyyMMddHH digit form. It is
	/// shown next to the interval.
	/// </summary>
	void CreateDisablePlayDataPopup(ulong time)
	{
		string msg = string.Format(StringManager.instance.GetString(StringNum.Fail_Reg_UserInfo),
					MyInfo.instance.NextStatisInfoTime_2, time);
		
		DisablePlayInfoPopup = Instantiate(Popup_Global_Prefab) as GameObject;
		DisablePlayInfoPopup.GetComponentInChildren<Popup_Global>().SetPopup(StringManager.instance.GetString(StringNum.Head_Notice),
					msg, Popup_Type.Yes);
		
		SetPopupTransform(DisablePlayInfoPopup);
	}
	
	void CreateConnectPopup()
	{
		ConnectPopup = Instantiate(Popup_Connect_Prefab) as GameObject;
		ConnectPopup.GetComponentInChildren<Popup_Connect>().SetPopup(string.Empty);
		SetPopupTransform(ConnectPopup);
	}
	
	void CreateNetErrorPopup(string errormassage)
	{
		NetErrorPopup = Instantiate(Popup_Global_Prefab) as GameObject;
		NetErrorPopup.GetComponentInChildren<Popup_Global>().SetPopup(StringManager.instance.GetString(StringNum.Head_NetError),errormassage,Popup_Type.Yes);
		SetPopupTransform(NetErrorPopup);
	}
	
	/// <summary>
	/// The exit flag from NetworkManager goes on to Popup_Exception, which decides what closing the
	/// popup does.
	/// </summary>
	void CreateExceptiionPopup(string errormassage, bool exit)
	{
		ExcptionPopup = Instantiate(Popup_Excption_Prefab) as GameObject;
		ExcptionPopup.GetComponentInChildren<Popup_Exception>().SetPopup(
			StringManager.instance.GetString(StringNum.Head_NetError), errormassage, Popup_Type.Yes, exit);
		SetPopupTransform(ExcptionPopup);
	}
	
	
	void CreateNotCreateFilePopup()
	{
		NotCreateFilePopup = Instantiate(Popup_Global_Prefab) as GameObject;
		NotCreateFilePopup.GetComponentInChildren<Popup_Global>().SetPopup(
			StringManager.instance.GetString(StringNum.Head_Notice), 
			StringManager.instance.GetString(StringNum.Fail_Create_File), 
			Popup_Type.Yes);
			
		SetPopupTransform(NotCreateFilePopup);
	}
	
	void CreateLoginPopup()
	{
		LoginPopup = Instantiate(Popup_Global_Prefab) as GameObject;
		LoginPopup.GetComponentInChildren<Popup_Global>().SetPopup(
			StringManager.instance.GetString(StringNum.Head_Notice), 
			StringManager.instance.GetString(StringNum.Select_GL_Login), 
			Popup_Type.SELECT);
		
		SetPopupTransform(LoginPopup);
	}
	
	/// <summary>
	/// Every popup is a child of this object, at unit scale and at z -50, which puts it in front of
	/// the dimming layer at z -30. Calling this also turns the dimming layer on.
	/// </summary>
	void SetPopupTransform(GameObject popup)
	{
		DarkPopup.SetActiveRecursively(true);
		
		popup.transform.parent = transform;
		popup.transform.localScale = new Vector3(1, 1, 1);
		popup.transform.localPosition = new Vector3(0, 0, -50);
	}
	
	private void GetMoreStarButton()
	{
		RalratiaADBinding.ShowOfferScreen();
	}
	
	/// <summary>
	/// Each Sel* button locks input and clears IsInit. Low-end devices load a separate scene, while
	/// other devices store the chosen menu under SelectMenu and let Menu switch views inside this
	/// scene.
	/// </summary>
	public void SelPlay()
	{
		SFXManager.instance.PlaySound((int)SFXList.SFX_Select);
		InputManager.instance.Locked = true;
		
		if (Settings.instance._lowdevice == true)
		{
			Utils.LoadLevelAsync("SelectStage");
		}
		else
		{
			PlayerPrefs.SetInt("SelectMenu",(int)Ralratia.Menu.DUNGEON);
			Menu.SetMenu();
		}
		IsInit = false;
	}
	
	public void SelParty()
	{
		SFXManager.instance.PlaySound((int)SFXList.SFX_Select);
		InputManager.instance.Locked = true;
		
		if (Settings.instance._lowdevice == true)
		{
			Utils.LoadLevelAsync("Party");
		}
		else
		{	
			PlayerPrefs.SetInt("SelectMenu",(int)Ralratia.Menu.PARTY);
			Menu.SetMenu();
		}
		IsInit = false;
	}
	
	public void SelSkill()
	{
		SFXManager.instance.PlaySound((int)SFXList.SFX_Select);
		InputManager.instance.Locked = true;
		
		if (Settings.instance._lowdevice == true)
		{
			Utils.LoadLevelAsync("SkillTree");
		}
		else
		{
			PlayerPrefs.SetInt("SelectMenu",(int)Ralratia.Menu.SKILL);
			Menu.SetMenu();
		}
		IsInit = false;
	}
	
	public void SelShop()
	{
		SFXManager.instance.PlaySound((int)SFXList.SFX_Select);
		InputManager.instance.Locked = true;
		
		if (Settings.instance._lowdevice == true)
		{
			Utils.LoadLevelAsync("Shop");
		}
		else
		{
			PlayerPrefs.SetInt("SelectMenu",(int)Ralratia.Menu.SHOP);
			Menu.SetMenu();
		}
		IsInit = false;
	}
	
	public void SelInven()
	{
		SFXManager.instance.PlaySound((int)SFXList.SFX_Select);
		InputManager.instance.Locked = true;
		
		if (Settings.instance._lowdevice == true)
		{
			Utils.LoadLevelAsync("Inventory");
			}
		else
		{
			PlayerPrefs.SetInt("SelectMenu",(int)Ralratia.Menu.INVEN);
			Menu.SetMenu();
		}
		IsInit = false;
	}
	
	public void SelNetwork()
	{
		SFXManager.instance.PlaySound((int)SFXList.SFX_Select);
	}
	
	public void SelDungeon()
	{	
		SFXManager.instance.PlaySound((int)SFXList.SFX_Select);
		Utils.LoadLevelAsync("SelectDungeon");
		InputManager.instance.Locked = true;
	}
	
	public void SelPvP()
	{
		SFXManager.instance.PlaySound((int)SFXList.SFX_Select);
		InputManager.instance.Locked = true;
		
		Utils.LoadLevelAsync("PvP");
	}
	
	/// <summary>
	/// On the emulator the login check is skipped. Otherwise a player who is not logged in gets the
	/// login popup instead of the scene change, and input stays unlocked.
	/// </summary>
	public void SelMercentary()
	{
		SFXManager.instance.PlaySound((int)SFXList.SFX_Select);

		if (Settings.instance._emulater == true)
		{
			InputManager.instance.Locked = true;
			Utils.LoadLevelAsync("PartyFriend");

			return;
		}
		
		if(RalratiaADBinding.isRalratiaLiveLogined()==0)
		{
			CreateLoginPopup();
		}else{
			InputManager.instance.Locked = true;
			Utils.LoadLevelAsync("PartyFriend");
		}
	}
	
	public void SelMail()
	{
		Utils.LoadLevelAsync("NetworkMail");
	}

	
	/// <summary>
	/// Does nothing while a socket is open. Otherwise it resets the save slot to 0 and returns to
	/// GameStart.
	/// </summary>
	public void MenuButton()
	{	
		if (NetworkManager.instance._sock != null)
		{
			return;
		}

		SFXManager.instance.PlaySound((int)SFXList.SFX_Cancel);
		InputManager.instance.Locked = true;
		
		MyInfo.instance.SlotNum = 0;
		Utils.LoadLevelAsync("GameStart");
	}
	
	public void HomeButton()
	{
		UnityEngine.Application.OpenURL("http://home.example");
	}

	public void LiveButton()
	{
		if(RalratiaADBinding.isRalratiaLiveLogined()==0)
		{
			CreateLoginPopup();
		} else {
			RalratiaADBinding.requestRalratiaLiveOpen(GameObject.Find("RalratiaADListener"));
		}
	}
	
	/// <summary>
	/// The play-info request is sent only after the stored interval has passed since the last send.
	/// Otherwise the popup shows the remaining gap, taken as Send plus Next minus the current hour
	/// number. For example, with Send plus Next at X and the current value at X minus 3, the popup
	/// shows 3.
	/// </summary>
	public void PlayInfoButton()
	{
		time = DateTime.Now;
		_datetime = time.ToString("yyyyMMddHH");
		currenttime = Convert.ToUInt64(_datetime);
		
		if(currenttime >= MyInfo.instance.SendStatisInfoTime_2 + MyInfo.instance.NextStatisInfoTime_2)
		{
			NetworkManager.instance.CreateConnect(new NetworkManager.DoneDele(ReceiveDone),new NetworkManager.ErrorDele(ErrorDone),NetworkProcess.Statistics,(byte)StatisticsKind.SHOW);
		
			ConnectPopup = Instantiate(Popup_Connect_Prefab) as GameObject;
			ConnectPopup.GetComponentInChildren<Popup_Connect>().SetPopup(StringManager.instance.GetString(StringNum.Request_PlayDate));
			
			SetPopupTransform(ConnectPopup);
		}
		else
		{
			ulong time = MyInfo.instance.SendStatisInfoTime_2 + MyInfo.instance.NextStatisInfoTime_2 - currenttime;
			
			CreateDisablePlayDataPopup(time);
		}
	}
	
	/// <summary>
	/// Restores input and enables the dungeon, PvP, mercenary and mail buttons, and hides the menu
	/// button.
	/// </summary>
	public void Event_NetWork_End()
	{
		InputManager.instance.Locked = false;
		
		Button_Menu.SetActiveRecursively(false);
		
		Button_Dongeon.controlIsEnabled = true;
		Button_PvP.controlIsEnabled = true;
		Button_Mercentary.controlIsEnabled = true;
		Button_Mail.controlIsEnabled = true;
	}
	
	/// <summary>
	/// Restores input, hides the dimming layer and enables the shop, inventory, party and skill
	/// buttons.
	/// </summary>
	public void Event_Menu_End()
	{
		InputManager.instance.Locked = false;
		DarkPopup.SetActiveRecursively(false);

		Button_Shop.controlIsEnabled = true;
		Button_Inventory.controlIsEnabled = true;
		Button_Party.controlIsEnabled = true;
		Button_Skill.controlIsEnabled = true;
	}	
	
	/// <summary>
	/// Success callback for every CreateConnect in this class. It branches on
	/// NetworkManager._lastProcess, applies the reply to MyInfo and statistics, and opens the
	/// matching result popup. Whatever the branch, it destroys the connect popup at the end, which
	/// lets Update continue.
	/// </summary>
	public void ReceiveDone() 
	{
		if (NetworkManager.instance._lastProcess == NetworkProcess.Cash)
		{
			_GoldCash.Refresh();
		}
		else if (NetworkManager.instance._lastProcess == NetworkProcess.GetTicketConfirm)
		{
			// With a full Etc backpack, the ticket is not added and only the full-inventory popup
			// appears. Otherwise a copy of item 200 with the server's ticket count is added and
			// the slot is saved.
			if (MyInfo.instance.IsFullBackpack(MyInfo.InventoryType.Etc))
			{
				CreateFullInvenPopup();
			}
			else
			{
				Item item = ItemManager.instance.GetItem(200).Copy();
				item.BundleCount = NetworkManager.instance._ticketCnt;
				
				MyInfo.instance.AddItem(item);
				ALVIVEXPlayerPrefs.instance.Save(MyInfo.instance.SlotNum);
				
				CreateGetTicketPopup();
			}
		}
		else if (NetworkManager.instance._lastProcess == NetworkProcess.DayReward)
		{
			int reward = NetworkManager.instance._day_Reward;
			
			if (NetworkManager.instance._day_Reward > 0)
			{
				MyInfo.instance.Gold += (uint)reward;
				StatisticsInfo.instance.Get_Gold_Etc(reward);

				_GoldCash.Refresh();
				CreateDayRewardPopup(reward);
			}
			else
			{
				DarkPopup.SetActiveRecursively(false);
				InputManager.instance.Locked = false;	
			}
		}
		else if (NetworkManager.instance._lastProcess == NetworkProcess.DayRewardV2)
		{
			bool todaygold = true;
			bool tommorowgold = true;
			
			int today_rwd = 0;
			int tomorrow_rwd = 0;
			
			// Each day is either gold or star. Gold wins when it is positive, and otherwise the
			// star amount is used. For example, gold 0 and star 5 give a cash label with amount 5.
			if (NetworkManager.instance._today_Reward_gold > 0)
			{
				todaygold = true;
				today_rwd = NetworkManager.instance._today_Reward_gold;
			}
			else
			{
				todaygold = false;
				today_rwd = NetworkManager.instance._today_Reward_star;
			}
			
			if (NetworkManager.instance._tomorrow_Reward_gold > 0)
			{
				tommorowgold = true;
				tomorrow_rwd = NetworkManager.instance._tomorrow_Reward_gold;
			}
			else
			{
				tommorowgold = false;
				tomorrow_rwd = NetworkManager.instance._tomorrow_Reward_star;
			}
			
			// Gold Reward
			
			if (NetworkManager.instance._today_Reward_gold > 0)
			{
				StatisticsInfo.instance.Get_Gold_Etc(today_rwd);
				MyInfo.instance.Gold += (uint)today_rwd;
				_GoldCash.Refresh();
				CreateDayReward_V2_Popup(todaygold, tommorowgold, today_rwd, tomorrow_rwd);
			}
			else if (NetworkManager.instance._today_Reward_star > 0)
			{
				// Star rewards are not added locally. Cash is overwritten with the server's total
				// from the connect info.
				MyInfo.instance.Cash = (uint)NetworkManager.instance._connectInfo._cash;
				_GoldCash.Refresh();
				CreateDayReward_V2_Popup(todaygold, tommorowgold, today_rwd, tomorrow_rwd);
			}
			// nothing Reward
			else
			{
				DarkPopup.SetActiveRecursively(false);
				InputManager.instance.Locked = false;	
			}
		}
		else if (NetworkManager.instance._lastProcess == NetworkProcess.Statistics)
		{
			// 유저정보 전달
			DarkPopup.active = false;
			// Success on either kind finishes the statistics step. For the NONE kind, the pref
			// flag also stops later entries from sending again.
			RecieveStatistics = true;
			
			if (NetworkManager.instance._statistics == (byte)StatisticsKind.NONE)
			{
				// 보냈으면 플레이어 프랩에 보냈다고 설정
				PlayerPrefs.SetInt("Statistics", 1);
				
				// 데이타 업데이트
				MyInfo.instance.NextStatisInfoTime_1 = NetworkManager.instance._nextstatisInfotime;
			}
			else
			{
				MyInfo.instance.NextStatisInfoTime_2 = NetworkManager.instance._nextstatisInfotime;
				
				CreateSuccessPlayDataPopup();
			}	
		}
		else if (NetworkManager.instance._lastProcess == NetworkProcess.GetBuyItemListGB)
		{
			SetItemList();	
		}
		else if (NetworkManager.instance._lastProcess == NetworkProcess.BuyItemGB)
		{
			MyInfo.instance._last_buy_seq = (uint)NetworkManager.instance._itemSeq;
			
			// itemNum must point at an IAPInfos entry, as OnPurchasesComplete sets it. Type 0 sets
			// cash to the server's total, and type 1 adds the entry's item code to gold as the
			// amount. Afterwards itemNum goes back to -1.
			if (IAPInfos[itemNum]._type == 0)
			{
				MyInfo.instance.Cash = (uint)NetworkManager.instance._cashInfo;
				StatisticsInfo.instance.Get_Cash_Buy(NetworkManager.instance._useCashVal);
			}
			else if (IAPInfos[itemNum]._type == 1)
			{
				MyInfo.instance.Gold += (uint)IAPInfos[itemNum]._item_code;
				StatisticsInfo.instance.Get_Gold_Buy(IAPInfos[itemNum]._item_code);
			}
			
			CreateSuccessBuyPopup();
			
			if (_GoldCash != null)
			{
				_GoldCash.Refresh();
			}
			itemNum = -1;
		}
		else 
		{
			DarkPopup.SetActiveRecursively(false);
		}
		
		Destroy(ConnectPopup);
		ConnectPopup = null;
	}		
	
	/// <summary>
	/// Error callback that pairs with ReceiveDone. A ticket failure simply unlocks input, and an
	/// ack at or below the exception threshold shows the exception popup. A failed play-info
	/// request shows the network error, while a failed automatic upload still counts as received,
	/// so the gift step can go on.
	/// </summary>
	public void ErrorDone()
	{
		if (NetworkManager.instance._lastProcess == NetworkProcess.GetTicket)
		{
			DarkPopup.SetActiveRecursively(false);
			InputManager.instance.Locked = false;
		}
		else if(NetworkManager.instance._ack <= (int)Network.PU_Packet.ACK_EXCEPTION_MESSAGE)
		{
			CreateExceptiionPopup(NetworkManager.instance.retMessage, NetworkManager.instance._exceptionExit);
		}
		else if (NetworkManager.instance._lastProcess == NetworkProcess.Statistics)
		{
			if (NetworkManager.instance._statistics == (byte)StatisticsKind.SHOW)
			{
				CreateNetErrorPopup(NetworkManager.instance.retMessage);
			}
			else
			{
				RecieveStatistics = true;
				DarkPopup.SetActiveRecursively(false);
			}
		}
		else 
		{
			DarkPopup.SetActiveRecursively(false);
			InputManager.instance.Locked = false;
		}
		
		Destroy(ConnectPopup);
		ConnectPopup = null;
	}
	

	/// <summary>
	/// Called with the gold and star amounts as text. It shows them in the CPI reward popup and
	/// refreshes the gold and cash display.
	/// </summary>
	public void CreateCPIRewardPopup(string strGOLD, string strSTAR)
	{
		string headLine = StringManager.instance.GetString(StringNum.CPI_REWARD_TITLE);
		string msg = string.Format(StringManager.instance.GetString(StringNum.CPI_REWARD_BODY), strGOLD, strSTAR);
		
		CPIRewardPopup = Instantiate(Popup_Global_Prefab) as GameObject;
		CPIRewardPopup.GetComponentInChildren<Popup_Global>().SetPopup(headLine, msg, Popup_Type.Yes);
		
		SetPopupTransform(CPIRewardPopup);
		
		// 강제 갱신
		_GoldCash.Refresh();
	}
	
	/// <summary>
	/// A pause stops game time. On resume, game time returns to the scale stored in MyInfo.
	/// </summary>
	private void OnApplicationPause(bool pause)
	{
		if (pause)
		{
			Time.timeScale = 0.0f;
		}
		else
		{
			Time.timeScale = MyInfo.instance.CurTimeScale;
			BGMManager.instance.Pause();
		}
	}
			
	/// <summary>
	/// Closes the item-list step after the list has filled IAPInfos through the shared reference.
	/// </summary>
	public void SetItemList()
	{
		DarkPopup.SetActiveRecursively(false);
		InputManager.instance.Locked = false;
	}
	
	
	/// <summary>
	/// Index into IAPInfos of the item being bought, or -1 when none is selected.
	/// </summary>
	int itemNum = -1;
	
	/// <summary>
	/// Picks the first entry whose pay code contains the given name. If nothing matches, itemNum
	/// stays -1.
	/// </summary>
	public void OnPurchasesComplete(string name)
	{
		itemNum = -1;
		
		for (int i = 0; i < IAPInfos.Count; i++)
		{
			if (IAPInfos[i]._pay_code.Contains(name) == true)
			{
				itemNum = i;
				break;
			}	
		}
	}
	
	/// <summary>
	/// Sends the purchase to the server with the selected item's sequence number and clears the
	/// item id held by the iOS purchase listener. ReceiveDone handles the reply under BuyItemGB.
	/// </summary>
	void Item_Purchases()
	{
		NetworkManager.instance.CreateConnect(new NetworkManager.DoneDele(ReceiveDone),new NetworkManager.ErrorDele(ErrorDone),NetworkProcess.BuyItemGB,IAPInfos[itemNum]._buy_item_seq);

		GameObject gv = GameObject.Find("RalratiaiOSIAPListener");
		
		gv.GetComponent<RalratiaiOSIAPListener>().StrItemID = string.Empty;
		
		CreateConnectPopup();
	}
	
	void CreateSuccessBuyPopup()
	{
		SuccessBuyPoupup = Instantiate(Popup_Global_Prefab) as GameObject;
		SuccessBuyPoupup.GetComponentInChildren<Popup_Global>().SetPopup(
			StringManager.instance.GetString(StringNum.Head_Item_Buy), 
			StringManager.instance.GetString(StringNum.Success_ItemBuy), 
			Popup_Type.Yes);
			
		SetPopupTransform(SuccessBuyPoupup);
	}
}
