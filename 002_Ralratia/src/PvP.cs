/*
 * Runs the PvP lobby: it shows the player's party and record, lets the player choose quick,
 * choice, challenge or friend matching, loads ranker or friend lists and an opponent from the
 * server, then spends tickets and loads the PvP battle level. Button handlers set State and play
 * an animation clip, and the Event_End_* methods branch on whatever State then holds to take the
 * next step. Server requests go through NetworkManager.CreateConnect with ReceiveDone and
 * ErrorDone as callbacks, and the connect popup they destroy blocks Update while a request is
 * pending. Update polls each open popup's Delete flag every frame in a fixed priority order, and
 * most branches handle a single popup and then return.
 */
using UnityEngine;
using System.IO;
using System.Collections.Generic;
using Ralratia;

public class PvP : MonoBehaviour {

	
	// ---------------------------------------------------------------------------
	// Member Variable
	// ---------------------------------------------------------------------------

	// PvP.
	public GameObject[]			PartySlots;

	/// <summary>
	/// Own-side slots are kept parallel to PartySlots by index; Awake hides every index from the
	/// party count upward in both arrays.
	/// </summary>
	public GameObject[]			My_CharacterSlots;
	public SpriteText			My_ID;
	public SpriteText			My_Grade;
	public SpriteText			My_Point;
	public SpriteNumber			My_Record_Win;
	public SpriteNumber			My_Record_Lose;
	public SpriteNumber 		My_Rank;
	public SpriteNumber 		My_WinPoint;

	public GameObject[]			Opposite_CharacterSlots;
	public SpriteText			Opposite_ID;
	public SpriteText			Opposite_Grade;
	public SpriteText			Opposite_Point;
	public SpriteNumber			Opposite_Record_Win;
	public SpriteNumber			Opposite_Record_Lose;
	public SpriteNumber 		Opposite_Rank;
	public SpriteNumber 		Opposite_WinPoint;


	public SpriteText			Info_Match;

	public UIScrollList 		List_Ranker;
	public UIScrollList 		List_Friend;

	public GameObject			Ranker_Slot_Prefab;
	public GameObject			Popup_Connect_Prefab;
	public GameObject			Popup_Global_Prefab;
	public GameObject			Friend_Slot_Prefab;
	public GameObject			Button_More_List_Prefab;
	public GameObject			Popup_Excption_Prefab;
	public GameObject           Popup_Select_Buy_Prefab;
	public GameObject			Popup_Ticket_List_Prefab;
	public GameObject			Popup_Input_Prefab;
	public GameObject			Popup_Exit_Prefab;

	
	public GameObject 			MyData;
	public GameObject			OppositeData;

	public GameObject 			SelectMatch;
	public GameObject 			SelectGrade;

	public GameObject 			Button_Friend;
	public GameObject 			Button_AddFriend;
	public GameObject 			Button_Menu;	
	public GameObject 			Button_Back;	
	public GameObject 			Button_Next;	
	public GameObject 			Button_Battle;	

	public GoldCash				_GoldCash;

	public GameObject 			BGPopup;
	public GameObject 			Effect_VS;

	public SpriteManager 		FontManager;

	/// <summary>
	/// One model per party member, filled in Awake from each character's UI instance and destroyed
	/// in OnDestroy.
	/// </summary>
	private GameObject[]			My_Models;
	/// <summary>
	/// Rebuilt on every SetUserInfo call with one entry per opponent party member; the scene
	/// objects themselves are cleared through ReleaseOpppsite.
	/// </summary>
	private GameObject[]			Opposite_Models;

	/// <summary>
	/// Screen step shared by BackButton, NextButton, ResetState, ReceiveDone and the Event_End_*
	/// handlers, so it has to be set before the clip or request whose follow-up branches on it.
	/// </summary>
	private PvP_State_Type		State;
	/// <summary>
	/// Stays Match_Null from Start until a match button sets it; NextButton dispatches on it, and
	/// ReceiveDone reads it at match start to decide whether the challenge ticket is charged.
	/// </summary>
	private PvP_Match_Type		SelMatch;
	private PvP_Grade_Type		SelGrade;
	/// <summary>
	/// Assigned to NetworkManager._userInfos before each list request, so list replies land here;
	/// list rows are named by their index into this list.
	/// </summary>
	public 	List<GetUserInfo>	PvPInfos = new List<GetUserInfo>();
	/// <summary>
	/// Index of the tapped list row, or -1 when nothing is selected; both list release methods
	/// reset it to -1.
	/// </summary>
	private int 				SelList = -1;

	/// <summary>
	/// While this is non-null, Update returns at once, so no other popup is processed until
	/// ReceiveDone or ErrorDone destroys it.
	/// </summary>
	private GameObject			ConnectPopup;
	private GameObject			InputPopup;

	private GameObject			SelectPopup;
	private GameObject			ErrorPopup;
	private GameObject          ExcptionPopup;
	
	private GameObject          BuyInevenPopup;
	private GameObject          UseTicketSelectPopup;
	private GameObject          BuyTicketSelectPopup;
	private GameObject          CashBuySelectPopup;
	
	private GameObject			TicketListPopup;
	private GameObject			SelectAddFriendPopup;
	private GameObject			NoListPopup;
	private GameObject			AddFriendPopup;
	private GameObject			ExitPopup;
	private GameObject			InputErrorPopup;
	private GameObject 			LoginPopup;
	
	/// <summary>
	/// Counts pages appended by SetUserList and is reset to 0 when a list is released.
	/// </summary>
	private int					ListPage;
	/// <summary>
	/// Set by BattleButton and handed to the ticket list popup so it knows how many tickets the
	/// match needs.
	/// </summary>
	private int                 UseTicketCnt;
	
	// Party Character Position Gab
	private float				CharacterPosGab = 100.0f;
	
	// ===========================================================
	// MonoBehaviour functions
	// ===========================================================

	void Awake() {

		//
		// Input Manager Setting
		//
		Input.multiTouchEnabled = false;
		// The same four handlers are removed in OnDestroy; the handlers themselves do nothing.
		InputManager.instance.touchDown		+= TouchDown;
		InputManager.instance.touchMove		+= TouchMove;
		InputManager.instance.touchUp		+= TouchUp;
		InputManager.instance.touchCancel	+= TouchCancel;		

		// Setting the visibility of the character slot according to the number of party characters.
		// Others are set to be invisible
		int count = MyInfo.instance.PartyCount;
		// Slots at or past the party count are hidden; with 4 slots and 2 members, indices 2 and 3
		// are hidden.
		for( int i = count; i < PartySlots.Length; ++i ) {
			PartySlots[i].SetActiveRecursively(false);
			My_CharacterSlots[i].SetActiveRecursively(false);
		}
		
		My_Models	= new GameObject[count];
		
		Character party;
		SpriteNumber LevelNumber;
		
		Vector3 pos;
		// Spacing grows by 20 for each unused slot and the row is centred on x 0. With 4 slots and
		// 3 members the step is 100 + 1*20 = 120, so the start is -(120*2)*0.5 = -120 and the
		// slots land at -120, 0 and 120; a single member sits at 0.
		float posX = -((CharacterPosGab + ((My_CharacterSlots.Length - count)*20)) * (count-1))*0.5f;
		
		// Each slot is turned back on here, because the hiding loop above only ran for indices at
		// or beyond count.
		for (int i = 0; i < count; ++i ) {
			PartySlots[i].SetActiveRecursively(true);

			PartySlots[i].GetComponent<PartySlot>().SetState(PartySlot.SlotState.Enabled);

			if(MyInfo.instance.GetPartyCharacter(i).Friend) {
				PartySlots[i].GetComponent<PartySlot>().ActivePhoto();
			}

			// Set up a party slot
			party = MyInfo.instance.GetPartyCharacter(i);
			// The label shows CurrentLevel + 1, so a character whose CurrentLevel is 0 reads as
			// level 1.
			LevelNumber = My_CharacterSlots[i].transform.FindChild("Level/Number").gameObject.GetComponent<SpriteNumber>();
			LevelNumber.Number = party.CurrentLevel+1;
			LevelNumber.Refresh();

			pos = My_CharacterSlots[i].transform.localPosition;
			pos.x = posX;
			My_CharacterSlots[i].transform.localPosition = pos;
			
			// Advances by the same step used to compute the starting x, which keeps the row
			// symmetric around 0.
			posX += CharacterPosGab+((My_CharacterSlots.Length - count)*20);

			// Refresh a party character in the slot. Create model.
			My_Models[i] = RefreshModelCharacter(My_CharacterSlots[i], party, i);
			
			// The costume is applied to the model that RefreshModelCharacter has just attached to
			// this slot.
			MyInfo.instance.GetPartyCharacter(i).ApplyCostume(My_Models[i].GetComponent<Costume>());

			//Archer
			if(party.Name == "Archer")
			{
				// Archers have both of these costume parts hidden in the lobby view.
				My_Models[i].GetComponentInChildren<Costume>().HidePart("arrow");
				My_Models[i].GetComponentInChildren<Costume>().HidePart("Weapon001");
			}
			// Playing with AnimationPlayMode.Stop stops any running clip, so the lobby model
			// stands still.
			Animation refAni = My_Models[i].GetComponentInChildren<Animation>();
			refAni.Play(AnimationPlayMode.Stop);
			
		}

		My_ID.Text	= MyInfo.instance.UserID;
		// The grade is used twice: as an index into GradeColors for the colour prefix, and as an
		// offset from User_Grade_Beginner to pick the grade name string.
		My_Grade.Text = Settings.instance.GradeColors[(int)MyInfo.instance.PvPGrade] + StringManager.instance.GetString(StringNum.User_Grade_Beginner + MyInfo.instance.PvPGrade);
		My_Point.Text = StringManager.instance.GetString(StringNum.jum);

		My_Record_Win.Number	= MyInfo.instance.PvPWin;
		My_Record_Win.Refresh();
		My_Record_Lose.Number	= MyInfo.instance.PvPLose;
		My_Record_Lose.Refresh();
		
		My_Rank.Number	= MyInfo.instance.PvPRanking;
		My_Rank.Refresh();
		My_WinPoint.Number	= MyInfo.instance.PvPPoint;
		My_WinPoint.Refresh();

		// Lists, navigation buttons, the VS effect and the backdrop stay hidden until the
		// selection flow reaches them.
		List_Ranker.gameObject.SetActiveRecursively(false);
		List_Friend.gameObject.SetActiveRecursively(false);
		Button_Back.SetActiveRecursively(false);
		Button_Battle.SetActiveRecursively(false);
		Button_Next.SetActiveRecursively(false);
		Button_AddFriend.SetActiveRecursively(false);
		
		Effect_VS.SetActiveRecursively(false);
		BGPopup.active		= false;
	}

