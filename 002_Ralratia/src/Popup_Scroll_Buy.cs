/*
 * Popup that offers up to three items for cash, fills its slots from the list given to
 * SetItemList, and runs the purchase over the network. A first tap on a slot selects it; tapping
 * the selected slot again, or YES, checks cash and bag space and opens one of three confirm
 * dialogs. Update polls those dialogs each frame, and a YES sends the request with ReceiveDone and
 * ErrorDone as callbacks, while a connect popup is shown until one of them runs. ReceiveDone
 * applies the new cash, bag or item and saves; ErrorDone opens a cash, exception or error dialog.
 */
using UnityEngine;
using Ralratia;

public class Popup_Scroll_Buy : Popup_Global {
	/// <summary>
	/// Sizes every slot array, and Slot_Button_1 to Slot_Button_3 map to indexes 0 to 2.
	/// </summary>
	private const int MaxScrollBuySlotCnt 					= 3;
	
	public GameObject Popup_Select_Buy_Prefab;
	public GameObject Popup_Global_Prefab;
	public GameObject Popup_Connect_Prefab;
	public GameObject Popup_Excption_Prefab;
	
	/// <summary>
	/// Slots is set in the inspector, and the other three arrays are filled from each slot's
	/// children in Start.
	/// </summary>
	public	GameObject[] 	Slots = new GameObject[MaxScrollBuySlotCnt];
	public	GameObject[]	Item_Parents = new GameObject[MaxScrollBuySlotCnt];
	public	GameObject[]	Item_Bundle = new GameObject[MaxScrollBuySlotCnt];
	public	GameObject[]	Item_Price = new GameObject[MaxScrollBuySlotCnt];
	
	private	GameObject		BuySelectBagPopup;
	private	GameObject		BuySelectPopup;
	private	GameObject		CashBuySelectPopup;
	public  GameObject		ConnectPopup;
	private	GameObject		NetErrorPopup;
	private	GameObject		ExcptionPopup;
	
	private GoldCash		_GoldCash;
	
	private Popup_Kind 		PopupKind;
	/// <summary>
	/// Threshold from SetItemList: the first item whose BundleCount exceeds it is preselected.
	/// </summary>
	public	int				Parameter;
	/// <summary>
	/// A value of -1 means nothing is selected, and SelectSlot compares against it to tell a first
	/// tap from a second one.
	/// </summary>
	public	int				SelSlotNum;
	private	System.Collections.Generic.List<Ralratia.Item> ItemList;
	/// <summary>
	/// Becomes true when InitPopup runs on the first Update, so SetItemList has to be called before
	/// that frame.
	/// </summary>
	private bool			Init;
	
	/// <summary>
	/// Subscribes the touch handlers, which OnDestroy removes, and finds the shared GoldCash
	/// counter by its scene path, which must exist for the later Refresh and IAP calls.
	/// </summary>
	public override void Awake()
	{
		InputManager.instance.touchDown += TouchDown;
		InputManager.instance.touchMove += TouchMove;
		InputManager.instance.touchUp += TouchUp;
		InputManager.instance.touchCancel += TouchCancel;
		
		base.Awake();
		_GoldCash = GameObject.Find(@"Gold&Cash/Gold&Cash").GetComponent<GoldCash>();
		SelSlotNum = -1;
		
		Init = false;
	}
	
	public override void Start () {
		for (int i = 0; i < MaxScrollBuySlotCnt; ++i) {
			Item_Parents[i] = Slots[i].transform.FindChild(@"Slot/Item").gameObject;
			Item_Bundle[i] = Slots[i].transform.FindChild(@"Bundle").gameObject;
			Item_Price[i] = Slots[i].transform.FindChild(@"Price").gameObject;
		}
		
		base.Start();
		
		// Input stays locked while this popup is open, and ReceiveDone unlocks it after a
		// successful cash request.
		InputManager.instance.Locked = true;
	}
	
	void OnDestroy()
	{
		InputManager.instance.touchDown -= TouchDown;
		InputManager.instance.touchMove -= TouchMove;
		InputManager.instance.touchUp -= TouchUp;
		InputManager.instance.touchCancel -= TouchCancel;
		
		// For filled slots this holds the spawned icons, and for the others the original holder
		// objects, so all of them are destroyed.
		foreach(GameObject item in Item_Parents)
		{
			Destroy(item);
		}
	}
	
