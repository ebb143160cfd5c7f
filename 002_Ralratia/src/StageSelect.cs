/*
 * Drives a stage-select screen. It lays out a horizontal strip of areas that can be dragged or
 * tapped to scroll, opens a panel of regular and extra stage slots for the chosen area, and starts
 * a stage after party, ticket and inventory checks. Init or SetMenu must run first, because Update
 * does nothing until IsInit is set. Touch handlers move the selection. Update runs each frame as a
 * popup dispatcher: it polls the first open popup until that popup's Delete flag is set, acts on
 * its Result, then destroys it. ReceiveDone and ErrorDone close the connect popup that blocks
 * Update while a request is pending.
 */
using UnityEngine;
using System;
using System.Text;
using Ralratia;

public class StageSelect : MonoBehaviour
{
	public GoldCash _GoldCash;
	
	/// <summary>
	/// One slot per possible party member; Init shows only the first PartyCount of them.
	/// </summary>
	public GameObject[] PartySlots;
	
	/// <summary>
	/// Area backgrounds, indexed by area number; Init spaces them AreaWidth apart around the last
	/// played area.
	/// </summary>
	public GameObject[] Areas;
	/// <summary>
	/// Regular stage slots; a stage number below StageSlots.Length addresses this array directly.
	/// </summary>
	public GameObject[] StageSlots;
	/// <summary>
	/// Extra stage slots; stage number StageSlots.Length + k addresses element k, and element 4 has
	/// its own unlock rule in InitStage and TouchDown.
	/// </summary>
	public GameObject[] ExtraStageSlots;
	/// <summary>
	/// Area selection marker; InitScroll hides it when a scroll starts.
	/// </summary>
	public GameObject SelectArea;
	/// <summary>
	/// Stage selection marker, moved onto the chosen slot at z -10 by SetSlot and SetMenu.
	/// </summary>
	public GameObject SelectStage;
	/// <summary>
	/// Stage panel root, scaled to zero in Awake and driven by the ani_area_in and ani_area_out
	/// animations.
	/// </summary>
	public GameObject Stage;
	
	public GameObject Button_Next;
	public GameObject Button_Back;
	
	/// <summary>
	/// Dimming layer whose z value is switched between 50 (closed panel), -6 (open panel) and -50
	/// (behind a limit, need or tip popup).
	/// </summary>
	public GameObject DarkPopup;
	/// <summary>
	/// Backdrop that SetPopupTransform turns on for every popup except the exit popup; the end of
	/// Update turns it off again once no popup is open.
	/// </summary>
	public GameObject BGPopup;
		
	public GameObject Popup_Connect_Prefab;
	public GameObject Popup_Global_Prefab;
	public GameObject Popup_Excption_Prefab;
	public GameObject Popup_Select_Buy_Prefab;
	public GameObject Popup_Ticket_List_Prefab;
	public GameObject Popup_Exit_Prefab;
	
	public Menu Menu;
	
	/// <summary>
	/// Each popup field below is null while its popup is closed; Update checks them in a fixed
	/// order and handles only the first one that is set.
	/// </summary>
	private GameObject BuyInevenPopup;
	private GameObject CashBuySelectPopup;
	
	private GameObject ConnectPopup;
	private GameObject NetErrorPopup;
	private GameObject ExcptionPopup;
	
	private GameObject UseTicketSelectPopup;
	private GameObject BuyTicketSelectPopup;
	private GameObject TicketListPopup;

	private GameObject LimitPopup;
	private GameObject NeedPopup;
	private GameObject TipPopup;
	
	private GameObject ExitPopup;
	
	/// <summary>
	/// Highest area and stage reached, copied from MyInfo in Init; these gate which slots are
	/// unlocked.
	/// </summary>
	private int HighAreaNum;
	private int HighStageNum;
	/// <summary>
	/// Last played area and stage, used as the starting position and selection.
	/// </summary>
	private int CurAreaNum;
	private int CurStageNum;
		
	/// <summary>
	/// Screen x where a drag started; TouchMove compares it with the current x to detect a drag and
	/// its direction.
	/// </summary>
	private float DownPosX;
	/// <summary>
	/// Scroll speed in units per second; it is negative when scrolling toward higher area numbers.
	/// </summary>
	private float SpeedX;
    /// <summary>
    /// True while UpdateScroll is moving the area strip.
    /// </summary>
    private bool Scroll = false;
	/// <summary>
	/// True between a touch that may become a drag or slot press and the matching move or release.
	/// </summary>
	private bool Down = false;
	/// <summary>
	/// While set, UpdateScroll reverses and doubles the speed once a frame's step falls below 10
	/// units; InitScroll clears it.
	/// </summary>
	private bool BackScroll;
	
	/// <summary>
	/// Set when a scroll snaps into place and the parent's ani_left or ani_right animation starts;
	/// while both this and Scroll are true, TouchDown ignores area touches.
	/// </summary>
	public bool ScrollAni = false;
	/// <summary>
	/// Set by OpenStage and CloseStage when the panel animation starts; while true, a touch that
	/// misses every slot closes the panel.
	/// </summary>
	public bool StageAni = false;
	
	/// <summary>
	/// True while the stage panel is open; it switches touch handling from area scrolling to slot
	/// selection.
	/// </summary>
	private bool _SelectStage = false;
	
	/// <summary>
	/// Index of the area shown in the centre; InitScroll keeps it within 0..Areas.Length-1.
	/// </summary>
	public int SelAreaNum;
	/// <summary>
	/// Chosen stage, or -1 for none; values of StageSlots.Length and above address ExtraStageSlots.
	/// </summary>
	private int SelStageNum;
	
	public int AreaWidth;
	
	/// <summary>
	/// Backpack type that the expand-inventory prompt offers, passed to AddBackpack after a
	/// successful purchase.
	/// </summary>
	private MyInfo.InventoryType BuyInven;
	/// <summary>
	/// Becomes true once the full-backpack check passes or the player declines the prompt, so the
	/// check in Update stops prompting.
	/// </summary>
	private bool CheckInven;
	
	/// <summary>
	/// Number of tickets (item 200) that the current battle needs, computed in BattleButton and
	/// passed to the ticket list popup.
	/// </summary>
	private int UseTicketCnt;
	/// <summary>
	/// Once true, BattleButton skips CheckNeed; SetMenu resets it.
	/// </summary>
	private bool IsCheckNeed;
	
	/// <summary>
	/// Gate for Update; Init sets it, and leaving for another menu clears it.
	/// </summary>
	private bool IsInit;
	
	#region UnityMonobehaviorFunc

	/// <summary>
	/// Fills in both name labels of every area before Init runs, and collapses the stage panel to
	/// zero scale until its open animation plays.
	/// </summary>
	void Awake()
	{
		IsInit = false;
		
		for(int i=0; i<Areas.Length; ++i)
		{
			Areas[i].transform.FindChild("Name").GetComponent<SpriteText>().Text = AreaManager.instance[i].Name;
			Areas[i].transform.FindChild("Name2").GetComponent<SpriteText>().Text = AreaManager.instance[i].Name;
		}
		
		Stage.transform.localScale = new Vector3(0.0f,0.0f,1.0f);
	}
	

	void Start()
	{
	}
	
