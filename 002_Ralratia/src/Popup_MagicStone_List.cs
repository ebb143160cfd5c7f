/*
 * Shows up to three items in fixed slots, each with its icon and owned count, and drives buying
 * them with cash. Tapping a slot selects it, and tapping the selected slot again either confirms
 * an owned item or starts a purchase: a bag offer if no empty Etc backpack exists, otherwise an
 * item offer. A confirmed offer sends a NetworkManager request whose ReceiveDone or ErrorDone
 * callback applies the result or opens an error popup. The child popup fields act as a modal
 * chain: Update polls them in a fixed order, handles at most one per frame, and destroys each once
 * its Delete flag is set. While any child is open, input is locked and this popup is pushed back
 * on z.
 */
using System.Collections.Generic;
using UnityEngine;
using Ralratia;

public class Popup_MagicStone_List : Popup_Global 
{
	public GameObject Popup_Global_Prefab;
	public GameObject Popup_Select_Buy_Prefab;
	public GameObject Popup_Connect_Prefab;
	public GameObject Popup_Excption_Prefab;
	
	/// <summary>
	/// Child popup instances; a non-null value means that popup is open, and Update checks them in
	/// its fixed order.
	/// </summary>
	private GameObject CashBuySelectPopup;
	private GameObject ConnectPopup;
	private GameObject NetErrorPopup;
	private GameObject ExcptionPopup;
	
	/// <summary>
	/// Fixed at three entries; Start, TouchDown and SetItemList all loop to 3.
	/// </summary>
	public GameObject[] Slots = new GameObject[3]; 
	/// <summary>
	/// Icons instantiated by SetItemList, destroyed in OnDestroy.
	/// </summary>
	public GameObject[] Items = new GameObject[3]; 
	public GameObject Info;
	
	/// <summary>
	/// -1 means nothing selected; otherwise an index into ItemList and Slots.
	/// </summary>
	public int SelSlotNum;
	private GoldCash _GoldCash;
	private List<Item> ItemList;
	
	//-- 장비에 대한 정보
	SpriteText Info_Name;
	SpriteText Info_Text;
	
	private GameObject BuySelectBagPopup;
	private GameObject BuySelectPopup;
 
	GameObject IAPPopup;

	public override void Awake()
	{
		// Subscribed to the InputManager singleton here and removed in OnDestroy, so a destroyed
		// popup is not left receiving touches.
		InputManager.instance.touchDown += TouchDown;
		InputManager.instance.touchMove += TouchMove;
		InputManager.instance.touchUp += TouchUp;
		InputManager.instance.touchCancel += TouchCancel;

		base.Awake();	
		
		// The scene must contain this path, or GetComponent is called on null and Awake throws.
		_GoldCash = GameObject.Find( "Gold&Cash/Gold&Cash" ).GetComponent<GoldCash>();
	}
	
	public override void Start( )
	{
		SpriteText Text;
		for( int i = 0 ; i < 3 ; i++ ) 
		{
			// Each slot's toggle control is disabled; its state is set only through SetToggleState
			// in SelectSlot.
			Slots[i].GetComponent<UIStateToggleBtn>().controlIsEnabled = false; 
			Text = Slots[i].transform.FindChild( "Text" ).gameObject.GetComponent<SpriteText>();
			Text.Text = StringManager.instance.GetString( StringNum.Have_Cnt );
		}

		//-- 장비에 대한 정보 
		Info_Name = Info.transform.FindChild( "Name" ).gameObject.GetComponent<SpriteText>();
		Info_Text = Info.transform.FindChild( "Info" ).gameObject.GetComponent<SpriteText>();
		
		// Set to -1 first so that SelectSlot(0) takes the select branch instead of the purchase
		// branch. Because SelectSlot reads ItemList, SetItemList must have run before Start.
		SelSlotNum = -1;
		
		//-- 첫번째 슬롯 선택되도록 
		SelectSlot( 0 ); 
		
		base.Start();
		InputManager.instance.Locked = false;
	}
	
	void OnDestroy()
	{
		InputManager.instance.touchDown -= TouchDown;
		InputManager.instance.touchMove -= TouchMove;
		InputManager.instance.touchUp -= TouchUp;
		InputManager.instance.touchCancel -= TouchCancel;
		
		// Items has three entries even when fewer were filled; empty entries are null.
		for( int i = 0 ; i < Items.Length ; i++ ) 
		{
			Destroy( Items[i] );
			Items[i] = null;
		}
	}	
	