	/// <summary>
	/// Fills one slot per list item: it spawns the icon from Resources under the slot, sets the
	/// cash price, and sets the bundle count or hides that label when Band is negative.
	/// </summary>
	private void InitPopup()
	{
		Init = true;
		GameObject item;
		SpriteNumber number;
		int firstnum = -1;
		for(int i=0 ; i<ItemList.Count ; i++)
		{
			// Only three slots exist, so reaching a fourth item ends the method here.
			if(i >= MaxScrollBuySlotCnt)
				return;
			Ralratia.Item IconItem = ItemList[i];
			item = (GameObject)Instantiate(Resources.Load("Item Icons/"+IconItem.Icon));
			item.transform.parent = Item_Parents[i].transform;
			item.transform.localScale = new Vector3(1, 1, 1);
			item.transform.localPosition = new Vector3(0, 0, 0);
			// The entry now points at the spawned icon instead of its holder, so OnDestroy removes
			// the icon.
			Item_Parents[i] = item;
			
			number = Item_Price[i].transform.FindChild("Cash/Number").gameObject.GetComponent<SpriteNumber>();
			number.Number = IconItem.CashPrice;
			number.Refresh();
			
			if(IconItem.Band >= 0)
			{
				number = Item_Bundle[i].transform.FindChild("Number").gameObject.GetComponent<SpriteNumber>();
				number.Number = IconItem.BundleCount;
				number.Refresh();
			}
			else
				Item_Bundle[i].SetActiveRecursively(false);
			
			// Example: with Parameter 5 and bundle counts 1, 10 and 30, slot 1 is chosen; if no
			// count exceeds Parameter, the last item is chosen instead.
			if(firstnum < 0)
				if(Parameter < IconItem.BundleCount)
					firstnum = i;
		}
		
		if(firstnum < 0)
			firstnum = ItemList.Count-1;
		
		// SelSlotNum is still -1, so this call takes the select branch, stores the slot and plays
		// no animation.
		SelectSlot(firstnum);
		Slots[firstnum].GetComponent<UIRadioBtn>().SetState(0);
		
		// Slots past the list length are hidden; for example, two items hide slot 2.
		for(int i=ItemList.Count ; i<MaxScrollBuySlotCnt ; i++)
		{
			Slots[i].SetActiveRecursively(false);
		}
	}
	
	void Update () 
	{
		// Runs only once, using the list and parameter already given to SetItemList.
		if(!Init)
			InitPopup();
		
		// One dialog is handled per frame, in this order: bag dialog, item confirm, then the cash,
		// connect and error dialogs.
		if(BuySelectBagPopup != null)
		{
			// The bag dialog is destroyed on the first frame it exists, whatever its state, and
			// the purchase is sent only when YES is already set.
			if(BuySelectBagPopup.GetComponentInChildren<Popup_Global>().Result == Popup_Result.YES)
			{
				// The request carries the cash index, the inventory-use type and the index of the
				// Etc entry in CashValues.
				NetworkManager.instance.CreateConnect(ReceiveDone, ErrorDone,
				new object[] {NetworkProcess.CashIndex, UseCashType.Use_Inven, ItemManager.instance.CashValues[(int)MyInfo.InventoryType.Etc].Index});
				CreateConnectPopup(StringManager.instance.GetString(Ralratia.StringNum.Request_Buy_Item));
			}
			Destroy(BuySelectBagPopup);
			BuySelectBagPopup = null;
		}
		else if(BuySelectPopup != null)
		{
			// The item confirm is acted on only after it sets Delete.
			if(BuySelectPopup.GetComponentInChildren<Popup_Global>().Delete)
			{
				if(BuySelectPopup.GetComponentInChildren<Popup_Global>().Result == Popup_Result.YES)
				{
					// Sends the cash index of the catalog item whose ID matches the selected slot.
					Ralratia.Item item = ItemManager.instance.GetItem(ItemList[SelSlotNum].ItemID);
					NetworkManager.instance.CreateConnect(ReceiveDone, ErrorDone,
					new object[] {NetworkProcess.CashIndex, UseCashType.Use_BuyItem, item.CashIndex});
					CreateConnectPopup(StringManager.instance.GetString(Ralratia.StringNum.Request_Buy_Item));
				}
				else
				{
					// On NO, this popup sets its own Delete flag and moves from z 50 back to z 0.
					Delete = true;
					transform.localPosition = new Vector3(0, 0, 0);
				}
				Destroy(BuySelectPopup);
				BuySelectPopup = null;
			}
		}
		else
		{
			// This check is outside the else-if chain below, so it also runs while a connect or
			// error popup exists.
			if(CashBuySelectPopup != null && CashBuySelectPopup.GetComponentInChildren<Popup_Global>().Delete)
			{
				if(CashBuySelectPopup.GetComponentInChildren<Popup_Global>().Result == Popup_Result.YES)
				{
					// YES opens the store through the shared GoldCash popup, and with either
					// answer this popup moves to z 5.
					_GoldCash.CreateIAPPopup(Ralratia.BuyPriceType.Cash);
				}
				transform.localPosition = new Vector3(0, 0, 5);
				Destroy(CashBuySelectPopup);
				CashBuySelectPopup = null;
			}
			
			// Nothing else is polled while the connect popup exists, because ReceiveDone or
			// ErrorDone destroys it.
			if(ConnectPopup != null)
			{
			}
			else if(NetErrorPopup != null)
			{
				// Error dialogs are removed once they set Delete, and this popup then returns to z
				// 0.
				if(NetErrorPopup.GetComponentInChildren<Popup_Global>().Delete)
				{
					transform.localPosition = new Vector3(0, 0, 0);
					Destroy(NetErrorPopup);
					NetErrorPopup = null;
				}
			}
			else if(ExcptionPopup != null)
			{
				if(ExcptionPopup.GetComponentInChildren<Popup_Global>().Delete)
				{
					transform.localPosition = new Vector3(0, 0, 0);
					Destroy(ExcptionPopup);
					ExcptionPopup = null;
				}
			}
		}
	}