	// Use this for initialization
	void Start () {
		// Match_Null makes NextButton a no-op in State_Select_Match until one of the match buttons
		// records a choice.
		SelMatch	= PvP_Match_Type.Match_Null;

		State		= PvP_State_Type.State_Select_Match;
		// Input is unlocked here in case a previous scene left it locked.
		InputManager.instance.Locked = false;
		BGMManager.instance.Play((int)BGMList.BGM_Menu, true);
	}

	/// <summary>
	/// Only own models are destroyed here; opponent objects go through ReleaseOpppsite during the
	/// flow.
	/// </summary>
	void OnDestroy() {
		InputManager.instance.touchDown		-= TouchDown;
		InputManager.instance.touchMove		-= TouchMove;
		InputManager.instance.touchUp		-= TouchUp;
		InputManager.instance.touchCancel	-= TouchCancel;		

		foreach(GameObject model in My_Models) {
			if(model!=null) {
				Destroy(model);
			}
		}
	}

	/// <summary>
	/// Destroy is deferred to the end of the frame, so the child count stays the same while the
	/// loop runs and every child under each opponent slot's "Character" node gets visited.
	/// </summary>
	void ReleaseOpppsite() {
		for(int i = 0; i < Opposite_CharacterSlots.Length; ++i) {
			GameObject parent = Opposite_CharacterSlots[i].transform.FindChild("Character").gameObject;
			for(int j = 0; j < parent.transform.GetChildCount(); ++j) {
				GameObject child = parent.transform.GetChild(j).gameObject;
				Destroy(child);
			}
		}		
	}
	// Update is called once per frame
	void Update () {
	
		// A pending server request blocks every other popup and the Escape key.
		if(ConnectPopup!=null) {
			return;
		}
		
		// The exit dialog takes priority over everything below it; YES loads the Main level, and
		// any other answer only unlocks input.
		if(ExitPopup!=null) {
			if(ExitPopup.GetComponentInChildren<Popup_Global>().Delete) {
				if(ExitPopup.GetComponentInChildren<Popup_Global>().Result == Popup_Result.YES) {
					Ralratia.Utils.LoadLevelAsync("Main");
				}
				else {
					InputManager.instance.Locked = false;
				}
				Destroy(ExitPopup);
				ExitPopup = null;
			}
			return;
		}

		// Escape is consumed on the frame it is released, and the rest of Update is skipped for
		// that frame.
		if (Input.GetKeyUp(KeyCode.Escape)) {
			// Cancel – fail IAP state
			if(_GoldCash.IAPPopup!=null) {
				// With an IAP popup open and no socket, CreateExitPopup finds the IAP popup and
				// calls its CancelButton instead of opening the exit dialog.
				if(NetworkManager.instance._sock==null) {
					CreateExitPopup();
				}
			} else {
				if(Settings.instance._vendor == Vendor.Android) {
					// On Android, Escape acts as Back, or as Menu when Back is hidden, but only
					// when none of the listed popups is open.
					if( (_GoldCash.IAPPopup == null) &&
					    (InputErrorPopup == null) &&
					    (InputPopup == null) &&
					    (CashBuySelectPopup == null) &&
					    (TicketListPopup == null) &&
					    (SelectPopup == null) &&
					    (BuyInevenPopup == null) &&
					    (BuyTicketSelectPopup == null) &&
					    (TicketListPopup == null) &&
					    (UseTicketSelectPopup == null) &&
					    (SelectAddFriendPopup == null) &&
					    (NoListPopup == null) &&
					    (AddFriendPopup == null) &&
					    (LoginPopup == null) &&
					    (ErrorPopup == null) &&
					    (ExcptionPopup == null)
					    ) {
						
						if(Button_Back.active) {
							BackButton();
						} else if(Button_Menu.active) {
							MenuButton();
						}
					}
				}else
				{
					// On other vendors, Escape with no IAP popup opens the exit confirmation.
					CreateExitPopup();
				}
			}
			return;
		}
		
		// While an IAP popup is open, every popup check below waits.
		if(_GoldCash.IAPPopup!=null) {
			return;
		}
		
		// When the invalid-ID alert closes, a new ID input popup replaces the old one and is
		// pre-filled with the text the user typed.
		if(InputErrorPopup!=null) {
			if(InputErrorPopup.GetComponentInChildren<Popup_Global>().Delete) {
				// The typed text is read before the old input popup is destroyed; it stays empty
				// if no input popup exists.
				string str = (InputPopup!=null) ? InputPopup.GetComponentInChildren<Popup_Input>().InputText.Text : string.Empty;
				
				if(InputPopup!=null) {
					Destroy(InputPopup);
					InputPopup	= null;
				}
				CreateInputPopup(StringManager.instance.GetString(StringNum.Head_Input_ID), StringManager.instance.GetString(StringNum.Input_UserID));
				
				InputPopup.GetComponentInChildren<Popup_Input>().InputText.Text = str;
				InputPopup.GetComponentInChildren<Popup_Input>().TextField.Text = str;

				SetPopupTransform(InputPopup);
				
				Destroy(InputErrorPopup);
				InputErrorPopup	= null;
			}
			return;
		}

		// The popup is destroyed at the end of this branch in every case except the wrong-word
		// path, which returns early and leaves it for the error branch above to rebuild.
		if(InputPopup!=null) {
			if(InputPopup.GetComponentInChildren<Popup_Global>().Delete) {
				if(InputPopup.GetComponentInChildren<Popup_Global>().Result == Popup_Result.YES) {
					string str = InputPopup.GetComponentInChildren<Popup_Input>().InputText.Text;
					// Checks run in this order: forbidden words, then spaces, then length; only
					// the first failure raises an alert.
					if(InputPopup.GetComponentInChildren<Popup_Input>().IsContainWrongWord(str)){
						// Alert for wrong word
						InputErrorPopup = GameObject.Instantiate(Popup_Global_Prefab) as GameObject;
						
						InputErrorPopup.GetComponentInChildren<Popup_Global>().SetPopup(StringManager.instance.GetString(StringNum.Head_Input_Error), StringManager.instance.GetString(StringNum.Input_Error), Popup_Type.Yes);
						
						InputErrorPopup.transform.parent		   	= transform;
						InputErrorPopup.transform.localScale	   	= Vector3.one;
						InputErrorPopup.transform.localPosition 	= new Vector3(0, 0, -60);
						
						BGPopup.active						= true;
						return;
					}
					else if(str.Contains(" ")) {
						// Alert for Space put
						InputErrorPopup = GameObject.Instantiate(Popup_Global_Prefab) as GameObject;
						
						InputErrorPopup.GetComponentInChildren<Popup_Global>().SetPopup(StringManager.instance.GetString(StringNum.Head_Input_Error), StringManager.instance.GetString(StringNum.Input_Error), Popup_Type.Yes);
						SetPopupTransform(InputErrorPopup);
					}
					else if(str.Length>12){
						InputErrorPopup = GameObject.Instantiate(Popup_Global_Prefab) as GameObject;
						
						InputErrorPopup.GetComponentInChildren<Popup_Global>().SetPopup(StringManager.instance.GetString(StringNum.Head_Input_Error), StringManager.instance.GetString(StringNum.ID_Length_Over), Popup_Type.Yes);
						SetPopupTransform(InputErrorPopup);
					}
					else {
						// State must become Match_Choice before the request, because its offset
						// from State_Match_Quick is sent as the match kind and ReceiveDone
						// branches on it.
						State = PvP_State_Type.State_Match_Choice;
						NetworkManager.instance.CreateConnect(ReceiveDone, ErrorDone, NetworkProcess.GetMatchUser, (byte)(State - PvP_State_Type.State_Match_Quick), str, string.Empty, (byte)1);
						CreateConnectPopup(StringManager.instance.GetString(StringNum.Request_UserData));
					}
				} else {
					// Cancel plays the match panel back in and returns to match selection.
					BGPopup.active			= false;
					
					animation.Play("ani_match_in");
					
					State = PvP_State_Type.State_Select_Match;
				}
				Destroy(InputPopup);
				InputPopup	= null;
			}
			return;
		}

		// To buy cash
		if(CashBuySelectPopup!=null) {
			// YES hands off to the IAP flow through _GoldCash; either answer closes the backdrop
			// and unlocks input.
			if(CashBuySelectPopup.GetComponentInChildren<Popup_Global>().Delete) {
				if(CashBuySelectPopup.GetComponentInChildren<Popup_Global>().Result == Popup_Result.YES) {
					_GoldCash.CreateIAPPopup(BuyPriceType.Cash);

				}
				BGPopup.active			= false;
				Destroy(CashBuySelectPopup);
				CashBuySelectPopup      = null;
				
				InputManager.instance.Locked = false;
			}
			return;
		}

		// Unlike the neighbouring branches, this one does not return, so the checks below still
		// run in the same frame.
		if(SelectPopup!=null) {
			if(SelectPopup.GetComponentInChildren<Popup_Global>().Delete) {
				BGPopup.active		= false;
				Destroy(SelectPopup);
				SelectPopup			= null;
			}
		}

		// Refill inventory
		if(BuyInevenPopup != null) {
			// On YES the backdrop stays on, because the connect popup opens right after;
			// ReceiveDone then adds the backpack once CashIndex succeeds.
			if(BuyInevenPopup.GetComponentInChildren<Popup_Global>().Delete) {
				if(BuyInevenPopup.GetComponentInChildren<Popup_Global>().Result == Popup_Result.YES) {
					NetworkManager.instance.CreateConnect(ReceiveDone, ErrorDone, NetworkProcess.CashIndex, UseCashType.Use_Inven, ItemManager.instance.CashValues[1].Index);
					CreateConnectPopup(StringManager.instance.GetString(StringNum.Request_Buy_Item));
					
					Destroy(BuyInevenPopup);
					BuyInevenPopup	= null;
					
				}
				else {
					BGPopup.active			= false;
					Destroy(BuyInevenPopup);
					BuyInevenPopup			= null;
				}
			}
			return;
		}


		// To remain the ticket
		if(BuyTicketSelectPopup) {
			// A full Etc inventory is checked before the answer, so the inventory purchase popup
			// appears whatever the user chose.
			if(BuyTicketSelectPopup.GetComponentInChildren<Popup_Global>().Delete) {
				// The ticket is inadequateance
				
				if(MyInfo.instance.IsFullBackpack(MyInfo.InventoryType.Etc)){
					// Etc inventory full
					CreateBuyInvenPopup();
				}
				else if(BuyTicketSelectPopup.GetComponentInChildren<Popup_Global>().Result == Popup_Result.YES) {
					
					CreateTicketListPopup();
				}
				else {
					BGPopup.SetActiveRecursively(false);
				}
				Destroy(BuyTicketSelectPopup);
				BuyTicketSelectPopup	= null;
			}

			return;
		}
		
		// To buy the ticket
		if(TicketListPopup) {
			// The ticket list popup handles the purchase itself; this branch only tears it down
			// and the backdrop once it closes.
			if(TicketListPopup.GetComponentInChildren<Popup_Global>().Delete) {
					BGPopup.SetActiveRecursively(false);
					Destroy(TicketListPopup);
					TicketListPopup	= null;
				
			}
			
			return;
		}

		// YES sends the match confirmation and sets State_Match_Start; ReceiveDone then spends the
		// tickets and loads the battle level.
		if(UseTicketSelectPopup) {
			if(UseTicketSelectPopup.GetComponentInChildren<Popup_Global>().Delete) {
				if(UseTicketSelectPopup.GetComponentInChildren<Popup_Global>().Result == Popup_Result.YES) {
					NetworkManager.instance.CreateConnect(ReceiveDone, ErrorDone, NetworkProcess.GetMatchUserConfirm);
					
					State	= PvP_State_Type.State_Match_Start;
					CreateConnectPopup(StringManager.instance.GetString(StringNum.Request_Start));
				}
				BGPopup.SetActiveRecursively(false);
				Destroy(UseTicketSelectPopup);
				UseTicketSelectPopup	= null;
			}
			return;
		}
		
		// YES sends PutMatchUser for the current opponent; ReceiveDone answers that process with
		// the success popup.
		if(SelectAddFriendPopup) {
			if(SelectAddFriendPopup.GetComponentInChildren<Popup_Global>().Delete) {
				if(SelectAddFriendPopup.GetComponentInChildren<Popup_Global>().Result == Popup_Result.YES) {
					NetworkManager.instance.CreateConnect(ReceiveDone, ErrorDone, NetworkProcess.PutMatchUser);
					CreateConnectPopup(StringManager.instance.GetString(StringNum.Request_Add_Friend));
				}
				else {
					BGPopup.SetActiveRecursively(false);
				}
				Destroy(SelectAddFriendPopup);
				SelectAddFriendPopup	= null;
			}
			return;
		}

		// An empty list reply lands here; dismissing it calls ResetState to step back out of the
		// list state.
		if(NoListPopup != null) {
			if(NoListPopup.GetComponentInChildren<Popup_Global>().Delete) {
				ResetState();
				BGPopup.SetActiveRecursively(false);
				Destroy(NoListPopup);
				NoListPopup		= null;
			}
			return;
		}
		
		if(AddFriendPopup!=null) {
			if(AddFriendPopup.GetComponentInChildren<Popup_Global>().Delete) {
				BGPopup.SetActiveRecursively(false);				
				Destroy(AddFriendPopup);
				AddFriendPopup	= null;
			}
			return;
		}
		
		// YES starts the external live-login request through the object named
		// "RalratiaADListener"; either answer closes the popup.
		if(LoginPopup != null) {
			if(LoginPopup.GetComponentInChildren<Popup_Global>().Delete) {
				if(LoginPopup.GetComponentInChildren<Popup_Global>().Result == Popup_Result.YES) {
					RalratiaADBinding.requestRalratiaLiveLogin(GameObject.Find("RalratiaADListener"));
				}
				BGPopup.SetActiveRecursively(false);
				Destroy(LoginPopup);
				LoginPopup		= null;
			}
			return;
		}

		
		// After a network error, ResetState rolls the screen back, except after a failed friend
		// add, which keeps the opponent view.
		if(ErrorPopup!=null) {
			if(ErrorPopup.GetComponentInChildren<Popup_Global>().Delete) {
				BGPopup.active	= false;
				Destroy(ErrorPopup);
				ErrorPopup	= null;
				if(NetworkManager.instance._lastProcess != NetworkProcess.PutMatchUser) {
					ResetState();
				}
			}
			return;
		}

		// Dismissing an exception popup always leaves for the Main level through MenuButton.
		if( ExcptionPopup != null ) {
			if( ExcptionPopup.GetComponentInChildren<Popup_Global>().Delete ) {
				BGPopup.SetActiveRecursively(false);
				Destroy(  ExcptionPopup );
				ExcptionPopup  = null;
				
				MenuButton();
			}
			return;
		}

		// Reached only when no blocking popup is open, so the backdrop and input lock are cleared
		// here as a fallback.
		if(BGPopup.active) {
			BGPopup.active			= false;
		}
		if(InputManager.instance.Locked) {
			InputManager.instance.Locked = false;
		}
	}

