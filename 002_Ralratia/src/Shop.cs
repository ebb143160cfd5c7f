/*
 * Runs a shop screen for a party-based game. It lists the items that ShopManager returns for the
 * chosen tab and party member, spread over pages of ShopSlots, and shows details for the item the
 * player selects. A purchase starts in BuyButton, which checks bag space and gold and then opens a
 * confirm popup. Update polls whichever popup field is non-null on each frame and acts on the
 * player's answer. A gold price is taken from MyInfo at once. A cash price goes through
 * NetworkManager, whose ReceiveDone or ErrorDone callback finishes the purchase or reports the
 * failure. SelTabType, SelCharacterNum, SelSlotNum, CurPageNum and ShopItemList together locate
 * the selected item at index CurPageNum * ShopSlots.Length + SelSlotNum.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using Ralratia;

public class Shop : MonoBehaviour {
	/// <summary>
	/// One slot per possible party member. Init shows only the first PartyCount of them, and
	/// TouchDown hit-tests only those.
	/// </summary>
	public GameObject[]			PartySlots;
	public GameObject			SelectCharacter;
	public GoldCash				_GoldCash;
	/// <summary>
	/// Indexed by party slot, like PartySlots. SetItemInfo shows at most one of the two arrows for
	/// the selected member.
	/// </summary>
	public GameObject[]			UpArrows;
	public GameObject[]			DownArrows;
	public Menu					Menu;
	public GameObject			ItemInfo;
	public GameObject			Socket;
	/// <summary>
	/// Base local x of the price block. SetItemInfo moves the block left from here as the price
	/// gains digits.
	/// </summary>
	public float				InfoPos;

	/// <summary>
	/// ShopSlots and ShopItems run in parallel: ShopItems[i] is the icon that SetShopItem created
	/// for slot i, or null when the slot is empty. Each icon is named with its ItemID as a decimal
	/// string, and that name is parsed back into an ID in Update and ReceiveDone.
	/// </summary>
	public GameObject[]			ShopSlots;
	public GameObject[]			ShopItems;
	public GameObject			ShopItemParent;
	/// <summary>
	/// Indexed by (int)ShopManager.ShopCatagory, so the order of the buttons must match the order
	/// of the enum values.
	/// </summary>
	public GameObject[]			Button_Tabs;

	public UIButton				Button_Back_Page;
	public UIButton				Button_Next_Page;
	public SpriteNumber			Page_Cur_Number;
	public SpriteNumber			Page_Max_Number;

	/// <summary>
	/// Shared dark backdrop. While it is active, TouchDown ignores all taps. Update turns it off
	/// once no tracked popup is left open.
	/// </summary>
	public GameObject			DarkPopup;
	public GameObject			Slotselect;

	public GameObject			Popup_Global_Prefab;
	public GameObject			Popup_Select_Buy_Sell_Prefab;
	public GameObject			Popup_Select_Buy_Sell_Equip_Prefab;
	public GameObject			Popup_Connect_Prefab;
	public GameObject			Popup_Excption_Prefab;

	public GameObject			Popup_System_Prefab;
	public GameObject			Popup_Exit_Prefab;

	GameObject					EquipSelectPopup;

	/// <summary>
	/// Each popup field is non-null only while that popup is open. Update checks them in a fixed
	/// order and handles only the first one it finds on each frame.
	/// </summary>
	GameObject					BuySelectPopup;
	GameObject					BuyEquipSelectPopup;
	GameObject					CashBuySelectPopup;
	GameObject					GoldBuySelectPopup;
	GameObject					BuySelectBagPopup;
	GameObject					MaxBagPopup;
	GameObject					MaxItemPopup;

	GameObject					ConnectPopup;
	GameObject					NetErrorPopup;
	GameObject					ExcptionPopup;

	GameObject					SystemPopup;
	GameObject					ExitPopup;

	// 광고 CPI Popup
	GameObject					CPIRewardPopup;
	
	/// <summary>
	/// Child objects of ItemInfo and Socket. Start looks them up, so DisableInfo and SetItemInfo
	/// cannot run until Start has done so.
	/// </summary>
	GameObject					Item_Name;
	GameObject					Item_Price;
	GameObject					Item_PriceGold;
	GameObject					Item_PriceCash;
	GameObject					Item_Capacity;
	SpriteText					Item_Text;
	GameObject					Item_AP;
	GameObject					Item_DP;
	SpriteNumber				Item_AP_Number;
	SpriteNumber				Item_DP_Number;
	GameObject[]				Item_MagicSlot = new GameObject[3];

	/// <summary>
	/// Set by BuyButton for the selected item. The confirm popups display these values, and the
	/// gold purchase in Update subtracts PriceNum.
	/// </summary>
	BuyPriceType				PriceType;
	/// <summary>
	/// Set when a cash purchase is confirmed. BuyItem and BuySetItem read it after the server
	/// replies, to choose between equipping and storing the item.
	/// </summary>
	bool						Equip;
	int							PriceNum;
	float						OrgDarkBGPosZ;

	/// <summary>
	/// Bag type that CheckInven or BuyButton offered for sale. AddBackPack adds a bag of this type
	/// after the server confirms the purchase.
	/// </summary>
	MyInfo.InventoryType		BuyInven;

	ShopManager.ShopCatagory	SelTabType;
	int							SelCharacterNum;
	/// <summary>
	/// -1 means nothing is selected (see InitSelect). BuyButton does nothing unless the value is 0
	/// or more.
	/// </summary>
	int							SelSlotNum;

	/// <summary>
	/// Zero-based page index. The page counter on screen shows CurPageNum + 1.
	/// </summary>
	int							CurPageNum;
	int							MaxPageNum;
	List<Item>					ShopItemList;

	/// <summary>
	/// Update does nothing until Init sets this flag. The navigation buttons and the exit popup
	/// clear it again when the player leaves the shop.
	/// </summary>
	bool						IsInit;
	/// <summary>
	/// Stops the assessment popup from opening more than once during this component's lifetime.
	/// </summary>
	bool						m_bShowAssessmentPopup = false;
	
	void Awake()
	{		
		// Keeps Update idle until Init has run.
		IsInit = false;
		m_bShowAssessmentPopup = false;

	}
	void Start()
	{
		// Turns off the info panel's own control input. Only toggle states set from code change
		// how the panel looks.
		ItemInfo.GetComponent<UIStateToggleBtn>().controlIsEnabled = false;
		Item_MagicSlot = new GameObject[3];
		
		// These paths must match the child names in ItemInfo and Socket. FindChild returns null
		// for a missing child, and reading .gameObject on it would then throw.
		Item_Name = ItemInfo.transform.FindChild( "Name" ).gameObject;
		
		Item_MagicSlot[0] = Socket.transform.FindChild( "Socket_1" ).gameObject;
		Item_MagicSlot[1] = Socket.transform.FindChild( "Socket_2" ).gameObject;
		Item_MagicSlot[2] = Socket.transform.FindChild( "Socket_3" ).gameObject;

		Item_Text = ItemInfo.transform.FindChild( "Text" ).gameObject.GetComponent<SpriteText>();

		Item_Capacity = ItemInfo.transform.FindChild( "Capacity" ).gameObject;
		Item_AP = ItemInfo.transform.FindChild( "Capacity/AP" ).gameObject;
		Item_AP_Number = Item_AP.transform.FindChild( "Number" ).gameObject.GetComponent<SpriteNumber>();
		Item_DP = ItemInfo.transform.FindChild( "Capacity/DP" ).gameObject;
		Item_DP_Number = Item_DP.transform.FindChild( "Number" ).gameObject.GetComponent<SpriteNumber>();

		Item_Price = ItemInfo.transform.FindChild( "Price" ).gameObject;
		Item_PriceGold = Item_Price.transform.FindChild( "Gold" ).gameObject;
		Item_PriceCash = Item_Price.transform.FindChild( "Cash" ).gameObject;
	}
	/// <summary>
	/// Shows and enables the party slots for current party members and hides the rest. Friend
	/// characters also get their photo. Init then marks the shop as ready and registers this object
	/// with the ad listener.
	/// </summary>
	public void Init()
	{
		int Count = MyInfo.instance.PartyCount;

		for ( int i = 0; i < PartySlots.Length; i++ ) {
			if ( i < Count ) {
				PartySlots[i].SetActiveRecursively(true);
				PartySlots[i].GetComponent<PartySlot>().SetState( PartySlot.SlotState.Enabled );
				if ( MyInfo.instance.GetPartyCharacter(i).Friend) {
					PartySlots[i].GetComponent<PartySlot>().ActivePhoto();
				}
			} else {
				PartySlots[i].SetActiveRecursively(false);
			}
		}
		IsInit = true;
		// Makes this game object the listener's receiver before the gift request is sent to the
		// listener object.
		GameObject.Find("RalratiaADListener").GetComponent<RalratiaADListener>().m_CPIReciveOBJ = this.gameObject;
        RalratiaADBinding.requestRalratiaGift( GameObject.Find("RalratiaADListener") );
	}
	/// <summary>
	/// Opens the shop screen. It resets the UI, picks the starting tab and selected character, and
	/// may show the one-time assessment popup.
	/// </summary>
	public void SetMenu()
	{
		Init();
		// After returning from a stage, marks the previous level as the menu and refreshes the
		// shop stock before the item list is built.
		if ( Loading.PreviousLevel.Contains("PlayStage") ) {
			Loading.PreviousLevel = "Menu";
			ShopManager.instance.Refresh();
		}

		DarkPopup.active = false;
		Slotselect.SetActiveRecursively(false);

		// InitTabButton acts on the tab held in SelTabType before this change. It raises that
		// tab's button back up, and only then does CashItem become the default tab.
		InitTabButton();
		SelTabType = ShopManager.ShopCatagory.CashItem;

		// When ShopManager has an _equipOnlyNow item, the shop opens on the tab for that item's
		// equip part. Any part not listed falls back to the Weapon tab.
		if ( ShopManager.instance._equipOnlyNow != null ) {
			EquipItem equip = ShopManager.instance._equipOnlyNow;
			switch ( equip.EquipPart ) {
			case EquipItem.EquipPartType.Accessary:		 SelTabType = ShopManager.ShopCatagory.Accessary;	break;
			case EquipItem.EquipPartType.Weapon: 		 SelTabType = ShopManager.ShopCatagory.Weapon;		break;
			case EquipItem.EquipPartType.Helmet: 		 SelTabType = ShopManager.ShopCatagory.Helmet;		break;
			case EquipItem.EquipPartType.Armor:   		 SelTabType = ShopManager.ShopCatagory.Armor;		break;
			case EquipItem.EquipPartType.Shield:   		 SelTabType = ShopManager.ShopCatagory.Shield;		break;
			default:     								 SelTabType = ShopManager.ShopCatagory.Weapon;		break;
			}
		}

		// Turns off input on the toggle of every active slot. Taps are handled in TouchDown
		// through collider raycasts instead.
		for ( int i = 0; i < ShopSlots.Length; i++ ) {
			if ( ShopSlots[i].active ) {
				ShopSlots[i].GetComponentInChildren<UIStateToggleBtn>().controlIsEnabled = false;
			}
		}
		SetTabButton();
		Button_Tabs[(int)SelTabType].GetComponent<UIRadioBtn>().Value = true;

		InitArrow();
		// Restores the party member saved in PlayerPrefs. ChangeCharacter resets any index at or
		// above PartyCount to 0.
		ChangeCharacter(PlayerPrefs.GetInt("SelectPartyNum"));
		DisableInfo();

		InputManager.instance.Locked = false;

		BGMManager.instance.Play((int)BGMList.BGM_Menu, true);

		// Shows the assessment popup once, when HardMode is 0, LastPlayArea is 0,
		// HightestPlayStage is 3 and Assessment is still 0. Setting Assessment to 1 keeps the
		// condition from matching again.
		if ( m_bShowAssessmentPopup == false ) {
			if ( MyInfo.instance.HardMode == 0 && MyInfo.instance.LastPlayArea == 0
								&& MyInfo.instance.HightestPlayStage == 3
								&& MyInfo.instance.Assessment == 0 ) {

				MyInfo.instance.Assessment = 1;
				m_bShowAssessmentPopup = true;

				DarkPopup.active = true;
				// Moves the backdrop to z -35 and hands it to the assessment popup through
				// m_BGDark.
				DarkPopup.transform.localPosition = new Vector3( 0, 0, -35 );

				GameObject obj = (GameObject)Instantiate(Resources.Load("UI/Assessment/AssessmentPopup"));
				obj.transform.parent = gameObject.transform;
				obj.transform.localScale = new Vector3(1f, 1f, 1f);
				obj.GetComponent<AssessmentPopupUI>().m_BGDark = DarkPopup;

				DarkPopup.active = true;
			}
		}
		else {
			// On later openings the backdrop is turned on here. Update turns it off again on the
			// next frame unless a tracked popup is open.
			DarkPopup.active = true;
		}
	}
	void OnDestroy()
	{
		// Destroys the item icons that this component created under ShopItemParent.
		for ( int i = 0; i < ShopItems.Length; i++ ) {
			if ( ShopItems[i] != null ) {
				Destroy( ShopItems[i] );
			}
		}
	}
	/// <summary>
	/// Runs the popup state machine. The branch order sets the priority: the connect popup blocks
	/// everything, then come the exit popup and the Escape key, and then the other popups one by
	/// one. Each branch waits until the popup sets Delete, reads Result, destroys the popup and
	/// clears its field.
	/// </summary>
	void Update()
    {
		if ( IsInit == false ) {
			return;
		}
		
		// While a network request is in progress, nothing else runs. ReceiveDone or ErrorDone
		// removes this popup.
		if ( ConnectPopup != null ) {
			return;
		} else if ( ExitPopup != null ) {
			if ( ExitPopup.GetComponentInChildren<Popup_Global>().Delete ) {
				if ( ExitPopup.GetComponentInChildren<Popup_Global>().Result == Popup_Result.YES ) {
					// Confirming exit returns to the main menu (SelectMenu 0), and clearing IsInit
					// stops Update.
					PlayerPrefs.SetInt( "SelectMenu", 0 );
					Menu.SetMenu();
					IsInit = false;
				} else {
					InputManager.instance.Locked = false;
				}

				Destroy( ExitPopup );
				ExitPopup = null;
			}
			return;
		} else if ( Input.GetKeyUp( KeyCode.Escape ) ) {
			if ( _GoldCash.IAPPopup != null ) {
				if( NetworkManager.instance._sock == null ) {
					CreateExitPopup();
				}
			} else {
				if ( Settings.instance._vendor == Vendor.Android ) {
					
					if ( _GoldCash.IAPPopup == null &&
						CPIRewardPopup == null &&
						BuyEquipSelectPopup == null &&
						BuySelectPopup == null &&
						MaxBagPopup == null &&
						BuySelectBagPopup == null &&
						CashBuySelectPopup == null &&
						GoldBuySelectPopup == null &&
						ExcptionPopup == null ) {
						MenuButton();
					}

				} else {
					CreateExitPopup();
				}
			}

			return;
		} else if ( _GoldCash.IAPPopup != null) {
			return;
		} else if ( CPIRewardPopup != null) {
			if ( CPIRewardPopup.GetComponentInChildren<Popup_Global>().Delete ) {
				Destroy( CPIRewardPopup );
				CPIRewardPopup = null;
				DarkPopup.active = false;
			}
			
			return;
		} else if ( BuyEquipSelectPopup != null ) {
			if ( BuyEquipSelectPopup.GetComponentInChildren<Popup_Global>().Delete ) {
				if ( BuyEquipSelectPopup.GetComponentInChildren<Popup_Global>().Result == Popup_Result.YES ) {
					// Same index as in BuyButton. For example, with 8 slots, page index 1 and slot
					// 3, the item is ShopItemList[11].
					Item item = ShopItemList[CurPageNum * ShopSlots.Length + SelSlotNum];

					if ( PriceType == BuyPriceType.Cash ) {
						// The equip choice is saved in Equip because the item is granted later, in
						// ReceiveDone, once the server confirms the cash purchase.
						if ( BuyEquipSelectPopup.GetComponentInChildren<Popup_Select_Buy_Sell_Equip>().Equip > 0 ) {
							Equip = true;
						} else {
							Equip = false;
						}

						if ( SelTabType == ShopManager.ShopCatagory.Set ) {
							// Set purchases send CharacterPrice.Index, and single items send
							// item.CashIndex.
							NetworkManager.instance.CreateConnect( ReceiveDone, ErrorDone, NetworkProcess.CashIndex, UseCashType.Use_BuySetItem, (item as CharacterPrice).Index );
						} else {
							NetworkManager.instance.CreateConnect( ReceiveDone, ErrorDone, NetworkProcess.CashIndex, UseCashType.Use_BuyItem, item.CashIndex );
						}
						
						CreateConnectPopup( StringManager.instance.GetString( StringNum.Request_Buy_Item ) );
					} else {
						SFXManager.instance.PlaySound((int)SFXList.SFX_Trade);

						// BuyButton opens this popup for a gold price only after checking
						// MyInfo.Gold against that price.
						MyInfo.instance.Gold -= (uint)PriceNum;
						_GoldCash.Refresh();
						if ( BuyEquipSelectPopup.GetComponentInChildren<Popup_Select_Buy_Sell_Equip>().Equip > 0 ) {
							if ( SelTabType == ShopManager.ShopCatagory.Set ) {
								SetEquip( item as CharacterPrice );
							} else {
								// A copy of the list entry is equipped, so the shop's own entry is
								// never handed to the character. The info panel is then redrawn,
								// which updates the comparison arrow.
								ItemEquip( item.Copy() as EquipItem );
								SetItemInfo( item );

								StatisticsInfo.instance.Use_Gold_Buy_Item(item);  // "Gold" 소모함  ( 아이템 구매 )
							}

							CreateSystemPopup( StringManager.instance.GetString( StringNum.System_Equip ) );
						} else {
							if ( SelTabType == ShopManager.ShopCatagory.Set ) {
								SetBuy( item as CharacterPrice );
							} else {
								MyInfo.instance.AddItem(item.Copy());

								StatisticsInfo.instance.Use_Gold_Buy_Item(item);  // "Gold" 소모함  ( 아이템 구매 )
							}

							// Only the store branch saves here. In the equip branch, ItemEquip
							// saves by itself when it changes a slot.
							ALVIVEXPlayerPrefs.instance.Save(MyInfo.instance.SlotNum);

							CreateSystemPopup( StringManager.instance.GetString( StringNum.System_Buy ) );
						}

						InputManager.instance.Locked = false;

						DarkPopup.active = false;
					}
				} else {
					DarkPopup.active = false;
				}

				Destroy( BuyEquipSelectPopup );
				BuyEquipSelectPopup = null;
			}

			return;
		} else if ( BuySelectPopup != null ) {
			if ( BuySelectPopup.GetComponentInChildren<Popup_Global>().Delete ) {
				if ( BuySelectPopup.GetComponentInChildren<Popup_Global>().Result == Popup_Result.YES ) {
					// This popup gets its item from ItemManager, using the ID held in the icon's
					// name. It does not read ShopItemList.
					Item item = ItemManager.instance.GetItem( System.Convert.ToInt32( ShopItems[SelSlotNum].name.ToString() ) );

					if ( PriceType == BuyPriceType.Cash ) {
						Equip = false;
						NetworkManager.instance.CreateConnect( ReceiveDone, ErrorDone, NetworkProcess.CashIndex, UseCashType.Use_BuyItem, item.CashIndex );
						
						CreateConnectPopup( StringManager.instance.GetString( StringNum.Request_Buy_Item ) );
					} else {
						SFXManager.instance.Play((int)SFXList.SFX_Trade, false);

						Item buyitem = item.Copy();
						
						MyInfo.instance.AddItem(buyitem);
						
						DarkPopup.active = false;
						ALVIVEXPlayerPrefs.instance.Save(MyInfo.instance.SlotNum);
						InputManager.instance.Locked = false;

						CreateSystemPopup( StringManager.instance.GetString( StringNum.System_Buy ) );

						// For gold items outside the Set tab, item.GoldPrice is the same value
						// that BuyButton stored in PriceNum.
						MyInfo.instance.Gold -= (uint)item.GoldPrice;

						StatisticsInfo.instance.Use_Gold_Buy_Item(item);  // "Gold" 소모함  ( 아이템 구매 )
						_GoldCash.Refresh();
					}
					
					BuySelectPopup.GetComponentInChildren<Popup_Global>().Result = Popup_Result.NO;
				} else {
					DarkPopup.active = false;
				}

				Destroy( BuySelectPopup );
				BuySelectPopup = null;
			}

			return;
		} else if ( MaxBagPopup != null ) {
			if ( MaxBagPopup.GetComponentInChildren<Popup_Global>().Delete ) {
				DarkPopup.active = false;

				Destroy( MaxBagPopup );
				MaxBagPopup = null;
			}

			return;
		} else if ( MaxItemPopup != null ) {
			if ( MaxItemPopup.GetComponentInChildren<Popup_Global>().Delete ) {
				DarkPopup.active = false;

				Destroy( MaxItemPopup );
				MaxItemPopup = null;
			}

			return;
		} else if ( BuySelectBagPopup != null ) {
			if ( BuySelectBagPopup.GetComponentInChildren<Popup_Global>().Delete ) {
				if ( BuySelectBagPopup.GetComponentInChildren<Popup_Global>().Result == Popup_Result.YES ) {
					// Buys one more bag with cash at the price in entry 1 of CashValues.
					// ReceiveDone then calls AddBackPack with the type stored in BuyInven.
					NetworkManager.instance.CreateConnect( ReceiveDone, ErrorDone, NetworkProcess.CashIndex, UseCashType.Use_Inven, ItemManager.instance.CashValues[1].Index );

					CreateConnectPopup( StringManager.instance.GetString( StringNum.Request_Buy_Item ) );
				} else {
					DarkPopup.active = false;
				}

				Destroy( BuySelectBagPopup );
				BuySelectBagPopup = null;
			}

			return;
		} else if ( CashBuySelectPopup != null ) {
			if ( CashBuySelectPopup.GetComponentInChildren<Popup_Global>().Delete  ) {
				if ( CashBuySelectPopup.GetComponentInChildren<Popup_Global>().Result ==  Popup_Result.YES ) {
					// Confirming the "not enough cash" prompt opens the IAP store for cash. The
					// gold branch below does the same for gold.
					_GoldCash.CreateIAPPopup(BuyPriceType.Cash);
				}

				Destroy( CashBuySelectPopup );
				CashBuySelectPopup = null;

				DarkPopup.active = false;
			}

			return;
		} else if ( GoldBuySelectPopup != null ) {
			if ( GoldBuySelectPopup.GetComponentInChildren<Popup_Global>().Delete ) {
				if ( GoldBuySelectPopup.GetComponentInChildren<Popup_Global>().Result ==  Popup_Result.YES ) {
					_GoldCash.CreateIAPPopup(BuyPriceType.Gold);
				}
				
				Destroy( GoldBuySelectPopup );
				GoldBuySelectPopup = null;
				DarkPopup.active = false;
			}
			
			return;
		} else if ( NetErrorPopup != null ) {
			// The error popups also release the input lock that the purchase flow set.
			if ( NetErrorPopup.GetComponentInChildren<Popup_Global>().Delete ) {
				Destroy( NetErrorPopup );
				NetErrorPopup = null;
				DarkPopup.active = false;
				InputManager.instance.Locked = false;
			}

			return;
		} else if ( ExcptionPopup != null ) {
			if ( ExcptionPopup.GetComponentInChildren<Popup_Global>().Delete ) {
				Destroy( ExcptionPopup );
				ExcptionPopup = null;
				DarkPopup.active = false;
				InputManager.instance.Locked = false;
			}
			return;
		}
		
		// Reached only when no tracked popup is open. It clears a backdrop or input lock left by a
		// popup that has just closed. SystemPopup is not checked above, so an open system message
		// does not hold back this reset.
		if ( DarkPopup.active ) {
			DarkPopup.active = false;
		}

		if ( InputManager.instance.Locked ) {
			InputManager.instance.Locked = false;
		}
	}
	/// <summary>
	/// Taps do nothing while the backdrop or any purchase or network popup is up. Otherwise a tap
	/// on another party member switches to that member. A tap on an item slot selects the item, or
	/// opens the buy flow if that slot is already selected.
	/// </summary>
	public void TouchDown(int fingerId, InputManager.TouchInfo touch)
	{
		if ( DarkPopup.active ) {
			return;
		} else if ( ConnectPopup != null || NetErrorPopup != null || ExcptionPopup != null ||
		     		GoldBuySelectPopup != null ||
		     		CashBuySelectPopup != null ||
		     		BuyEquipSelectPopup != null ||
		     		BuySelectPopup != null ||
		     		BuySelectBagPopup != null ) {
			return;
		}
		
		for ( int i = 0; i < MyInfo.instance.PartyCount; i++ ) {
			if ( RayCast( PartySlots[i].collider, InputManager.instance.GetRay(fingerId) ) ) {
				// Tapping the member who is already selected does nothing. Switching members
				// clears the arrows, the item selection and the info panel, and saves the new
				// index for the next SetMenu.
				if ( SelCharacterNum != i ) {
					SFXManager.instance.PlaySound( (int)SFXList.SFX_Move );
					ChangeCharacter(i);
					InitArrow();
					InitSelect();
					DisableInfo();
					PlayerPrefs.SetInt("SelectPartyNum", i );
				}
				return;
			}
		}
		
		for ( int i = 0; i < ShopSlots.Length; i++ ) {
			// Empty slots have no icon, so they cannot be selected.
			if ( RayCast( ShopSlots[i].collider, InputManager.instance.GetRay(fingerId) ) && ShopItems[i] != null ) {
				SFXManager.instance.PlaySound( (int)SFXList.SFX_Move );
				if ( i == SelSlotNum ) {
					BuyButton();
				} else {
					SelSlotNum = i;
					Slotselect.SetActiveRecursively(true);
					Slotselect.transform.position = new Vector3( ShopSlots[i].transform.position.x, ShopSlots[i].transform.position.y, -3.0f );
					Slotselect.animation.Play();
					Item item = ShopItemList[CurPageNum * ShopSlots.Length + i];
					// Selecting non-accessory equipment also switches to the party member whose ID
					// matches the item's EquipClass. The info panel then compares the item against
					// that member's gear.
					if ( item.Catagory == ItemManager.ItemCatagory.EquipItem && (item as EquipItem).EquipPart != EquipItem.EquipPartType.Accessary ) {
						ChangeCharacter( MyInfo.instance.GetPartyIndexFromID( (item as EquipItem).EquipClass ) );
					}
					SetItemInfo( item );
				}
				return;
			}
		}
	}
	/// <summary>
	/// Empty: the shop acts only on touch-down events.
	/// </summary>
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
	/// Hides the item details by scaling each part to zero instead of deactivating it. The text is
	/// set to a single space, and the panel toggle is set to state 1.
	/// </summary>
	void DisableInfo()
	{
		ItemInfo.GetComponent<UIStateToggleBtn>().SetToggleState(1);

		Item_Name.GetComponent<SpriteText>().Color = Color.white;
		Item_Name.GetComponent<SpriteText>().Text = " ";
		Item_Name.transform.localScale = new Vector3(0, 0, 1 );
		
		Item_Text.Color = Color.white;
		Item_Text.Text = " ";
		Item_Text.transform.localScale = new Vector3(0, 0, 1 );


		Item_Capacity.transform.localScale = new Vector3( 0, 0, 1 );
		Item_Price.transform.localScale = new Vector3( 0, 0, 1 );

		foreach ( GameObject obj in Item_MagicSlot ) {
			obj.transform.localScale = new Vector3( 0, 0, 1 );
		}
	}
	/// <summary>
	/// Fills in the info panel for the item. It needs SelSlotNum to point at that item's icon,
	/// because CheckItemLevel reads the enabled equip slots from that icon.
	/// </summary>
	void SetItemInfo( Item item )
	{
		Item_Name.transform.localScale = new Vector3( 1, 1, 1 );
		Item_Name.GetComponent<SpriteText>().Color = Color.white;
		Item_Name.GetComponent<SpriteText>().Text = " ";
		
		Item_Text.Color = Color.black;
		Item_Text.Text = " ";

		Item_Price.transform.localScale = new Vector3( 1, 1, 1 );

		// Hides both stat rows first. The equip branch below shows at most one of them.
		if ( Item_AP.transform.localScale.x != 0 ) {
			Item_AP.transform.localScale = new Vector3( 0, 0, 1 );
		}

		if ( Item_DP.transform.localScale.x != 0 ) {
			Item_DP.transform.localScale = new Vector3( 0, 0, 1 );
		}

		if ( item.Catagory != ItemManager.ItemCatagory.EquipItem ) {
			Item_Capacity.transform.localScale = new Vector3( 0, 0, 1 );
			Item_Text.transform.localScale = new Vector3( 1, 1, 1 );
		} else {
			Item_Capacity.transform.localScale = new Vector3( 1, 1, 1 );
			Item_Text.transform.localScale = new Vector3( 0, 0, 1 );
		}

		Character character;
		switch ( item.Catagory ) {
		case ItemManager.ItemCatagory.EquipItem:
		{
			// The name starts with the grade's colour code from GradeColors. A grade above Normal
			// also gets the grade label, found by offsetting StringNum.Item_Grade_Normal by the
			// grade value.
			string name = Settings.instance.GradeColors[(int)item.ItemGrade] + item.Name;
			if ( item.ItemGrade > ItemGradeType.Normal ) {
				name += " "+StringManager.instance.GetString( StringNum.Item_Grade_Normal+(int)item.ItemGrade );
			}
			Item_Name.GetComponent<SpriteText>().Text = name;

			EquipItem equipitem = item as EquipItem;
			Slot_Level_Type level = Slot_Level_Type.Normal;
			character = MyInfo.instance.GetPartyCharacter(SelCharacterNum);
			level = CheckItemLevel( character, equipitem );
			// The comparison result sets the panel's toggle state and the arrow shown on the
			// selected member's slot. Normal shows the down arrow, Up shows the up arrow, and any
			// other result clears both arrows. The arrows on all other members are cleared.
			ItemInfo.GetComponent<UIStateToggleBtn>().SetToggleState((int)level);

			for ( int i = 0; i < MyInfo.instance.PartyCount; i++ ) {
				if ( i != SelCharacterNum ) {
					InitArrow(i);
				}
			}
			
			if ( level == Slot_Level_Type.Normal ) {
				SetDownArrow( SelCharacterNum, true );
			} else if ( level == Slot_Level_Type.Up ) {
				SetUpArrow( SelCharacterNum, true );
			} else {
				InitArrow( SelCharacterNum );
			}

			if ( equipitem.EquipPart != EquipItem.EquipPartType.Accessary ) {
				// Shows the first MsSlot of the three socket icons. For example, MsSlot 2 shows
				// sockets 0 and 1 and hides socket 2.
				for ( int i = 0; i < 3; i++ ) {
					if ( i < equipitem.MsSlot ) {
						Item_MagicSlot[i].transform.localScale = new Vector3( 1, 1, 1 );
					} else {
						Item_MagicSlot[i].transform.localScale = new Vector3( 0, 0, 0 );
					}
				}
								
				// DR takes precedence: an item with non-zero DR shows the DP row even if its DMG
				// is also non-zero.
				if ( equipitem.DR != 0 ) {
					Item_DP.transform.localScale = new Vector3( 1, 1, 1 );
					Item_AP.transform.localScale = new Vector3( 0, 0, 1 );
					Item_DP_Number.Number = equipitem.DR;
					Item_DP_Number.Refresh();
				} else if ( equipitem.DMG != 0 ) {
					Item_AP.transform.localScale = new Vector3( 1, 1, 1 );
					Item_DP.transform.localScale = new Vector3( 0, 0, 1 );
					Item_AP_Number.Number = equipitem.DMG;
					Item_AP_Number.Refresh();
				} else {
					Item_AP.transform.localScale = new Vector3( 0, 0, 1 );
					Item_DP.transform.localScale = new Vector3( 0, 0, 1 );
				}
			} else {
				Item_Name.GetComponent<SpriteText>().Text = name;
				Item_Text.transform.localScale = new Vector3( 1, 1, 1 );
				Item_Text.Text = item.Script;
			}
		}
			break;

		case ItemManager.ItemCatagory.MagicStone:
		{
			ItemInfo.GetComponent<UIStateToggleBtn>().SetToggleState(1);

			string name = Settings.instance.GradeColors[(int)item.ItemGrade] + item.Name;
			if ( item.ItemGrade > ItemGradeType.Normal ) {
				name += " "+StringManager.instance.GetString( StringNum.Item_Grade_Normal+(int)item.ItemGrade );
			}
			
			Item_Name.GetComponent<SpriteText>().Text = name;
			Item_Text.Text = item.Script;
		}
		break;

		default:
		{
			ItemInfo.GetComponent<UIStateToggleBtn>().SetToggleState(1);

			string name = Settings.instance.GradeColors[(int)item.ItemGrade] + item.Name;
			if ( item.ItemGrade > ItemGradeType.Normal ) {
				name += " "+StringManager.instance.GetString( StringNum.Item_Grade_Normal+(int)item.ItemGrade );
			}

			Item_Name.GetComponent<SpriteText>().Text = name;
			Item_Text.Text = item.Script;
		}
			break;
		}

		Item_Price.transform.localScale = new Vector3( 1, 1, 1 );
		
		GameObject PriceObj;
		int Price;
		
		// Chooses the currency in the same way as SetShopItem. The CashItem tab always uses cash
		// and Etc always uses gold. Set uses the CharacterPrice's own type. The remaining tabs use
		// cash when CashPrice is above 0, and gold otherwise.
		if ( SelTabType == ShopManager.ShopCatagory.CashItem ) {
			Item_PriceGold.transform.localScale = new Vector3( 0, 0, 0 );
			
			PriceObj = Item_PriceCash;
			Price = item.CashPrice;
		} else if ( SelTabType == ShopManager.ShopCatagory.Set ) {
			if ( (item as CharacterPrice).PriceType == BuyPriceType.Cash ) {
				Item_PriceGold.transform.localScale = new Vector3( 0, 0, 0 );
				
				PriceObj = Item_PriceCash;
				Price = (int)(item as CharacterPrice).Price;
			} else {
				Item_PriceCash.transform.localScale = new Vector3( 0, 0, 0 );
				
				PriceObj = Item_PriceGold;
				Price = (int)(item as CharacterPrice).Price;
			}
		} else if ( SelTabType == ShopManager.ShopCatagory.Etc ) {
			Item_PriceCash.transform.localScale = new Vector3( 0, 0, 0 );
			
			PriceObj = Item_PriceGold;
			Price = item.GoldPrice;
		} else {
			if ( item.CashPrice > 0 ) {
				Item_PriceGold.transform.localScale = new Vector3( 0, 0, 0 );
				
				PriceObj = Item_PriceCash;
				Price = item.CashPrice;
			} else {
				Item_PriceCash.transform.localScale = new Vector3( 0, 0, 0 );
				
				PriceObj = Item_PriceGold;
				Price = item.GoldPrice;
			}
		}
		
		// Only the currency that was not chosen is scaled to zero above. The chosen one is scaled
		// to 0.8 here.
		PriceObj.transform.localScale = new Vector3(0.8f, 0.8f, 1);
		GameObject Price_Number = PriceObj.transform.FindChild("Number").gameObject;
		Price_Number.GetComponent<SpriteNumber>().Number = Price;
		Price_Number.GetComponent<SpriteNumber>().Refresh();
		Vector3 pos = Item_Price.transform.localPosition;
		
		pos.x = InfoPos;
		// Moves the block 20 units left for each digit beyond two, up to 80 units. For example, a
		// price of 2500 has four digits and ends at InfoPos - 40.
		if ( Price >= 100000 ) {
			pos.x -= 80;
		} else if ( Price >= 10000 ) {
			pos.x -= 60;
		} else if ( Price >= 1000 ) {
			pos.x -= 40;
		} else if ( Price >= 100 ) {
			pos.x -= 20;
		}
		
		Item_Price.transform.localPosition = pos;
	}
	/// <summary>
	/// Compares the candidate item with what the character already wears in each slot that the item
	/// can use. Up marks an improvement, and an empty slot counts as Up. Down never replaces an
	/// earlier Up. An exact tie on a non-accessory sets Normal, replacing any earlier result. With
	/// no enabled slots, the result is Normal.
	/// </summary>
	Slot_Level_Type CheckItemLevel( Character character, EquipItem equipitem )
	{
		Slot_Level_Type type = Slot_Level_Type.Normal;

		EquipItem tempitem;
		int[] Slots = ShopItems[SelSlotNum].GetComponent<ItemInfo>().GetEnableSlot();
		for ( int i = 0; i < Slots.Length; i++ ) {
			tempitem = character.GetSlotItem( Slots[i] );
			if ( tempitem != null ) {
				// Accessories are compared by level first, where a higher equipped level gives
				// Down, and then by grade. Equal level and grade leave the result as it was.
				if ( equipitem.EquipPart == EquipItem.EquipPartType.Accessary ) {
					if ( tempitem.ItemLV > equipitem.ItemLV ) {
						if ( type != Slot_Level_Type.Up) {
							type = Slot_Level_Type.Down;
						}
					} else if ( tempitem.ItemGrade > equipitem.ItemGrade ) {
						if ( type != Slot_Level_Type.Up) {
							type = Slot_Level_Type.Down;
						}
					} else if ( tempitem.ItemGrade < equipitem.ItemGrade ) {
						type = Slot_Level_Type.Up;
					}
				} else {
					// Other equipment is compared first by DR + DMG. For example, an equipped
					// weapon with DMG 10 against a candidate with DMG 12 gives 10 < 12, so Up.
					// Level and then grade settle ties.
					int temp = tempitem.DR+tempitem.DMG;
					int cur = equipitem.DR+equipitem.DMG;
					if ( temp > cur ) {
						if ( type != Slot_Level_Type.Up) {
							type = Slot_Level_Type.Down;
						}
					} else if ( temp < cur ) {
						type = Slot_Level_Type.Up;
					} else if ( tempitem.ItemLV > equipitem.ItemLV ) {
						if ( type != Slot_Level_Type.Up) {
							type = Slot_Level_Type.Down;
						}
					} else if ( tempitem.ItemLV < equipitem.ItemLV ) {
						type = Slot_Level_Type.Up;
					} else if ( tempitem.ItemGrade > equipitem.ItemGrade ) {
						if ( type != Slot_Level_Type.Up) {
							type = Slot_Level_Type.Down;
						}
					} else if ( tempitem.ItemGrade < equipitem.ItemGrade ) {
						type = Slot_Level_Type.Up;
					} else {
						type = Slot_Level_Type.Normal;
					}
				}
			} else {
				type = Slot_Level_Type.Up;
			}
		}
		
		return type;
	}
	void InitSelect()
	{
		Slotselect.SetActiveRecursively(false);
		// -1 marks "no selection". TouchDown and BuyButton check this value.
		SelSlotNum = -1;
	}
	/// <summary>
	/// Loads the item list for the current member and tab, goes back to the first page, and sets up
	/// the pager.
	/// </summary>
	void InitShopItem()
	{
		ShopItemList = ShopManager.instance.GetItem( SelCharacterNum, SelTabType );
		// Rounds the page count up. For example, 17 items in 8 slots give 2 full pages plus 1, so
		// 3 pages. An empty list gives 0 pages, and both pager buttons end up disabled.
		MaxPageNum = ShopItemList.Count/ShopSlots.Length;

		if ( ShopItemList.Count % ShopSlots.Length > 0 ) {
			MaxPageNum++;
		}
		
		CurPageNum = 0;
		
		Page_Cur_Number.Number = CurPageNum+1;
		Page_Cur_Number.Refresh();
		
		Page_Max_Number.Number = MaxPageNum;
		Page_Max_Number.Refresh();
		
		if ( CurPageNum <= 0 ) {
			Button_Back_Page.SetState((int)UIButton.CONTROL_STATE.DISABLED);
			Button_Back_Page.controlIsEnabled = false;
		} else {
			Button_Back_Page.SetState((int)UIButton.CONTROL_STATE.NORMAL);
			Button_Back_Page.controlIsEnabled = true;
		}
		
		if ( CurPageNum >= MaxPageNum-1 ) {
			Button_Next_Page.SetState((int)UIButton.CONTROL_STATE.DISABLED);
			Button_Next_Page.controlIsEnabled = false;
		} else {
			Button_Next_Page.SetState((int)UIButton.CONTROL_STATE.NORMAL);
			Button_Next_Page.controlIsEnabled = true;
		}
		
		SetShopItem();
	}
	/// <summary>
	/// Rebuilds the visible page. It first destroys the icons of the previous page, then creates
	/// one icon per item on the current page and deactivates slots past the end of the list.
	/// </summary>
	void SetShopItem()
	{
		Vector3 scale;
		bool Now = false;
		Character character;
		GameObject NewIcon;
		GameObject NowIcon;
		Item item;
		
		for ( int i = 0; i < ShopSlots.Length; i++ ) {
			if ( ShopItems[i] != null ) {
				Destroy( ShopItems[i] );
				ShopItems[i]=null;
				ShopSlots[i].GetComponentInChildren<UIStateToggleBtn>().SetToggleState(0);
			}
		}
		
		for ( int i = 0; i < ShopSlots.Length; i++ ) {
			Now = false;
			
			if ( CurPageNum * ShopSlots.Length + i < ShopItemList.Count ) {
				ShopSlots[i].SetActiveRecursively(true);
				item = ShopItemList[CurPageNum * ShopSlots.Length + i];
				// Loads the icon prefab from Resources under "Item Icons/" plus the item's Icon
				// value. The icon keeps the prefab's x/y scale and sits at the slot's position
				// with z -3.
				GameObject temp = (GameObject) Instantiate(Resources.Load("Item Icons/"+item.Icon));
				scale = temp.transform.localScale;
				temp.transform.parent = ShopItemParent.transform;
				temp.transform.localScale = new Vector3( scale.x, scale.y, 1 );
				temp.transform.localPosition = new Vector3( ShopSlots[i].transform.localPosition.x, ShopSlots[i].transform.localPosition.y, -3 );
				// Later code parses this name as an integer ItemID, so it must stay the bare ID.
				temp.name = ShopItemList[CurPageNum * ShopSlots.Length + i].ItemID.ToString();
				ShopItems[i] = temp;
				
				if ( SelTabType == ShopManager.ShopCatagory.CashItem ) {
					ShopSlots[i].GetComponent<ItemSlot>().SetItem(item, BuyPriceType.Cash );
				} else if ( SelTabType == ShopManager.ShopCatagory.Etc ) {
					ShopSlots[i].GetComponent<ItemSlot>().SetItem(item, BuyPriceType.Gold );
				} else if ( SelTabType == ShopManager.ShopCatagory.Set ) {
					ShopSlots[i].GetComponent<ItemSlot>().SetItem(item, (item as CharacterPrice).PriceType );
				} else {
					if ( item.CashPrice > 0 ) {
						ShopSlots[i].GetComponent<ItemSlot>().SetItem(item, BuyPriceType.Cash );
					} else {
						ShopSlots[i].GetComponent<ItemSlot>().SetItem(item, BuyPriceType.Gold );
					}
				}

				// Set entries use toggle state 0. Every other entry uses its item grade as the
				// slot's toggle state.
				if ( SelTabType == ShopManager.ShopCatagory.Set ) {
					ShopSlots[i].GetComponentInChildren<UIStateToggleBtn>().SetToggleState(0);
				} else {
					ShopSlots[i].GetComponentInChildren<UIStateToggleBtn>().SetToggleState((int)item.ItemGrade);
				}
				NewIcon = ShopSlots[i].transform.FindChild("New").gameObject;
				NowIcon = ShopSlots[i].transform.FindChild("Now").gameObject;
				
				// Activating the slot recursively above has also turned on its New and Now
				// markers. Each branch below then decides which of them to keep.
				if ( SelTabType == ShopManager.ShopCatagory.Accessary ) {
					foreach ( Item temps in ShopManager.instance._accessaryOnlyNow ) {
						if ( temps.ItemID == item.ItemID ) {
							Now = true;
							break;
						}
					}
					NowIcon.SetActiveRecursively(Now);
					NewIcon.SetActiveRecursively(false);
				} else if ( item.Catagory == ItemManager.ItemCatagory.EquipItem ) {
					if ( ShopManager.instance._equipOnlyNow != null && ShopManager.instance._equipOnlyNow.ItemID == item.ItemID ) {
						Now = true;
						NowIcon.SetActiveRecursively(Now);
						NewIcon.SetActiveRecursively(!Now);
					} else {
						// New stays on only for equipment whose ItemLV is exactly the matching
						// character's _currentLevel + 1. For example, a level-4 character keeps
						// New on level-5 items.
						character = MyInfo.instance.GetCharacter( (item as EquipItem).EquipClass );
						if ( character._currentLevel+1 != item.ItemLV ) {
							NewIcon.SetActiveRecursively(false);
						}
						NowIcon.SetActiveRecursively(false);
					}
				} else {
					NewIcon.SetActiveRecursively(false);
					NowIcon.SetActiveRecursively(false);
				}
			} else {
				ShopSlots[i].SetActiveRecursively(false);
			}
		}
	}
	/// <summary>
	/// Puts the item on the selected member if that member may use it. The first empty enabled slot
	/// wins. Otherwise the first occupied slot is replaced and the old item goes back to the
	/// inventory. An accessory in slot 0 is skipped, so the next slot is used. If no slot
	/// qualifies, nothing is equipped or saved.
	/// </summary>
	void ItemEquip( EquipItem item )
	{
		SFXManager.instance.PlaySound((int)SFXList.SFX_Equip);
		Character character = MyInfo.instance.GetPartyCharacter( SelCharacterNum );
		string name = character.Name;

		int[] Slots = ShopItems[SelSlotNum].GetComponent<ItemInfo>().GetEnableSlot();
		
		if ( ShopItems[SelSlotNum].GetComponent<ItemInfo>().IsEnableCharacter( name ) ) {
			EquipItem equipitem;
			for ( int i = 0; i < Slots.Length; i++ ) {
				equipitem = character.GetSlotItem( (ItemSlotType)Slots[i] );
				if ( equipitem == null ) {
					character.ChangeSlotItem( (ItemSlotType)Slots[i], item, true );
					MyInfo.instance.SaveEquipItemData(character, (ItemSlotType)Slots[i], item);

					ALVIVEXPlayerPrefs.instance.Save(MyInfo.instance.SlotNum);
					
					// Refreshes the captured icon image after the equipment change.
					DynamicIconImageCapture.instance.Snapshot();
					
					break;
				} else {
					if ( equipitem.EquipPart != EquipItem.EquipPartType.Accessary || i != 0 ) {
						Item returnitem = null;
						returnitem = character.ChangeSlotItem( (ItemSlotType)Slots[i], item, true );
						MyInfo.instance.SaveEquipItemData(character, (ItemSlotType)Slots[i], item);
						MyInfo.instance.AddItem(returnitem);

						ALVIVEXPlayerPrefs.instance.Save(MyInfo.instance.SlotNum);
						
						DynamicIconImageCapture.instance.Snapshot();
						
						break;
					}
				}
			}
		}
	}
    /// <summary>
    /// Moves the selection marker onto the member's party slot, 5 units further along -z. The Set
    /// tab's items depend on the member, so that tab reloads its list.
    /// </summary>
    void ChangeCharacter(int val)
    {
        if ( val >= MyInfo.instance.PartyCount ) {
            val = 0;
        }
		SelCharacterNum = val;

		SelectCharacter.animation.Play();

		Vector3 pos = PartySlots[val].transform.localPosition;
		pos.z -= 5;
		SelectCharacter.transform.localPosition = pos;
		
		if ( SelTabType == ShopManager.ShopCatagory.Set ) {
			InitShopItem();
		}
	}
	/// <summary>
	/// Clears both arrows for every current party member.
	/// </summary>
	void InitArrow()
	{
		for ( int i = 0; i < MyInfo.instance.PartyCount; i++ ) {
			if ( UpArrows[i].active ) {
				UpArrows[i].active = false;
			}
			if ( DownArrows[i].active ) {
				DownArrows[i].active = false;
			}
		}
	}
	/// <summary>
	/// Showing the up arrow hides the down arrow. The animation starts only when the arrow switches
	/// from hidden to shown, so repeated calls do not restart it.
	/// </summary>
	void SetUpArrow( int slotnum, bool active )
	{
		if ( DownArrows[slotnum].active ) {
			DownArrows[slotnum].active = false;
		}
		if ( UpArrows[slotnum].active != active ) {
			UpArrows[slotnum].active = active;
			if ( UpArrows[slotnum].active ) {
				UpArrows[slotnum].animation.Play();
			}
		}
	}
	/// <summary>
	/// Clears the arrows for a single member. SetItemInfo uses it on every member other than the
	/// selected one.
	/// </summary>
	void InitArrow( int slotnum )
	{
		if ( UpArrows[slotnum].active ) {
			UpArrows[slotnum].active = false;
		}
		if ( DownArrows[slotnum].active ) {
			DownArrows[slotnum].active = false;
		}
	}
	/// <summary>
	/// Mirror image of SetUpArrow, for the down arrow.
	/// </summary>
	void SetDownArrow( int slotnum, bool active )
	{
		if ( UpArrows[slotnum].active ) {
			UpArrows[slotnum].active = false;
		}
		if ( DownArrows[slotnum].active != active ) {
			DownArrows[slotnum].active = active;
			if ( DownArrows[slotnum].active ) {
				DownArrows[slotnum].animation.Play();
			}
		}
	}
	/// <summary>
	/// Must run before SelTabType changes. It raises the current tab's button to y 10 and clears
	/// the arrows, the info panel and the item selection.
	/// </summary>
	void InitTabButton()
	{
		InitArrow();
		DisableInfo();
		Vector3 pos = Button_Tabs[(int)SelTabType].transform.localPosition;
		pos.y = 10;
		Button_Tabs[(int)SelTabType].transform.localPosition = pos;
		InitSelect();
	}
	/// <summary>
	/// Must run after SelTabType changes. It lowers the new tab's button to y -21 and reloads the
	/// item list. The tab sound plays only while IsInit is set.
	/// </summary>
	void SetTabButton()
	{
		if ( IsInit ) {
			SFXManager.instance.PlaySound( (int)SFXList.SFX_Move );
		}
		
		Vector3 pos = Button_Tabs[(int)SelTabType].transform.localPosition;
		pos.y = -21;
		Button_Tabs[(int)SelTabType].transform.localPosition = pos;
		
		InitShopItem();
	}
	/// <summary>
	/// Each tab button follows the same order: reset the old tab, set the new tab, apply it.
	/// </summary>
	public void CashButton()
	{
		InitTabButton();
		SelTabType = ShopManager.ShopCatagory.CashItem;
		SetTabButton();
	}
	public void WeaponButton()
	{
		InitTabButton();
		SelTabType = ShopManager.ShopCatagory.Weapon;
		SetTabButton();
	}
	public void HelmetButton()
	{
		InitTabButton();
		SelTabType = ShopManager.ShopCatagory.Helmet;
		SetTabButton();
	}
	public void ArmourButton()
	{
		InitTabButton();
		SelTabType = ShopManager.ShopCatagory.Armor;
		SetTabButton();
	}
	public void ShieldButton()
	{
		InitTabButton();
		SelTabType = ShopManager.ShopCatagory.Shield;
		SetTabButton();
	}
	public void SetButton()
	{
		InitTabButton();
		SelTabType = ShopManager.ShopCatagory.Set;
		SetTabButton();
	}
	public void AccessaryButton()
	{
		InitTabButton();
		SelTabType = ShopManager.ShopCatagory.Accessary;
		SetTabButton();
	}
	public void EtcButton()
	{
		InitTabButton();
		SelTabType = ShopManager.ShopCatagory.Etc;
		SetTabButton();
	}
	/// <summary>
	/// The previous-page control is disabled on page 0, so CurPageNum stays at 0 or above.
	/// </summary>
	public void PrePageButton()
	{
		SFXManager.instance.PlaySound( (int)SFXList.SFX_Move );
		CurPageNum--;
		Page_Cur_Number.Number = CurPageNum+1;
		Page_Cur_Number.Refresh();
		
		if ( CurPageNum <= 0 ) {
			Button_Back_Page.SetState((int)UIButton.CONTROL_STATE.DISABLED);
			Button_Back_Page.controlIsEnabled = false;
		}
		// Equality with MaxPageNum - 2 means the player has just left the last page, so the
		// next-page button is turned back on. For example, with 3 pages, going from index 2 to
		// index 1 re-enables it.
		if ( CurPageNum == MaxPageNum-2 ) {
			Button_Next_Page.SetState((int)UIButton.CONTROL_STATE.OVER);
			Button_Next_Page.controlIsEnabled = true;
		}
		
		SetShopItem();
	}
	public void NextPageButton()
	{
		SFXManager.instance.PlaySound( (int)SFXList.SFX_Move );
		CurPageNum++;
		Page_Cur_Number.Number = CurPageNum+1;
		Page_Cur_Number.Refresh();
		
		// Disables next-page on the last page. Arriving at index 1 means page 0 has just been
		// left, so back-page is enabled again.
		if ( CurPageNum >= MaxPageNum-1 ) {
			Button_Next_Page.SetState((int)UIButton.CONTROL_STATE.DISABLED);
			Button_Next_Page.controlIsEnabled = false;
		}
		if ( CurPageNum == 1 ) {
			Button_Back_Page.SetState((int)UIButton.CONTROL_STATE.NORMAL);
			Button_Back_Page.controlIsEnabled = true;
		}
		
		InitSelect();
		DisableInfo();
		SetShopItem();
	}
	/// <summary>
	/// With the IAP popup open, this cancels that popup and opens no exit popup. Otherwise it opens
	/// the exit confirmation at z -180 and locks input until Update handles the answer.
	/// </summary>
	public void CreateExitPopup()
	{
		if ( _GoldCash.IAPPopup != null ) {
			_GoldCash.IAPPopup.GetComponentInChildren<Popup_IAP>().CancelButton();
		} else {
			SFXManager.instance.PlaySound( (int)SFXList.SFX_Cancel );
			ExitPopup = (GameObject)Instantiate( Popup_Exit_Prefab );
			ExitPopup.GetComponentInChildren<Popup_Global>().SetPopup( StringManager.instance.GetString( StringNum.Head_Notice ),
			                                                          StringManager.instance.GetString( StringNum.Select_Menu ),
			                                                          Popup_Type.SELECT );
			ExitPopup.transform.parent = transform;
			ExitPopup.transform.localScale = new Vector3(1, 1, 1);
			ExitPopup.transform.localPosition = new Vector3(0, 0, -180);
			InputManager.instance.Locked = true;
		}
	}
	/// <summary>
	/// Prompts the player to top up cash. The message joins the Deficit and Select_Buy strings,
	/// each formatted with the word for cash. Update opens the IAP store on YES.
	/// </summary>
	void CreateBuyCashPopup()
	{
		SFXManager.instance.PlaySound( (int)SFXList.SFX_Impossible );
		string body = string.Format( StringManager.instance.GetString( StringNum.Deficit ), StringManager.instance.GetString( StringNum.Cash ) );
		string body2 = string.Format( StringManager.instance.GetString( StringNum.Select_Buy ), StringManager.instance.GetString( StringNum.Cash ) );
		body = body+" "+body2;
		CashBuySelectPopup = (GameObject)Instantiate( Popup_Global_Prefab );
		CashBuySelectPopup.GetComponentInChildren<Popup_Global>().SetPopup( StringManager.instance.GetString( StringNum.Head_Cash_Buy ), body,
		                                                                   Popup_Type.SELECT );
		SetPopupTransform(CashBuySelectPopup);
	}
	void CreateBuyGoldPopup()
	{
		SFXManager.instance.PlaySound( (int)SFXList.SFX_Impossible );
		string body = string.Format( StringManager.instance.GetString( StringNum.Deficit ), StringManager.instance.GetString( StringNum.Gold ) );
		string body2 = string.Format( StringManager.instance.GetString( StringNum.Select_Buy ), StringManager.instance.GetString( StringNum.Gold ) );
		body = body+" "+body2;
		GoldBuySelectPopup = (GameObject)Instantiate( Popup_Global_Prefab );
		GoldBuySelectPopup.GetComponentInChildren<Popup_Global>().SetPopup( StringManager.instance.GetString( StringNum.Head_Gold_Buy ), body,
		                                                                   Popup_Type.SELECT );
		SetPopupTransform(GoldBuySelectPopup);
	}
	/// <summary>
	/// Builds the confirm popup with an extra equip option, showing the price held in PriceType and
	/// PriceNum. The option names the selected member, and the CHN and TWN languages use NameCN.
	/// Update reads the popup's Equip value.
	/// </summary>
	void CreateBuyEquipSelectPopup( string body )
	{
		BuyEquipSelectPopup = (GameObject)Instantiate( Popup_Select_Buy_Sell_Equip_Prefab );
		BuyEquipSelectPopup.GetComponentInChildren<Popup_Select_Buy_Sell>().SetPopup( StringManager.instance.GetString( StringNum.Head_Item_Buy ), body,
		                                                                       Popup_Type.SELECT, Popup_Kind.itemBuy, PriceType, PriceNum );
		Character selcharacter = MyInfo.instance.GetPartyCharacter( SelCharacterNum );
		
		if ( Settings.instance._lenguage == Lengauge.CHN || Settings.instance._lenguage == Lengauge.TWN ) {
			BuyEquipSelectPopup.GetComponentInChildren<Popup_Select_Buy_Sell_Equip>().SetEquipText( string.Format(StringManager.instance.GetString( StringNum.Buy_Equip ), selcharacter.NameCN) );
		} else {
			BuyEquipSelectPopup.GetComponentInChildren<Popup_Select_Buy_Sell_Equip>().SetEquipText( string.Format(StringManager.instance.GetString( StringNum.Buy_Equip ), selcharacter.Name) );
		}
		SetPopupTransform(BuyEquipSelectPopup);
	}
	/// <summary>
	/// The bag's name comes from offsetting StringNum.Weapon by the inventory type value. The shown
	/// price comes from GetItemValue(1), and the purchase is sent as a cash request.
	/// </summary>
	void CreateBuyBagPopup( MyInfo.InventoryType type )
	{
		string body = string.Format( StringManager.instance.GetString( StringNum.Select_Buy_Bag ), StringManager.instance.GetString( StringNum.Weapon+(int)type ),
		                            StringManager.instance.GetString( StringNum.Weapon+(int)type ) );
		string body2 = Color.black+body;
		BuySelectBagPopup = (GameObject)Instantiate( Popup_Select_Buy_Sell_Prefab );
		BuySelectBagPopup.GetComponentInChildren<Popup_Select_Buy_Sell>().SetPopup( StringManager.instance.GetString(StringNum.Head_Warning_Bag), body2,
		                                                                           Popup_Type.SELECT, Popup_Kind.itemBuy, BuyPriceType.Cash, ItemManager.instance.GetItemValue(1).Price );
		SetPopupTransform(BuySelectBagPopup);
	}
	/// <summary>
	/// Shown when no more bags can be bought for a type. It has only a Yes button, and Update just
	/// closes it.
	/// </summary>
	void CreateMaxBagPopup()
	{
		MaxBagPopup = (GameObject)Instantiate( Popup_Global_Prefab );
		MaxBagPopup.GetComponentInChildren<Popup_Global>().SetPopup( StringManager.instance.GetString(StringNum.Head_Warning_Bag),
		                                                            StringManager.instance.GetString( StringNum.Max_Inven ),
		                                                            Popup_Type.Yes );
		SetPopupTransform(MaxBagPopup);
	}
	void CreateMaxItemPopup()
	{
		MaxItemPopup = (GameObject)Instantiate( Popup_Global_Prefab );
		MaxItemPopup.GetComponentInChildren<Popup_Global>().SetPopup( StringManager.instance.GetString(StringNum.Head_Item_Buy),
		                                                             StringManager.instance.GetString( StringNum.Max_Item ),
		                                                             Popup_Type.Yes );
		SetPopupTransform(MaxItemPopup);
	}
	/// <summary>
	/// SystemPopup is not checked in Update or TouchDown, so it blocks neither the popup chain nor
	/// taps.
	/// </summary>
	void CreateSystemPopup( string body )
	{
		SystemPopup = (GameObject)Instantiate( Popup_System_Prefab );
		SystemPopup.GetComponentInChildren<Popup_System>().SetPopup( body );
		SetPopupTransform(SystemPopup);
	}
	void CreateBuySelectPopup( string body )
	{
		BuySelectPopup = (GameObject)Instantiate( Popup_Select_Buy_Sell_Prefab );
		BuySelectPopup.GetComponentInChildren<Popup_Select_Buy_Sell>().SetPopup( StringManager.instance.GetString( StringNum.Head_Item_Buy ), body,
		                                                                       Popup_Type.SELECT, Popup_Kind.itemBuy, PriceType, PriceNum );
		SetPopupTransform(BuySelectPopup);
	}
	/// <summary>
	/// Locks input and makes Update return early until ReceiveDone or ErrorDone destroys this
	/// popup.
	/// </summary>
	void CreateConnectPopup( string body )
	{
		InputManager.instance.Locked = true;
		ConnectPopup = (GameObject)Instantiate( Popup_Connect_Prefab );
		ConnectPopup.GetComponentInChildren<Popup_Connect>().SetPopup( body );
		SetPopupTransform(ConnectPopup);
	}
	void CreateNetErrortPopup( string errormassage )
	{
		NetErrorPopup = (GameObject)Instantiate( Popup_Global_Prefab );
		NetErrorPopup.GetComponentInChildren<Popup_Global>().SetPopup( StringManager.instance.GetString( StringNum.Head_NetError ), errormassage, Popup_Type.Yes );
		SetPopupTransform(NetErrorPopup);
	}
	void CreateExceptiionPopup( string errormassage, bool exit )
	{
		ExcptionPopup = (GameObject)Instantiate( Popup_Excption_Prefab );
		ExcptionPopup.GetComponentInChildren<Popup_Exception>().SetPopup( StringManager.instance.GetString( StringNum.Head_NetError ), errormassage, Popup_Type.Yes, exit );
		SetPopupTransform(ExcptionPopup);
	}
	/// <summary>
	/// Parents the popup to the shop at unit scale with local z -50. ExitPopup uses -180, and the
	/// backdrop sits at -35.
	/// </summary>
	void SetPopupTransform(GameObject popup)
	{
		popup.transform.parent = transform;
		popup.transform.localScale = new Vector3(1, 1, 1);
		popup.transform.localPosition = new Vector3(0, 0, -50);
	}
	/// <summary>
	/// A set adds a weapon, a helmet, an armour and, if the member can use one, a shield, so each
	/// of those bags needs a free slot. At the first full bag it opens a popup and returns false.
	/// At backpack index 10 or more it shows the max-bag popup. Below that, it offers a new bag.
	/// </summary>
	bool CheckInven()
	{
		if ( MyInfo.instance.GetEmptyBackpack(MyInfo.InventoryType.Weapon) <= 0 ) {
			if ( MyInfo.instance.GetBackpackIndex(MyInfo.InventoryType.Weapon) >= 10 ) {
				CreateMaxBagPopup();
			} else {
				BuyInven = MyInfo.InventoryType.Weapon;
				CreateBuyBagPopup( BuyInven );
			}
			return false;
		}
		if ( MyInfo.instance.GetEmptyBackpack(MyInfo.InventoryType.Helmet) <= 0 ) {
			if ( MyInfo.instance.GetBackpackIndex(MyInfo.InventoryType.Helmet) >= 10 ) {
				CreateMaxBagPopup();
			} else {
				BuyInven = MyInfo.InventoryType.Helmet;
				CreateBuyBagPopup( BuyInven );
			}
			return false;
		}
		if ( MyInfo.instance.GetEmptyBackpack(MyInfo.InventoryType.Armor) <= 0 ) {
			if ( MyInfo.instance.GetBackpackIndex(MyInfo.InventoryType.Armor) >= 10 ) {
				CreateMaxBagPopup();
			} else {
				BuyInven = MyInfo.InventoryType.Armor;
				CreateBuyBagPopup( BuyInven );
			}
			return false;
		}
		Character selcharacter = MyInfo.instance.GetPartyCharacter( SelCharacterNum );
		if ( selcharacter.UsableShield ) {
			if ( MyInfo.instance.GetEmptyBackpack(MyInfo.InventoryType.Shield) <= 0 ) {
				if ( MyInfo.instance.GetBackpackIndex(MyInfo.InventoryType.Shield) >= 10 ) {
					CreateMaxBagPopup();
				} else {
					BuyInven = MyInfo.InventoryType.Shield;
					CreateBuyBagPopup( BuyInven );
				}
				return false;
			}
		}

		return true;
	}
	/// <summary>
	/// Equips every piece of the set on the selected member at the set's enchant level. Each
	/// displaced item goes back to the inventory. The shield is included only when UsableShield is
	/// true. The icon snapshot is refreshed once at the end.
	/// </summary>
	void SetEquip( CharacterPrice SetPrice )
	{
		Character Hero = MyInfo.instance.GetPartyCharacter( SelCharacterNum );
		
		EquipItem NewItem = ItemManager.instance.GetItem( SetPrice.WeaponID ).Copy() as EquipItem;
		NewItem.EnchantLV = SetPrice.Enchant;
		Item returnitem = null;
		returnitem = Hero.ChangeSlotItem(ItemSlotType.Weapon, NewItem, false);
		MyInfo.instance.SaveEquipItemData(Hero, ItemSlotType.Weapon, NewItem);
		if ( returnitem != null ) {
			MyInfo.instance.AddItem(returnitem);
		}
		
		NewItem = ItemManager.instance.GetItem( SetPrice.HelmetID ) as EquipItem;
		NewItem.EnchantLV = SetPrice.Enchant;
		returnitem = Hero.ChangeSlotItem(ItemSlotType.Helmet, NewItem, false);
		MyInfo.instance.SaveEquipItemData(Hero, ItemSlotType.Helmet, NewItem);
		if ( returnitem != null ) {
			MyInfo.instance.AddItem(returnitem);
		}
		
		NewItem = ItemManager.instance.GetItem( SetPrice.ArmorID ) as EquipItem;
		NewItem.EnchantLV = SetPrice.Enchant;
		returnitem = Hero.ChangeSlotItem(ItemSlotType.Armor, NewItem, false);
		MyInfo.instance.SaveEquipItemData(Hero, ItemSlotType.Armor, NewItem);
		if ( returnitem != null ) {
			MyInfo.instance.AddItem(returnitem);
		}
		
		if ( Hero.UsableShield ) {
			NewItem = ItemManager.instance.GetItem( SetPrice.ShieldID ) as EquipItem;
			NewItem.EnchantLV = SetPrice.Enchant;
			returnitem = Hero.ChangeSlotItem(ItemSlotType.Shield, NewItem, false);
			MyInfo.instance.SaveEquipItemData(Hero, ItemSlotType.Shield, NewItem);
			if ( returnitem != null ) {
				MyInfo.instance.AddItem(returnitem);
			}
		}
		
		DynamicIconImageCapture.instance.Snapshot();
	}
	/// <summary>
	/// Adds the set pieces to the inventory at the set's enchant level without equipping them. The
	/// shield is again included only when UsableShield is true.
	/// </summary>
	void SetBuy( CharacterPrice SetPrice )
	{
		Character Hero = MyInfo.instance.GetPartyCharacter( SelCharacterNum );
		
		EquipItem NewItem = ItemManager.instance.GetItem( SetPrice.WeaponID ) as EquipItem;
		NewItem.EnchantLV = SetPrice.Enchant;
		MyInfo.instance.AddItem(NewItem);
		
		NewItem = ItemManager.instance.GetItem( SetPrice.HelmetID ) as EquipItem;
		NewItem.EnchantLV = SetPrice.Enchant;
		MyInfo.instance.AddItem(NewItem);
		
		NewItem = ItemManager.instance.GetItem( SetPrice.ArmorID ) as EquipItem;
		NewItem.EnchantLV = SetPrice.Enchant;
		MyInfo.instance.AddItem(NewItem);
		
		if ( Hero.UsableShield ) {
			NewItem = ItemManager.instance.GetItem( SetPrice.ShieldID ) as EquipItem;
			NewItem.EnchantLV = SetPrice.Enchant;
			MyInfo.instance.AddItem(NewItem);
		}
	}

	/// <summary>
	/// Called after the server confirms a bag purchase. It adds a bag of the type stored in
	/// BuyInven and records the cash spent.
	/// </summary>
	void AddBackPack()
	{
		MyInfo.instance.AddBackpack(BuyInven);
		StatisticsInfo.instance.Use_Cash_Buy_Inven(BuyInven, NetworkManager.instance._useCashVal);
	}
	/// <summary>
	/// Grants a single item after the server confirms the cash purchase. It takes a copy of the
	/// selected list entry and equips or stores it according to Equip.
	/// </summary>
	void BuyItem()
	{
		Item newitem = ShopItemList[CurPageNum * ShopSlots.Length + SelSlotNum].Copy();
		
		if ( Equip ) {
			ItemEquip( newitem as EquipItem );
			SetItemInfo( newitem );
			
			CreateSystemPopup( StringManager.instance.GetString( StringNum.System_Equip ) );
		} else {
			MyInfo.instance.AddItem(newitem);
			
			CreateSystemPopup( StringManager.instance.GetString( StringNum.System_Buy ) );
		}
	}
	/// <summary>
	/// Grants a set after the server confirms the cash purchase, according to Equip, and then
	/// saves.
	/// </summary>
	void BuySetItem()
	{
		Item newitem = ShopItemList[CurPageNum * ShopSlots.Length + SelSlotNum];
		
		if ( Equip ) {
			SetEquip( newitem as CharacterPrice );
			
			CreateSystemPopup( StringManager.instance.GetString( StringNum.System_Equip ) );
		} else {
			SetBuy( newitem as CharacterPrice );
			
			CreateSystemPopup( StringManager.instance.GetString( StringNum.System_Buy ) );
		}
		ALVIVEXPlayerPrefs.instance.Save(MyInfo.instance.SlotNum);
	}
	/// <summary>
	/// Starts a purchase for the selected slot. It locks input and shows the backdrop first. Any
	/// popup it opens is then in charge of releasing them, through Update.
	/// </summary>
	public void BuyButton()
	{
		if ( SelSlotNum >= 0 ) {
			InputManager.instance.Locked = true;
			DarkPopup.active = true;
			DarkPopup.transform.localPosition = new Vector3( 0, 0, -35 );

			string name = null;
			string body = null;
			Item item = ShopItemList[CurPageNum * ShopSlots.Length + SelSlotNum];
			
			if ( SelTabType == ShopManager.ShopCatagory.Set ) {
				if ( CheckInven() == false ) {
					return;
				}
				// Gold is checked here, but cash is not. Whether there is enough cash is known
				// only when the server replies, and ErrorDone handles a shortfall.
				if ( (item as CharacterPrice).PriceType == BuyPriceType.Gold && MyInfo.instance.Gold < (item as CharacterPrice).Price ) {
					SFXManager.instance.PlaySound((int)SFXList.SFX_Select);
					CreateBuyGoldPopup();
				} else {
					PriceType = (item as CharacterPrice).PriceType;
					PriceNum = (int)(item as CharacterPrice).Price;
					
					name = Color.black+item.Name;
					body = string.Format( StringManager.instance.GetString( StringNum.Select_Buy ), name );
					
					CreateBuyEquipSelectPopup( body );
				}
			} else {
				// Each item needs a free slot in the bag for its own type. A full bag leads to the
				// max-bag popup or an offer to buy a bag, in the same way as CheckInven.
				MyInfo.InventoryType type = MyInfo.instance.GetBackpackType(item);
				if ( MyInfo.instance.GetEmptyBackpack(type) <= 0 ) {
					if ( MyInfo.instance.GetBackpackIndex(type) >= 10 ) {
						CreateMaxBagPopup();
					} else {
						BuyInven = type;
						CreateBuyBagPopup( type );
					}
					
					return;
				}
				
				// An item with a non-zero Band cannot be bought once 9000 or more of that bundle
				// are held.
				if ( item.Band > 0 && MyInfo.instance.GetBundleCount( item.Band ) >= 9000 ) {
					CreateMaxItemPopup();
					return;
				}
				
				if ( SelTabType == ShopManager.ShopCatagory.CashItem ) {
					PriceType = BuyPriceType.Cash;
					PriceNum = item.CashPrice;		
				} else if ( SelTabType == ShopManager.ShopCatagory.Etc ) {
					PriceType = BuyPriceType.Gold;
					PriceNum = item.GoldPrice;			
					if ( MyInfo.instance.Gold < PriceNum ) {
						CreateBuyGoldPopup();
						return;
					}
				} else {
					if ( item.CashPrice > 0 ) {
						PriceType = BuyPriceType.Cash;
						PriceNum = item.CashPrice;		
					} else {
						PriceType = BuyPriceType.Gold;
						PriceNum = item.GoldPrice;				
						if ( MyInfo.instance.Gold < PriceNum ) {
							CreateBuyGoldPopup();
							return;
						}
					}
				}
				// The item name is shown in its grade colour, then the colour returns to black for
				// the rest of the message.
				name = Settings.instance.GradeColors[(int)item.ItemGrade] + item.Name + Color.black;
				body = string.Format( StringManager.instance.GetString( StringNum.Select_Buy ), name );
				
				// Equipment gets the equip option unless the selected member is a Friend. A
				// Friend, or any non-equipment item, gets a plain buy popup.
				if ( item.Catagory == ItemManager.ItemCatagory.EquipItem && !MyInfo.instance.GetPartyCharacter(SelCharacterNum).Friend ) {
					CreateBuyEquipSelectPopup( body );
				} else {
					CreateBuySelectPopup( body );
				}
			}
		}
	}
	/// <summary>
	/// Leaves the shop for stage selection. Low-end devices load the scene; others switch Menu to
	/// screen 5. Clearing IsInit stops Update.
	/// </summary>
	public void BattleButton()
	{
		SFXManager.instance.PlaySound( (int)SFXList.SFX_Select );
		InputManager.instance.Locked = true;
		
		if ( Settings.instance._lowdevice ) {
			Utils.LoadLevelAsync( "SelectStage" );
		} else {
			PlayerPrefs.SetInt( "SelectMenu", 5 );
			Menu.SetMenu();
		}

		IsInit = false;
	}
	/// <summary>
	/// Leaves the shop for screen 1 through Menu and stops Update.
	/// </summary>
	public void InvenButton()
	{
		SFXManager.instance.PlaySound( (int)SFXList.SFX_Select );
		InputManager.instance.Locked = true;

		PlayerPrefs.SetInt( "SelectMenu", 1 );
		Menu.SetMenu();

		IsInit = false;
	}
	/// <summary>
	/// Leaves the shop for the main screen. Low-end devices load the "Main" scene; others switch
	/// Menu to screen 0.
	/// </summary>
	public void MenuButton()
	{
		SFXManager.instance.PlaySound( (int)SFXList.SFX_Cancel );
		InputManager.instance.Locked = true;
		
		if ( Settings.instance._lowdevice ) {
			Utils.LoadLevelAsync( "Main" );
		} else {
			PlayerPrefs.SetInt( "SelectMenu", 0 );
			Menu.SetMenu();
		}

		IsInit = false;
	}
	/// <summary>
	/// Network success callback. Only a CashIndex reply changes game state: it takes the server's
	/// cash value and then grants a bag, an item or a set according to _use_cash_type. The connect
	/// popup is always destroyed, which lets Update run again.
	/// </summary>
	public void ReceiveDone()
	{
		if ( NetworkManager.instance._lastProcess == NetworkProcess.CashIndex ) {
			SFXManager.instance.PlaySound((int)SFXList.SFX_Trade);
			MyInfo.instance.Cash = (uint)NetworkManager.instance._cashInfo;
			_GoldCash.Refresh();
			
			if ( NetworkManager.instance._use_cash_type == UseCashType.Use_Inven ) {
				AddBackPack();
			} else if ( NetworkManager.instance._use_cash_type == UseCashType.Use_BuyItem ) {
				// The stats call looks up the item by the ID held in the icon's name, the same way
				// the BuySelectPopup branch does.
				StatisticsInfo.instance.Use_Cash_Buy_Item(ItemManager.instance.GetItem(System.Convert.ToInt32(ShopItems[SelSlotNum].name.ToString())), NetworkManager.instance._useCashVal);
				BuyItem();
			} else if ( NetworkManager.instance._use_cash_type == UseCashType.Use_BuySetItem ) {
				BuySetItem();
			}
			InputManager.instance.Locked = false;
			ALVIVEXPlayerPrefs.instance.Save(MyInfo.instance.SlotNum);
		} else {
			InputManager.instance.Locked = false;
		}
		DarkPopup.active = false;
		Destroy( ConnectPopup );
		ConnectPopup = null;
	}
	/// <summary>
	/// Network failure callback. Ack -22 on a cash request means not enough cash, so it offers the
	/// cash store. An ack of -50 or lower opens the exception popup with the exit flag from the
	/// server. Any other error opens a plain error popup.
	/// </summary>
	public void ErrorDone()
	{
		if ( NetworkManager.instance._lastProcess == NetworkProcess.CashIndex && NetworkManager.instance._ack == -22 ) {
			CreateBuyCashPopup();
		} else if ( NetworkManager.instance._ack <= -50 ) {
			CreateExceptiionPopup( NetworkManager.instance.retMessage, NetworkManager.instance._exceptionExit );
		} else {
			CreateNetErrortPopup( NetworkManager.instance.retMessage );
		}
		
		// Input stays locked after this. The error popups' branches in Update, or the final reset
		// in Update, release the lock.
		Destroy( ConnectPopup );
		ConnectPopup = null;
	}
	/// <summary>
	/// True when the ray hits this particular collider within 2000 units.
	/// </summary>
	bool RayCast( Collider collider, Ray ray )
	{
		RaycastHit hitInfo;
		if ( collider.Raycast(ray, out hitInfo, 2000) ) {
			return true;
		}
		return false;
	}
	/// <summary>
	/// Stops game time while the application is paused. On resume it restores MyInfo.CurTimeScale
	/// and calls BGMManager.instance.Pause.
	/// </summary>
	void OnApplicationPause( bool pause )
	{
		if ( pause ) {
			Time.timeScale = 0.0f;
		} else {
			Time.timeScale = MyInfo.instance.CurTimeScale;
			BGMManager.instance.Pause();
		}
	}
	// 광고 CPI Popup
	public void CreateCPIRewardPopup( string strGOLD, string strSTAR)
	{
		// Shows the reward message with the gold and star amounts filled in, brings up the
		// backdrop and refreshes the gold and cash display. Update's CPIRewardPopup branch closes
		// the popup and hides the backdrop. Input is not locked.
		string strTitle = StringManager.instance.GetString(StringNum.CPI_REWARD_TITLE);
		string strMessage = string.Format(StringManager.instance.GetString(StringNum.CPI_REWARD_BODY), strGOLD, strSTAR);

		CPIRewardPopup = (GameObject)Instantiate( Popup_Global_Prefab );
		CPIRewardPopup.GetComponentInChildren<Popup_Global>().SetPopup( strTitle, strMessage, Popup_Type.Yes );
		SetPopupTransform(CPIRewardPopup);

		DarkPopup.transform.localPosition = new Vector3( 0, 0, -35 );
		DarkPopup.active = true;

		_GoldCash.Refresh();
	}
}
