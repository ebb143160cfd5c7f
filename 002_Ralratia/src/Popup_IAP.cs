/*
 * Runs an in-game currency shop window. It pauses the game, asks the server for the item list and
 * fills the slots with items of the chosen Type. It then walks the player through choosing an
 * item, confirming it, buying it from a store and registering the purchase with the server. Server
 * replies come back through ReceiveDone and ErrorDone, which branch on NetworkManager's last
 * process, while native store listeners report back through the public purchase callbacks. Only
 * one popup is open at a time, and Update polls it each frame, acting once it is flagged for
 * deletion. SetItemType must run before Start, because Start and SetItemList both read Type.
 */
using UnityEngine;
using System.Collections.Generic;
using Ralratia;

public class Popup_IAP : MonoBehaviour
{
	
	/// <summary>
	/// Each slot has Gold, Cash, Bonus and Count_Number children, looked up by name. Slot i shows
	/// SelInfos[i], and slots beyond the filled count are deactivated.
	/// </summary>
	public GameObject[] Slots;

	public GameObject		Button_CPI;
	
	
	public GameObject		Popup_Connect_Prefab;
	public GameObject		Popup_Excption_Prefab;
	public GameObject		Popup_Global_Prefab;
	public GameObject		DarkPopup;
	public SpriteText		Head;
	public SpriteText		Info_Text;
	public SpriteText		Money_Text;
	public SpriteNumber		Info_Price;
	
	/// <summary>
	/// Each of these is non-null only while its popup is open. Update checks them in a fixed order
	/// and handles only the first one it finds.
	/// </summary>
	GameObject				BuySelectPopup;
	GameObject				BuyPopup;
	/// <summary>
	/// While this is non-null, Update returns at once. ReceiveDone, ErrorDone and the iOS callbacks
	/// destroy it and clear it.
	/// </summary>
	public GameObject		ConnectPopup;
	GameObject				NetErrorPopup;
	GameObject				ExcptionPopup;
	GameObject				SelectBuyPoupup;
	GameObject				SelectBuyConfirmPoupup;
	GameObject				SuccessBuyPoupup;
	
	/// <summary>
	/// Index into SelInfos, or -1 for no selection, in which case CreateSelectBuyPopup does
	/// nothing.
	/// </summary>
	int					SelNum = -1;
	
	/// <summary>
	/// IAPInfos is the raw list handed to NetworkManager. SelInfos keeps only the entries matching
	/// Type, in slot order.
	/// </summary>
	List<BuyItemInfo>		IAPInfos;
	List<BuyItemInfo>		SelInfos;
	
	GoldCash _GoldCash;
	/// <summary>
	/// Holds the time scale from before Awake paused the game, so CancelButton can restore it.
	/// </summary>
	float OldTimeScale;
	/// <summary>
	/// Close is set only by CancelButton. Connect is true from CreateConnectPopup until a reply or
	/// iOS callback clears it.
	/// </summary>
	public bool Close;
	public bool Connect;
	
	BuyPriceType						Type;
	/// <summary>
	/// Set on the emulator path so that the next free Update sends the simulated purchase request.
	/// </summary>
	bool								RequestBuyItem;
	/// <summary>
	/// Decides whether a registration reply shows success or failure. It also stops
	/// ItemPurchaseCompleteGB from running twice, because that method clears it before sending.
	/// </summary>
	bool				m_bBuySuccess;
	
	// Use this for initialization
	void Awake ()
	{
		GameObject _Gold = GameObject.Find("Gold&Cash/Gold&Cash");
		if(_Gold != null)
		{
			_GoldCash = _Gold.GetComponent<GoldCash>();
		}
		
		// On iOS the extra button is hidden for the whole life of the window.
		if(Settings.instance._vendor == Vendor.iOS)
		{
			Button_CPI.SetActiveRecursively(false);
		}
		
		OldTimeScale = Time.timeScale;
		// A time scale of 0 pauses time-scaled gameplay while the shop is open, and CancelButton
		// undoes it.
		Time.timeScale = 0;
		
		IAPInfos = new List<BuyItemInfo>();
		SelInfos = new List<BuyItemInfo>();
		
		// Game input stays locked until the window closes or a popup path unlocks it.
		InputManager.instance.Locked = true;
		Close = false;
		Connect = false;

		m_bBuySuccess = true;
	}
	
