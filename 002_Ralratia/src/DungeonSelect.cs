using UnityEngine;
using System.Collections.Generic ;
using Ralratia;

public class DungeonSelect : MonoBehaviour {
	
	private const int MaxSlotNum = 10 ;
	public GameObject[] StageSlots = new GameObject[MaxSlotNum] ;
	public GoldCash		_GoldCash;

	public GameObject[] PartySlots ;
	public GameObject 	BGPopup ;
	
	public SpriteText Info ;
	public SpriteText Bonus_1 ;
	public SpriteText Bonus_2 ;
	
	public GameObject Popup_Connect_Prefab;
	public GameObject Popup_Global_Prefab;
	public GameObject Popup_Excption_Prefab;
	public GameObject Popup_Select_Buy_Prefab ;
	public GameObject Popup_Ticket_List_Prefab;
	public GameObject Popup_Exit_Prefab ;
	
	public GameObject Button_Left ;
	public GameObject Button_Right ;
	public GameObject Button_Battle ;
	
	public GameObject Difficulty ;
	
	GameObject ConnectPopup ;
	GameObject NetErrorPopup ;
	GameObject ExcptionPopup ;
	GameObject BuyInevenPopup ;
	GameObject CashBuySelectPopup ;
	GameObject UseTicketSelectPopup ;
	GameObject BuyTicketSelectPopup ;
	GameObject MaxBagPopup;
	GameObject TicketListPopup ;
	GameObject ExitPopup ;
	
	List<GetStageInfo> StageInfos = new List<GetStageInfo>() ;
	MyInfo.InventoryType BuyInven ;
	
	int TotalStageCnt;
	int CurPageNum ;
	int SelSlotNum ;
	int SelStageNum;
	bool CheckInven = false;
	
	int UseTicketCnt ;
	
	void Awake ()
	{
#if UNITY_ANDROID
		Input.multiTouchEnabled = false ;
#endif
		
		InputManager.instance.touchDown += TouchDown ;
		InputManager.instance.touchMove += TouchMove ;
		InputManager.instance.touchUp += TouchUp ;
		InputManager.instance.touchCancel += TouchCancel ;
	
		int PartyCount = MyInfo.instance.PartyCount ;
		
		for ( int i = 0; i < PartySlots.Length ; ++i)
		{
			if ( i < PartyCount )
			{
				PartySlots[i].SetActiveRecursively(true);
				PartySlots[i].GetComponent<PartySlot>().SetState(PartySlot.SlotState.Enabled);
				
				if ( MyInfo.instance.GetPartyCharacter(i).Friend == true )
				{
					PartySlots[i].GetComponent<PartySlot>().ActivePhoto();
				}
			}
			else
			{
				PartySlots[i].SetActiveRecursively(false);
			}
		}
	
		
		Button_Battle.SetActiveRecursively (false) ;
		Button_Left.SetActiveRecursively (false) ;
		Button_Right.SetActiveRecursively (false) ;
		
		BGPopup.SetActiveRecursively( false ) ;
		
		NetworkManager.instance._stageInfos = StageInfos ;
	}
	
	// Use this for initialization
	void Start () 
	{
		SelStageNum = -1;
		SelSlotNum = -1;
		CurPageNum = 0 ;
		
		Difficulty.SetActiveRecursively(false);
		
		NetworkManager.instance.CreateConnect ( new NetworkManager.DoneDele( ReceiveDone ), new NetworkManager.ErrorDele(ErrorDone), (object)NetworkProcess.GetStage, (object)(CurPageNum+1) );
		CreateConnectPopup(StringManager.instance.GetString(StringNum.Get_Stage_List));
		
		// 음악 재생 
		BGMManager.instance.Play( (int)BGMList.BGM_Menu, true );
	}
	
	void OnDestroy()
	{
		InputManager.instance.touchDown -= TouchDown ;
		InputManager.instance.touchMove -= TouchMove ;
		InputManager.instance.touchUp -= TouchUp ;
		InputManager.instance.touchCancel -= TouchCancel ;
	}
	