	void Update()
	{
		// Only the first open popup in this order is handled each frame, because every branch
		// returns.
		if ( CashBuySelectPopup != null )
		{
			if ( CashBuySelectPopup.GetComponentInChildren<Popup_Global>().Delete ) 
			{ 
				if ( CashBuySelectPopup.GetComponentInChildren<Popup_Global>().Result == Popup_Result.YES )
				{
					// A YES to the cash-shortage popup hands over to the GoldCash IAP popup.
					_GoldCash.CreateIAPPopup( BuyPriceType.Cash );
				}
				
				Object.Destroy( CashBuySelectPopup );
				CashBuySelectPopup = null;

				transform.localPosition = new Vector3( 0, 0, 0 );
				InputManager.instance.Locked = false;			
			}			
			
			return;
		}			
		
		if ( BuySelectBagPopup != null )
		{
			if ( BuySelectBagPopup.GetComponentInChildren<Popup_Global>().Delete ) 
			{ 
				if ( BuySelectBagPopup.GetComponentInChildren<Popup_Global>().Result == Popup_Result.YES )
				{
					// Input stays locked here because CreateConnectPopup opens a new child
					// straight away. The request carries the index from CashValues[1].
					NetworkManager.instance.CreateConnect( ReceiveDone, ErrorDone, 
					                                      NetworkProcess.CashIndex, UseCashType.Use_Inven, 
					                                      ItemManager.instance.CashValues[1].Index );
					CreateConnectPopup( StringManager.instance.GetString( StringNum.Request_Buy_Item ) );
				}
				else
				{
					transform.localPosition = new Vector3( 0, 0, 0 );
					InputManager.instance.Locked = false;
				}
				
				Object.Destroy( BuySelectBagPopup );
				BuySelectBagPopup = null;				
			}
			
			return;
		}	
		
		if ( BuySelectPopup != null )
		{
			if ( BuySelectPopup.GetComponentInChildren<Popup_Global>().Delete ) 
			{ 
				if ( BuySelectPopup.GetComponentInChildren<Popup_Global>().Result == Popup_Result.YES )
				{
					// Looks the item up again by ID to get its CashIndex for the request.
					var item = ItemManager.instance.GetItem( ItemList[SelSlotNum].ItemID );
					NetworkManager.instance.CreateConnect( ReceiveDone, ErrorDone, 
					                                      NetworkProcess.CashIndex, UseCashType.Use_BuyItem, item.CashIndex );
					CreateConnectPopup( StringManager.instance.GetString( StringNum.Request_Buy_Item ) );
				}
				else
				{
					transform.localPosition = new Vector3( 0, 0, 0 );
					InputManager.instance.Locked = false;
				}
				
				Object.Destroy( BuySelectPopup );
				BuySelectPopup = null;				
			}
			
			return;
		}	
		
		// Nothing is handled while waiting for the server; ReceiveDone or ErrorDone clears
		// ConnectPopup.
		if ( ConnectPopup != null )
		{
			return;
		}
		
		if ( NetErrorPopup != null )
		{
			if ( NetErrorPopup.GetComponentInChildren<Popup_Global>().Delete )
			{
				Object.Destroy( NetErrorPopup );
				NetErrorPopup = null;

				transform.localPosition = new Vector3( 0, 0, 0 );
				InputManager.instance.Locked = false;
			}
			
			return;
		}
		
		if ( ExcptionPopup != null )
		{
			if ( ExcptionPopup.GetComponentInChildren<Popup_Global>().Delete )
			{
				Object.Destroy( ExcptionPopup );
				ExcptionPopup = null;

				transform.localPosition = new Vector3( 0, 0, 0 );
				InputManager.instance.Locked = false;
			}
		}
		
	}

	public override void YesButton()
	{
		// Create is inherited state; while it is false, buttons and touches are ignored.
		if( !Create )
			return;
		
		// Yes acts like tapping the selected slot a second time, so it confirms an owned item or
		// opens the purchase flow.
		SelectSlot( SelSlotNum );
	}
	
	public override void NoButton()
	{
		if( !Create )
			return; 

		base.NoButton();
		// Cleared after closing so that GetSelectItem returns null.
		SelSlotNum = -1;
	}
	
	void TouchDown( int fingerId, InputManager.TouchInfo touch )
	{
		if ( !Create )
			return;
			
		// Slot taps are ignored while the item offer is open.
		if( BuySelectPopup != null )
			return;

		// Only the first slot whose collider the ray hits is selected; break stops further checks.
		for( int i = 0; i < 3 ; i++ )
		{
			if( RayCast( Slots[i].collider, InputManager.instance.GetRay( fingerId ) ) )
			{
				SFXManager.instance.PlaySound( (int)SFXList.SFX_Move );
				SelectSlot( i );
				break;
			}
		}
	}