	void Start()
	{
		for(int i = 0 ; i < Slots.Length ; i++)
		{
			// Both currency icons start hidden in every slot, and SetItemList switches on the
			// right one once the list arrives.
			GameObject Gold = Slots[i].transform.FindChild("Gold").gameObject;
			Gold.active = false;
			GameObject Cash = Slots[i].transform.FindChild("Cash").gameObject;
			Cash.active = false;
		}
		
		string sString;
		// Any Type other than Cash gets the gold heading and currency name.
		if(Type == BuyPriceType.Cash)
		{
			Head.Text = StringManager.instance.GetString(StringNum.Head_Charge_Cash);
			sString = StringManager.instance.GetString(StringNum.Cash);
		}
		else
		{
			Head.Text = StringManager.instance.GetString(StringNum.Head_Charge_Gold);
			sString = StringManager.instance.GetString(StringNum.Gold);
		}

		string InfoString;
		
		InfoString = string.Format(StringManager.instance.GetString(StringNum.Info_IAP), sString);
		
		Info_Text.Text = InfoString;
		
		// On Android and iOS the money text is centred, enlarged and left blank so SelectSlot can
		// write a price into it. Other vendors show a fixed label and use the Info_Price sprite
		// number instead.
		if(Settings.instance._vendor == Vendor.Android ||
			Settings.instance._vendor == Vendor.iOS)
		{
			Vector3 Pos = Money_Text.transform.localPosition;
			Pos.x = 0;
			Money_Text.transform.localPosition = Pos;
			Money_Text.transform.localScale = new Vector3(1.3f, 1.3f, 1);
			Money_Text.Text = "";
		}
		else
		{
			Money_Text.Text = StringManager.instance.GetString(StringNum.IAP_Money);
		}

		// NetworkManager gets the IAPInfos reference before the request, and SetItemList reads
		// IAPInfos after the list reply arrives.
		NetworkManager.instance._buyItemInfos = IAPInfos;
		// 상품 리스트 요청.
		if (Settings.instance._vendor == Vendor.Android ||
		    Settings.instance._vendor == Vendor.iOS) {
			
			NetworkManager.instance.CreateConnect ( new NetworkManager.DoneDele (ReceiveDone), new NetworkManager.ErrorDele (ErrorDone),
				NetworkProcess.GetBuyItemListGB);	
		} else {
			
			NetworkManager.instance.CreateConnect ( new NetworkManager.DoneDele (ReceiveDone),
			new NetworkManager.ErrorDele (ErrorDone),NetworkProcess.GetBuyItemList);		
		}

		
		// The connect popup makes Update idle until ReceiveDone or ErrorDone removes it.
		CreateConnectPopup(StringManager.instance.GetString(StringNum.Request_ItemList));
	}
	
	void OnDestroy()
	{
	}
	
	public void SetItemType(BuyPriceType type)
	{
		Type = type;
	}
	
	void Update ()
	{
		// Nothing is polled while a request is pending.
		if (ConnectPopup != null) {
			return;
		}
		
		if(NetErrorPopup != null)
		{
			// Closing a network error popup moves DarkPopup back to z 5 and unlocks input, but the
			// window itself stays open.
			if(NetErrorPopup.GetComponentInChildren<Popup_Global>().Delete)
			{
				Destroy(NetErrorPopup);
				NetErrorPopup = null;
				DarkPopup.transform.localPosition = new Vector3(0,0,5);
				InputManager.instance.Locked = false;
			}
			return;	
		}

		if(ExcptionPopup != null)
		{
			if(ExcptionPopup.GetComponentInChildren<Popup_Global>().Delete)
			{
				Destroy(ExcptionPopup);
				ExcptionPopup = null;
				DarkPopup.transform.localPosition = new Vector3(0,0,5);
				InputManager.instance.Locked = false;
			}
			return;	
		}
		
		if(SelectBuyPoupup != null)
		{
			if(SelectBuyPoupup.GetComponentInChildren<Popup_Global>().Delete)
			{
				// A YES answer on the buy dialog starts the purchase. Any other answer just moves
				// DarkPopup back to z 5.
				if(SelectBuyPoupup.GetComponentInChildren<Popup_Global>().Result == Popup_Result.YES)
				{
					ConnectIemBuy();
				}
				else
				{
					DarkPopup.transform.localPosition = new Vector3(0,0,5);
				}
				Destroy(SelectBuyPoupup);
				SelectBuyPoupup = null;
			}
			return;	
		}

		if(SelectBuyConfirmPoupup != null)
		{
			if(SelectBuyConfirmPoupup.GetComponentInChildren<Popup_Global>().Delete)
			{
				if(SelectBuyConfirmPoupup.GetComponentInChildren<Popup_Global>().Result == Popup_Result.YES)
				{
					ConnectIemBuy();
				}
				else
				{
					DarkPopup.transform.localPosition = new Vector3(0,0,5);
				}
				Destroy(SelectBuyConfirmPoupup);
				SelectBuyConfirmPoupup = null;
			}
			return;	
		}
		
		// Shared by the success, failure and over-limit popups, since all three store their object
		// in SuccessBuyPoupup.
		if(SuccessBuyPoupup != null)
		{
			if(SuccessBuyPoupup.GetComponentInChildren<Popup_Global>().Delete)
			{
				Destroy(SuccessBuyPoupup);
				SuccessBuyPoupup = null;
				DarkPopup.transform.localPosition = new Vector3(0,0,5);
			}
			return;
		}
		
		// Runs only when no popup is open, so it fires on the frame after ConnectIemBuy has set
		// the flag and the dialog has been destroyed.
		if(Settings.instance._emulater && RequestBuyItem)
		{
			RequestBuyItem = false;
			if(Settings.instance._vendor == Vendor.Android)
			{
				NetworkManager.instance.CreateConnect( new NetworkManager.DoneDele(ReceiveDone),
					new NetworkManager.ErrorDele(ErrorDone),
					NetworkProcess.BuyItemGB,
					SelInfos[SelNum]._buy_item_seq,(byte)1,1,1);
			}
			else
			{
				NetworkManager.instance.CreateConnect( new NetworkManager.DoneDele(ReceiveDone),
					new NetworkManager.ErrorDele(ErrorDone),
					NetworkProcess.RegBuyItemAndroid,
					NetworkManager.instance._retBuySeq,(byte)1,1,1);
			}
			
			CreateConnectPopup(StringManager.instance.GetString(StringNum.Request_ItemBuy));
		}
		
	}
	