	/// <summary>
	/// The four touch handlers are empty; input for this screen goes through button and list
	/// delegates.
	/// </summary>
	private void TouchDown(int fingerId, InputManager.TouchInfo touch) {
	}

	private void TouchMove(int fingerId, InputManager.TouchInfo touch) {
	}

	private void TouchUp(int fingerId, InputManager.TouchInfo touch) {
	}

	private void TouchCancel(int fingerId, InputManager.TouchInfo touch) {
	}

	#region POPUP_FUNCTIONS	
	/// <summary>
	/// Runs from ReceiveDone after a Use_Inven cash purchase succeeds, and records the spent cash
	/// value reported by NetworkManager.
	/// </summary>
	private void AddBackPack() {
		MyInfo.instance.AddBackpack(MyInfo.InventoryType.Etc);
		StatisticsInfo.instance.Use_Cash_Buy_Inven(MyInfo.InventoryType.Etc, NetworkManager.instance._useCashVal);
	}
	#endregion
	
	// ===================================================================
	// Member Functions
	// ===================================================================

	#region CREATE_POPUP

	public void CreateExitPopup() {
		// While an IAP popup is open, this cancels it instead of opening the exit dialog.
		if(_GoldCash.IAPPopup!=null) {
			_GoldCash.IAPPopup.GetComponentInChildren<Popup_IAP>().CancelButton();
		}else {
			SFXManager.instance.PlaySound((int)SFXList.SFX_Cancel);
				
			ExitPopup = GameObject.Instantiate(Popup_Exit_Prefab) as GameObject;
			
			ExitPopup.GetComponentInChildren<Popup_Global>().SetPopup(StringManager.instance.GetString(StringNum.Head_Notice), StringManager.instance.GetString(StringNum.Select_Menu), Popup_Type.SELECT); 
		
			ExitPopup.transform.parent		   	= transform;
			ExitPopup.transform.localScale	   	= new Vector3(1,1,1);
			// z -180 places the exit dialog further out than the -50 used for ordinary popups.
			ExitPopup.transform.localPosition 	= new Vector3(0, 0, -180);

			// The lock stays until the exit popup closes; Update unlocks it on a NO answer.
			InputManager.instance.Locked 		= true;
		}
	}

	// When play Ranking or Friend
	private void CreateSelectPopup() {
		// The message stays null unless State is one of the two list states.
		string Message = null;

		// this alert if nothing is selected at ranker list
		if(State==PvP_State_Type.State_Select_Ranker_List) {
			Message = StringManager.instance.GetString(StringNum.Select_User);
		}
		// this alert if nothing is selected at friend list
		else if(State==PvP_State_Type.State_Select_Friend_List) {
			Message = StringManager.instance.GetString(StringNum.Select_Friend);
		}
		
		SelectPopup = GameObject.Instantiate(Popup_Global_Prefab) as GameObject;
		
		SelectPopup.GetComponentInChildren<Popup_Global>().SetPopup(StringManager.instance.GetString(StringNum.Head_Opposite_Select), Message, Popup_Type.Yes); 
		
		SetPopupTransform(SelectPopup);
	}

	private void CreateBuyCashPopup() {
		// Joins the deficit text and the purchase question, each formatted with the Cash string,
		// into one body separated by a space.
		string Message = string.Format(StringManager.instance.GetString(StringNum.Deficit), StringManager.instance.GetString(StringNum.Cash));
		
		
		
		string add = string.Format(StringManager.instance.GetString(StringNum.Select_Buy), StringManager.instance.GetString(StringNum.Cash));
		
		
		Message = Message +" "+ add;
		
		CashBuySelectPopup = GameObject.Instantiate(Popup_Global_Prefab) as GameObject;
		
		
		CashBuySelectPopup.GetComponentInChildren<Popup_Global>().SetPopup(StringManager.instance.GetString(StringNum.Head_Cash_Buy), Message, Popup_Type.SELECT); 
		
		SetPopupTransform(CashBuySelectPopup);
		
	}
	
	/// <summary>
	/// The body is built from the full-inventory text and the inventory purchase question, both
	/// formatted with the Etc string; the price shown is taken from CashValues[0].
	/// </summary>
	private void CreateBuyInvenPopup() {
		string Message = string.Format(StringManager.instance.GetString(StringNum.InvenFull_Play), StringManager.instance.GetString(StringNum.Etc));
		
		string add = string.Format(StringManager.instance.GetString(StringNum.Select_Buy_Inven),  StringManager.instance.GetString(StringNum.Etc));
		
		string Message1 = Color.black + Message + add;
		
		
		BuyInevenPopup = GameObject.Instantiate(Popup_Select_Buy_Prefab) as GameObject;
		
		
		BuyInevenPopup.GetComponentInChildren<Popup_Select_Buy_Sell>().SetPopup(StringManager.instance.GetString(StringNum.Head_Buy_Inven), Message1, Popup_Type.SELECT, Popup_Kind.BuyInven, BuyPriceType.Cash, ItemManager.instance.CashValues[0].Price); 
		
		SetPopupTransform(BuyInevenPopup);
	}

	/// <summary>
	/// The format arguments are the item name, the count needed, the name again, the count needed
	/// again and the count owned, so the localized string must take five placeholders in that
	/// order.
	/// </summary>
	private void CreateBuySelectTicketPopup(int owncnt, int usecnt) {
		Item ticketItem = ItemManager.instance.GetItem(200);
		string str = string.Format(StringManager.instance.GetString(StringNum.Deficit_Buy_ChallengeTicket), ticketItem.Name, usecnt, ticketItem.Name, usecnt, owncnt);
		BuyTicketSelectPopup = GameObject.Instantiate(Popup_Global_Prefab) as GameObject;
		
		BuyTicketSelectPopup.GetComponentInChildren<Popup_Global>().SetPopup(StringManager.instance.GetString(StringNum.Head_Item_Buy), str, Popup_Type.SELECT); 
		SetPopupTransform(BuyTicketSelectPopup);
	}