	void TouchMove( int fingerId, InputManager.TouchInfo touch )
	{
	}

	void TouchUp( int fingerId, InputManager.TouchInfo touch )
	{
	}

	void TouchCancel( int fingerId, InputManager.TouchInfo touch )
	{
	}
	
	private bool RayCast( Collider collider, Ray ray )
	{
		RaycastHit rayHit;

		// Collider.Raycast tests only this one collider, up to 2000 units along the ray.
		if ( collider.Raycast( ray, out rayHit, 2000.0f ) )
		{
			return true;
		}

		return false;
	}
	
	public void SetItemList( List<Item> itemlist , string head ,string body , Popup_Type type )
	{
		InitButton( type );
		
		Head.Text = head;
		Body.Text = body;
		ItemList = itemlist;
		
		//-- 아이콘 
		for( int i = 0 ; i < ItemList.Count ; i++ )
		{
			// Only the first three items are shown. With five items, indices 3 and 4 make the
			// method return, and this skips the loop below, which has no slot to hide in that case
			// anyway.
			if( i >= 3 )
				return;
			
			GameObject build = UnityEngine.Object.Instantiate( Resources.Load( "Item Icons/" +ItemList[i].Icon ) ) as GameObject;
			Vector3 scale = build.transform.localScale;
			build.transform.parent = Slots[i].transform.FindChild( "Item/Slot" ).gameObject.transform;
			// Keeps the prefab's x and y scale but sets z to -1.
			build.transform.localScale = new Vector3( scale.x , scale.y , -1.0f );
			build.transform.localPosition = new Vector3( 0 , 0 , -5.0f );
			Items[i] = build;
			
			
			//-- 갯수 체크 
			int num = 0;
			// The owned count shown on the slot is read once here and is not refreshed after a
			// purchase.
			num = MyInfo.instance.GetItemCount( itemlist[ i ].ItemID );
			
			SpriteNumber Number;
			Number = Slots[i].transform.FindChild( "Bundle/Number" ).gameObject.GetComponent< SpriteNumber >() ;
			Number.Number = num ;
			Number.Refresh();
		}
		
		// Hides unused slots. With two items, only Slots[2] is deactivated.
		for( int i = itemlist.Count ; i < 3 ;i++ )
		{
			Slots[i].SetActiveRecursively( false );	
		}
		
		
	}
	
	public Item GetSelectItem()
	{
		if( SelSlotNum < 0 )
			return null;
		
		return ItemList[SelSlotNum];
	}
	
	/// <summary>
	/// Runs after a successful Use_Inven request: adds an Etc backpack, records the spent cash from
	/// _useCashVal, and saves the player data.
	/// </summary>
	void AddBackPack()
	{
		//-- 백팩
		MyInfo.instance.AddBackpack( MyInfo.InventoryType.Etc );	
		
		//-- 소모 마석 
		StatisticsInfo.instance.Use_Cash_Buy_Inven(  MyInfo.InventoryType.Etc , NetworkManager.instance._useCashVal );
		
		transform.localPosition = new Vector3( 0, 0, 0 );

		ALVIVEXPlayerPrefs.instance.Save( MyInfo.instance.SlotNum );
	}
	
	void BuyItem()
	{		
		//-- 아이템 추가 
		Item item = ItemManager.instance.GetItem( ItemList[SelSlotNum].ItemID ).Copy();
		MyInfo.instance.AddItem( item );
		
		ALVIVEXPlayerPrefs.instance.Save( MyInfo.instance.SlotNum );
		
		base.YesButton();
	}
	
	/// <summary>
	/// Opened by ErrorDone when the server reports too little cash; a YES in Update leads to the
	/// IAP popup.
	/// </summary>
	void CreateBuyCashPopup()
	{
		SFXManager.instance.PlaySound( (int)SFXList.SFX_Impossible );

		//-- 팝업 활성화
		string strBuyCash = string.Format( StringManager.instance.GetString( StringNum.Deficit )
		                                  , StringManager.instance.GetString( StringNum.Cash ) );
		
		string strSelectBuy = string.Format( StringManager.instance.GetString( StringNum.Select_Buy )
		                                    ,StringManager.instance.GetString( StringNum.Cash ) );
		
		// Both sentences are formatted with the Cash name and joined with a space.
		strBuyCash = strBuyCash + " " + strSelectBuy;
		//-- 팝업 생성
		CashBuySelectPopup = Instantiate( Popup_Global_Prefab ) as GameObject;

		CashBuySelectPopup.GetComponentInChildren<Popup_Global>().SetPopup( StringManager.instance.GetString( StringNum.Head_Cash_Buy ) , 
			                                                        strBuyCash , Popup_Type.SELECT );

		//-- 플레이어의 움직임을 막는다.
		SetPopupTransform( CashBuySelectPopup );
	}
	