	/// <summary>
	/// Starts a purchase for SelInfos[SelNum]. Android and iOS open a native store through a
	/// listener object found by name and tell it to report back to this object. Other vendors first
	/// ask the server with ReqBuyItemAndroid, and ReceiveDone then opens the store. On the
	/// emulator, Android and iOS only set RequestBuyItem so that Update simulates the purchase.
	/// </summary>
	void ConnectIemBuy()
	{
		RequestBuyItem = false;

		if(Settings.instance._vendor == Vendor.Android)
		{
			if(Settings.instance._emulater)
			{
				RequestBuyItem = true;
			}
			else
			{
				// DarkPopup goes to z -5 while the native store is up, which matches where
				// SetPopupTransform puts it for any popup.
				DarkPopup.transform.localPosition = new Vector3(0,0,-5);
				GameObject obj = GameObject.Find("RalratiaADListener");
				obj.GetComponent<RalratiaADListener>().m_reciveOBJ = gameObject;
				RalratiaADBinding.PopPurchaseGoogleStore(obj, SelInfos[SelNum]._pay_code);
			}
		}
		else if(Settings.instance._vendor == Vendor.iOS)
		{
			if(Settings.instance._emulater)
			{
				RequestBuyItem = true;
			}
			else
			{
				DarkPopup.transform.localPosition = new Vector3(0,0,-5);
				GameObject obj = GameObject.Find("RalratiaiOSListener");
				obj.GetComponent<RalratiaiOSListener>().m_reciveOBJ = gameObject;
				obj.GetComponent<RalratiaiOSListener>().StrItemID = SelInfos[SelNum]._pay_code;

				// Gold products are offset by the slot count in the product index. With six slots,
				// for example, gold slot 2 asks for product 8 while cash slot 2 asks for product
				// 2.
				if(Type == BuyPriceType.Gold)
				{
					Debug.Log("$$$$$$$$$$$$$$$$$$$$$$$$$$$ Gold "+(SelNum + Slots.Length));
					RalratiaBinding.requestProductData(SelNum + Slots.Length);
				}
				else
				{
					Debug.Log("$$$$$$$$$$$$$$$$$$$$$$$$$$$ Gold "+SelNum);
					RalratiaBinding.requestProductData(SelNum);
				}
			
				// An empty connect popup blocks Update until an iOS callback or
				// ItemPurchaseCompleteGB replaces it.
				CreateConnectPopup("");
			}
		}
		else
		{
			NetworkManager.instance.CreateConnect( new NetworkManager.DoneDele(ReceiveDone),
			  new NetworkManager.ErrorDele(ErrorDone),NetworkProcess.ReqBuyItemAndroid,
			  SelInfos[SelNum]._buy_item_seq);
			CreateConnectPopup(StringManager.instance.GetString(StringNum.Request_ItemBuy));
		}
	}
	
	/// <summary>
	/// An index past SelInfos clears the selection to -1. On Android and iOS the price is split
	/// into whole and hundredths parts, so 299 becomes 2 and 99.
	/// </summary>
	void SelectSlot(int val)
	{
		if(val >= SelInfos.Count)
		{
			SelNum = -1;
			return;
		}
		
		if(Settings.instance._vendor == Vendor.Android ||
			Settings.instance._vendor == Vendor.iOS)
		{
			int Dallar = SelInfos[val]._price/100;
			int Cents = SelInfos[val]._price%100;
			Money_Text.Text = string.Format(StringManager.instance.GetString(StringNum.IAP_Dalar),Dallar,Cents);
		}
		else
		{
			Info_Price.Number = SelInfos[val]._price;
			Info_Price.Refresh();
		}
	}
	
	/// <summary>
	/// The first tap on a slot selects it and shows its price, and a second tap on the same slot
	/// opens the buy dialog. Slot_Button_2 to Slot_Button_6 repeat this for indexes 1 to 5.
	/// </summary>
	public void Slot_Button_1()
	{
		SFXManager.instance.PlaySound((int)SFXList.SFX_Move	);
		if(SelNum != 0)
		{
			SelNum = 0;
			SelectSlot(SelNum);
		}
		else
		{
			CreateSelectBuyPopup();
		}
	}
	
	public void Slot_Button_2()
	{
		SFXManager.instance.PlaySound((int)SFXList.SFX_Move	);
		if(SelNum != 1)
		{
			SelNum = 1;
			SelectSlot(SelNum);
		}
		else
		{
			CreateSelectBuyPopup();
		}
	}
	
	public void Slot_Button_3()
	{
		SFXManager.instance.PlaySound((int)SFXList.SFX_Move	);
		if(SelNum != 2)
		{
			SelNum = 2;
			SelectSlot(SelNum);
		}
		else
		{
			CreateSelectBuyPopup();
		}
	}
	
	public void Slot_Button_4()
	{
		SFXManager.instance.PlaySound((int)SFXList.SFX_Move	);
		if(SelNum != 3)
		{
			SelNum = 3;
			SelectSlot(SelNum);
		}
		else
		{
			CreateSelectBuyPopup();
		}
	}
	
	public void Slot_Button_5()
	{
		SFXManager.instance.PlaySound((int)SFXList.SFX_Move	);
		if(SelNum != 4)
		{
			SelNum = 4;
			SelectSlot(SelNum);
		}
		else
		{
			CreateSelectBuyPopup();
		}
	}
	