	/// <summary>
	/// UseTicketCnt must already be set by BattleButton, because the list popup receives it to know
	/// how many tickets are needed.
	/// </summary>
	private void CreateTicketListPopup() {
		TicketListPopup = GameObject.Instantiate(Popup_Ticket_List_Prefab) as GameObject;
		
		TicketListPopup.GetComponentInChildren<Popup_Global>().SetPopup(StringManager.instance.GetString(StringNum.Head_Item_Buy), StringManager.instance.GetString(StringNum.Select_Buy_Ticket), Popup_Type.SELECT); 
		
		TicketListPopup.GetComponentInChildren<Popup_Scroll_Buy>().SetItemList(ItemManager.instance.GetTicket(), Popup_Kind.BuyTicket, UseTicketCnt);

		SetPopupTransform(TicketListPopup);

		// Moves the backdrop from the -45 set by SetPopupTransform to -40 while the ticket list is
		// open.
		BGPopup.transform.localPosition = new Vector3(0, 0, -40);
	}
	
	/// <summary>
	/// The message receives the item name, the count needed twice and the count owned.
	/// </summary>
	private void CreateUseSelectTicketPopup(int owncnt, int usecnt) {
		Item ticketItem = ItemManager.instance.GetItem(200);
		
		string Message1 = string.Format(StringManager.instance.GetString(StringNum.Select_Use_ChallengeTicket), ticketItem.Name, usecnt, usecnt, owncnt );
		UseTicketSelectPopup = GameObject.Instantiate(Popup_Global_Prefab) as GameObject;
		
		UseTicketSelectPopup.GetComponentInChildren<Popup_Global>().SetPopup(StringManager.instance.GetString(StringNum.Head_Use_Item), Message1, Popup_Type.SELECT); 
		SetPopupTransform(UseTicketSelectPopup);

	}

	/// <summary>
	/// Popup_Type.SELECT gives a YES/NO result, which Update reads to confirm or cancel the entered
	/// ID.
	/// </summary>
	private void CreateInputPopup(string head, string body) {
		InputPopup = GameObject.Instantiate(Popup_Input_Prefab) as GameObject;
		
		InputPopup.GetComponentInChildren<Popup_Global>().SetPopup(head, body, Popup_Type.SELECT); 
		SetPopupTransform(InputPopup);
	}

	private void CreateAddFriendPopup() {
		// The add-friend button is hidden on success, so it cannot be pressed again for this
		// opponent on this screen.
		Button_AddFriend.SetActiveRecursively(false);

		AddFriendPopup = GameObject.Instantiate(Popup_Global_Prefab) as GameObject;
		
		AddFriendPopup.GetComponentInChildren<Popup_Global>().SetPopup(StringManager.instance.GetString(StringNum.Head_Add_Friend), StringManager.instance.GetString(StringNum.Success_Add_Friend), Popup_Type.Yes); 
		SetPopupTransform(AddFriendPopup);
	}
	
	private void CreateSelectAddFriendPopup() {
		SelectAddFriendPopup = GameObject.Instantiate(Popup_Global_Prefab) as GameObject;
		
		SelectAddFriendPopup.GetComponentInChildren<Popup_Global>().SetPopup(StringManager.instance.GetString(StringNum.Head_Add_Friend), StringManager.instance.GetString(StringNum.Select_Add_Friend), Popup_Type.SELECT); 
		SetPopupTransform(SelectAddFriendPopup);
	}

	private void CreateLoginPopup() {
		LoginPopup = GameObject.Instantiate(Popup_Global_Prefab) as GameObject;
		
		LoginPopup.GetComponentInChildren<Popup_Global>().SetPopup(StringManager.instance.GetString(StringNum.Head_Notice), StringManager.instance.GetString(StringNum.Select_GL_Login), Popup_Type.SELECT); 
		SetPopupTransform(LoginPopup);
	}
	// create the connect alert
	private void CreateConnectPopup(string body) {
		// Update returns at its first check while this popup exists; ReceiveDone and ErrorDone
		// destroy it.
		ConnectPopup = GameObject.Instantiate(Popup_Connect_Prefab) as GameObject;
		
		ConnectPopup.GetComponentInChildren<Popup_Connect>().SetPopup(body);
		SetPopupTransform(ConnectPopup);
	}

	// create the wrong connect alert
	private void CreateNetErrortPopup(string errormassage) {
		// After this popup closes, Update calls ResetState unless the failed process was
		// PutMatchUser.
		ErrorPopup = GameObject.Instantiate(Popup_Global_Prefab) as GameObject;
		
		ErrorPopup.GetComponentInChildren<Popup_Global>().SetPopup(StringManager.instance.GetString(StringNum.Head_NetError), errormassage, Popup_Type.Yes); 
		SetPopupTransform(ErrorPopup);
	}

	/// <summary>
	/// The exit flag comes from NetworkManager._exceptionExit and is passed on to the exception
	/// popup.
	/// </summary>
	private void CreateExceptiionPopup(string errormassage, bool exit) {
		ExcptionPopup = GameObject.Instantiate(Popup_Excption_Prefab) as GameObject;
		
		ExcptionPopup.GetComponentInChildren<Popup_Exception>().SetPopup(StringManager.instance.GetString(StringNum.Head_NetError), errormassage, Popup_Type.Yes, exit); 
		SetPopupTransform(ExcptionPopup);
	}
	
	// create the no list alert
	private void CreateNoListPopup(string head, string body) {
		NoListPopup = GameObject.Instantiate(Popup_Global_Prefab) as GameObject;
		
		NoListPopup.GetComponentInChildren<Popup_Global>().SetPopup(head, body, Popup_Type.Yes); 
		SetPopupTransform(NoListPopup);
	}

	// setting the popup
	private void SetPopupTransform(GameObject popup) {
		// Every popup made through here shares one layout: backdrop on at z -45, popup parented to
		// this object at unit scale and z -50.
		BGPopup.active						= true;
		BGPopup.transform.localPosition 	= new Vector3(0, 0, -45);
		
		popup.transform.parent		   	= transform;
		popup.transform.localScale	   	= new Vector3(1,1,1);
		popup.transform.localPosition 	= new Vector3(0, 0, -50);
	}

	#endregion



	#region SETTING_INFOMATION

	// set the MyInfo
	private void SetMyInfo() {
		// get the data from server
		MyInfo.instance.PvPRanking = NetworkManager.instance._myInfo._ranking;
		// Server values are copied into MyInfo first, and the labels below are then refreshed from
		// MyInfo the same way Awake does.
		MyInfo.instance.PvPGrade = NetworkManager.instance._myInfo._grade;
		MyInfo.instance.PvPWin = NetworkManager.instance._myInfo._win;
		MyInfo.instance.PvPLose				= NetworkManager.instance._myInfo._lose;
		MyInfo.instance.PvPPoint				= NetworkManager.instance._myInfo._point;

		// setting the UI
		My_ID.Text	= MyInfo.instance.UserID;
		// Uses the same colour-index and string-offset scheme as the grade label in Awake.
		My_Grade.Text = Settings.instance.GradeColors[(int)MyInfo.instance.PvPGrade] + StringManager.instance.GetString(StringNum.User_Grade_Beginner + MyInfo.instance.PvPGrade);
		My_Point.Text = StringManager.instance.GetString(StringNum.jum);
		
		My_Record_Win.Number	= MyInfo.instance.PvPWin;
		My_Record_Win.Refresh();
		My_Record_Lose.Number	= MyInfo.instance.PvPLose;
		My_Record_Lose.Refresh();
		
		My_Rank.Number	= MyInfo.instance.PvPRanking;
		My_Rank.Refresh();
		My_WinPoint.Number	= MyInfo.instance.PvPPoint;
		My_WinPoint.Refresh();
	}

	// set the opponent info
	private void SetUserInfo() {
		// setting the ui
		Opposite_ID.Text = NetworkManager.instance._userInfo._user_id;
		// The opponent's ID, grade and record are read from NetworkManager._userInfo, while the
		// party below comes from UserInfo.instance.
		Opposite_Point.Text = StringManager.instance.GetString(StringNum.jum);
		Opposite_Grade.Text = Settings.instance.GradeColors[NetworkManager.instance._userInfo._grade] + StringManager.instance.GetString(StringNum.User_Grade_Beginner + NetworkManager.instance._userInfo._grade);
		Opposite_Point.Text = StringManager.instance.GetString(StringNum.jum);
		
		Opposite_Record_Win.Number	= NetworkManager.instance._userInfo._win;
		Opposite_Record_Win.Refresh();
		Opposite_Record_Lose.Number	= NetworkManager.instance._userInfo._lose;
		Opposite_Record_Lose.Refresh();
		
		Opposite_Rank.Number	= NetworkManager.instance._userInfo._ranking;
		Opposite_Rank.Refresh();
		Opposite_WinPoint.Number	= NetworkManager.instance._userInfo._point;
		Opposite_WinPoint.Refresh();
		// Releasing the character oppsite
		ReleaseOpppsite();

		// Setting the visibility of the character slot according to the number of party characters.
		// Others are set to be invisible
		int count = UserInfo.instance.PartyCount;
		// Opponent slots from the party count upward are hidden, mirroring the own-side loop in
		// Awake.
		for( int i = count; i < PartySlots.Length; ++i ) {
			Opposite_CharacterSlots[i].SetActiveRecursively(false);
		}
		
		// Earlier opponent objects have already been destroyed by ReleaseOpppsite just above, so
		// this array only holds the new party.
		Opposite_Models	= new GameObject[count];
		
		Character party;
		SpriteNumber LevelNumber;
		
		Vector3 pos;
		// Same centring formula as Awake: with 4 slots and 2 members the step is 100 + 2*20 = 140,
		// so the slots sit at -70 and 70.
		float posX = -((CharacterPosGab + ((Opposite_CharacterSlots.Length - count)*20)) * (count-1))*0.5f;
		
		for (int i = 0; i < count; ++i ) {
			// Slots are re-enabled here because a previous opponent with fewer members may have
			// left them hidden.
			Opposite_CharacterSlots[i].SetActiveRecursively(true);
			
			// Set up a party slot
			party = UserInfo.instance.GetPartyCharacter(i);
			// Shows CurrentLevel + 1, matching the own-side display.
			LevelNumber = Opposite_CharacterSlots[i].transform.FindChild("Level/Number").gameObject.GetComponent<SpriteNumber>();
			LevelNumber.Number = party.CurrentLevel+1;
			LevelNumber.Refresh();

			// Set up a party slot Position
			pos = Opposite_CharacterSlots[i].transform.localPosition;
			pos.x = posX;
			Opposite_CharacterSlots[i].transform.localPosition = pos;
			// Step size must match the one in the starting x or the row stops being centred.
			posX += CharacterPosGab+((Opposite_CharacterSlots.Length - count)*20);
			
			// Refresh a party character in the slot. Create model.
			Opposite_Models[i] = RefreshModelUser(Opposite_CharacterSlots[i], party, i);
			
			//Archer
			if(party.Name == "Archer")
			{
				// Same Archer part hiding as on the own side.
				Opposite_Models[i].GetComponentInChildren<Costume>().HidePart("arrow");
				Opposite_Models[i].GetComponentInChildren<Costume>().HidePart("Weapon001");
			}
			// The opponent model is also held still by stopping its animation.
			Animation refAni = Opposite_Models[i].GetComponentInChildren<Animation>();
			refAni.Play(AnimationPlayMode.Stop);
		}
	}
	