	/// <summary>
	/// Reads party and progress data from MyInfo, shows the matching party slots, and lays out the
	/// area strip centred on the last played area.
	/// </summary>
	public void Init()
	{
		int num = MyInfo.instance.PartyCount;
		
		for(int i=0; i<PartySlots.Length; ++i)
		{
			if(i<num)
			{
				// Friend members also get their photo shown on the slot.
				PartySlots[i].SetActiveRecursively(true);
				PartySlots[i].GetComponent<PartySlot>().SetState(PartySlot.SlotState.Enabled);
				if(MyInfo.instance.GetPartyCharacter(i).Friend == true)
				  PartySlots[i].GetComponent<PartySlot>().ActivePhoto();    
			}
			else
			{
				PartySlots[i].SetActiveRecursively(false);
			}
		}

		HighAreaNum = MyInfo.instance.HightestPlayArea;
		HighStageNum = MyInfo.instance.HightestPlayStage;
		CurAreaNum = MyInfo.instance.LastPlayArea;
		CurStageNum = MyInfo.instance.LastPlayStage;
	
		SelAreaNum = CurAreaNum;
		SelStageNum = CurStageNum;		
		
		for(int i=0; i<Areas.Length; ++i)
		{
			Areas[i].transform.FindChild("Name").GetComponent<SpriteText>().Text = AreaManager.instance[i].Name;
			Areas[i].transform.FindChild("Name2").GetComponent<SpriteText>().Text = AreaManager.instance[i].Name;
			
			Vector3 pos = Areas[i].transform.localPosition;
			// Each area sits AreaWidth apart, offset so the current area is at x 0. For example,
			// with CurAreaNum 2 and AreaWidth 1000, area 0 goes to -2000 and area 4 to 2000.
			pos.x = (i-CurAreaNum)*AreaWidth;
			Areas[i].transform.localPosition = pos;
			
			// Areas up to the highest played area get material 0; later ones get material 1.
			if( i<=MyInfo.instance.HightestPlayArea )
			{
				Areas[i].GetComponent<StageSelectBG>().SetMaterial(0);
			}
			else
			{
				Areas[i].GetComponent<StageSelectBG>().SetMaterial(1);
			}
		}
		
		IsInit = true;
	}
	
	/// <summary>
	/// Fully resets the screen for display: it runs Init, clears popup-check and gesture flags,
	/// opens the stage panel for the last played area, and re-selects the last played stage.
	/// </summary>
	public void SetMenu()
	{
		Init();
		
		// InitStage and OpenStage run with no stage selected; the last played stage is restored
		// right after them.
		SelStageNum = -1;
		
		CheckInven = false;
		IsCheckNeed = false;
		
		Scroll = false;
		ScrollAni = false;
		Down = false;
		_SelectStage = false;
		
		InitStage();
		OpenStage();
		
		SelStageNum = CurStageNum;
		
		if(SelectStage.active == false)
		{
			SelectStage.active = true;		
		}
		
		// Stage numbers past the regular slots map into ExtraStageSlots. For example, with 10
		// regular slots, stage 12 is extra slot 2.
		if(SelStageNum < StageSlots.Length)
		{
			SelectStage.transform.localPosition = new Vector3(StageSlots[SelStageNum].transform.localPosition.x, 
				StageSlots[SelStageNum].transform.localPosition.y, -10.0f);
		}
		else
		{
			SelectStage.transform.localPosition = new Vector3(ExtraStageSlots[SelStageNum-StageSlots.Length].transform.localPosition.x, 
				ExtraStageSlots[SelStageNum-StageSlots.Length].transform.localPosition.y, -10.0f);
		}

		Button_Next.active = true;

		// Unlocks input and starts the menu music in loop mode.
		InputManager.instance.Locked = false;
		
		BGMManager.instance.Play((int)BGMList.BGM_Menu, true);
	}
		
	void OnDestroy()
	{
	}
	