	public void Slot_Button_6()
	{
		SFXManager.instance.PlaySound((int)SFXList.SFX_Move	);
		if(SelNum != 5)
		{
			SelNum = 5;
			SelectSlot(SelNum);
		}
		else
		{
			CreateSelectBuyPopup();
		}
	}
	
	/// <summary>
	/// Restores the saved time scale, unlocks input and raises Close. The window object itself is
	/// not destroyed here.
	/// </summary>
	public void CancelButton()
	{
		SFXManager.instance.PlaySound((int)SFXList.SFX_Cancel);
		Time.timeScale = OldTimeScale;
		Close = true;
		InputManager.instance.Locked = false;
	}

	public void OKButton()
	{
		SFXManager.instance.PlaySound((int)SFXList.SFX_Select);
		CreateSelectBuyPopup();
	}
	
	/// <summary>
	/// Walks IAPInfos, skipping null entries and entries whose _type differs from Type. It stops
	/// once every slot is filled.
	/// </summary>
	public void SetItemList()
	{
		int iNum = 0;
		for(int i = 0 ; i < IAPInfos.Count ; i++)
		{
			if(IAPInfos[i] == null)	continue;

			if(iNum >= Slots.Length)	break;

			if(Type == BuyPriceType.Cash)
			{
				if(IAPInfos[i]._type != (byte)BuyPriceType.Cash)	continue;
			}
			else if(Type == BuyPriceType.Gold)
			{
				if(IAPInfos[i]._type != (byte)BuyPriceType.Gold)	continue;
			}

			// Each accepted item is appended, so while SelInfos started empty, SelInfos[iNum]
			// below is the item just added.
			SelInfos.Add(IAPInfos[i]);
			
			GameObject Slot;
			SpriteNumber Num;
			if(IAPInfos[i]._type == (byte)BuyPriceType.Cash)
			{
					Slot = Slots[iNum].transform.FindChild("Gold").gameObject;
					Slot.active = false;
	
					Slot = Slots[iNum].transform.FindChild("Cash").gameObject;
					Slot.active = true;
			}
			else if(IAPInfos[i]._type == (byte)BuyPriceType.Gold)
			{
					Slot = Slots[iNum].transform.FindChild("Gold").gameObject;
					Slot.active = true;

					Slot = Slots[iNum].transform.FindChild("Cash").gameObject;
					Slot.active = false;
			}
			
			if(IAPInfos[i]._bonus_amount <= 0)
			{
					Slot = Slots[iNum].transform.FindChild("Bonus").gameObject;
					Slot.SetActiveRecursively(false);
			}
			else
			{
				// Bonus is shown as a percent of the base amount, rounded up by adding 0.999999
				// before truncating. For example, _item_code 1100 with bonus 150 gives 150/950*100
				// = 15.79, which becomes 16.
				int BonusNum = (int)((float)SelInfos[iNum]._bonus_amount/(float)(SelInfos[iNum]._item_code - SelInfos[iNum]._bonus_amount)*100f + 0.999999f);
				Slot = Slots[iNum].transform.FindChild("Bonus").gameObject;
				Num = Slot.transform.FindChild("Number").GetComponent<SpriteNumber>();
				Num.Number = BonusNum;
				Num.Refresh();
			}
			
			Num = Slots[iNum].transform.FindChild("Count_Number").GetComponent<SpriteNumber>();
			Num.Number = SelInfos[iNum]._item_code;
			Num.Refresh();
			iNum++;
		}
		
		// Unused slots are hidden completely, and the first slot becomes the selection.
		for(int i = iNum ; i < Slots.Length ; i++)
		{
			Slots[i].SetActiveRecursively(false);
		}
		
		SelNum = 0;
		SelectSlot(SelNum);
	}
	
	#region Popup
		void CreateConnectPopup(string body)
		{
			Connect = true;
			ConnectPopup = Instantiate(Popup_Connect_Prefab) as GameObject;
			ConnectPopup.GetComponentInChildren<Popup_Connect>().SetPopup(body);
			SetPopupTransform(ConnectPopup);
		}
		
		/// <summary>
		/// Opens the buy confirmation for the selected item. Two vendor values skip the dialog and
		/// buy at once. Gold purchases that would take the balance above 9,000,000 are refused with
		/// a notice, and so are cash purchases that would take it above 100,000.
		/// </summary>
		void CreateSelectBuyPopup()
		{
			if(SelNum < 0)	return;

			if(Settings.instance._vendor == Vendor.KT ||
				Settings.instance._vendor == Vendor.LGU)
			{
				ConnectIemBuy();
				return;
			}
			
			if(Type == BuyPriceType.Gold)
			{
				if(MyInfo.instance.Gold + (SelInfos[SelNum] as BuyItemInfo)._item_code > 9000000)
				{
					CreateOverBuyPopup("GOLD", 9000000.ToString("#,##0"));
					return;
				}
			}
			else
			{
				if(Type == BuyPriceType.Cash)
				{
					if(MyInfo.instance.Cash + (SelInfos[SelNum] as BuyItemInfo)._item_code > 100000)
					{
						CreateOverBuyPopup("STAR", 100000.ToString("#,##0"));
						return;
					}
				}
			}
			// Re-arms the success flag for this new purchase attempt.
			m_bBuySuccess = true;			
			
			// The currency name comes from the StringNum value Cash offset by the numeric value of
			// Type. This relies on the two enums keeping matching order.
			string str = SelInfos[SelNum]._item_code + StringManager.instance.GetString((StringNum.Cash + (int)(Type)));
			string strBody=null;
			if(Settings.instance._vendor == Vendor.SKT
				|| Settings.instance._vendor == Vendor.LGU)
			{
				strBody = string.Format(StringManager.instance.GetString(StringNum.Select_Buy_IAP),str,str,SelInfos[SelNum]._price);
			}
			else if(Settings.instance._vendor == Vendor.KT)
			{
				strBody = string.Format(StringManager.instance.GetString(StringNum.Select_Buy_IAP_KT),str,SelInfos[SelNum]._price);
			}
			else if(Settings.instance._vendor == Vendor.Android ||
				Settings.instance._vendor == Vendor.iOS)
			{
				int Dallar = SelInfos[SelNum]._price/100;
				int Cents = SelInfos[SelNum]._price%100;
				string strDallar = Dallar+"."+Cents;
				// On Android and iOS the body shows the price as the whole part, a dot and the
				// hundredths part.
				strBody = string.Format(StringManager.instance.GetString(StringNum.Select_Buy_IAP_Google),str,str,strDallar);
			}
			

			SelectBuyPoupup = Instantiate(Popup_Global_Prefab) as GameObject;
			SelectBuyPoupup.GetComponentInChildren<Popup_Global>().SetPopup(StringManager.instance.GetString(StringNum.Head_Item_Buy),strBody,Popup_Type.SELECT);
			SetPopupTransform(SelectBuyPoupup);
		}