	/// <summary>
	/// Both lists share SetUserList; the State at call time decides the row title format and which
	/// delegate each row gets.
	/// </summary>
	private void SetRankerList() {
		SetUserList(List_Ranker);
	}

	/// <summary>
	/// Row buttons are named after their index in PvPInfos, and the extra paging row is named
	/// "More", so the name alone identifies the tap.
	/// </summary>
	public void RankerListDelegate(ref POINTER_INFO ptr) {
		if(ptr.evt==POINTER_INFO.INPUT_EVENT.TAP) {
			SFXManager.instance.PlaySound((int)SFXList.SFX_Move);
			if(ptr.targetObj.name =="More") {
				MoreButton();
			}
			else {
				// int.Parse turns the row name set in SetUserList back into an index.
				int val = int.Parse(ptr.targetObj.name);
				SelectRankerList(val);
			}
		}
	}

	/// <summary>
	/// The first tap on a row selects it; a second tap on the same row starts the challenge request
	/// right away.
	/// </summary>
	private void SelectRankerList(int val) {
		// A new selection only records the index; a negative index stops here.
		if(SelList!=val) {
			SelList = val;
			if(SelList<0) {
				return;
			}
		} else {
			// The index is range-checked against PvPInfos before it is used to build the request.
			if(val >= 0 && val<PvPInfos.Count) {
				// The list is scaled to zero rather than disabled, so its rows survive and
				// ResetState or Event_End_All_Out can restore scale 1 if the match is abandoned.
				List_Ranker.gameObject.transform.localScale = new Vector3(0.0f, 0.0f, 1);
				Button_Back.SetActiveRecursively(false);
				Button_Next.SetActiveRecursively(false);
	
				State = PvP_State_Type.State_Match_Challenge;
				
				// Sends the challenge state's offset from State_Match_Quick with the chosen user's
				// ID, gl_id and slot number.
				NetworkManager.instance.CreateConnect(ReceiveDone, ErrorDone, NetworkProcess.GetMatchUser, (byte)(State - PvP_State_Type.State_Match_Quick), PvPInfos[val]._user_id, PvPInfos[val]._gl_id, PvPInfos[val]._slot_num);
				CreateConnectPopup(StringManager.instance.GetString(StringNum.Request_UserData));
			}
		}
	}

	/// <summary>
	/// Clears the shared data and the rows together, so row indices and PvPInfos stay aligned for
	/// the next fetch.
	/// </summary>
	private void ReleaseRankerList() {
		PvPInfos.Clear();
		
		// Rows are removed from the last index down, so the indices still to be removed stay
		// valid.
		for(int i=List_Ranker.Count-1; i>=0 ;i--) {
			List_Ranker.RemoveItem(i,true);
		}
		ListPage	= 0;
		SelList		= -1;
	}
	/// <summary>
	/// Friend rows differ from ranker rows only in title format and delegate, both chosen in
	/// SetUserList from State.
	/// </summary>
	private void SetFriendList() {
		SetUserList(List_Friend);
	}
	/// <summary>
	/// Same row-name scheme as RankerListDelegate, routed to friend selection.
	/// </summary>
	public void FriendListDelegate(ref POINTER_INFO ptr) {
		if(ptr.evt==POINTER_INFO.INPUT_EVENT.TAP) {
			SFXManager.instance.PlaySound((int)SFXList.SFX_Move);
			if(ptr.targetObj.name =="More") {
				MoreButton();
			}
			else {
				int val = int.Parse(ptr.targetObj.name);
				SelectListFriend(val);
			}
		}
	}
	
	/// <summary>
	/// Same reset as ReleaseRankerList, applied to the friend list.
	/// </summary>
	private void ReleaseFriendList() {
		PvPInfos.Clear();

		for(int i=List_Friend.Count-1; i>=0 ;i--) {
			List_Friend.RemoveItem(i,true);
		}
		ListPage	= 0;
		SelList		= -1;
	}
	/// <summary>
	/// Same two-tap rule as SelectRankerList, but a negative index is simply stored.
	/// </summary>
	private void SelectListFriend(int val) {
		if(SelList!=val) {
			SelList = val;
		} else {
			// The second tap on a friend row starts a friend match, sending the friend state's
			// offset from State_Match_Quick.
			if(val >= 0 && val<PvPInfos.Count) {
				List_Friend.gameObject.transform.localScale = new Vector3(0.0f, 0.0f, 1);
				Button_Back.SetActiveRecursively(false);
				Button_Next.SetActiveRecursively(false);
	
				State = PvP_State_Type.State_Match_Friend;

				NetworkManager.instance.CreateConnect(ReceiveDone, ErrorDone, NetworkProcess.GetMatchUser, (byte)(State - PvP_State_Type.State_Match_Quick), PvPInfos[val]._user_id, PvPInfos[val]._gl_id, PvPInfos[val]._slot_num);
				CreateConnectPopup(StringManager.instance.GetString(StringNum.Request_UserData));
			}
		}
	}
	
	/// <summary>
	/// Appends rows only for entries past the current row count, so each paged reply adds just the
	/// new users; MoreButton removes the "More" row first so the counts line up.
	/// </summary>
	private void SetUserList(UIScrollList list) {
		// Example: 10 rows shown and 20 entries after the next page means rows 10 to 19 are
		// created; if the counts are equal, only the buttons below are shown.
		if(PvPInfos.Count > list.Count) {
			SpriteText title;
			SpriteNumber rank;
			SpriteNumber point;
			SpriteNumber win;
			SpriteNumber lose;
			UIListItemContainer item;
			UIRadioBtn radio;
			string temps;
			int cnt = list.Count;
			// ListPage goes up once per call that actually adds rows.
			ListPage++;
			// New rows start at the current row count, which works only if earlier rows were built
			// from the same PvPInfos entries in order.
			for(int i=cnt;i<PvPInfos.Count;i++) {
				item = (UnityEngine.Object.Instantiate(Ranker_Slot_Prefab) as GameObject).GetComponent<UIListItemContainer>();
				
				title 	= item.transform.FindChild("Slot/Font_Name").gameObject.GetComponent<SpriteText>();
				// Friend rows show ID_slot, since the same user can appear once per slot; ranker
				// rows show only the ID.
				if(State == PvP_State_Type.State_Select_Friend_List) {
					title.Text = string.Format(PvPInfos[i]._user_id +"_"+ PvPInfos[i]._slot_num, new object[]{});
				}
				else {
					title.Text 	= string.Format(PvPInfos[i]._user_id, new object[]{});
				}

				rank 		= item.transform.FindChild("Slot/Number_Rank").gameObject.GetComponent<SpriteNumber>();
				rank.Manager = FontManager;
				// The number shown is the row position plus one, not a rank field from the server
				// entry.
				rank.Number = i+1;
				rank.Refresh();
				
				point 	= item.transform.FindChild("Slot/Number_Point").gameObject.GetComponent<SpriteNumber>();
				point.Manager = FontManager;
				point.Number = PvPInfos[i]._point;
				point.Refresh();
				
				win 	= item.transform.FindChild("Slot/Number_Win").gameObject.GetComponent<SpriteNumber>();
				win.Manager = FontManager;
				win.Number = PvPInfos[i]._win;
				win.Refresh();
				
				lose 	= item.transform.FindChild("Slot/Number_Lose").gameObject.GetComponent<SpriteNumber>();
				lose.Manager = FontManager;
				lose.Number = PvPInfos[i]._lose;
				lose.Refresh();
				
				// The row's first child is renamed to its index, which the list delegates parse
				// back on tap.
				radio	= item.transform.GetChild(0).GetComponent<UIRadioBtn>();
				// The index text written here is the string int.Parse reads back when the row is
				// tapped.
				temps	= string.Format("{0}", i);
				radio.name = temps;
				if(State == PvP_State_Type.State_Select_Ranker_List) {
					radio.AddInputDelegate(RankerListDelegate);
				}
				else {
					radio.AddInputDelegate(FriendListDelegate);
				}
				list.AddItem(item);
			}
			
			cnt = list.Count;
			// A "More" row is added only when the server reports another page; tapping it goes
			// through the same delegate as the rows.
			if(NetworkManager.instance._isnextpage) {
				UIListItemContainer item1 = (UnityEngine.Object.Instantiate(Button_More_List_Prefab) as GameObject).GetComponent<UIListItemContainer>();
				
				UIButton more 	= item1.transform.GetChild(0).GetComponent<UIButton>();
				more.name = "More";
				if(State == PvP_State_Type.State_Select_Ranker_List) {
					more.AddInputDelegate(RankerListDelegate);
				}
				else {
					more.AddInputDelegate(FriendListDelegate);
				}
				more.controlIsEnabled = true;
				more.SetState(0);
				list.AddItem(item1);
			}
		}

		// This runs even when no rows were added, so the backdrop and navigation buttons always
		// show after a list update.
		BGPopup.active						= true;		
		BGPopup.transform.localPosition 	= new Vector3(0, 0, -45);
		
		Button_Back.SetActiveRecursively(true);
		Button_Next.SetActiveRecursively(true);
	}
	
	#endregion

	#region PUBLIC_FUNCTIONS
	/// <summary>
	/// Shows the battle and back buttons; add-friend stays hidden for a friend match, where the
	/// opponent is already a friend.
	/// </summary>
	public void Play()	{
		BGPopup.transform.localPosition = new Vector3(0, 0, -45);
		Button_Battle.SetActiveRecursively(true);
		Button_Back.SetActiveRecursively(true);

		// Only a friend match skips the add-friend button.
		if(State != PvP_State_Type.State_Match_Friend) {
			Button_AddFriend.SetActiveRecursively(true);
		}
	}
	#endregion
	
	#region PUBLIC_FUNCTIONS