	void CreateBuyBagPopup()
	{
		//-- 팝업 활성화		
		string strText = string.Format( StringManager.instance.GetString( StringNum.Select_Buy_Bag ) 
		                               , StringManager.instance.GetString( StringNum.Etc)
		                               , StringManager.instance.GetString( StringNum.Etc));
		
		// Color.black is joined into the text through string concatenation.
		string strFinalText = Color.black + strText;
		
		//-- 팝업 생성
		BuySelectBagPopup = Instantiate( Popup_Select_Buy_Prefab ) as GameObject;
				
		BuySelectBagPopup.GetComponentInChildren< Popup_Select_Buy_Sell >().SetPopup( 
    	                                                        StringManager.instance.GetString( StringNum.Head_Warning_Bag ) , 
       	                                                        strFinalText  ,
           	                                                    Popup_Type.SELECT ,
	                                                            Popup_Kind.itemBuy ,
																BuyPriceType.Cash ,
    															ItemManager.instance.GetItemValue( 1 ).Price );

		//-- 플레이어의 움직임을 막는다.
		SetPopupTransform( BuySelectBagPopup );
		
	}
	
	private void CreateBuySelectPopup()
	{
		//-- 팝업 활성화
		string itemName = Settings.instance.GradeColors[(int)ItemList[SelSlotNum].ItemGrade] + ItemList[SelSlotNum].Name + Color.black;
				
		string strText = string.Format( StringManager.instance.GetString( StringNum.Select_Buy ) , itemName );
				
		//-- 팝업 생성
		BuySelectPopup = Instantiate( Popup_Select_Buy_Prefab ) as GameObject;
				
		BuySelectPopup.GetComponentInChildren< Popup_Select_Buy_Sell >().SetPopup( 
    	                                                        StringManager.instance.GetString( StringNum.Head_Item_Buy ) , 
       	                                                        strText ,
           	                                                    Popup_Type.SELECT ,
																Popup_Kind.itemBuy ,
																BuyPriceType.Cash ,
	                                                            ItemList[SelSlotNum].CashPrice );

		//-- 플레이어의 움직임을 막는다.
		SetPopupTransform( BuySelectPopup );
	}	
	
	void CreateConnectPopup( string body )
	{
		//-- 팝업 생성
		ConnectPopup = Instantiate( Popup_Connect_Prefab ) as GameObject;
		
		// Stays open until a network callback destroys it; Update does nothing while it exists.
		ConnectPopup.GetComponentInChildren<Popup_Connect>().SetPopup( body );
		
		//-- 플레이어의 움직임을 막는다. 
		SetPopupTransform( ConnectPopup );
	}
	
	void CreateNetErrortPopup( string errormassage )
	{
		//-- 팝업 생성
		NetErrorPopup = Instantiate( Popup_Global_Prefab ) as GameObject;
		
		NetErrorPopup.GetComponentInChildren< Popup_Global >().SetPopup( StringManager.instance.GetString( StringNum.Head_NetError ), 
		                                                     		errormassage , Popup_Type.Yes );
		
		//-- 플레이어의 움직임을 막는다. 
		SetPopupTransform( NetErrorPopup );
	}
	
	void CreateExceptiionPopup( string errormassage , bool exit )
	{
		//-- 팝업 생성
		ExcptionPopup = Instantiate( Popup_Excption_Prefab ) as GameObject;
		
		// The exit flag from NetworkManager is passed on to Popup_Exception.
		ExcptionPopup.GetComponentInChildren< Popup_Exception >().SetPopup( StringManager.instance.GetString( StringNum.Head_NetError ), 
		                                                     						errormassage , Popup_Type.Yes  , exit);

		//-- 플레이어의 움직임을 막는다. 
		SetPopupTransform( ExcptionPopup );
	}	
	