		// Update is called once per frame
	void Update () 
	{
		if ( ConnectPopup )
			return ;
		
		if ( ExitPopup )
		{
			if ( ExitPopup.GetComponentInChildren<Popup_Global>().Delete )
			{
				if( ExitPopup.GetComponentInChildren<Popup_Global>().Result == Popup_Result.YES )
				{
					Utils.LoadLevelAsync("Main");
				}
				else
				{
					InputManager.instance.Locked = false ;
				}
				
				Destroy( ExitPopup ) ;
				ExitPopup = null ;
			}
			return ;
		}
		
#if UNITY_ANDROID
		if ( Input.GetKeyUp(KeyCode.Escape) )
		{
			//-충전창
			if(_GoldCash.IAPPopup != null)
			{
					
				if( NetworkManager.instance._sock == null )
				{
					CreateExitPopup();	
				}
			}
			//-충전창
			else if(  Settings.instance._vendor == Vendor.Android)
			{
				if( _GoldCash.IAPPopup == null && NetErrorPopup == null && ExcptionPopup == null && TicketListPopup == null &&
					CashBuySelectPopup == null && BuyInevenPopup == null && MaxBagPopup == null && BuyTicketSelectPopup == null &&
					TicketListPopup == null && UseTicketSelectPopup == null )
				{
					MenuButton();
				}
			}
			else // IOS
			{
				CreateExitPopup();
			}
			return ;
		}
#else		
		if ( Input.GetKeyUp(KeyCode.Escape) )
		{	
			//-충전창
			if(_GoldCash.IAPPopup != null)
			{
				if( NetworkManager.instance._sock == null )
				{
					CreateExitPopup();	
				}
			}
			//-충전창
			else
			{
				CreateExitPopup();
			}
			return ;
		}
		
#endif
	
		//-충전창
		if(_GoldCash.IAPPopup != null)
			return;
		
		if ( NetErrorPopup ) 
		{
			if (!NetErrorPopup.GetComponentInChildren<Popup_Global>().Delete )
				return ;
		
			Destroy( NetErrorPopup ) ;
			NetErrorPopup = null ;
			
			if (NetworkManager.instance._lastProcess == NetworkProcess.GetStage)
			{
				Utils.LoadLevelAsync("Main");
				InputManager.instance.Locked = true;
			}
			else
			{
				
				BGPopup.active = false ;
				InputManager.instance.Locked = false ;
			}
			return ;
		}
		
		if ( ExcptionPopup ) 
		{
			if (!ExcptionPopup.GetComponentInChildren<Popup_Global>().Delete )
				return ;
			
			Utils.LoadLevelAsync("Main");
			InputManager.instance.Locked = true ;
			
			Destroy( ExcptionPopup ) ;
			ExcptionPopup = null ;
			return ;
		}	
		
		if ( CashBuySelectPopup )
		{
			if (!CashBuySelectPopup.GetComponentInChildren<Popup_Global>().Delete )
				return ;
			
			if (  CashBuySelectPopup.GetComponentInChildren<Popup_Global>().Result == Popup_Result.YES )
			{
				_GoldCash.CreateIAPPopup(BuyPriceType.Cash);
			}
			else
			{
				BGPopup.SetActiveRecursively (false);
				InputManager.instance.Locked = false ;
			}
			
			Destroy( CashBuySelectPopup ) ;
			CashBuySelectPopup = null ;
			return ;
		}
		
		if ( BuyInevenPopup ) 
		{
			if ( BuyInevenPopup.GetComponentInChildren<Popup_Global>().Delete )
			{
				if( BuyInevenPopup.GetComponentInChildren<Popup_Global>().Result == Popup_Result.YES )
				{
					if(MyInfo.instance.GetBackpackIndex(MyInfo.InventoryType.Etc) >= MaxSlotNum)
					{
						CreateMaxBagPopup();
						Destroy( BuyInevenPopup ) ;
						BuyInevenPopup = null ;
						return;
					}
					else
					{
						NetworkManager.instance.CreateConnect ( new NetworkManager.DoneDele( ReceiveDone ), new NetworkManager.ErrorDele(ErrorDone), NetworkProcess.CashIndex, UseCashType.Use_Inven, ItemManager.instance.CashValues[1].Index);
						CreateConnectPopup(StringManager.instance.GetString(StringNum.Request_Buy_Item));
					}
				}
				else
				{
					CheckInven = true ;
					InputManager.instance.Locked = false ;
					BGPopup.SetActiveRecursively (false);
				}
				
				Destroy( BuyInevenPopup ) ;
				BuyInevenPopup = null ;
			}
			return;
		}
		
		if(MaxBagPopup)
		{
			if ( MaxBagPopup.GetComponentInChildren<Popup_Global>().Delete )
			{
				BGPopup.active = false ;
				
				Destroy( MaxBagPopup ) ;
				MaxBagPopup = null ;
			}
			return;
		}
	
		if ( BuyTicketSelectPopup ) 
		{
			if ( BuyTicketSelectPopup.GetComponentInChildren<Popup_Global>().Delete )
			{
				if( BuyTicketSelectPopup.GetComponentInChildren<Popup_Global>().Result == Popup_Result.YES )
				{
					if(MyInfo.instance.IsFullBackpack(MyInfo.InventoryType.Etc) == true)
					{
						CreateBuyInvenPopup();
					}
					else
					{
						CreateTicketListPopup();
					}
				}
				else
				{
					InputManager.instance.Locked = false ;
					BGPopup.SetActiveRecursively (false);
				}
				
				Destroy( BuyTicketSelectPopup ) ;
				BuyTicketSelectPopup = null ;
			}
			return ;
		}
		
		if ( TicketListPopup ) 
		{
			if ( TicketListPopup.GetComponentInChildren<Popup_Global>().Delete )
			{
				InputManager.instance.Locked = false ;
				BGPopup.SetActiveRecursively (false); 
				
				Destroy( TicketListPopup ) ;
				TicketListPopup = null ;
			}
			return ;
		}
		
		if ( UseTicketSelectPopup ) 
		{
			if ( UseTicketSelectPopup.GetComponentInChildren<Popup_Global>().Delete )
			{
				if( UseTicketSelectPopup.GetComponentInChildren<Popup_Global>().Result == Popup_Result.YES )
				{
					NetworkManager.instance.CreateConnect ( new NetworkManager.DoneDele( ReceiveDone ), new NetworkManager.ErrorDele(ErrorDone), NetworkProcess.GetPhase, (CurPageNum+1), (SelSlotNum+1 ) );
					CreateConnectPopup(StringManager.instance.GetString(StringNum.Get_Stage_Info));
				}
				else
				{
					InputManager.instance.Locked = false ;
					BGPopup.SetActiveRecursively (false);
				}
				
				Destroy( UseTicketSelectPopup ) ;
				UseTicketSelectPopup = null ;
			}
			return;
		}
		
		if(CheckInven == false)
		{
			if(MyInfo.instance.IsFullBackpack(MyInfo.InventoryType.RewardBox) == true)
			{
				BuyInven = MyInfo.InventoryType.RewardBox;
				CreateBuyInvenPopup();
			}
			else if(MyInfo.instance.IsFullBackpack(MyInfo.InventoryType.Etc) == true)
			{
				BuyInven = MyInfo.InventoryType.Etc;
				CreateBuyInvenPopup();
			}
			else
			{
				CheckInven = true;
			}
			
		} 
		
		// 막기.
		if ( BGPopup.active )
			BGPopup.active = false ;
		
		if ( InputManager.instance.Locked )
			InputManager.instance.Locked = false ;
	}

	
	// touch callback functions.
	void TouchDown( int fingerId, InputManager.TouchInfo touch )
	{
		for ( int i = 0; i < MaxSlotNum; ++i )
		{
			if ( ( i + MaxSlotNum * CurPageNum ) >= StageInfos.Count ) 
			{
				return ;
			}
			
			if ( RayCast ( StageSlots[i].collider, InputManager.instance.GetRay(fingerId) ) )
			{
				// 같은 슬롯을 선택하면 배틀 버튼이 활성화
				if ( SelSlotNum != i )
					SelectSlot(i);
				else
					BattleButton();
				
				return ;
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
	//-------------
	
	//-안드로이드 종료 팝업.
	public void CreateExitPopup()
	{
		//-충전창
		if(_GoldCash.IAPPopup != null)
		{
			_GoldCash.IAPPopup.GetComponentInChildren<Popup_IAP>().CancelButton();	
			return;
		}
		
		SFXManager.instance.PlaySound((int)SFXList.SFX_Cancel);
		
		ExitPopup = Instantiate(Popup_Exit_Prefab) as GameObject ;
		ExitPopup.GetComponentInChildren<Popup_Global>().SetPopup(StringManager.instance.GetString(StringNum.Head_Notice) , StringManager.instance.GetString(StringNum.Select_Menu), Popup_Type.SELECT ) ;
		
		ExitPopup.transform.parent = this.transform ;
		ExitPopup.transform.localScale = new Vector3(1,1,1) ;
		ExitPopup.transform.localPosition = new Vector3 ( 0,0,-180 ) ;
		
		InputManager.instance.Locked = true ;
	}
	//-------------
	
	//-접속 팝업
	void CreateConnectPopup(string body)
	{
		ConnectPopup = Instantiate(Popup_Connect_Prefab) as GameObject ;
		ConnectPopup.GetComponentInChildren<Popup_Connect>().SetPopup(body) ;
		SetPopupTransform( ConnectPopup ) ;
	}
	void CreateNetErrortPopup(string errormassage)
	{
		NetErrorPopup = Instantiate (Popup_Global_Prefab) as GameObject ;
		NetErrorPopup.GetComponentInChildren<Popup_Global>().SetPopup( StringManager.instance.GetString(StringNum.Head_NetError) , errormassage, Popup_Type.Yes ) ;
		SetPopupTransform( NetErrorPopup ) ;
	}
	void CreateExceptiionPopup(string errormassage, bool exit)
	{
		ExcptionPopup = Instantiate (Popup_Excption_Prefab) as GameObject ;
		ExcptionPopup.GetComponentInChildren<Popup_Exception>().SetPopup( StringManager.instance.GetString(StringNum.Head_NetError), errormassage, Popup_Type.Yes, exit ) ;
		SetPopupTransform( ExcptionPopup ) ;
	}
	void CreateBuyInvenPopup()
	{
		string left = string.Format( StringManager.instance.GetString(StringNum.InvenFull_Play), StringManager.instance.GetString((StringNum)(111+(int)BuyInven)));
		string right = string.Format(StringManager.instance.GetString(StringNum.Select_Buy_Inven), StringManager.instance.GetString((StringNum)(111+(int)BuyInven)));
		string bonus = Color.black + left + right;		
		BuyInevenPopup = Instantiate(Popup_Select_Buy_Prefab) as GameObject ;
		
		BuyInevenPopup.GetComponentInChildren<Popup_Select_Buy_Sell>().SetPopup( StringManager.instance.GetString(StringNum.Head_Buy_Inven), bonus, Popup_Type.SELECT, Popup_Kind.BuyInven, BuyPriceType.Cash, ItemManager.instance.CashValues [0].Price) ;
		SetPopupTransform( BuyInevenPopup ) ;
	}
	void CreateBuyCashPopup()
	{
		string left = string.Format(StringManager.instance.GetString(StringNum.Deficit), StringManager.instance.GetString(StringNum.Cash));
		string right = string.Format(StringManager.instance.GetString(StringNum.Select_Buy),StringManager.instance.GetString(StringNum.Cash));
		left = left + " " + right;
		
		CashBuySelectPopup = Instantiate (Popup_Global_Prefab) as GameObject ;
		CashBuySelectPopup.GetComponentInChildren<Popup_Global>().SetPopup( StringManager.instance.GetString(StringNum.Head_Cash_Buy) , left, Popup_Type.SELECT ) ;
		SetPopupTransform( CashBuySelectPopup ) ;
	}
	void CreateMaxBagPopup()
	{
		MaxBagPopup = Instantiate(  Popup_Global_Prefab )as GameObject ;
		MaxBagPopup.GetComponentInChildren<Popup_Global>().SetPopup( StringManager.instance.GetString(StringNum.Head_Warning_Bag), StringManager.instance.GetString(StringNum.Max_Inven), Popup_Type.Yes ) ;
		SetPopupTransform( MaxBagPopup ) ;
	}
	void CreateBuySelectTicketPopup(int owncnt, int usecnt)
	{
		Item ticket = ItemManager.instance.GetItem (200);
		string body = string.Format( StringManager.instance.GetString(StringNum.Deficit_Buy_DungeonTicket), ticket.Name, usecnt, ticket.Name, usecnt, owncnt);
		
		BuyTicketSelectPopup = Instantiate( Popup_Global_Prefab) as GameObject ;
		BuyTicketSelectPopup.GetComponentInChildren<Popup_Global>().SetPopup( StringManager.instance.GetString(StringNum.Head_Item_Buy), body, Popup_Type.SELECT ) ;
		SetPopupTransform( BuyTicketSelectPopup ) ;
	}
	void CreateTicketListPopup()
	{
		TicketListPopup = Instantiate(Popup_Ticket_List_Prefab) as GameObject ;
		TicketListPopup.GetComponentInChildren<Popup_Global>().SetPopup(StringManager.instance.GetString(StringNum.Head_Item_Buy), StringManager.instance.GetString(StringNum.Select_Buy_Ticket), Popup_Type.SELECT ) ;
		TicketListPopup.GetComponentInChildren<Popup_Scroll_Buy>().SetItemList( ItemManager.instance.GetTicket(), Popup_Kind.BuyTicket, UseTicketCnt) ;
		SetPopupTransform( TicketListPopup ) ;
	}
	private void CreateUseSelectTicketPopup( int owncnt, int usecnt )
	{
		Item ticket = ItemManager.instance.GetItem (200);
		string body = string.Format( StringManager.instance.GetString(StringNum.Select_Use_DungeonTicket), ticket.Name, usecnt, usecnt, owncnt) ;
		
		UseTicketSelectPopup = Instantiate(  Popup_Global_Prefab )as GameObject ;
		UseTicketSelectPopup.GetComponentInChildren<Popup_Global>().SetPopup( StringManager.instance.GetString(StringNum.Head_Use_Item), body, Popup_Type.SELECT ) ;
		SetPopupTransform( UseTicketSelectPopup ) ;	
	}
	void SetPopupTransform( GameObject popup)
	{
		// 팝업 셋
		InputManager.instance.Locked = true ;
		BGPopup.active = true ;
		BGPopup.transform.localPosition = new Vector3 ( 0,0, -30) ;
		
		popup.transform.parent = this.transform ;
		popup.transform.localScale = new Vector3(1,1,1) ;
		popup.transform.localPosition = new Vector3 ( 0,0,-70 ) ;
	}
	//-------------
	
	private bool RayCast( Collider collider,  Ray ray )
	{
		RaycastHit hitInfo ;
		if ( collider.Raycast(ray, out hitInfo, 2000.0f ) )
		{
			return true ;
		}
		
		return false ;
	}
	// cash_buy
	private void AddBackPack()
	{
		//인벤토리 추가
		MyInfo.instance.AddBackpack( BuyInven );
		StatisticsInfo.instance.Use_Cash_Buy_Inven( BuyInven, NetworkManager.instance._useCashVal );	
	}

	
	// setting
	private void SetDungeonInfo()
	{
		TotalStageCnt = NetworkManager.instance._stage_total_count ;
		
		if( CurPageNum > 0 )
			Button_Left.SetActiveRecursively( true ) ;
		
		if( StageInfos.Count < TotalStageCnt ) 
			Button_Right.SetActiveRecursively( true ) ;
		else
			Button_Right.SetActiveRecursively( false ) ;
		
		SetSlot () ;
	}
	
	private void InitStageInfo ()
	{
		SFXManager.instance.PlaySound((int)SFXList.SFX_Move);
		
		Info.Text = string.Empty ;
		
		Bonus_1.Text = string.Empty ;
		
		
		Bonus_2.Text = string.Empty ;
		
		Difficulty.SetActiveRecursively(false);
	}
	
	private void SetStageInfo( int val )
	{
		SFXManager.instance.PlaySound((int)SFXList.SFX_Move);
	
		//-몬스터 추천레벨
		string con_line = string.Format(StringManager.instance.GetString(StringNum.Recommend_Level), StageInfos[SelStageNum]._standard_level);
		
		Info.Text = con_line;
			
		//add:난의도 표시
		Difficulty.SetActiveRecursively(true);
		
		float cell = Info.transform.localPosition.x + (Info.GetWidth(con_line)) + 20;
		
		
		Vector3 pos = Difficulty.transform.localPosition;
			pos.x = cell;
		
		Difficulty.transform.localPosition = pos;
			
		for(int i = StageInfos[SelStageNum]._difficulty; i < 6; ++i)
		{
			GameObject img = Difficulty.transform.GetChild(i).gameObject;
			img.transform.FindChild("Skel").gameObject.SetActiveRecursively(false);
			
		}
		
		string line = string.Empty ;
		//-기본급
		
		Item item = ItemManager.instance.GetItem(StageInfos[val]._base_item) ;
		if ( item != null )
		{
			line = string.Format(StringManager.instance.GetString(StringNum.Bonus_Normal), item.Name, StageInfos[val]._base_number);
				
			Bonus_1.Text = line ;
		}
		
		string line2 = string.Empty ;
		
		//-상황별
		line2 = StringManager.instance.GetString(StringNum.Bonus_Opposite);
		
		item = ItemManager.instance.GetItem(StageInfos[val]._random_item_1) ;
		if(item != null)
		{
			line2 = line2 + item.Name + ", ";
			
			item = ItemManager.instance.GetItem(StageInfos[val]._random_item_2) ;
			if(item != null)
			{
				line2 = line2 + item.Name + ", ";
			}
			
			item = ItemManager.instance.GetItem(StageInfos[val]._random_item_3) ;
			if(item != null)
			{
				line2 = line2 + item.Name + ", ";
			}
			
			item = ItemManager.instance.GetItem(StageInfos[val]._random_item_4) ;
			if(item != null)
			{
				line2 = line2 + item.Name;
			}
			line2 = line2 + StringManager.instance.GetString(StringNum.One);
			
			Bonus_2.Text = line2 ;
		}
		//-종료
	}
		
	private void SetSlot ()
	{
		for ( int i = 0 ; i < MaxSlotNum; ++i )
		{
			if ( CurPageNum * MaxSlotNum + i < StageInfos.Count ) 
				StageSlots[i].GetComponent<UIStateToggleBtn>().SetToggleState(1) ;
			else 
				StageSlots[i].GetComponent<UIStateToggleBtn>().SetToggleState(0) ;
			
			StageSlots[i].GetComponent<UIStateToggleBtn>().controlIsEnabled = false ;
		}
	}
	
	private void SelectSlot ( int val )
	{
		//-two-click battle
		if( SelSlotNum == val )
		{
			SFXManager.instance.PlaySound((int)SFXList.SFX_Select);
			
			InputManager.instance.Locked = true ;
			int Own = MyInfo.instance.GetBundleCount(200);
			
			//-added caculate UseTicket
			UseTicketCnt = 1;
			Ralratia.Character tempChar = MyInfo.instance.GetPartyFriend();
			if ( tempChar != null ) UseTicketCnt += 1 + (tempChar._currentLevel / 5);
			
			if( Own < UseTicketCnt) //-added
				CreateBuySelectTicketPopup(Own, UseTicketCnt) ; //-added
			else
				CreateUseSelectTicketPopup(Own, UseTicketCnt);
		}
		else
		{
			SFXManager.instance.PlaySound((int)SFXList.SFX_Move);
			
			if( SelSlotNum >= 0 ) StageSlots[SelSlotNum].GetComponent<UIStateToggleBtn>().SetToggleState(1) ;
			SelSlotNum = val ;
			SelStageNum = CurPageNum * MaxSlotNum + SelSlotNum;
			
			StageSlots[SelSlotNum].GetComponent<UIStateToggleBtn>().SetToggleState(2) ;
			
			Button_Battle.SetActiveRecursively (true) ;
			
			SetStageInfo( SelStageNum ) ;
		}
	}
	
	
	// UI Event
	public void LeftButton()
	{
		SFXManager.instance.PlaySound((int)SFXList.SFX_Move);
		
		if( CurPageNum > 0)
			--CurPageNum ;
		
		if( CurPageNum <= 0 )
			Button_Left.SetActiveRecursively(false) ;
		
		Button_Right.SetActiveRecursively(true) ;
		
		if(SelSlotNum >= 0)
			StageSlots[SelSlotNum].GetComponent<UIStateToggleBtn>().SetToggleState(0);
		SelSlotNum = -1 ;
			
		
		SetSlot () ;
		InitStageInfo () ;
	}
	public void RightButton()
	{
		SFXManager.instance.PlaySound((int)SFXList.SFX_Move);
		
		Button_Left.SetActiveRecursively(true) ;
		
		if(SelSlotNum >= 0)
			StageSlots[SelSlotNum].GetComponent<UIStateToggleBtn>().SetToggleState(0);
		SelSlotNum = -1 ;
		
		++CurPageNum ;
		
		if(StageInfos.Count >= TotalStageCnt)
		{	
			if((CurPageNum + 1) * MaxSlotNum >= TotalStageCnt)
			{
				Button_Right.SetActiveRecursively(false) ;	
			}

			SetSlot () ;
		
			return ;
		}
		
		
		InitStageInfo () ;
		
		NetworkManager.instance.CreateConnect( new NetworkManager.DoneDele(ReceiveDone), new NetworkManager.ErrorDele(ErrorDone), NetworkProcess.GetStage, (object)(CurPageNum+1) );
		CreateConnectPopup(StringManager.instance.GetString(StringNum.Get_Stage_List));
		
		InputManager.instance.Locked = true ;
	}
	
	public void MenuButton()
	{
		SFXManager.instance.PlaySound((int)SFXList.SFX_Cancel);
		
		InputManager.instance.Locked = false ;
		Utils.LoadLevelAsync("Main");
	}
	public void BattleButton()
	{
		SFXManager.instance.PlaySound((int)SFXList.SFX_Select);
		
		InputManager.instance.Locked = true ;
		
		//-added share ticket
		int PartyTicketNum = MyInfo.instance.GetBundleCount(200);
		
		UseTicketCnt = 1;
		
		//- more user click -> + ticket
		Ralratia.Character partyFriend = MyInfo.instance.GetPartyFriend();
		if ( partyFriend != null ) UseTicketCnt += 1 + (partyFriend.CurrentLevel / 5);
		
		if(PartyTicketNum < UseTicketCnt)
			CreateBuySelectTicketPopup(PartyTicketNum, UseTicketCnt) ;
		else
			CreateUseSelectTicketPopup(PartyTicketNum, UseTicketCnt);
	}
	
	
	// 통신 처리 
	public void ReceiveDone ()
	{
		if( NetworkManager.instance._lastProcess == NetworkProcess.CashIndex)
		{
			SFXManager.instance.Play(4,false) ;
			MyInfo.instance.Cash = (uint)NetworkManager.instance._cashInfo ;
			
			if( NetworkManager.instance._use_cash_type ==  UseCashType.Use_Inven)
			{
				AddBackPack() ;
				ALVIVEXPlayerPrefs.instance.Save( MyInfo.instance.SlotNum ) ;
			}
			else
			{
				StatisticsInfo.instance.Use_Cash_Etc(NetworkManager.instance._useCashVal) ;
			}
			
			InputManager.instance.Locked = false ;
			
			BGPopup.active = false ;
		}
		else if ( NetworkManager.instance._lastProcess == NetworkProcess.GetStage ) 
		{
			BGPopup.active = false ;
			SetDungeonInfo();
			
			InputManager.instance.Locked = false ;
		}
		else if ( NetworkManager.instance._lastProcess == NetworkProcess.StageCompetitionStart ) 
		{
			
			int p = UnityEngine.Random.Range(1, 100);
			
			AreaManager.instance.Dungeon.Item_Normal = NetworkManager.instance._stageInfos[SelStageNum]._base_item;
			AreaManager.instance.Dungeon.Item_Normal_Count = NetworkManager.instance._stageInfos[SelStageNum]._base_number;
			
			int index = -1;
			int num = 1;
			int box = 0;
		
			if(StageInfos[SelStageNum]._random_per_1 > p)
			{
				index = NetworkManager.instance._stageInfos[SelStageNum]._random_item_1;
				box = 1;
			}	
			else if(StageInfos[SelStageNum]._random_per_2 > p)
			{
				index = NetworkManager.instance._stageInfos[SelStageNum]._random_item_2;
				box = 2;
			}	
			else if(StageInfos[SelStageNum]._random_per_3 > p)
			{
				index = NetworkManager.instance._stageInfos[SelStageNum]._random_item_3;
				box = 3;
			}		
			else
			{
				index = NetworkManager.instance._stageInfos[SelStageNum]._random_item_4;
				box = 4;
			}
			
			AreaManager.instance.Dungeon.Item_Competition = index;
			AreaManager.instance.Dungeon.Item_Competition_Count = num;
			
			MyInfo.instance.UseItem( 200, UseTicketCnt );
			ALVIVEXPlayerPrefs.instance.Save( MyInfo.instance.SlotNum ) ;
			
			BGMManager.instance.Stop();
			
			PlayerPrefs.SetInt ("DungeonStage", SelStageNum);
			
			Utils.LoadLevelAsync("PlayStage");
			
			return ;
		}
		
		
		Destroy ( ConnectPopup ) ;
		ConnectPopup = null ;
	}
	
	public void ErrorDone ()
	{
		if( NetworkManager.instance._lastProcess == NetworkProcess.CashIndex && NetworkManager.instance._ack == -22 )
		{
			CreateBuyCashPopup();
		}	
		else if ( NetworkManager.instance._ack <= -50 )
		{
			CreateExceptiionPopup( NetworkManager.instance.retMessage, NetworkManager.instance._exceptionExit ) ;
		}
		else
		{
			CreateNetErrortPopup ( NetworkManager.instance.retMessage ) ;
		}
		
		Destroy( ConnectPopup ) ;
		ConnectPopup = null ;
	}
	
	void OnApplicationPause (bool pause)
	{
		if (pause)
		{
			Time.timeScale = 0.0f ;
		}
		else
		{
			Time.timeScale = MyInfo.instance.CurTimeScale ;
			BGMManager.instance.Pause();
		}
	}
}