	/// <summary>
	/// Leaves the friend flow and returns to match selection, hiding the friend list and navigation
	/// while the party panel animates back in.
	/// </summary>
	public void CancelLiveLogin() {
			SFXManager.instance.PlaySound((int)SFXList.SFX_Cancel);

			BGPopup.active						= true;
			BGPopup.transform.localPosition 	= new Vector3(0, 0, -45);

			State = PvP_State_Type.State_Select_Match;

			List_Friend.gameObject.SetActiveRecursively(false);
			Button_Back.SetActiveRecursively(false);
			Button_Next.SetActiveRecursively(false);

			animation.Play("ani_party_match_in");

	}
	
	/// <summary>
	/// Rolls the screen back after a failed request or an empty list, according to the step that
	/// issued the request.
	/// </summary>
	private void ResetState() {
		switch (State) {
		// A failed quick match only replays the match panel; State stays Match_Quick.
		case PvP_State_Type.State_Match_Quick:
			animation.Play("ani_match_in");
			break;
		// A failed challenge goes back to the ranker list, which was only scaled to zero, so its
		// rows reappear as they were.
		case PvP_State_Type.State_Match_Challenge:
			State	= PvP_State_Type.State_Select_Ranker_List;
			List_Ranker.gameObject.transform.localScale = new Vector3(1, 1, 1);
			Button_Back.SetActiveRecursively(true);
			Button_Next.SetActiveRecursively(true);
			BGPopup.active		= false;
			break;
		// A failed friend match goes back to the friend list the same way.
		case PvP_State_Type.State_Match_Friend:
			State	= PvP_State_Type.State_Select_Friend_List;
			List_Friend.gameObject.transform.localScale = new Vector3(1, 1, 1);
			Button_Back.SetActiveRecursively(true);
			Button_Next.SetActiveRecursively(true);
			BGPopup.active		= false;
			break;
		// A failed ID lookup returns the party and match panel; State stays Match_Choice here.
		case PvP_State_Type.State_Match_Choice:
			Button_Back.SetActiveRecursively(false);
			Button_Next.SetActiveRecursively(false);
			animation.Play("ani_party_match_in");
			break;
		// An empty or failed friend list drops the list data and returns to the party and match
		// panel.
		case PvP_State_Type.State_Select_Friend_List:
			Button_Back.SetActiveRecursively(false);
			Button_Next.SetActiveRecursively(false);
			ReleaseFriendList();
			List_Friend.gameObject.SetActiveRecursively(false);
			animation.Play("ani_party_match_in");
			break;
		// An empty or failed ranker list drops the data and goes back to grade selection.
		case PvP_State_Type.State_Select_Ranker_List:
			Button_Back.SetActiveRecursively(false);
			Button_Next.SetActiveRecursively(false);
			ReleaseRankerList();
			List_Ranker.gameObject.SetActiveRecursively(false);
			State	= PvP_State_Type.State_Select_Grade;
			animation.Play("ani_party_grade_in");
			break;
			
		// Once the match has started there is nothing to undo.
		case PvP_State_Type.State_Match_Start:
			break;
		}
	}

	// Connect the friend list
	public void ConnectFriendList() {
		// PvPInfos is handed to NetworkManager first, because the reply is written into that list
		// before ReceiveDone builds rows from it.
		NetworkManager.instance._userInfos = PvPInfos;
		NetworkManager.instance.CreateConnect(ReceiveDone, ErrorDone, NetworkProcess.GetGlMatchList);
		CreateConnectPopup(StringManager.instance.GetString(StringNum.Request_Friend_List));	
	}

	// Connect the grade list
	private void ConnectGradeList() {
		// Same hand-off as ConnectFriendList, so ranker replies also fill PvPInfos.
		NetworkManager.instance._userInfos = PvPInfos;

		// The grade name is found by offsetting User_Grade_Beginner by SelGrade and is inserted
		// into the request message.
		string grade = StringManager.instance.GetString(StringNum.User_Grade_Beginner+(int)SelGrade);					// Grade
		string str = string.Format(StringManager.instance.GetString(StringNum.Request_Ranker_List), grade);
		
		// The selected grade is sent as a byte, followed by a constant second argument of 3.
		NetworkManager.instance.CreateConnect(ReceiveDone, ErrorDone, NetworkProcess.GetRankingList, (byte)SelGrade, (byte)3);
		CreateConnectPopup(str);
	}
	
	// QuickMatch Button
	public void QuickButton() {
		// Shared shape of the match buttons: the backdrop covers input during the animation, State
		// and SelMatch are set, and ani_match_out plays; Event_End_Match_Out continues from State.
		SFXManager.instance.PlaySound((int)SFXList.SFX_Select);

		BGPopup.active						= true;		
		BGPopup.transform.localPosition 	= new Vector3(0, 0, -45);
		Button_Menu.SetActiveRecursively(false);
		Button_Next.SetActiveRecursively(false);
		
		State		= PvP_State_Type.State_Match_Quick;
		SelMatch	= PvP_Match_Type.Match_Quick;
		
		animation.Play("ani_match_out");
	}
	
	// SelectMatch Button
	public void ChoiceButton() {
		// Sets State_Match_Choice, so Event_End_Match_Out opens the ID input popup.
		SFXManager.instance.PlaySound((int)SFXList.SFX_Select);

		BGPopup.active						= true;		
		BGPopup.transform.localPosition 	= new Vector3(0, 0, -45);		
		Button_Menu.SetActiveRecursively(false);
		Button_Next.SetActiveRecursively(false);
		
		State		= PvP_State_Type.State_Match_Choice;
		SelMatch	= PvP_Match_Type.Match_Choice;
		
		animation.Play("ani_match_out");
	}

	// Friend Battle Button
	public void FriendButton() {
		// The friend path checks the live login first, and skips the check when Settings reports
		// the emulator.
		SFXManager.instance.PlaySound((int)SFXList.SFX_Select);
		// When not logged in, only the login popup is shown and no state changes.
		if(Settings.instance._emulater == false && RalratiaADBinding.isRalratiaLiveLogined() == 0) {
			CreateLoginPopup();
			return;
		}
		
		BGPopup.active						= true;		
		BGPopup.transform.localPosition 	= new Vector3(0, 0, -45);		
		Button_Menu.SetActiveRecursively(false);
		State		= PvP_State_Type.State_Select_Friend_List;
		SelMatch	= PvP_Match_Type.Match_Friend;
		
		animation.Play("ani_party_match_out");
	}

	// Challenge Button
	public void ChallengeButton() {
		// State_Select_Grade makes Event_End_Match_Out play the grade panel in instead of sending
		// a request.
		SFXManager.instance.PlaySound((int)SFXList.SFX_Select);

		BGPopup.active						= true;		
		BGPopup.transform.localPosition 	= new Vector3(0, 0, -45);
		Button_Menu.SetActiveRecursively(false);
		Button_Next.SetActiveRecursively(false);
		
		State		= PvP_State_Type.State_Select_Grade;
		SelMatch	= PvP_Match_Type.Match_Challenge;
		
		animation.Play("ani_match_out");
	}

	// Connecting a grade list
	private void GradeListButton() {
		// State switches to the ranker list before the clip, so the grade-out handlers fetch the
		// ranker list for SelGrade.
		BGPopup.active						= true;		
		BGPopup.transform.localPosition 	= new Vector3(0, 0, -45);
		Button_Back.SetActiveRecursively(false);
		
		State		= PvP_State_Type.State_Select_Ranker_List;
		
		animation.Play("ani_party_grade_out");
	}

	/// <summary>
	/// Each grade button differs only in the SelGrade value it stores before GradeListButton.
	/// </summary>
	public void BeginnerButton() {
		BGPopup.active						= true;		
		BGPopup.transform.localPosition 	= new Vector3(0, 0, -45);
		SFXManager.instance.PlaySound((int)SFXList.SFX_Select);

		SelGrade	= PvP_Grade_Type.Grade_Beginner;
		
		GradeListButton();
	}
	
	public void AmateurButton() {
		BGPopup.active						= true;		
		BGPopup.transform.localPosition 	= new Vector3(0, 0, -45);
		SFXManager.instance.PlaySound((int)SFXList.SFX_Select);

		SelGrade	= PvP_Grade_Type.Grade_Amateur;
		
		GradeListButton();
	}
	
	public void ExpertButton() {
		BGPopup.active						= true;		
		BGPopup.transform.localPosition 	= new Vector3(0, 0, -45);
		SFXManager.instance.PlaySound((int)SFXList.SFX_Select);

		SelGrade	= PvP_Grade_Type.Grade_Expert;

		GradeListButton();
	}
	
	public void MasterButton() {
		BGPopup.active						= true;		
		BGPopup.transform.localPosition 	= new Vector3(0, 0, -45);
		SFXManager.instance.PlaySound((int)SFXList.SFX_Select);

		SelGrade	= PvP_Grade_Type.Grade_Master;
		
		GradeListButton();
	}	
	
	public void HeroButton() {
		BGPopup.active						= true;		
		BGPopup.transform.localPosition 	= new Vector3(0, 0, -45);
		SFXManager.instance.PlaySound((int)SFXList.SFX_Select);

		// This button stores PvP_Grade_Type.Match_Hero into SelGrade.
		SelGrade	= PvP_Grade_Type.Match_Hero;
	
		GradeListButton();
	}

	/// <summary>
	/// Only opens the confirmation; the request is sent from Update on YES.
	/// </summary>
	public void AddFriendButton() {
		BGPopup.active						= true;		
		BGPopup.transform.localPosition 	= new Vector3(0, 0, -45);
		SFXManager.instance.PlaySound((int)SFXList.SFX_Select);
		CreateSelectAddFriendPopup();
	}

	/// <summary>
	/// Input stays locked while the Main level loads.
	/// </summary>
	public void MenuButton() {
		SFXManager.instance.PlaySound((int)SFXList.SFX_Cancel);		
		InputManager.instance.Locked = true;
		Ralratia.Utils.LoadLevelAsync("Main");
	}