		void CreateSelectBuyConfirmPopup()
		{
			// Builds a second yes/no dialog stating the price. Update treats its YES the same way
			// as the first dialog's YES.
			string sstr = string.Format(StringManager.instance.GetString(StringNum.Select_Buy_IAP_Confirm_KT),SelInfos[SelNum]._price);
			SelectBuyConfirmPoupup = Instantiate(Popup_Global_Prefab) as GameObject;
			SelectBuyConfirmPoupup.GetComponentInChildren<Popup_Global>().SetPopup(StringManager.instance.GetString(StringNum.Head_Item_Buy),
				sstr,
				Popup_Type.SELECT);
			SetPopupTransform(SelectBuyConfirmPoupup);			
		}
		
		void CreateSuccessBuyPopup()
		{
			SuccessBuyPoupup = Instantiate(Popup_Global_Prefab) as GameObject;
			SuccessBuyPoupup.GetComponentInChildren<Popup_Global>().SetPopup(StringManager.instance.GetString(StringNum.Head_Item_Buy),
				StringManager.instance.GetString(StringNum.Success_ItemBuy),
				Popup_Type.Yes);
			SetPopupTransform(SuccessBuyPoupup);
		}

		void CreateFailBuyPopup()
		{
			// Reuses SuccessBuyPoupup, so Update closes it the same way as a success popup.
			SuccessBuyPoupup = Instantiate(Popup_Global_Prefab) as GameObject;
			SuccessBuyPoupup.GetComponentInChildren<Popup_Global>().SetPopup(StringManager.instance.GetString(StringNum.Head_Item_Buy),
				StringManager.instance.GetString(StringNum.Fail_Buy_Item),
				Popup_Type.Yes);
			SetPopupTransform(SuccessBuyPoupup);			
		}

		/// <summary>
		/// Reports the currency cap that blocked the purchase, using the type name and the
		/// formatted limit.
		/// </summary>
		void CreateOverBuyPopup(string strType,string strValue)
		{
			string strNotice = string.Format(StringManager.instance.GetString(StringNum.OVER_BUY_POINT), strType, strValue);
			SuccessBuyPoupup = Instantiate(Popup_Global_Prefab) as GameObject;
			SuccessBuyPoupup.GetComponentInChildren<Popup_Global>().SetPopup(
				StringManager.instance.GetString(StringNum.Head_Item_Buy),
				strNotice,
				Popup_Type.Yes);
			SetPopupTransform(SuccessBuyPoupup);	
		}		
	
		void CreateNetErrortPopup(string errormassage)
		{
			NetErrorPopup = Instantiate(Popup_Global_Prefab) as GameObject;
			NetErrorPopup.GetComponentInChildren<Popup_Global>().SetPopup(StringManager.instance.GetString(StringNum.Head_NetError),
				errormassage,
				Popup_Type.Yes);
			SetPopupTransform(NetErrorPopup);
		}
		
		/// <summary>
		/// The exit flag comes from NetworkManager and is passed on to the exception popup.
		/// </summary>
		void CreateExceptiionPopup(string errormassage, bool exit)
		{
			ExcptionPopup = Instantiate(Popup_Excption_Prefab) as GameObject;
			ExcptionPopup.GetComponentInChildren<Popup_Exception>().SetPopup(StringManager.instance.GetString(StringNum.Head_NetError),
				errormassage,
				Popup_Type.Yes,
				exit);
			SetPopupTransform(ExcptionPopup);
		}
	#endregion
		
		
	/// <summary>
	/// Opens the offer screen through the native binding.
	/// </summary>
	void GetMoreStarButton()
	{
		RalratiaADBinding.ShowOfferScreen();
	}