	/// <summary>
	/// Per-frame popup dispatcher and state driver. Each block handles one popup kind and returns,
	/// so only one popup is serviced per frame, and scrolling and the backpack check run only when
	/// no popup is open.
	/// </summary>
	void Update ()
	{
		if(IsInit == false)
		{
			return;
		}
		
		// A pending network request blocks everything until ReceiveDone or ErrorDone destroys the
		// connect popup.
		if(ConnectPopup != null)
		{
			return;
		}
		
		if(ExitPopup != null)
		{
			if(ExitPopup.GetComponentInChildren<Popup_Global>().Delete == true)
			{
				// Confirming exit writes SelectMenu 0, switches to the menu and stops this
				// screen's Update; declining only unlocks input.
				if(ExitPopup.GetComponentInChildren<Popup_Global>().Result == Popup_Result.YES)
				{
					PlayerPrefs.SetInt("SelectMenu",0);
					Menu.SetMenu();
					IsInit = false;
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
		
		// Escape has three outcomes. With an IAP popup open and no socket, CreateExitPopup cancels
		// that popup. On Android with no popup open, it acts as Back or Menu. Elsewhere it asks
		// whether to leave.
		if(Input.GetKeyUp(KeyCode.Escape))
		{
			if(_GoldCash.IAPPopup != null)
			{
				if(NetworkManager.instance._sock == null)
				{
					CreateExitPopup();
				}
			}
			else if(Settings.instance._vendor == Vendor.Android)
			{
				if(_GoldCash.IAPPopup == null && CashBuySelectPopup == null && BuyInevenPopup == null &&
					BuyTicketSelectPopup == null && TicketListPopup == null && UseTicketSelectPopup == null &&
					LimitPopup == null && NeedPopup == null && TipPopup == null &&
					NetErrorPopup == null && ExcptionPopup == null)
				{
					// Back closes an open stage panel; otherwise Escape leaves for the main menu.
					if(Button_Back.active == true)
						BackButton();
					else
						MenuButton();
				}
			}
			else
			{
				CreateExitPopup();
			}
			return;
		}
			
		if(_GoldCash.IAPPopup != null)
		{
			return;
		}
		
		// A confirmed cash shortfall hands over to the IAP popup of _GoldCash, which then blocks
		// Update until it closes.
		if(CashBuySelectPopup != null)
		{
			if(CashBuySelectPopup.GetComponentInChildren<Popup_Global>().Delete == true)
			{
				if(CashBuySelectPopup.GetComponentInChildren<Popup_Global>().Result == Popup_Result.YES)
				{
					_GoldCash.CreateIAPPopup(Ralratia.BuyPriceType.Cash);
				}
				BGPopup.active = false;
				
				Destroy(CashBuySelectPopup);
				CashBuySelectPopup = null;
				InputManager.instance.Locked = false;
			}
			return;
		}

		if(BuyInevenPopup != null)
		{
			if(BuyInevenPopup.GetComponentInChildren<Popup_Global>().Delete == true)
			{
				// Confirming sends a cash request for the inventory item at CashValues[1]. Input
				// stays locked and the connect popup blocks Update until a network callback runs.
				if(BuyInevenPopup.GetComponentInChildren<Popup_Global>().Result == Popup_Result.YES)
				{
	        		NetworkManager.instance.CreateConnect(new NetworkManager.DoneDele(ReceiveDone), new NetworkManager.ErrorDele(ErrorDone), NetworkProcess.CashIndex, UseCashType.Use_Inven, ItemManager.instance.CashValues[1].Index);
					CreateConnectPopup(StringManager.instance.GetString(StringNum.Request_Buy_Item));
					
					Destroy(BuyInevenPopup);
					BuyInevenPopup = null;
				}
				else
				{
					// Declining marks the inventory check as done, so the prompt in Update does
					// not reappear every frame.
					CheckInven = true;
					
					InputManager.instance.Locked = false;
					BGPopup.active = false;

					Destroy(BuyInevenPopup);
					BuyInevenPopup = null;
				}
			}
			return;
		}
		
		if(BuyTicketSelectPopup)
		{
			if(BuyTicketSelectPopup.GetComponentInChildren<Popup_Global>().Delete == true)
			{
				// Confirming the ticket purchase may first require more Etc space before the
				// ticket list opens.
				if(BuyTicketSelectPopup.GetComponentInChildren<Popup_Global>().Result == Popup_Result.YES)
				{
					// A full Etc inventory gets the expand-inventory prompt first, for the Etc bag.
					if(MyInfo.instance.IsFullBackpack(MyInfo.InventoryType.Etc))
					{
						BuyInven = MyInfo.InventoryType.Etc;
						CreateBuyInvenPopup();
					}
					else
					{
						CreateTicketListPopup();
					}
				}
				else
				{
					InputManager.instance.Locked = false;
					BGPopup.SetActiveRecursively(false);
				}
				
				Destroy(BuyTicketSelectPopup);
				BuyTicketSelectPopup = null;
			}	
			return;
		}
		
		if(TicketListPopup)
		{
			if(TicketListPopup.GetComponentInChildren<Popup_Global>().Delete == true)
			{
				InputManager.instance.Locked = false;
				BGPopup.SetActiveRecursively(false);
				
				Destroy(TicketListPopup);
				TicketListPopup = null;
			}
			return;
		}
		
		if(UseTicketSelectPopup)
		{
			if(UseTicketSelectPopup.GetComponentInChildren<Popup_Global>().Delete == true)
			{
				// The ticket cost is recomputed here in the same way as in BattleButton: 1 +
				// friend level / 5 with integer division, so a level 12 friend costs 3. The
				// tickets are used and the save is written before the stage starts.
				if(UseTicketSelectPopup.GetComponentInChildren<Popup_Global>().Result == Popup_Result.YES)
				{
					int usecnt = 0;
					
					Character friend = MyInfo.instance.GetPartyFriend();
					if(friend != null)
					{
						usecnt += (1+(friend.CurrentLevel/5));			
					}
					
					if(usecnt > 0)
					{
						MyInfo.instance.UseItem(200,usecnt);
						ALVIVEXPlayerPrefs.instance.Save(MyInfo.instance.SlotNum);
					}
					
					// The selection is stored as bytes, so area and stage numbers must fit in
					// 0..255.
					MyInfo.instance.SelectArea = (byte)SelAreaNum;
					MyInfo.instance.SelectStage = (byte)SelStageNum;					
					
					MyInfo.instance.StagePlay(SelAreaNum, SelStageNum);
					
					BGMManager.instance.Stop();
					Ralratia.Utils.LoadLevelAsync("PlayStage");
				}
				
				BGPopup.SetActiveRecursively(false);
				Destroy(UseTicketSelectPopup);
				UseTicketSelectPopup = null;
			}
			return;
		}
		
		if(LimitPopup != null)
		{
			if(LimitPopup.GetComponentInChildren<Popup_Global>().Delete == true)
			{
				// Confirming a party-limit warning sends the player to party editing. Low devices
				// load the Party scene; others switch the menu to SelectMenu 4 and stop this
				// Update.
				if(LimitPopup.GetComponentInChildren<Popup_Global>().Result == Popup_Result.YES)
				{
					InputManager.instance.Locked = true;
					
					if(Settings.instance._lowdevice)
					{
						Ralratia.Utils.LoadLevelAsync("Party");
					}
					else
					{
						PlayerPrefs.SetInt("SelectMenu",4);
						Menu.SetMenu();
						IsInit = false;
					}
				}
				// Returns the dimming layer from -50, where CreateLimitPopup put it, to the
				// open-panel depth.
				DarkPopup.transform.localPosition = new Vector3(0.0f,0.0f,-6.0f);
				
				Destroy(LimitPopup);
				LimitPopup = null;
			}
			return;
		}
		
		if(NeedPopup != null)
		{
			if(NeedPopup.GetComponentInChildren<Popup_Global>().Delete == true)
			{
				if(NeedPopup.GetComponentInChildren<Popup_Global>().Result == Popup_Result.YES)
				{
					InputManager.instance.Locked = true;
					
					if(Settings.instance._lowdevice)
					{
						Ralratia.Utils.LoadLevelAsync("Party");
					}
					else
					{
						PlayerPrefs.SetInt("SelectMenu",4);
						Menu.SetMenu();
						IsInit = false;
					}
				}
				else
				{
					// Declining the party-size hint sets IsCheckNeed, so the next battle attempt
					// skips the hint.
					IsCheckNeed = true;
				}
				
				DarkPopup.transform.localPosition = new Vector3(0.0f,0.0f,-6.0f);
				
				Destroy(NeedPopup);
				NeedPopup = null;
			}
			return;
		}
		
		if(TipPopup != null)
		{
			// The tip popup only has a Yes button; closing it always starts the stage, because
			// BattleButton already called StagePlay.
			if(TipPopup.GetComponentInChildren<Popup_Global>().Delete == true)
			{
				Destroy(TipPopup);
				TipPopup = null;
				
				BGMManager.instance.Stop();
				Ralratia.Utils.LoadLevelAsync("PlayStage");
			}			
			return;
		}
		
		if(NetErrorPopup != null)
		{
			if(NetErrorPopup.GetComponentInChildren<Popup_Global>().Delete == true)
			{
				Destroy(NetErrorPopup);
				NetErrorPopup = null;
				BGPopup.SetActiveRecursively(false);
				InputManager.instance.Locked = false;
			}
			return;
		}

		if(ExcptionPopup != null)
		{
			if(ExcptionPopup.GetComponentInChildren<Popup_Global>().Delete == true)
			{
				BGPopup.SetActiveRecursively(false);
				InputManager.instance.Locked = false;
				
				Destroy(ExcptionPopup);
				ExcptionPopup = null;
			}
			return;
		}
		
		// While unchecked, a full RewardBox backpack is offered first, then a full Etc backpack;
		// with both having room the check is marked done. Declining the prompt also marks it done.
		if(CheckInven == false)
		{
			if(MyInfo.instance.IsFullBackpack(MyInfo.InventoryType.RewardBox))
			{
				BuyInven = MyInfo.InventoryType.RewardBox;
				
				CreateBuyInvenPopup();
			}
			else if(MyInfo.instance.IsFullBackpack(MyInfo.InventoryType.Etc))
			{
				BuyInven = MyInfo.InventoryType.Etc;
				
				CreateBuyInvenPopup();
			}
			else
			{
				CheckInven = true;
			}
		}

		if(Scroll == true)
		{
			UpdateScroll();	
		}
		
		// With no popup open, the backdrop and input lock are cleared every frame. This undoes the
		// lock that BattleButton sets whenever it ends without opening a popup.
		if(BGPopup.active == true)
			BGPopup.active = false;
		
		if(InputManager.instance.Locked == true)
			InputManager.instance.Locked = false;
	}

	#endregion
	
	#region TouchEventFunc
	
	/// <summary>
	/// Stage slots are tested only while the panel is open or animating. A slot can be pressed only
	/// if it is unlocked, and a second press on the selected slot starts the battle. Otherwise an
	/// area touch either begins a possible drag or closes the panel.
	/// </summary>
	public void TouchDown(int fingerId, InputManager.TouchInfo touch)
	{
		if(_SelectStage == true || StageAni == true)
		{
			for(int i=0; i<StageSlots.Length; ++i)
			{
				if(RayCast(StageSlots[i].collider, InputManager.instance.GetRay(fingerId)) == true)
				{
					// Every regular slot is open in earlier areas. In the highest area, slots up
					// to HighStageNum are open.
					if(SelAreaNum < HighAreaNum || i <= HighStageNum)
					{
						SetSlot(i);	

						// SetSlot runs first, and SelStageNum still holds the previous choice
						// here, so a repeat tap on the same slot is what triggers BattleButton.
						if(SelStageNum == i)
						{
							BattleButton();
						}
						else
						{
							SelStageNum = i;
						}

						Down = true;
					}
					// A hit on a locked slot still ends the handler, so it never falls through to
					// closing the panel.
					return;
				}
			}
			
			for(int i=0; i<ExtraStageSlots.Length; ++i)
			{
				if(RayCast(ExtraStageSlots[i].collider, InputManager.instance.GetRay(fingerId)) == true)
				{
					// In the highest area, extra slots 0 to 3 need i < HighStageNum/2 and slot 4
					// needs HighStageNum > 8. For example, HighStageNum 5 gives 5/2 = 2, opening
					// extra slots 0 and 1.
					if(SelAreaNum < HighAreaNum || (i<4 && i<(HighStageNum/2)) || (i==4 && HighStageNum>8))
					{
						SetSlot(StageSlots.Length+i);		
	
						if(SelStageNum == (StageSlots.Length+i))
						{
							BattleButton();
						}	
						else
						{
							SelStageNum = (StageSlots.Length+i);
						}
						
						Down = true;
					}
					return;
				}
			}
			
			// While the panel animation flag is set, a touch that misses every slot closes the
			// panel.
			if(StageAni == true)
			{
				BackButton();
				return;
			}
		}
		
		if(Scroll == true && ScrollAni == true)
		{
			return;
		}
		
		for(int i=0; i<Areas.Length; ++i)
		{
			if(RayCast(Areas[i].collider, InputManager.instance.GetRay(fingerId)) == true)
			{
				// With the panel closed, the touch x is recorded so TouchMove can tell a drag from
				// a tap.
				if(_SelectStage == false)
				{
				    DownPosX = touch._position.x;
					Down = true;
				}
				else
				{
					BackButton();
				}
				return;
			}
		}
	}
	
	/// <summary>
	/// Turns a held touch into an area scroll once it has moved at least 10 screen units
	/// horizontally from DownPosX.
	/// </summary>
	public void TouchMove(int fingerId, InputManager.TouchInfo touch)
	{
		if(Scroll == true || Down == false || ScrollAni == true || _SelectStage == true)
		{
			return;
		}
		
		if(Down == true && Mathf.Abs(DownPosX - touch._position.x) < 10.0f)
		{
			return;
		}
		
		if(Down == true)
		{
			InitScroll(touch._position.x);
		}
	}

	/// <summary>
	/// Handles a tap on the area strip when no drag happened. Tapping the centred area opens its
	/// stage panel if it is unlocked; tapping another area scrolls toward it.
	/// </summary>
	public void TouchUp(int fingerId, InputManager.TouchInfo touch)
	{
		if(Scroll == true || Down == false || ScrollAni == true || _SelectStage == true)
		{
			return;	
		}
		Down = false;
			
		if(_SelectStage == false)
		{
	    	for(int i=0; i<Areas.Length; ++i)
			{					
				if(RayCast(Areas[i].collider, InputManager.instance.GetRay(fingerId)) == true)
				{
					if(i == SelAreaNum)
					{
						if(i <= HighAreaNum)
						{
							SFXManager.instance.PlaySound((int)SFXList.SFX_Move);
							InitStage();
							OpenStage();
						}
						return;
					}
					
					// The area index i is converted to float and compared against this DownPosX in
					// InitScroll to pick the scroll direction.
					DownPosX = touch._position.x;
					InitScroll(i);
					return;
				}
			}
		}
	}

	public void TouchCancel(int fingerId, InputManager.TouchInfo touch)
	{
	}
	
	#endregion
	
	/// <summary>
	/// Sets every stage slot's toggle state and badge for the selected area. State 2 with a Normal
	/// or Hard clear badge marks a cleared stage, state 1 marks the next playable stage, and state
	/// 0 with the Normal child marks a locked stage. HardMode above 0 picks the Hard badge.
	/// </summary>
	private void InitStage()
	{
		GameObject clear, hardclear, normal;

		for(int i=0; i<StageSlots.Length; ++i)
		{
			// Earlier areas are fully cleared. In the highest area, stages below HighStageNum are
			// cleared; for example, HighStageNum 3 gives slots 0-2 cleared, slot 3 playable, and
			// the rest locked.
			if(SelAreaNum < HighAreaNum || (SelAreaNum >= HighAreaNum && i<HighStageNum))
			{
				StageSlots[i].GetComponent<UIStateToggleBtn>().SetToggleState(2);
				
				if(MyInfo.instance.HardMode <= 0)
				{
					hardclear = StageSlots[i].transform.FindChild("Hard_Clear").gameObject;
					hardclear.SetActiveRecursively(false);
					
					clear = StageSlots[i].transform.FindChild("Normal_Clear").gameObject;
					clear.SetActiveRecursively(true);
				}
				else
				{
					hardclear = StageSlots[i].transform.FindChild("Hard_Clear").gameObject;
					hardclear.SetActiveRecursively(true);
					
					clear = StageSlots[i].transform.FindChild("Normal_Clear").gameObject;
					clear.SetActiveRecursively(false);
				}
				
				normal = StageSlots[i].transform.FindChild("Normal").gameObject;
				normal.SetActiveRecursively(false);
			}
			else if(i == HighStageNum)
			{
				StageSlots[i].GetComponent<UIStateToggleBtn>().SetToggleState(1);
				
				// For the playable slot, only the badge of the other mode is hidden; the current
				// mode's badge keeps whatever state it already had.
				if(MyInfo.instance.HardMode <= 0)
				{
					hardclear = StageSlots[i].transform.FindChild("Hard_Clear").gameObject;
					hardclear.SetActiveRecursively(false);
				}
				else
				{
					clear = StageSlots[i].transform.FindChild("Normal_Clear").gameObject;
					clear.SetActiveRecursively(false);
				}
				
				normal = StageSlots[i].transform.FindChild("Normal").gameObject;
				normal.SetActiveRecursively(false);
			}
			else
			{
				StageSlots[i].GetComponent<UIStateToggleBtn>().SetToggleState(0);
				
				hardclear = StageSlots[i].transform.FindChild("Hard_Clear").gameObject;
				hardclear.SetActiveRecursively(false);
				
				clear = StageSlots[i].transform.FindChild("Normal_Clear").gameObject;
				clear.SetActiveRecursively(false);
				
				normal = StageSlots[i].transform.FindChild("Normal").gameObject;
				normal.SetActiveRecursively(true);
			}
			
			// The toggle buttons are disabled as controls; slot presses come through the raycasts
			// in TouchDown.
			StageSlots[i].GetComponent<UIStateToggleBtn>().controlIsEnabled = false;
		}
		
		// The loop stops one short of the last extra slot. The block after the loop handles that
		// slot as index 4 under its own rule.
		for(int i=0; i<ExtraStageSlots.Length-1; ++i)
		{
			if(SelAreaNum < HighAreaNum || (SelAreaNum >= HighAreaNum && i<(HighStageNum/2)))
			{
				// An unlocked extra stage shows state 2 if it is cleared and state 1 if not; both
				// states show the current mode's badge.
				if(MyInfo.instance.GetExtraClear(SelAreaNum,(byte)i))
				{
					ExtraStageSlots[i].GetComponent<UIStateToggleBtn>().SetToggleState(2);
					
					if(MyInfo.instance.HardMode <= 0)
					{
						hardclear = ExtraStageSlots[i].transform.FindChild("Hard_Clear").gameObject;
						hardclear.SetActiveRecursively(false);
						
						clear = ExtraStageSlots[i].transform.FindChild("Normal_Clear").gameObject;
						clear.SetActiveRecursively(true);
					}
					else
					{
						hardclear = ExtraStageSlots[i].transform.FindChild("Hard_Clear").gameObject;
						hardclear.SetActiveRecursively(true);
						
						clear = ExtraStageSlots[i].transform.FindChild("Normal_Clear").gameObject;
						clear.SetActiveRecursively(false);
					}
					
					normal = ExtraStageSlots[i].transform.FindChild("Normal").gameObject;
					normal.SetActiveRecursively(false);
				}
				else
				{
					ExtraStageSlots[i].GetComponent<UIStateToggleBtn>().SetToggleState(1);
		
					if(MyInfo.instance.HardMode <= 0)
					{
						hardclear = ExtraStageSlots[i].transform.FindChild("Hard_Clear").gameObject;
						hardclear.SetActiveRecursively(false);
						
						clear = ExtraStageSlots[i].transform.FindChild("Normal_Clear").gameObject;
						clear.SetActiveRecursively(true);
					}
					else
					{
						hardclear = ExtraStageSlots[i].transform.FindChild("Hard_Clear").gameObject;
						hardclear.SetActiveRecursively(true);
					
						clear = ExtraStageSlots[i].transform.FindChild("Normal_Clear").gameObject;
						clear.SetActiveRecursively(false);
					}
					normal = ExtraStageSlots[i].transform.FindChild("Normal").gameObject;
					normal.SetActiveRecursively(false);
				}
			}
			else
			{
				ExtraStageSlots[i].GetComponent<UIStateToggleBtn>().SetToggleState(0);

				hardclear = ExtraStageSlots[i].transform.FindChild("Hard_Clear").gameObject;
				hardclear.SetActiveRecursively(false);
				
				clear = ExtraStageSlots[i].transform.FindChild("Normal_Clear").gameObject;
				clear.SetActiveRecursively(false);
				
				normal = ExtraStageSlots[i].transform.FindChild("Normal").gameObject;
				normal.SetActiveRecursively(true);
			}
			
			ExtraStageSlots[i].GetComponent<UIStateToggleBtn>().controlIsEnabled = false;
		}

		// Extra slot 4 unlocks in earlier areas, or in the highest area once HighStageNum exceeds
		// 8, the same rule that TouchDown applies.
		if(SelAreaNum < HighAreaNum || (SelAreaNum >= HighAreaNum && HighStageNum>8))
		{
			if(MyInfo.instance.GetExtraClear(SelAreaNum,4))
			{
				ExtraStageSlots[4].GetComponent<UIStateToggleBtn>().SetToggleState(2);

				if(MyInfo.instance.HardMode <= 0)
				{
					hardclear = ExtraStageSlots[4].transform.FindChild("Hard_Clear").gameObject;
					hardclear.SetActiveRecursively(false);
					
					clear = ExtraStageSlots[4].transform.FindChild("Normal_Clear").gameObject;
					clear.SetActiveRecursively(true);
				}
				else
				{
					hardclear = ExtraStageSlots[4].transform.FindChild("Hard_Clear").gameObject;
					hardclear.SetActiveRecursively(true);
					
					clear = ExtraStageSlots[4].transform.FindChild("Normal_Clear").gameObject;
					clear.SetActiveRecursively(false);
				}

				normal = ExtraStageSlots[4].transform.FindChild("Normal").gameObject;
				normal.SetActiveRecursively(false);
			}
			else
			{
				ExtraStageSlots[4].GetComponent<UIStateToggleBtn>().SetToggleState(1);

				if(MyInfo.instance.HardMode <= 0)
				{
					hardclear = ExtraStageSlots[4].transform.FindChild("Hard_Clear").gameObject;
					hardclear.SetActiveRecursively(false);
					
					clear = ExtraStageSlots[4].transform.FindChild("Normal_Clear").gameObject;
					clear.SetActiveRecursively(true);
				}
				else
				{
					hardclear = ExtraStageSlots[4].transform.FindChild("Hard_Clear").gameObject;
					hardclear.SetActiveRecursively(true);
					
					clear = ExtraStageSlots[4].transform.FindChild("Normal_Clear").gameObject;
					clear.SetActiveRecursively(false);
				}
				
				normal = ExtraStageSlots[4].transform.FindChild("Normal").gameObject;
				normal.SetActiveRecursively(false);
			}
		}
		else
		{
			ExtraStageSlots[4].GetComponent<UIStateToggleBtn>().SetToggleState(0);
			
			hardclear = ExtraStageSlots[4].transform.FindChild("Hard_Clear").gameObject;
			hardclear.SetActiveRecursively(false);
			
			clear = ExtraStageSlots[4].transform.FindChild("Normal_Clear").gameObject;
			clear.SetActiveRecursively(false);
			
			normal = ExtraStageSlots[4].transform.FindChild("Normal").gameObject;
			normal.SetActiveRecursively(true);
		}
		ExtraStageSlots[4].GetComponent<UIStateToggleBtn>().controlIsEnabled = false;
	}
	
	
    /// <summary>
    /// Starts an animated scroll by one area. A touch x left of DownPosX moves to the next area at
    /// speed -5000, one to the right moves to the previous area at +5000. Area 4 and area 0 are the
    /// hard stops.
    /// </summary>
    private void InitScroll(float touchx)
    {
		if(DownPosX > touchx)
		{
			if(SelAreaNum == 4)
			{
				return;
			}
			
			BackScroll = false;
			SpeedX = -5000.0f;
			SelAreaNum++;
			
			// Keeps SelAreaNum within 0..Areas.Length-1 after the step.
			if(SelAreaNum >= Areas.Length)
			{
				SelAreaNum -= Areas.Length;
			}
		}
		else if(DownPosX < touchx)
		{
			if(SelAreaNum == 0)
			{
				return;
			}
			
			BackScroll = false;
			SpeedX = 5000.0f;
			SelAreaNum--;
			
			if(SelAreaNum < 0)
			{
				SelAreaNum += Areas.Length;
			}
		}

		Down = false;
		Scroll = true;
		
		// Scrolling drops any stage selection and hides both selection markers.
		SelStageNum = -1;
		
		SelectArea.active = false;
        SelectStage.active = false;
    }
	
    /// <summary>
    /// Moves every area by the same step each frame so their spacing holds. The speed decays as
    /// SpeedX - 2*dx, which keeps a fraction (1 - 2*deltaTime) each frame, so a start of 5000
    /// covers at most about 2500 units in total.
    /// </summary>
    private void UpdateScroll()
    {
        Vector3 localpos;
		
		float dx = SpeedX * Time.deltaTime;

        localpos = Areas[SelAreaNum].transform.localPosition;
        localpos.x += dx;
		
		// The scroll ends when the new centre area crosses x 0 in the direction of motion. The
		// step is trimmed by the overshoot: for example, from x 50 with dx -100 it lands at -50,
		// dx becomes -50, and the other areas also move only -50.
		if(dx>0.0f && 0.0f<localpos.x && BackScroll == false || dx<0.0f && 0.0f>localpos.x && BackScroll == false)
		{
			dx -= localpos.x;
			localpos.x = 0.0f;
			Scroll = false;
			ScrollAni = true;
			
			// The sign of the trimmed step chooses the settling animation on the parent: ani_left
			// for a positive step, ani_right otherwise.
			if(dx > 0.0f)
				Areas[SelAreaNum].transform.parent.animation.Play("ani_left");
			else
				Areas[SelAreaNum].transform.parent.animation.Play("ani_right");
		}
		else if((dx>0.0f && BackScroll == true) || (dx<0.0f && BackScroll == true))
		{
			if(Mathf.Abs(dx)<10.0f)
			{
				BackScroll = false;
				SpeedX = SpeedX * -2.0f;
			}
		}
		
        Areas[SelAreaNum].transform.localPosition = localpos;
		
		for(int i=0; i<Areas.Length; ++i)
		{
			if(i == SelAreaNum)continue;
			
        	localpos = Areas[i].transform.localPosition;
        	localpos.x += dx;        
        	Areas[i].transform.localPosition = localpos;
		}

        // The updated speed takes effect on the next frame; it shrinks toward zero because dx has
        // the same sign as SpeedX.
        SpeedX = SpeedX - (dx * 2.0f);
    }
	
	/// <summary>
	/// Tests the touch ray against a single collider, with hits counted only within 2000 units.
	/// </summary>
	private bool RayCast(Collider collider, Ray ray)
	{
		RaycastHit hit;
		
		if(collider.Raycast(ray,out hit, 2000.0f))
		{
			return true;		
		}
		return false;
	}
	
	/// <summary>
	/// Plays the move sound and places the stage marker on a slot number, using the same
	/// regular/extra mapping as SelStageNum, then resets the marker animation and shows the Next
	/// button.
	/// </summary>
	private void SetSlot(int val)
    {
		SFXManager.instance.PlaySound((int)SFXList.SFX_Move);
        SelectStage.active = true;
		if(val < StageSlots.Length)
		{
			SelectStage.transform.localPosition = new Vector3(StageSlots[val].transform.localPosition.x, StageSlots[val].transform.localPosition.y, -10.0f);				
		}
		else
		{
			SelectStage.transform.localPosition = new Vector3(ExtraStageSlots[val-StageSlots.Length].transform.localPosition.x, ExtraStageSlots[val-StageSlots.Length].transform.localPosition.y, -10.0f);
		}
		SelectStage.animation.Play(AnimationPlayMode.Stop);
		
		Button_Next.active = true;
    }
	
	/// <summary>
	/// Opens the stage panel for the centred area. The dimming layer moves to z -6 and the area
	/// comes forward to z -5, then the panel's in animation plays.
	/// </summary>
	public void OpenStage()
	{
		Button_Back.active = true;
		
		if(DarkPopup.active == false)
		{
			DarkPopup.active = true;
		}
		DarkPopup.transform.localPosition = new Vector3(0.0f,0.0f,-6.0f);

		Vector3 pos = Areas[SelAreaNum].transform.localPosition;
		pos.z = -5.0f;
		Areas[SelAreaNum].transform.localPosition = pos;
		
		_SelectStage = true;
		Stage.animation.Play("ani_area_in");
		StageAni = true;
	}

	/// <summary>
	/// Party-size hint for the start of area 0. It applies only when area 0 is the highest area and
	/// the selected stage is the highest stage: stage 2 needs at least 3 members and stage 4 at
	/// least 4. Returns true only when it opened a popup. Every other path sets IsCheckNeed, so
	/// after one pass the check is skipped until SetMenu.
	/// </summary>
	private bool CheckNeed()
	{
		string temp = null;
		
		if(SelAreaNum == 0 && SelAreaNum == HighAreaNum && SelStageNum == HighStageNum)
		{
			if(SelStageNum == 2)
			{
				if(MyInfo.instance.PartyCount < 3)
				{
					temp = StringManager.instance.GetString(StringNum.Need_Party_3);
				}
				else
				{
					IsCheckNeed = true;
					return false;
				}
			}
			else if(SelStageNum == 4)
			{
				if(MyInfo.instance.PartyCount < 4)
				{
					temp = StringManager.instance.GetString(StringNum.Need_Party_4);
				}
				else
				{
					IsCheckNeed = true;
					return false;
				}
			}
			else
			{
				IsCheckNeed = true;
				return false;
			}
		}
		else
		{
			IsCheckNeed = true;
			return false;
		}
		
		CreateNeedPopup(temp);		
		return true;
	}
	
	/// <summary>
	/// Checks the stage's party condition. Include conditions fail when that class is missing from
	/// the party, Except conditions fail when it is present, and Limit_n fails above n members. On
	/// failure it opens a limit popup and returns true; an unlisted condition passes.
	/// </summary>
	private bool CheckLimit()
	{
		string temp = null;
		
		// Stage data is looked up with HardMode * 5 added to the area. For example, area 2 in
		// HardMode 1 reads area entry 7.
		switch(AreaManager.instance[SelAreaNum+MyInfo.instance.HardMode*5,SelStageNum].Condition)
		{
		case StageCondition.Include_Knight:
			if(MyInfo.instance.GetPartyIndexFromID(ClassType.Knight) < 0)
			{
            	temp = string.Format(StringManager.instance.GetString(StringNum.Include_Party),"Knight");
			}
			else
			{
				return false;
			}
			break;
		case StageCondition.Include_Saint:
			if(MyInfo.instance.GetPartyIndexFromID(ClassType.Saint) < 0)
			{
            	temp = string.Format(StringManager.instance.GetString(StringNum.Include_Party),"Saint");
			}
			else
			{
				return false;
			}
			break;
		case StageCondition.Include_Barbarian:
			if(MyInfo.instance.GetPartyIndexFromID(ClassType.Barbarian) < 0)
			{
            	temp = string.Format(StringManager.instance.GetString(StringNum.Include_Party),"Barbarian");
			}
			else
			{
				return false;
			}
			break;
		case StageCondition.Include_Assassin:
			if(MyInfo.instance.GetPartyIndexFromID(ClassType.Assassin) < 0)
			{
            	temp = string.Format(StringManager.instance.GetString(StringNum.Include_Party),"Assassin");
			}
			else
			{
				return false;
			}
			break;
		case StageCondition.Include_Hunter:
			if(MyInfo.instance.GetPartyIndexFromID(ClassType.Hunter) < 0)
			{
            	temp = string.Format(StringManager.instance.GetString(StringNum.Include_Party),"Hunter");
			}
			else
			{
				return false;
			}
			break;
		case StageCondition.Include_Archer:
			if(MyInfo.instance.GetPartyIndexFromID(ClassType.Archer) < 0)
			{
            	temp = string.Format(StringManager.instance.GetString(StringNum.Include_Party),"Archer");
			}
			else
			{
				return false;
			}
			break;
		case StageCondition.Include_Mage:
			if(MyInfo.instance.GetPartyIndexFromID(ClassType.Mage) < 0)
			{
            	temp = string.Format(StringManager.instance.GetString(StringNum.Include_Party),"Mage");
			}
			else
			{
				return false;
			}
			break;
		case StageCondition.Include_TempleKnight:
			if(MyInfo.instance.GetPartyIndexFromID(ClassType.TempleKnight) < 0)
			{
            	temp = string.Format(StringManager.instance.GetString(StringNum.Include_Party),"Temple Knight");
			}
			else
			{
				return false;
			}
			break;
		case StageCondition.Except_Knight:
			if(MyInfo.instance.GetPartyIndexFromID(ClassType.Knight) >= 0)
			{
            	temp = string.Format(StringManager.instance.GetString(StringNum.Except_Party),"Knight");
			}
			else
			{
				return false;
			}
			break;
		case StageCondition.Except_Saint:
			if(MyInfo.instance.GetPartyIndexFromID(ClassType.Saint) >= 0)
			{
            	temp = string.Format(StringManager.instance.GetString(StringNum.Except_Party),"Saint");
			}
			else
			{
				return false;
			}
			break;
		case StageCondition.Except_Barbarian:
			if(MyInfo.instance.GetPartyIndexFromID(ClassType.Barbarian) >= 0)
			{
            	temp = string.Format(StringManager.instance.GetString(StringNum.Except_Party),"Barbarian");
			}
			else
			{
				return false;
			}
			break;
		case StageCondition.Except_Assassin:
			if(MyInfo.instance.GetPartyIndexFromID(ClassType.Assassin) >= 0)
			{
            	temp = string.Format(StringManager.instance.GetString(StringNum.Except_Party),"Assassin");
			}
			else
			{
				return false;
			}
			break;
		case StageCondition.Except_Hunter:
			if(MyInfo.instance.GetPartyIndexFromID(ClassType.Hunter) >= 0)
			{
            	temp = string.Format(StringManager.instance.GetString(StringNum.Except_Party),"Hunter");
			}
			else
			{
				return false;
			}
			break;
		case StageCondition.Except_Archer:
			if(MyInfo.instance.GetPartyIndexFromID(ClassType.Archer) >= 0)
			{
            	temp = string.Format(StringManager.instance.GetString(StringNum.Except_Party),"Archer");
			}
			else
			{
				return false;
			}
			break;
		case StageCondition.Except_Mage:
			if(MyInfo.instance.GetPartyIndexFromID(ClassType.Mage) >= 0)
			{
            	temp = string.Format(StringManager.instance.GetString(StringNum.Except_Party),"Mage");
			}
			else
			{
				return false;
			}
			break;
		case StageCondition.Except_TempleKnight:
			if(MyInfo.instance.GetPartyIndexFromID(ClassType.TempleKnight) >= 0)
			{
            	temp = string.Format(StringManager.instance.GetString(StringNum.Except_Party),"Temple Knight");
			}
			else
			{
				return false;
			}
			break;
		case StageCondition.Limit_1:
			if(MyInfo.instance.PartyCount > 1)
			{
            	temp = string.Format(StringManager.instance.GetString(StringNum.Limit_Party),1);
			}
			else
			{
				return false;
			}
			break;
		case StageCondition.Limit_2:
			if(MyInfo.instance.PartyCount > 2)
			{
            	temp = string.Format(StringManager.instance.GetString(StringNum.Limit_Party),2);
			}
			else
			{
				return false;
			}
			break;
		case StageCondition.Limit_3:
			if(MyInfo.instance.PartyCount > 3)
			{
            	temp = string.Format(StringManager.instance.GetString(StringNum.Limit_Party),3);
			}
			else
			{
				return false;
			}
			break;
		case StageCondition.Limit_4:
			if(MyInfo.instance.PartyCount > 4)
			{
            	temp = string.Format(StringManager.instance.GetString(StringNum.Limit_Party),4);
			}
			else
			{
				return false;
			}
			break;
		default:
			return false;
		}
		
		CreateLimitPopup(temp);
		
		return true;
	}
	
	/// <summary>
	/// Adds a backpack of the type chosen for the expand-inventory prompt; ReceiveDone calls it
	/// after a successful inventory purchase.
	/// </summary>
	private void AddBackPack()
	{
		MyInfo.instance.AddBackpack(BuyInven);
	}
	
	#region CreatePopup
	
	/// <summary>
	/// If an IAP popup is open, this cancels it and returns without opening anything. Otherwise it
	/// shows the leave-menu prompt at z -180, without BGPopup, and locks input.
	/// </summary>
	public void CreateExitPopup()
	{
		if(_GoldCash.IAPPopup != null)
		{
			_GoldCash.IAPPopup.GetComponentInChildren<Popup_IAP>().CancelButton();
			return;
		}
		
		SFXManager.instance.PlaySound((int)SFXList.SFX_Cancel);
		
		ExitPopup = Instantiate(Popup_Exit_Prefab) as GameObject;
		ExitPopup.GetComponentInChildren<Popup_Global>().SetPopup(StringManager.instance.GetString(StringNum.Head_Notice),StringManager.instance.GetString(StringNum.Select_Menu),Popup_Type.SELECT);
		
		ExitPopup.transform.parent = gameObject.transform;
		ExitPopup.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
		ExitPopup.transform.localPosition = new Vector3(0.0f, 0.0f, -180.0f);
		InputManager.instance.Locked = true;		
	}
	
	private void CreateBuyInvenPopup()
    {
		// The inventory-type name string is found by offsetting from Weapon by the enum
		// value, so the string table order must follow InventoryType.
		string temp1 = string.Format(StringManager.instance.GetString(StringNum.InvenFull_Play),StringManager.instance.GetString(StringNum.Weapon+(int)BuyInven));		
        string temp2 = string.Format(StringManager.instance.GetString(StringNum.Select_Buy_Inven),StringManager.instance.GetString(StringNum.Weapon+(int)BuyInven));

        string temp3 = Color.black.ToString() + temp1 + temp2;
		
		BuyInevenPopup = Instantiate(Popup_Select_Buy_Prefab) as GameObject;
		// The prompt shows the price from CashValues[0]; its Yes branch in Update sends the
		// request.
		BuyInevenPopup.GetComponentInChildren<Popup_Select_Buy_Sell>().SetPopup(StringManager.instance.GetString(StringNum.Head_Buy_Inven),temp3,Popup_Type.SELECT,Popup_Kind.BuyInven,BuyPriceType.Cash,ItemManager.instance.CashValues[0].Price);

		SetPopupTransform(BuyInevenPopup);
		
		InputManager.instance.Locked = true;
    }
	
	private void CreateBuyCashPopup()
    {
		string temp1 = string.Format(StringManager.instance.GetString(StringNum.Deficit),StringManager.instance.GetString(StringNum.Cash));		
        string temp2 = string.Format(StringManager.instance.GetString(StringNum.Select_Buy),StringManager.instance.GetString(StringNum.Cash));

        string temp3 = temp1 + " " + temp2;
		
		CashBuySelectPopup = Instantiate(Popup_Global_Prefab) as GameObject;
		CashBuySelectPopup.GetComponentInChildren<Popup_Global>().SetPopup(StringManager.instance.GetString(StringNum.Head_Cash_Buy),temp3,Popup_Type.SELECT);
		
		SetPopupTransform(CashBuySelectPopup);
    }
	
	private void CreateBuySelectTicketPopup(int owncnt,int usecnt)
    {
		Item item = ItemManager.instance.GetItem(200);
		string temp = string.Format(StringManager.instance.GetString(StringNum.Deficit_Buy_StageTicket),item.Name,usecnt,item.Name,usecnt,owncnt);
		
		BuyTicketSelectPopup = Instantiate(Popup_Global_Prefab) as GameObject;
		BuyTicketSelectPopup.GetComponentInChildren<Popup_Global>().SetPopup(StringManager.instance.GetString(StringNum.Head_Item_Buy),temp,Popup_Type.SELECT); 
		
		SetPopupTransform(BuyTicketSelectPopup);
    }
	
	/// <summary>
	/// Input is unlocked while the ticket list is open. The list receives the ticket items and
	/// UseTicketCnt.
	/// </summary>
	private void CreateTicketListPopup()
    {
		InputManager.instance.Locked = false;
		
		TicketListPopup = Instantiate(Popup_Ticket_List_Prefab) as GameObject;
		TicketListPopup.GetComponentInChildren<Popup_Global>().SetPopup(StringManager.instance.GetString(StringNum.Head_Item_Buy),StringManager.instance.GetString(StringNum.Select_Buy_Ticket),Popup_Type.SELECT);
		TicketListPopup.GetComponentInChildren<Popup_Scroll_Buy>().SetItemList(ItemManager.instance.GetTicket(),Popup_Kind.BuyTicket,UseTicketCnt);
		
		SetPopupTransform(TicketListPopup);
    }
	
	private void CreateUseSelectTicketPopup(int owncnt,int usecnt)
    {
		Item item = ItemManager.instance.GetItem(200);
		string temp = string.Format(StringManager.instance.GetString(StringNum.Select_Use_StageTicket),item.Name,usecnt,usecnt,owncnt);
		
		UseTicketSelectPopup = Instantiate(Popup_Global_Prefab) as GameObject;
		UseTicketSelectPopup.GetComponentInChildren<Popup_Global>().SetPopup(StringManager.instance.GetString(StringNum.Head_Use_Item),temp,Popup_Type.SELECT); 
		
		SetPopupTransform(UseTicketSelectPopup);
    }
	
	private void CreateConnectPopup(string body)
	{
		ConnectPopup = Instantiate(Popup_Connect_Prefab) as GameObject;
		ConnectPopup.GetComponentInChildren<Popup_Connect>().SetPopup(body);	
		
		SetPopupTransform(ConnectPopup);
	}
	
	/// <summary>
	/// Limit, need and tip popups also pull the dimming layer to z -50, just behind their own -60;
	/// Update returns it to -6 when they close.
	/// </summary>
	private void CreateLimitPopup(string body)
	{
		LimitPopup = Instantiate(Popup_Global_Prefab) as GameObject;
		LimitPopup.GetComponentInChildren<Popup_Global>().SetPopup(StringManager.instance.GetString(StringNum.Head_Notice),body,Popup_Type.SELECT);
		SetPopupTransform(LimitPopup);
		DarkPopup.transform.localPosition = new Vector3(0.0f,0.0f,-50.0f);
	}
	
	private void CreateNeedPopup(string body)
	{
		NeedPopup = Instantiate(Popup_Global_Prefab) as GameObject;
		NeedPopup.GetComponentInChildren<Popup_Global>().SetPopup(StringManager.instance.GetString(StringNum.Head_Notice),body,Popup_Type.SELECT);
		SetPopupTransform(NeedPopup);
		DarkPopup.transform.localPosition = new Vector3(0.0f,0.0f,-50.0f);
	}
	
	private void CreateTipPopup(string body)
	{
		TipPopup = Instantiate(Popup_Global_Prefab) as GameObject;
		TipPopup.GetComponentInChildren<Popup_Global>().SetPopup(StringManager.instance.GetString(StringNum.Head_Notice),body,Popup_Type.Yes);
		SetPopupTransform(TipPopup);
		DarkPopup.transform.localPosition = new Vector3(0.0f,0.0f,-50.0f);
	}
	
	private void CreateNetErrortPopup(string errormassage)
	{	
		NetErrorPopup = Instantiate(Popup_Global_Prefab) as GameObject;
		NetErrorPopup.GetComponentInChildren<Popup_Global>().SetPopup(StringManager.instance.GetString(StringNum.Head_NetError),errormassage,Popup_Type.Yes);
		
		SetPopupTransform(NetErrorPopup);
	}
	
	/// <summary>
	/// The exit flag from NetworkManager is passed on to the exception popup.
	/// </summary>
	private void CreateExceptiionPopup(string errormassage,bool exit)
	{	
		ExcptionPopup = Instantiate(Popup_Excption_Prefab) as GameObject;
		ExcptionPopup.GetComponentInChildren<Popup_Exception>().SetPopup(StringManager.instance.GetString(StringNum.Head_NetError),errormassage,Popup_Type.Yes,exit);
		
		SetPopupTransform(ExcptionPopup);
	}
	
	/// <summary>
	/// Every popup made here is parented to this screen, shown at unit scale and z -60, with the
	/// backdrop turned on.
	/// </summary>
	private void SetPopupTransform(GameObject popup)
	{
		BGPopup.active = true;
		
		popup.transform.parent = gameObject.transform;
		popup.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
		popup.transform.localPosition = new Vector3(0.0f, 0.0f, -60.0f);
	}
	
	#endregion
	
	/// <summary>
	/// Reverses OpenStage. It hides the Back and Next buttons, sends the dimming layer to z 50 and
	/// the area back to z 0, plays the out animation, and clears the selection and drag state.
	/// </summary>
	public void CloseStage()
	{
		Button_Back.active = false;
		Button_Next.active = false;
		
		DarkPopup.transform.localPosition = new Vector3(0.0f,0.0f,50.0f);

		Vector3 pos = Areas[SelAreaNum].transform.localPosition;
		pos.z = 0.0f;
		Areas[SelAreaNum].transform.localPosition = pos;
		
		_SelectStage = false;
		Stage.animation.Play("ani_area_out");
		StageAni = true;
		
		SelStageNum = -1;
		Down = false;
   		SelectStage.active = false;
	}
	
	public void DungeonButton()
	{
		SFXManager.instance.PlaySound((int)SFXList.SFX_Cancel);
		
		Ralratia.Utils.LoadLevelAsync("SelectDungeon");		
	}

	public void PvPButton()
	{
		SFXManager.instance.PlaySound((int)SFXList.SFX_Select);

		Ralratia.Utils.LoadLevelAsync("PvP");		
	}

	public void BackButton()
	{
		SFXManager.instance.PlaySound((int)SFXList.SFX_Select);

		if(_SelectStage == true)
		{
			CloseStage();
		}
	}
	
	/// <summary>
	/// Starts the selected stage after a series of checks. Input is locked first; each check either
	/// opens a popup and returns, or lets the flow continue. The order is: party limit, party-size
	/// hint, then ticket cost.
	/// </summary>
	public void BattleButton()
	{
		SFXManager.instance.PlaySound((int)SFXList.SFX_Select);
		InputManager.instance.Locked = true;
		
		if(CheckLimit())
		{
			return;
		}

		if(IsCheckNeed == false && CheckNeed())
		{
			return;
		}

		int count = MyInfo.instance.GetBundleCount(200);
		
		UseTicketCnt = 0;
		Character friend = MyInfo.instance.GetPartyFriend();
		if(friend != null)
		{
			// The cost is only charged for a friend in the party: 1 + level / 5 with integer
			// division. A level 4 friend costs 1 ticket and a level 10 friend costs 3; with no
			// friend the cost is 0.
			UseTicketCnt += (1+(friend.CurrentLevel/5));
		}

		// Too few tickets opens the buy prompt, and any cost opens the use prompt. With zero cost
		// the stage is recorded and played immediately.
		if(count < UseTicketCnt)
		{
			CreateBuySelectTicketPopup(count,UseTicketCnt);
		}
		else if(UseTicketCnt > 0)
		{
			CreateUseSelectTicketPopup(count,UseTicketCnt);
		}
		else
		{
			MyInfo.instance.SelectArea = (byte)SelAreaNum;
			MyInfo.instance.SelectStage = (byte)SelStageNum;					
			MyInfo.instance.StagePlay(SelAreaNum, SelStageNum);

			string tip = AreaManager.instance[SelAreaNum+MyInfo.instance.HardMode*5,SelStageNum].Tip;
			
			// A stage with tip text shows it first; closing that popup in Update loads PlayStage.
			if(tip != null)
			{
				CreateTipPopup(tip);
			}
			else
			{
				BGMManager.instance.Stop();
				Ralratia.Utils.LoadLevelAsync("PlayStage");
			}
		}
	}
 
 	/// <summary>
 	/// Leaves for the main menu. Low devices load the Main scene; others write SelectMenu 0 and
 	/// switch the menu in place. Clearing IsInit stops this Update either way.
 	/// </summary>
 	public void MenuButton()
	{
		SFXManager.instance.PlaySound((int)SFXList.SFX_Cancel);
		InputManager.instance.Locked = true;
		
		if(Settings.instance._lowdevice)
		{
			Ralratia.Utils.LoadLevelAsync("Main");
		}
		else
		{
			PlayerPrefs.SetInt("SelectMenu",0);
			Menu.SetMenu();
		}
		IsInit = false;
	}
	
	/// <summary>
	/// Success callback for the network requests made here. Only a CashIndex reply updates cash,
	/// refreshes the display and, for an inventory purchase, adds the backpack and saves. Every
	/// reply destroys the connect popup, which lets Update run again.
	/// </summary>
	public void ReceiveDone()
	{
		if(NetworkManager.instance._lastProcess == NetworkProcess.CashIndex)
		{
			SFXManager.instance.Play(4,false);
			
			MyInfo.instance.Cash = (UInt32)NetworkManager.instance._cashInfo;
			_GoldCash.Refresh();
			if(NetworkManager.instance._use_cash_type == UseCashType.Use_Inven)
			{
				AddBackPack();
				ALVIVEXPlayerPrefs.instance.Save(MyInfo.instance.SlotNum);
			}			
			InputManager.instance.Locked = false;
		}
		Destroy(ConnectPopup);
		ConnectPopup = null;
	}
	
	/// <summary>
	/// Failure callback. An ack of -22 on a cash request opens the cash purchase prompt, an ack of
	/// -50 or below opens the exception popup, and anything else opens the plain network error
	/// popup. The connect popup is always destroyed.
	/// </summary>
	public void ErrorDone()
	{
		if(NetworkManager.instance._lastProcess == NetworkProcess.CashIndex && NetworkManager.instance._ack == -22)
		{
			CreateBuyCashPopup();
		}
		else
		{
			if(NetworkManager.instance._ack <= -50)
			{
				CreateExceptiionPopup(NetworkManager.instance.retMessage,NetworkManager.instance._exceptionExit);
			}
			else
			{
				CreateNetErrortPopup(NetworkManager.instance.retMessage);
			}
		}
		Destroy(ConnectPopup);
		ConnectPopup = null;
	}

	/// <summary>
	/// Freezes game time while the app is paused. On resume, it restores the time scale saved in
	/// MyInfo and calls BGMManager.Pause.
	/// </summary>
	void OnApplicationPause(bool pause)
	{
		if(pause == true)
		{
			Time.timeScale = 0.0f;
		}
		else
		{
			Time.timeScale = MyInfo.instance.CurTimeScale;
			
			BGMManager.instance.Pause();
		}
	}
}