	/// <summary>
	/// Steps back one screen according to State, undoing what NextButton or the match buttons set
	/// up.
	/// </summary>
	public void BackButton() {
		SFXManager.instance.PlaySound((int)SFXList.SFX_Cancel);		
		// Each case hides the buttons that belong to the screen being left, before its exit clip
		// plays.
		switch (State) {
		case PvP_State_Type.State_Select_Friend_List:
			ReleaseFriendList();
			List_Friend.gameObject.SetActiveRecursively(false);
			Button_Back.SetActiveRecursively(false);
			Button_Next.SetActiveRecursively(false);
			
			animation.Play("ani_party_match_in");
			break;			
		case PvP_State_Type.State_Select_Ranker_List:

			Button_Back.SetActiveRecursively(false);
			Button_Next.SetActiveRecursively(false);
			ReleaseRankerList();
			List_Ranker.gameObject.SetActiveRecursively(false);
			State	= PvP_State_Type.State_Select_Grade;
	
			animation.Play("ani_party_grade_in");
			break;
		case PvP_State_Type.State_Select_Grade:
			Button_Back.SetActiveRecursively(false);
			Button_Next.SetActiveRecursively(false);
			
			animation.Play("ani_select_grade_out");
		
			State	= PvP_State_Type.State_Select_Match;
			break;
		// Challenge and friend matches return to their list; ani_all_out runs and
		// Event_End_All_Out restores the list that was scaled to zero.
		case PvP_State_Type.State_Match_Challenge:
		case PvP_State_Type.State_Match_Friend:
			ReleaseOpppsite();
			
			Effect_VS.SetActiveRecursively(false);	
			Button_Back.SetActiveRecursively(false);
			Button_Battle.SetActiveRecursively(false);
			Button_AddFriend.SetActiveRecursively(false);
			animation.Play("ani_all_out");

			// The list state is chosen from the match kind, so the ranker or friend list is
			// restored accordingly.
			if(State == PvP_State_Type.State_Match_Challenge) {
				State	= PvP_State_Type.State_Select_Ranker_List;
			}
			else {
				State	= PvP_State_Type.State_Select_Friend_List;
			}
			break;
		// Quick, choice and started matches fall back to match selection through ani_opposite_out,
		// whose handler replays the match panel for State_Select_Match.
		case PvP_State_Type.State_Match_Quick:
		case PvP_State_Type.State_Match_Choice:
		case PvP_State_Type.State_Match_Start:
			ReleaseOpppsite();
			Effect_VS.SetActiveRecursively(false);					
			Button_Back.SetActiveRecursively(false);
			Button_Battle.SetActiveRecursively(false);
			Button_AddFriend.SetActiveRecursively(false);
			animation.Play("ani_opposite_out");

			State	= PvP_State_Type.State_Select_Match;
			break;
		}
	}

	// Next(Select) Button
	public void NextButton() {
		// Input is locked up front; Update unlocks it on a frame where it gets past every popup
		// check, and the connect popup keeps it locked during requests.
		SFXManager.instance.PlaySound((int)SFXList.SFX_Select);
		
		InputManager.instance.Locked = true;
		switch (State) {
		case PvP_State_Type.State_Select_Match:				// MatchType Selector
			// With SelMatch still Match_Null, none of these cases runs and nothing happens.
			switch (SelMatch) {
			case PvP_Match_Type.Match_Quick:
				QuickButton();
				break;
			case PvP_Match_Type.Match_Challenge:
				ChallengeButton();
				break;
			case PvP_Match_Type.Match_Choice:
				ChoiceButton();
				break;
			case PvP_Match_Type.Match_Friend:
				FriendButton();
				break;
			}
			break;
		case PvP_State_Type.State_Select_Ranker_List:
			// Without a selected row, a prompt asks the user to pick one instead of sending a
			// request.
			if(SelList>=0) {
				List_Ranker.gameObject.transform.localScale = new Vector3(0.0f, 0.0f, 1);
				Button_Back.SetActiveRecursively(false);
				Button_Next.SetActiveRecursively(false);

				State = PvP_State_Type.State_Match_Challenge;
				
				NetworkManager.instance.CreateConnect(ReceiveDone, ErrorDone, NetworkProcess.GetMatchUser, (byte)(State - PvP_State_Type.State_Match_Quick), PvPInfos[SelList]._user_id, PvPInfos[SelList]._gl_id, PvPInfos[SelList]._slot_num);
				CreateConnectPopup(StringManager.instance.GetString(StringNum.Request_UserData));
			} else {
				CreateSelectPopup();
			}
			break;
		case PvP_State_Type.State_Select_Friend_List:
			if(SelList>=0) {
				List_Friend.gameObject.transform.localScale = new Vector3(0.0f, 0.0f, 1);
				Button_Back.SetActiveRecursively(false);
				Button_Next.SetActiveRecursively(false);
	
				State = PvP_State_Type.State_Match_Friend;
				
				NetworkManager.instance.CreateConnect(ReceiveDone, ErrorDone, NetworkProcess.GetMatchUser, (byte)(State - PvP_State_Type.State_Match_Quick), PvPInfos[SelList]._user_id, PvPInfos[SelList]._gl_id, PvPInfos[SelList]._slot_num);
				CreateConnectPopup(StringManager.instance.GetString(StringNum.Request_UserData));
			} else {
				CreateSelectPopup();
			}
			break;
		}
	}

	// Battle Button
	public void BattleButton() {
		// Works out the ticket count, then asks to buy tickets if too few are held, asks to use
		// them otherwise, or confirms directly when none are needed.
		SFXManager.instance.PlaySound((int)SFXList.SFX_Select);
		UseTicketCnt = 0;
		
		// A friend in the party costs tickets that scale with its level: 1 + CurrentLevel / 5 with
		// integer division.
		Character ch = MyInfo.instance.GetPartyFriend();
		if(ch != null) {
			// Example: a friend at CurrentLevel 12 costs 1 + 12/5 = 3; at level 4 it costs 1.
			UseTicketCnt = 1+ ch.CurrentLevel/5;
		}
		
		// A challenge costs one more ticket on top of any friend cost, so it always needs at least
		// 1; with the level-12 friend it needs 4.
		if(State == PvP_State_Type.State_Match_Challenge) {
			UseTicketCnt++;
			
			int cnt = MyInfo.instance.GetBundleCount(200);
			if(cnt < UseTicketCnt) {
				CreateBuySelectTicketPopup(cnt, UseTicketCnt);
			}
			else {
				CreateUseSelectTicketPopup(cnt, UseTicketCnt);
			}
		}
		else if(UseTicketCnt>0) {
			// Item 200's held count is compared with the need; holding 2 against a need of 3 opens
			// the purchase prompt.
			int cnt = MyInfo.instance.GetBundleCount(200);
			if(cnt < UseTicketCnt) {
				CreateBuySelectTicketPopup(cnt, UseTicketCnt);
			}
			else {
				CreateUseSelectTicketPopup(cnt, UseTicketCnt);
			}
			
		} else {

			// With no friend and no challenge, no ticket is involved and the match is confirmed at
			// once.
			NetworkManager.instance.CreateConnect(ReceiveDone, ErrorDone, NetworkProcess.GetMatchUserConfirm);
			
			State	= PvP_State_Type.State_Match_Start;
			CreateConnectPopup(StringManager.instance.GetString(StringNum.Request_Start));
		}
	}

	/// <summary>
	/// The last row is the "More" button, which is removed before the next page is requested so
	/// SetUserList's row count matches the entries already shown.
	/// </summary>
	public void MoreButton() {
		SFXManager.instance.PlaySound((int)SFXList.SFX_Select);
		switch (State) {
		case PvP_State_Type.State_Select_Ranker_List:
			// The next ranker page is requested for the same SelGrade.
			List_Ranker.RemoveItem(List_Ranker.Count-1,true);
			ConnectGradeList();
			break;
		case PvP_State_Type.State_Select_Friend_List:
			List_Friend.RemoveItem(List_Friend.Count-1,true);
			ConnectFriendList();
			break;
		}
	}

	#endregion

	#region CALLBACK_FUNCTIONS

	/// <summary>
	/// Returns to match selection with the menu and next buttons active.
	/// </summary>
	private void Event_End_Match_In() {
		BGPopup.active		= false;
		Button_Menu.SetActiveRecursively(true);
		Button_Next.SetActiveRecursively(true);
		State			 	= PvP_State_Type.State_Select_Match;
	}
	
	/// <summary>
	/// Continues the flow started by a match button and branches on the State it set.
	/// </summary>
	public void Event_End_Match_Out() {
		BGPopup.active		= false;
		// The backdrop is cleared first; each case then starts the step for the chosen match kind.
		switch (State) {
		case PvP_State_Type.State_Match_Quick:
			// A quick match sends offset 0 with empty user fields and a final 0, whereas the
			// choice path sends the typed ID and 1.
			NetworkManager.instance.CreateConnect(ReceiveDone, ErrorDone, NetworkProcess.GetMatchUser, (byte)(State - PvP_State_Type.State_Match_Quick), string.Empty, string.Empty, (byte)0);
			CreateConnectPopup(StringManager.instance.GetString(StringNum.Request_UserData));
			break;
		case PvP_State_Type.State_Select_Grade:
			animation.Play("ani_select_grade_in");		
			break;			
		case PvP_State_Type.State_Match_Choice:
			CreateInputPopup(StringManager.instance.GetString(StringNum.Head_Input_ID), StringManager.instance.GetString(StringNum.Input_UserID));
			break;
		}
	}

	/// <summary>
	/// Restores match selection, the same way Event_End_Match_In does.
	/// </summary>
	public void Event_End_Party_Match_In() {
		BGPopup.active		= false;
		Button_Menu.SetActiveRecursively(true);
		Button_Next.SetActiveRecursively(true);
		State			 	= PvP_State_Type.State_Select_Match;
	}

	
	/// <summary>
	/// Only the friend path sends a request here; other states do nothing.
	/// </summary>
	public void Event_End_Party_Match_Out() {
		switch (State) {
		case PvP_State_Type.State_Select_Friend_List:
			// The page number is set to 1 before the first friend list request, while the ranker
			// path uses 0.
			NetworkManager.instance._listPageNum	= 1;
			ConnectFriendList();
			break;
		default:
			break;
		}
	}


	/// <summary>
	/// Starts the VS effect once the opponent panel is shown.
	/// </summary>
	public void Event_End_Opposite_In() {
		BGPopup.active		= false;
		Effect_VS.SetActiveRecursively(true);
		Effect_VS.GetComponent<PvP_Effect>().Play();
	}
	
	/// <summary>
	/// Clears the opponent, then restores the screen State has already been moved back to.
	/// </summary>
	public void Event_End_Opposite_Out() {
		// Release the Opponent character
		ReleaseOpppsite();
		
		// List states bring back the list that was scaled to zero and re-lay out its rows.
		switch (State) {
		case PvP_State_Type.State_Select_Match:
			animation.Play("ani_match_in");
			break;
		case PvP_State_Type.State_Select_Grade:
			animation.Play("ani_select_grade_in");		
			break;
		case PvP_State_Type.State_Select_Ranker_List:
			BGPopup.active		= false;
			List_Ranker.transform.localScale 	= new Vector3(1.0f, 1.0f, 1);
			List_Ranker.PositionItems();
			Button_Back.SetActiveRecursively(true);
			Button_Next.SetActiveRecursively(true);
			break;
		case PvP_State_Type.State_Select_Friend_List:
			BGPopup.active		= false;
			List_Friend.transform.localScale 	= new Vector3(1.0f, 1.0f, 1);
			List_Friend.PositionItems();
			Button_Back.SetActiveRecursively(true);
			Button_Next.SetActiveRecursively(true);
			break;


		}
	}
	