	/// <summary>
	/// Moves DarkPopup to z -5, parents the popup to this window and places it at z -10 in front of
	/// it. When the cheat pad flag is on, it tests the configured phone model instead of the real
	/// device. iPad models and one named phone model get a scale of 0.9.
	/// </summary>
	void SetPopupTransform(GameObject popup)
	{
		DarkPopup.transform.localPosition = new Vector3(0f,0f,-5f);
		
		popup.transform.parent = transform;
		
		if(Settings.instance.Cheat && Settings.instance.CheatData.isPad)
		{
			if (Settings.instance._phoneModel.Contains("iPad") == true)
			{
				popup.transform.localScale = new Vector3(0.9f,0.9f,1f);
			}
			else
			{
				popup.transform.localScale = new Vector3(1f,1f,1f);
			}
		}	
		else if(Settings.instance._vendor == Vendor.iOS)
		{
			string deviceModel = SystemInfo.deviceModel;
			if(deviceModel.Contains("iPad") == true)
			{
				popup.transform.localScale = new Vector3(0.9f,0.9f,1f);
			}
			else
			{
				popup.transform.localScale = new Vector3(1f,1f,1f);	
			}
		}
		else
		{
			//HWACCEL_020 이상해상도 팝업처리
			string tempPhoneModel = Settings.instance._phoneModel;
			if(tempPhoneModel.Contains("LG-F100") == true)
			{
				popup.transform.localScale = new Vector3(0.9f,0.9f,1f);
			}
			else
			{
				popup.transform.localScale = new Vector3(1f,1f,1f);
			}
		}
		popup.transform.localPosition = new Vector3(0f,0f,-10f);
	}
	
	/// <summary>
	/// Handles a successful server reply by branching on the last process, then always removes the
	/// connect popup.
	/// </summary>
	public void ReceiveDone()
	{

		// The item list has arrived, so the slots are filled and DarkPopup is moved to z 1.
		if(NetworkManager.instance._lastProcess == NetworkProcess.GetBuyItemList ||
				NetworkManager.instance._lastProcess == NetworkProcess.GetBuyItemListGB)
		{
			SetItemList();
			DarkPopup.transform.localPosition = new Vector3(0f,0f,1f);
		}
		else
		if(NetworkManager.instance._lastProcess == NetworkProcess.BuyItem ||
				NetworkManager.instance._lastProcess == NetworkProcess.BuyItemGB)
		{
			// For cash, the balance is set to the server's total. For gold, the amount is added
			// locally.
			MyInfo.instance._last_buy_seq = (uint)NetworkManager.instance._itemSeq;
			if(SelInfos[SelNum]._type == (byte)BuyPriceType.Cash)
			{
				MyInfo.instance.Cash = (uint)NetworkManager.instance._cashInfo;
				StatisticsInfo.instance.Get_Cash_Buy(NetworkManager.instance._useCashVal);
			}
			else if(SelInfos[SelNum]._type == (byte)BuyPriceType.Gold)
			{
				MyInfo.instance.Gold += (uint)SelInfos[SelNum]._item_code;
				StatisticsInfo.instance.Get_Gold_Buy(SelInfos[SelNum]._item_code);
			}
			CreateSuccessBuyPopup();
			if(_GoldCash != null)
			{
				_GoldCash.Refresh();
			}
		}
		else if(NetworkManager.instance._lastProcess == NetworkProcess.ReqBuyItemAndroid)
		{
			// Other vendors reach this branch after their server purchase request. Outside the
			// emulator, the vendor store opens with the server's pay code, and the server buy
			// sequence is recorded in the IAP save.
			if(Settings.instance._emulater)
			{
				RequestBuyItem = true;
				DarkPopup.transform.localPosition = new Vector3(0,0,1);
			}
			else
			{
				GameObject obj = GameObject.Find("RalratiaADListener");
				obj.GetComponent<RalratiaADListener>().m_reciveOBJ = gameObject;

                if(Settings.instance._vendor == Vendor.SKT)
				{
					RalratiaADBinding.PopPurchaseTStore(obj, NetworkManager.instance.retPayCode,"");
				}
                else if (Settings.instance._vendor == Vendor.KT)
				{
					RalratiaADBinding.PopPurchaseKTStore(obj, Settings.instance._appID,NetworkManager.instance.retPayCode);
				}
				else if(Settings.instance._vendor == Vendor.LGU)
				{
					RalratiaADBinding.PopPurchaseLGUStore(obj, NetworkManager.instance.retPayCode);
				}
				ALVIVEXPlayerPrefs.instance._iapSave._send_buy_seq = (uint)NetworkManager.instance.retBuySeq;
				
			}			
		}
		
		else if(NetworkManager.instance._lastProcess == NetworkProcess.RegBuyItemAndroid)
		{
			// Purchase registration reply. On the emulator, items with _type 1 add their amount to
			// gold locally.
			RequestBuyItem = false;
			if(Settings.instance._emulater)
			{
				if(SelInfos[SelNum]._type == 1)
				{
					MyInfo.instance.Gold += (uint)SelInfos[SelNum]._item_code;
					if(_GoldCash != null)
					{
						_GoldCash.Refresh();
					}						
				}
			}
			
			// The outcome depends on the flag set by the store callback. On success, the pending
			// IAP record is marked complete and saved, and cash is set from the server.
			if(m_bBuySuccess)
			{
				MyInfo.instance._last_buy_seq = (uint)NetworkManager.instance._itemSeq;
	
				ALVIVEXPlayerPrefs.instance._iapSave._send_buy_seq = 0;
				ALVIVEXPlayerPrefs.instance._iapSave._send_buy_result = (byte)BUY_RESULT.COMPLETE;
				ALVIVEXPlayerPrefs.instance.IapSave();
				
				StatisticsInfo.instance.Get_Cash_Buy(NetworkManager.instance._useCashVal);
		
				MyInfo.instance.Cash = (uint)NetworkManager.instance._cashInfo;
				if(_GoldCash != null)
				{
					_GoldCash.Refresh();
				}
				
				CreateSuccessBuyPopup();
			}
			else
			{
				CreateFailBuyPopup();
			}
		}
		Destroy(ConnectPopup);
		ConnectPopup = null;
		Connect = false;
	}
	
	
	public void ErrorDone()
	{
		// Error acks at or below -50 get the exception popup, and all other errors get the plain
		// network error popup.
		if(NetworkManager.instance._ack <= -50)
		{
			CreateExceptiionPopup(NetworkManager.instance.retMessage,NetworkManager.instance._exceptionExit);
		}
		else
		{
			CreateNetErrortPopup(NetworkManager.instance.retMessage);
		}
		
		Destroy(ConnectPopup);
		ConnectPopup = null;
		Connect = false;
	}
	
	
	/// <summary>
	/// Records a pending purchase in the IAP save before the store result arrives. For _type 1 it
	/// also stashes the gold amount so it can be credited later.
	/// </summary>
	public void ItemQueryComplete()
	{
		if(SelInfos[SelNum]._type == 1)
		{
			ALVIVEXPlayerPrefs.instance._iapSave._gold = (uint)SelInfos[SelNum]._item_code;
		}
		ALVIVEXPlayerPrefs.instance._iapSave._send_buy_seq = (uint)NetworkManager.instance.retBuySeq;
		ALVIVEXPlayerPrefs.instance._iapSave._send_error_code = 0;
		ALVIVEXPlayerPrefs.instance._iapSave._send_sub_error_code = 0;
		ALVIVEXPlayerPrefs.instance._iapSave._send_buy_result = (byte)BUY_RESULT.READY;
		ALVIVEXPlayerPrefs.instance.IapSave();
	}
	