	/// <summary>
	/// Acts like tapping the selected slot again, unless Create is false or an item confirm is
	/// already open.
	/// </summary>
	public override void YesButton()
	{
		if(!Create)
			return;
		if(BuySelectPopup != null)
			return;
		
		SelectSlot(SelSlotNum);
	}
	
	private void TouchDown(int fingerId, InputManager.TouchInfo touch)
	{
	}
	
	private void TouchMove(int fingerId, InputManager.TouchInfo touch)
	{
	}
	
	private void TouchUp(int fingerId, InputManager.TouchInfo touch)
	{
	}
	
	private void TouchCancel(int fingerId, InputManager.TouchInfo touch)
	{
	}
	
	/// <summary>
	/// Returns true when the ray hits the collider within 2000 units; the hit details are thrown
	/// away.
	/// </summary>
	private bool RayCast(Collider collider, Ray ray)
	{
		RaycastHit hit;
		if (collider.Raycast(ray, out hit, 2000)) 
		{
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Called after the server confirms an inventory purchase; it adds an Etc backpack and logs the
	/// cash spent as reported by the network manager.
	/// </summary>
	private void AddBackPack()
	{
		MyInfo.instance.AddBackpack(MyInfo.InventoryType.Etc);
		StatisticsInfo.instance.Use_Cash_Buy_Inven(MyInfo.InventoryType.Etc, NetworkManager.instance._useCashVal);
	}
	
	/// <summary>
	/// Adds the object returned by Copy() rather than the catalog item itself.
	/// </summary>
	private void BuyItem()
	{
		Ralratia.Item item = ItemManager.instance.GetItem(ItemList[SelSlotNum].ItemID).Copy();
		MyInfo.instance.AddItem(item);
	}
	
	/// <summary>
	/// Returns null until a slot is selected.
	/// </summary>
	public Ralratia.Item GetSelectItem()
	{
		if(SelSlotNum < 0)
			return null;
		
		return ItemList[SelSlotNum];
	}
	
	/// <summary>
	/// InitPopup reads these values once on the first Update; param defaults to 0, which picks the
	/// first item with a positive bundle count.
	/// </summary>
	public void SetItemList(System.Collections.Generic.List<Ralratia.Item> itemlist, Popup_Kind kind, int param = 0)
	{
		ItemList = itemlist;
		PopupKind = kind;
		Parameter = param;
	}
	
	/// <summary>
	/// The bag name passed to the format is looked up at Weapon plus the type value and given
	/// twice, and the price always comes from the Etc entry of CashValues.
	/// </summary>
	private void CreateBuyBagPopup(MyInfo.InventoryType type)
	{
		string headString = string.Format(StringManager.instance.GetString(Ralratia.StringNum.Select_Buy_Bag),
						StringManager.instance.GetString((StringNum)((int)StringNum.Weapon + (int)type)),
						StringManager.instance.GetString((StringNum)((int)StringNum.Weapon + (int)type)));
		string bodyString = Color.black.ToString() + headString;
		BuySelectBagPopup = (GameObject)Instantiate(Popup_Select_Buy_Prefab);
		BuySelectBagPopup.GetComponentInChildren<Popup_Select_Buy_Sell>().SetPopup (
		StringManager.instance.GetString(Ralratia.StringNum.Head_Warning_Bag), bodyString, Popup_Type.SELECT, 
		Popup_Kind.itemBuy,
		BuyPriceType.Cash, ItemManager.instance.CashValues[(int)MyInfo.InventoryType.Etc].Price);
		SetPopupTransform(BuySelectBagPopup);
	}
	
	private void CreateBuyPopup()
	{
		InputManager.instance.Locked = true;

		// Pushes this popup back to z 50 while the dialog shows; NO or a failed request brings it
		// back to z 0.
		transform.localPosition = new Vector3(0, 0, 50);
		// Wraps the item name in its grade colour and then resets the colour to black; for
		// example, grade index 2 uses GradeColors[2].
		string colorname = Settings.instance.GradeColors[(int)ItemList[SelSlotNum].ItemGrade].ToString() + ItemList[SelSlotNum].Name + Color.black.ToString();
		string bodyString = string.Format(StringManager.instance.GetString(Ralratia.StringNum.Select_Buy), colorname);
		BuySelectPopup = (GameObject)Instantiate(Popup_Select_Buy_Prefab);
		BuySelectPopup.GetComponentInChildren<Popup_Select_Buy_Sell>().SetPopup (
		StringManager.instance.GetString(Ralratia.StringNum.Head_Item_Buy), bodyString, Popup_Type.SELECT, 
		Popup_Kind.itemBuy,
		BuyPriceType.Cash, ItemList[SelSlotNum].CashPrice);
		SetPopupTransform(BuySelectPopup);
	}
	
	/// <summary>
	/// Shown when cash is short, either from SelectSlot or from ErrorDone on a cash-limit ack; it
	/// plays the refusal sound and joins two formatted strings with a space.
	/// </summary>
	private void CreateBuyCashPopup()
	{
		InputManager.instance.Locked = true;
		SFXManager.instance.PlaySound((int)SFXList.SFX_Impossible);
		transform.localPosition = new Vector3(0, 0, 50);
		string head = string.Format(StringManager.instance.GetString(Ralratia.StringNum.Deficit),
		  			 	StringManager.instance.GetString(Ralratia.StringNum.Cash));
		string body = string.Format(StringManager.instance.GetString(Ralratia.StringNum.Select_Buy),
		  			 	StringManager.instance.GetString(Ralratia.StringNum.Cash));
		
		string bodyString = head + " " + body;
		
		CashBuySelectPopup = (GameObject)Instantiate(Popup_Global_Prefab);
		CashBuySelectPopup.GetComponentInChildren<Popup_Global>().SetPopup (
		StringManager.instance.GetString(Ralratia.StringNum.Head_Cash_Buy), bodyString, Popup_Type.SELECT);
		
		SetPopupTransform(CashBuySelectPopup);
	}
	
	/// <summary>
	/// Stays open until ReceiveDone or ErrorDone destroys it.
	/// </summary>
	private void CreateConnectPopup(string body)
	{
		ConnectPopup = (GameObject)Instantiate(Popup_Connect_Prefab);
		ConnectPopup.GetComponentInChildren<Popup_Connect>().SetPopup(body);
		SetPopupTransform(ConnectPopup);
	}
	
	private void CreateNetErrortPopup(string errormassage)
	{
		NetErrorPopup = (GameObject)Instantiate(Popup_Global_Prefab);
		NetErrorPopup.GetComponentInChildren<Popup_Global>().SetPopup (
		StringManager.instance.GetString(Ralratia.StringNum.Head_NetError), errormassage, Popup_Type.Yes);
		SetPopupTransform(NetErrorPopup);
	}
	
	private void CreateExceptiionPopup(string errormassage, bool exit)
	{
		ExcptionPopup = (GameObject)Instantiate(Popup_Excption_Prefab);
		ExcptionPopup.GetComponentInChildren<Popup_Exception>().SetPopup (
		StringManager.instance.GetString(Ralratia.StringNum.Head_NetError), errormassage, Popup_Type.Yes, exit);
		SetPopupTransform(ExcptionPopup);
	}
	
	/// <summary>
	/// Every dialog here is parented under this popup at unit scale and z -60.
	/// </summary>
	private void SetPopupTransform(GameObject popup)
	{
		popup.transform.parent = transform;
		popup.transform.localScale = new Vector3(1, 1, 1);
		popup.transform.localPosition = new Vector3(0, 0, -60);
	}
	
	/// <summary>
	/// The first tap selects a slot, and tapping the selected slot starts a purchase. Short cash
	/// opens the cash dialog; otherwise an item not yet owned with no free Etc space opens the bag
	/// dialog, and anything else opens the buy confirm. Example: cash 40 and price 50 open the cash
	/// dialog.
	/// </summary>
	void SelectSlot(int val)
	{
		if(val == SelSlotNum)
		{
			if(MyInfo.instance.Cash < ItemList[val].CashPrice)
			{
				CreateBuyCashPopup();
			}
			else
			{
				if(MyInfo.instance.GetItemCount(ItemList[val].ItemID) <= 0)
				{
					if(MyInfo.instance.GetEmptyBackpack(MyInfo.InventoryType.Etc) <= 0)
					{
						CreateBuyBagPopup(MyInfo.InventoryType.Etc);
					}
					else
					{
						CreateBuyPopup();
					}
				}
				else
				{
					CreateBuyPopup();
				}
			}
		}
		else
		{
			// The newly chosen slot's animation plays only if a slot was selected before, so the
			// preselection from InitPopup plays none.
			if(SelSlotNum >= 0)
				Slots[val].animation.Play(AnimationPlayMode.Stop);
			SelSlotNum = val;
		}
	}
	
	/// <summary>
	/// Each slot button is ignored until Create is set.
	/// </summary>
	public void Slot_Button_1()
	{
		if(!Create)
			return;
		
		SelectSlot(0);
	}
	
	public void Slot_Button_2()
	{
		if(!Create)
			return;
		
		SelectSlot(1);
	}
	
	public void Slot_Button_3()
	{
		if(!Create)
			return;
		
		SelectSlot(2);
	}

	/// <summary>
	/// A null retMessage means success, and only cash requests are handled. The server's cash total
	/// replaces the local value before the counters refresh, then the bag or item is applied
	/// according to the use type, the save slot is written and input is unlocked.
	/// </summary>
	public void ReceiveDone()
	{
		if(NetworkManager.instance.retMessage == null)
		{
			if(NetworkManager.instance._lastProcess == NetworkProcess.CashIndex)
			{
				SFXManager.instance.Play((int)SFXList.SFX_Trade);
				MyInfo.instance.Cash = (uint)NetworkManager.instance._cashInfo;
				_GoldCash.Refresh();
				if(NetworkManager.instance._use_cash_type == Ralratia.UseCashType.Use_Inven)
				{
					AddBackPack();
				}
				else if(NetworkManager.instance._use_cash_type == Ralratia.UseCashType.Use_BuyItem)
				{
					Ralratia.Item item = ItemManager.instance.GetItem(ItemList[SelSlotNum].ItemID);
					
					// Logs the cash spent under item scrolls, skill scrolls or other items.
					if(item.Catagory == ItemManager.ItemCatagory.EnchantScroll)
					{
						if(((EnchantScroll)item).Target == EnchantScroll.TargetType.Item)
							StatisticsInfo.instance.Use_Cash_Buy_Item_Scroll(NetworkManager.instance._useCashVal);
						else
							StatisticsInfo.instance.Use_Cash_Buy_Skill_Scroll(NetworkManager.instance._useCashVal);
					}
					else
						StatisticsInfo.instance.Use_Cash_Etc(NetworkManager.instance._useCashVal);
					
					BuyItem();
					// After an item purchase this popup sets Delete; after a bag purchase it stays
					// open.
					Delete = true;
				}
				ALVIVEXPlayerPrefs.instance.Save(MyInfo.instance.SlotNum);
				InputManager.instance.Locked = false;
			}
		}
		// The connect popup is removed on every reply, whether or not it succeeded.
		Destroy(ConnectPopup);
		ConnectPopup = null;
	}
	
	/// <summary>
	/// A cash-limit ack on a cash request reopens the short-cash dialog, an ack of -50 or below
	/// (for example -60) shows the exception popup with its exit flag, and any other ack shows a
	/// plain network error.
	/// </summary>
	public void ErrorDone()
	{
		if(NetworkManager.instance._lastProcess == NetworkProcess.CashIndex && NetworkManager.instance._ack == (int)Network.PU_Packet.ACK_CASH_GOLD_LIMIT)
		{
			CreateBuyCashPopup();
		}
		else if(NetworkManager.instance._ack <= -50)
		{
			CreateExceptiionPopup(NetworkManager.instance.retMessage, NetworkManager.instance._exceptionExit);
		}
		else
		{
			CreateNetErrortPopup(NetworkManager.instance.retMessage);
		}
		Destroy(ConnectPopup);
		ConnectPopup = null;
	}
}