	/// <summary>
	/// Shared by every child popup. It locks input, moves this popup to local z 25, and parents the
	/// child at local z -45. Update and ReceiveDone later reset this popup to z 0.
	/// </summary>
	void SetPopupTransform( GameObject popup )
	{
		InputManager.instance.Locked = true;
		transform.localPosition = new Vector3( 0 , 0 , 25 );
		
		popup.transform.parent = transform;
		popup.transform.localScale = new Vector3( 1 , 1 , 1 );
		
		popup.transform.localPosition = new Vector3( 0 , 0 , -45 );
	}
	

	
	//-- 슬롯 선택 ( 구매 확인 ) 
	void SelectSlot( int val )
	{
		// Selection and purchase are blocked while a request is pending.
		if( ConnectPopup != null )
			return;
		
		// A second tap on the selected slot. Example: after Start selects slot 0, tapping slot 0
		// again with a count of 0 and no empty Etc backpack (GetEmptyBackpack below 0) opens the
		// bag offer.
		if( val == SelSlotNum )
		{
			//-- 가지고 있는 갯수 체크 
			if( MyInfo.instance.GetItemCount( ItemList[val].ItemID ) <= 0 )
			{
				//-- 백팩이 존재하지 않는다.
				if( MyInfo.instance.GetEmptyBackpack( MyInfo.InventoryType.Etc ) < 0 )
				{
					//-- 백팩 구매 팝 업
					CreateBuyBagPopup();
				}
				
				//-- 아이템 구매
				else
				{
					//-- 아이템 구매 확인 팝업.
					CreateBuySelectPopup();
				}
			}
			else //-- 구매한 적있다면
			{
				base.YesButton();	
			}
		}
		else 
		{
			// No animation on the first selection from Start, when SelSlotNum is still -1.
			// Otherwise the new slot plays its animation and the old slot is toggled off.
			if( SelSlotNum >= 0 )
			{
				Slots[val].animation.Play();
				Slots[SelSlotNum].GetComponent<UIStateToggleBtn>().SetToggleState( 0 );
			}
			
			SelSlotNum = val;
			Slots[SelSlotNum].GetComponent<UIStateToggleBtn>().SetToggleState( 1 );
				
			string colorName = Settings.instance.GradeColors[(int)ItemList[val].ItemGrade] + ItemList[val].Name ;
			Info_Name.Text = colorName;
			
			
			Info_Text.Text = ItemList[val].Script;
		}
		
	}
	
	public void Slot_Button_1()
	{
		if( !Create )
			return;
		
		SelectSlot( 0 );
	}
	public void Slot_Button_2()
	{
		if( !Create )
			return;
		
		SelectSlot( 1 );
	}
	public void Slot_Button_3()
	{
		if( !Create )
			return;
		
		SelectSlot( 2 );
	}	
	
	/* 네트웍 콜백 */
	public void ReceiveDone()
	{
		// Only CashIndex results are applied; any other process leaves the popups and the lock
		// unchanged.
		if( NetworkManager.instance._lastProcess == NetworkProcess.CashIndex )
		{
			SFXManager.instance.Play( 4 , false );
					
			// The local cash value is replaced with the server's value rather than reduced
			// locally.
			MyInfo.instance.Cash = (uint)NetworkManager.instance._cashInfo;
			
			_GoldCash.Refresh();
					
			if( NetworkManager.instance._use_cash_type == UseCashType.Use_Inven )
			{
				AddBackPack();
				Object.Destroy( ConnectPopup );
				ConnectPopup = null;
			}
			else if( NetworkManager.instance._use_cash_type == UseCashType.Use_BuyItem )
			{
				
				//-- 소모 마석 
				StatisticsInfo.instance.Use_Cash_Etc( NetworkManager.instance._useCashVal );
				
				BuyItem();
			}
					
			InputManager.instance.Locked = false;

			transform.localPosition = new Vector3( 0, 0, 0 );

			// Saves after every CashIndex success; for Use_Inven this follows the save already
			// made in AddBackPack.
			ALVIVEXPlayerPrefs.instance.Save( MyInfo.instance.SlotNum );
		}
	}
	
	public void ErrorDone()
	{
		//-- 마석이 부족한 경우.
		if( NetworkManager.instance._lastProcess == NetworkProcess.CashIndex && NetworkManager.instance._ack == -22 )
		{
			CreateBuyCashPopup();
		}
		else if( NetworkManager.instance._ack <= -50 )
		{
			CreateExceptiionPopup( NetworkManager.instance.retMessage , NetworkManager.instance._exceptionExit );
		}
		else 
		{
			CreateNetErrortPopup( NetworkManager.instance.retMessage );
		}

		Object.Destroy( ConnectPopup );
		ConnectPopup = null;
	}



}// Popup_MagicStone_List