	/// <summary>
	/// The store reports success. The result goes to the server with RegBuyItemAndroid, the stashed
	/// gold is credited and saved, and the pending record is reset to READY before both saves are
	/// written.
	/// </summary>
	public void ItemPurchaseComplete(int iResult )
	{
		m_bBuySuccess = true;
	
		NetworkManager.instance.CreateConnect( new NetworkManager.DoneDele(ReceiveDone),
				  new NetworkManager.ErrorDele(ErrorDone),NetworkProcess.RegBuyItemAndroid,
				  NetworkManager.instance._retBuySeq,(byte)iResult
				  ,0
				  ,0);		
		CreateConnectPopup(StringManager.instance.GetString(StringNum.Request_ItemBuy));
		
		if(SelInfos[SelNum]._type == 1)
		{
			MyInfo.instance._gold += ALVIVEXPlayerPrefs.instance._iapSave._gold;
			ALVIVEXPlayerPrefs.instance._iapSave._gold = 0;
			ALVIVEXPlayerPrefs.instance.SetInt32(0,(int)GameSaveInt.Gold,MyInfo.instance._gold);
			if(_GoldCash != null)
			{
				_GoldCash.Refresh();
			}
			StatisticsInfo.instance.Get_Gold_Buy(SelInfos[SelNum]._item_code);
		}
		
		MyInfo.instance.LastBuySeq = ALVIVEXPlayerPrefs.instance._iapSave._send_buy_seq;;
		ALVIVEXPlayerPrefs.instance._iapSave._send_buy_seq = 0;
		ALVIVEXPlayerPrefs.instance._iapSave._send_error_code = 0;
		ALVIVEXPlayerPrefs.instance._iapSave._send_sub_error_code = 0;
		ALVIVEXPlayerPrefs.instance._iapSave._send_buy_result = (byte)BUY_RESULT.READY;
		
		
		ALVIVEXPlayerPrefs.instance.IapSave();
		ALVIVEXPlayerPrefs.instance.Save((int)SAVE_SLOT.SLOT_1);
	}
	
	/// <summary>
	/// The store reports failure. For error type 2003 the stashed gold is dropped. The failure
	/// codes go to the server, and the record is saved as complete together with the error codes.
	/// </summary>
	public void PurchaseError(int iErrorType,  int iErrorCode,  int iSubErrorCode)
	{
		if(iErrorType == 2003)
		{
			if(SelInfos[SelNum]._type == 1)
			{
				ALVIVEXPlayerPrefs.instance._iapSave._gold = 0;
			}
		}
		m_bBuySuccess = false;

		NetworkManager.instance.CreateConnect( new NetworkManager.DoneDele(ReceiveDone),
				  new NetworkManager.ErrorDele(ErrorDone),NetworkProcess.RegBuyItemAndroid,
				  NetworkManager.instance._retBuySeq,(byte)0, iErrorCode,  iSubErrorCode	);
		CreateConnectPopup(StringManager.instance.GetString(StringNum.Request_ItemBuy));
		ALVIVEXPlayerPrefs.instance._iapSave._send_buy_seq = (uint)NetworkManager.instance.retBuySeq;
		ALVIVEXPlayerPrefs.instance._iapSave._send_error_code = (uint)iErrorCode;
		ALVIVEXPlayerPrefs.instance._iapSave._send_sub_error_code = (uint)iSubErrorCode;
		ALVIVEXPlayerPrefs.instance._iapSave._send_buy_result = (byte)BUY_RESULT.COMPLETE;
		ALVIVEXPlayerPrefs.instance.IapSave();
	}
	