	/// <summary>
	/// Re-enables Back so the user can leave grade selection.
	/// </summary>
	public void Event_End_Select_Grade_In() {
		BGPopup.active		= false;
		Button_Back.SetActiveRecursively(true);
	}
	/// <summary>
	/// Either returns to the match panel or, once a grade was picked, fetches the first ranker
	/// page.
	/// </summary>
	public void Event_End_Select_Grade_Out() {
		BGPopup.active		= false;
		switch (State) {
		case PvP_State_Type.State_Select_Match:
			animation.Play("ani_match_in");
			
			break;
		case PvP_State_Type.State_Select_Ranker_List:
			// The page number is reset to 0 so the ranker fetch starts from the beginning.
			NetworkManager.instance._listPageNum	= 0;
			ConnectGradeList();			
			break;
		}
	}
	
	/// <summary>
	/// Mirrors Event_End_Select_Grade_In for the party grade panel.
	/// </summary>
	public void Event_End_Party_Grade_In() {
		BGPopup.active		= false;
		Button_Back.SetActiveRecursively(true);
	}
	/// <summary>
	/// Same branching as Event_End_Select_Grade_Out, including the page reset before the first
	/// ranker fetch.
	/// </summary>
	public void Event_End_Party_Grade_Out() {
		BGPopup.active		= false;
		switch (State) {
		case PvP_State_Type.State_Select_Match:
			animation.Play("ani_match_in");
			
			break;
		case PvP_State_Type.State_Select_Ranker_List:
			NetworkManager.instance._listPageNum	= 0;
			ConnectGradeList();			
			break;
		}
	}

	/// <summary>
	/// Resets to match selection with the menu and next buttons active.
	/// </summary>
	public void Event_End_Info_In() {
		BGPopup.active		= false;
		Button_Menu.SetActiveRecursively(true);
		Button_Next.SetActiveRecursively(true);
		State			 	= PvP_State_Type.State_Select_Match;
	}

	/// <summary>
	/// Starts the VS effect for challenge and friend matches, the same way Event_End_Opposite_In
	/// does.
	/// </summary>
	public void Event_End_All_In() {
		BGPopup.active		= false;
		Effect_VS.SetActiveRecursively(true);
		Effect_VS.GetComponent<PvP_Effect>().Play();
	}	
	
	/// <summary>
	/// Clears the opponent and puts back whichever list was scaled to zero when the match began.
	/// </summary>
	public void Event_End_All_Out() {
		BGPopup.active		= false;
		// Release the Opponent character
		ReleaseOpppsite();

		// Any state other than the ranker list restores the friend list.
		if(State==PvP_State_Type.State_Select_Ranker_List) {
			List_Ranker.gameObject.transform.localScale = new Vector3(1, 1, 1);
		}
		else {
			List_Friend.gameObject.transform.localScale = new Vector3(1, 1, 1);
		}
		Button_Back.SetActiveRecursively(true);
		Button_Next.SetActiveRecursively(true);
	}

	#endregion

	#region CALL DONE FUNCTIONS
	/// <summary>
	/// Success callback for every request on this screen: cash and friend-add replies are told
	/// apart by the last process, and all other replies by State.
	/// </summary>
	public void ReceiveDone() {
		// Cash purchases update the shown cash, then either add an Etc backpack and save the slot,
		// or only record the spend.
		if(NetworkManager.instance._lastProcess == NetworkProcess.CashIndex) {
			SFXManager.instance.Play(4, false);
			MyInfo.instance.Cash			= (uint)NetworkManager.instance._cashInfo;
			_GoldCash.Refresh();
			
			if(NetworkManager.instance._use_cash_type == UseCashType.Use_Inven){
				// Add the inventory
				AddBackPack();
				ALVIVEXPlayerPrefs.instance.Save(MyInfo.instance.SlotNum);
			}else {
				StatisticsInfo.instance.Use_Cash_Etc(NetworkManager.instance._useCashVal);
			}
			
			InputManager.instance.Locked = false;
			
			
		}
		else if(NetworkManager.instance._lastProcess == NetworkProcess.PutMatchUser) {
			// A successful friend add only shows the confirmation popup.
			CreateAddFriendPopup();
		}
		else {
			// For matching states, both panels are refreshed from the reply before the reveal clip
			// plays.
			switch (State) {
			case PvP_State_Type.State_Match_Quick:
			case PvP_State_Type.State_Match_Challenge:
			case PvP_State_Type.State_Match_Choice:
			case PvP_State_Type.State_Match_Friend:
				SetMyInfo();
				SetUserInfo();
				BGPopup.active		= false;
				// Quick and choice reveal only the opponent panel; challenge and friend use
				// ani_all_in.
				if(State == PvP_State_Type.State_Match_Quick || State == PvP_State_Type.State_Match_Choice) {
					animation.Play("ani_opposite_in");
				}
				else {
					animation.Play("ani_all_in");
				}
				break;
			case PvP_State_Type.State_Select_Ranker_List:
				// An empty reply shows the no-list popup, and its dismissal calls ResetState.
				if(PvPInfos.Count <= 0) {
					CreateNoListPopup(StringManager.instance.GetString(StringNum.Head_Ranker_List), StringManager.instance.GetString(StringNum.No_RankingList));
				}
				else {
					List_Ranker.gameObject.SetActiveRecursively(true);
					SetMyInfo();
					SetRankerList();
					BGPopup.active		= false;
				}
				break;
			case PvP_State_Type.State_Select_Friend_List:
				if(PvPInfos.Count <= 0) {
					CreateNoListPopup(StringManager.instance.GetString(StringNum.Head_Friend_List), StringManager.instance.GetString(StringNum.No_FriendList));
				}
				else {
					List_Friend.gameObject.SetActiveRecursively(true);
					SetFriendList();
					BGPopup.active		= false;
				}
				break;
				
			case PvP_State_Type.State_Match_Start:
				// A challenge always charges 1 ticket of item 200 plus the friend cost; other
				// matches charge only the friend cost, which can be 0.
				if(SelMatch == PvP_Match_Type.Match_Challenge) {
					int cnt = MyInfo.instance.GetBundleCount(200);
					int useticket = 1;
					Character ch = MyInfo.instance.GetPartyFriend();
					if(ch != null) {
						// Example: a friend with _currentLevel 7 adds 1 + 7/5 = 2, so a challenge
						// uses 3.
						useticket += 1+ ch._currentLevel /5;
					}
					MyInfo.instance.UseItem(200, useticket);

					ALVIVEXPlayerPrefs.instance.Save(MyInfo.instance.SlotNum);
				}
				else {
					int useticket = 0;
					
					Character ch = MyInfo.instance.GetPartyFriend();
					if(ch != null) {
						useticket += 1+ ch._currentLevel /5;
					}
					MyInfo.instance.UseItem(200, useticket);
					ALVIVEXPlayerPrefs.instance.Save(MyInfo.instance.SlotNum);
				}
				
				// Lists and opponent objects are released before the PvP battle level loads, and
				// input stays locked during the load.
				ReleaseRankerList();
				ReleaseFriendList();
				ReleaseOpppsite();
				Ralratia.Utils.LoadLevelAsync("PlayPvP");
				InputManager.instance.Locked = true;
				break;
			}
			
		}
		// Closing the connect popup here lets Update resume processing on the next frame.
		Destroy(ConnectPopup);
		ConnectPopup	= null;
	}

	public void ErrorDone() {
		// Picks the popup from the reply code: the cash limit on a CashIndex request offers a cash
		// purchase, codes of -50 or below open the exception popup, and anything else shows a
		// plain network error.
		if(NetworkManager.instance._lastProcess == NetworkProcess.CashIndex && NetworkManager.instance._ack == (int)Network.PU_Packet.ACK_CASH_GOLD_LIMIT) {
			CreateBuyCashPopup();
		} else if( NetworkManager.instance._ack <= -50 ) {
			// Example: _ack of -50 gives the exception popup, while -49 falls through to the
			// network error popup.
			CreateExceptiionPopup( NetworkManager.instance.retMessage , NetworkManager.instance._exceptionExit);
		} else {
			CreateNetErrortPopup(NetworkManager.instance.retMessage);
		}
		
		Destroy(ConnectPopup);
		ConnectPopup	= null;
	}
	#endregion
	
	#region USING_UTIL
	/// <summary>
	/// Moves the character's existing UI object into the slot, choosing the friend instance for
	/// friend characters, instead of creating a new one.
	/// </summary>
	private GameObject RefreshModelCharacter(GameObject Slots, Character character, int index) {
		GameObject parent = Slots.transform.FindChild("Character").gameObject;
		// Previous children are detached, not destroyed, so a character object used before is not
		// removed with the slot.
		parent.transform.DetachChildren();
		
		GameObject obj;
		if(character.Friend) {
			obj = character.UIFriendInstance;
		}
		else {
			obj = character.UICharacterInstance;
		}
		obj.transform.parent		= parent.transform;
		obj.transform.localPosition = new Vector3(0, 20, 0);
		obj.transform.localScale	= new Vector3(0.8f, 0.8f, 1);
		
		return obj;
	}
	
	/// <summary>
	/// Same placement as RefreshModelCharacter, using the opponent's user instance: y 20 and scale
	/// 0.8.
	/// </summary>
	private GameObject RefreshModelUser(GameObject Slots, Character character, int index) {
		GameObject parent = Slots.transform.FindChild("Character").gameObject;
		parent.transform.DetachChildren();
		
		GameObject obj = character.UIUserInstance;
		obj.transform.parent		= parent.transform;
		obj.transform.localPosition = new Vector3(0, 20, 0);
		obj.transform.localScale	= new Vector3(0.8f, 0.8f, 1);
		
		return obj;
	}

	/// <summary>
	/// Pausing freezes time with timeScale 0; resuming restores MyInfo's current time scale.
	/// </summary>
	private void OnApplicationPause(bool pause) {
		if(pause)
		{
			Time.timeScale = 0;
		}
		else
		{
			Time.timeScale = MyInfo.instance.CurTimeScale;
			BGMManager.instance.Pause();
		}		
	}
	#endregion
}