	/// <summary>
	/// Proceeds only if no completion has already been sent for this attempt.
	/// </summary>
	public void PurchaseResultOK()
	{
		if(m_bBuySuccess)
		{
			ItemPurchaseCompleteGB();
		}
	}	
	
	/// <summary>
	/// Clears the flag first so that a second success report cannot register the same purchase
	/// again. On iOS the pending empty connect popup is removed before the new request creates its
	/// own.
	/// </summary>
	public void ItemPurchaseCompleteGB()
	{
		m_bBuySuccess = false;
		
		if(Settings.instance._vendor == Vendor.iOS)
		{
			Destroy(ConnectPopup);
			ConnectPopup = null;
			Connect = false;
		}
		NetworkManager.instance.CreateConnect( new NetworkManager.DoneDele(ReceiveDone),
					  new NetworkManager.ErrorDele(ErrorDone),NetworkProcess.BuyItemGB,SelInfos[SelNum]._buy_item_seq);
		CreateConnectPopup(StringManager.instance.GetString(StringNum.Request_ItemBuy));
	}
	
	/// <summary>
	/// A value of 1 means success, and it is guarded by the flag like PurchaseResultOK. A value of
	/// -1 cancels quietly by moving DarkPopup back to z 5. A value of -2 shows a failure popup.
	/// </summary>
	public void PurchaseCallBack(int iErrorType)
	{
		if(iErrorType == 1)
		{
			if(m_bBuySuccess)
			{
				ItemPurchaseCompleteGB();
			}
		}
		else if(iErrorType == -1)
		{
			m_bBuySuccess = false;
			DarkPopup.transform.localPosition = new Vector3(0,0,5);
		}
		else if(iErrorType == -2)
		{
			CreateNetErrortPopup(StringManager.instance.GetString(StringNum.Fail_Buy_Item));
		}
	}
	
	public void iOS_Buy_Item_Fail()
	{
		Destroy(ConnectPopup);
		ConnectPopup = null;
		Connect = false;
		CreateNetErrortPopup(StringManager.instance.GetString(StringNum.Fail_Buy_Item));
	}
	
	/// <summary>
	/// Unlike iOS_Buy_Item_Fail, this also unlocks input and shows no popup.
	/// </summary>
	public void iOS_Buy_Item_Cancel()
	{
		Destroy(ConnectPopup);
		ConnectPopup = null;
		Connect = false;
		DarkPopup.transform.localPosition = new Vector3(0,0,5);
		InputManager.instance.Locked = false;
	}
	
	/// <summary>
	/// Same as ItemPurchaseComplete, except the gold amount comes straight from the selected item
	/// instead of a stash written earlier.
	/// </summary>
	public void KT_Buy_Item_Complete(int iResult)
	{
		m_bBuySuccess = true;

		NetworkManager.instance.CreateConnect( new NetworkManager.DoneDele(ReceiveDone),
				  new NetworkManager.ErrorDele(ErrorDone),NetworkProcess.RegBuyItemAndroid,
				  NetworkManager.instance._retBuySeq,(byte)iResult
				  ,0
				  ,0);		
		CreateConnectPopup(StringManager.instance.GetString(StringNum.Request_ItemBuy));
		
		if(SelInfos[SelNum]._type == 1)
		{
			ALVIVEXPlayerPrefs.instance._iapSave._gold = (uint)SelInfos[SelNum]._item_code;
			MyInfo.instance._gold += ALVIVEXPlayerPrefs.instance._iapSave._gold;
			ALVIVEXPlayerPrefs.instance._iapSave._gold = 0;
			ALVIVEXPlayerPrefs.instance.SetInt32(0,(int)GameSaveInt.Gold,MyInfo.instance._gold);
			if(_GoldCash != null)
			{
				_GoldCash.Refresh();
			}
			StatisticsInfo.instance.Get_Gold_Buy(SelInfos[SelNum]._item_code);
		}
		
		MyInfo.instance.LastBuySeq = ALVIVEXPlayerPrefs.instance._iapSave._send_buy_seq;
		ALVIVEXPlayerPrefs.instance._iapSave._send_buy_seq = 0;
		ALVIVEXPlayerPrefs.instance._iapSave._send_error_code = 0;
		ALVIVEXPlayerPrefs.instance._iapSave._send_sub_error_code = 0;
		ALVIVEXPlayerPrefs.instance._iapSave._send_buy_result = (byte)BUY_RESULT.READY;
		ALVIVEXPlayerPrefs.instance.IapSave();
		ALVIVEXPlayerPrefs.instance.Save((int)SAVE_SLOT.SLOT_1);
	}
	
	/// <summary>
	/// Failure closes the whole shop window through CancelButton.
	/// </summary>
	public void KT_Buy_Item_Fail()
	{
		CancelButton();
	}
	
	public void KT_Buy_Item_Cancel()
	{
		CancelButton();
	}	
	
	/// <summary>
	/// A failure popup is shown, while the window stays open.
	/// </summary>
	public void LGU_Buy_Item_Fail()
	{
		CreateNetErrortPopup(StringManager.instance.GetString(StringNum.Fail_Buy_Item));
	}
	
	/// <summary>
	/// Cancelling moves DarkPopup back to z 5 and unlocks input, leaving the window open.
	/// </summary>
	public void LGU_Buy_Item_Cancel()
	{
		DarkPopup.transform.localPosition = new Vector3(0,0,5);
		InputManager.instance.Locked = false;
	}	
}
