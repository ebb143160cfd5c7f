/*
 * Runs the party screen: a horizontally wrapping carousel of the player's characters, a row of
 * party slots, and panels for buying locked characters or equipment sets and for adding or
 * removing party members. Awake builds the carousel from MyInfo. Init and SetMenu reset selection
 * each time the screen opens, and Update does nothing until Init sets IsInit. A drag becomes a
 * decaying scroll (UpdateScroll) and then a sort (UpdateSort) that snaps the nearest character to
 * the center and selects it. Update polls the open modal popup and returns early so nothing runs
 * beneath it. Gold purchases finish locally; cash purchases complete in ReceiveDone or ErrorDone.
 */
using UnityEngine;
using System;
using System.Text;
using Ralratia;

public class Party : MonoBehaviour
{
	/// <summary>
	/// Speed floor for the fling phase. Once the decaying speed is clamped to this value, the next
	/// UpdateScroll frame ends scrolling and starts the sort.
	/// </summary>
	private const float MinScrollSpeed = 500f;
	/// <summary>
	/// Speed floor for the snap-to-center phase. UpdateSort never lets the speed decay below this
	/// magnitude, so the center character always reaches x = 0.
	/// </summary>
	private const float MinSortSpeed = 50f;
	
	/// <summary>
	/// Carousel models are scaled between StartScale (anywhere at or beyond one CenterWidth from
	/// center) and EndScale (exactly at center). UpdateScale interpolates between them.
	/// </summary>
	private const float StartScale = 1.5f;
	private const float EndScale = 1.7f;
	
	/// <summary>
	/// Same range as StartScale/EndScale, but for the "Level" child of each carousel entry, which
	/// shrinks twice as fast with distance.
	/// </summary>
	private const float StartScale_Level = 1f;
	private const float EndScale_Level = 1.3f;
	
	/// <summary>
	/// Party slot objects in display order. Slot i stands for MyInfo's party index i, so the array
	/// needs at least as many entries as the largest party.
	/// </summary>
	public GameObject[] PartySlots;
	/// <summary>
	/// Carousel entries, one per owned character index, found in the scene as
	/// "Character/&lt;Name&gt;". Each entry's name must match its model child, because UpdateScale
	/// and other code look the model up with FindChild(entry.name).
	/// </summary>
	public GameObject[] Characters;
	/// <summary>
	/// UI model instances parented under each carousel entry. They are destroyed in OnDestroy.
	/// </summary>
	public GameObject[] Models;
	
	/// <summary>
	/// Button_Buy looks: index 0 is used when buying is enabled and index 1 when it is disabled
	/// (see SetBuyButtonState).
	/// </summary>
	public Material[] Materials;
	
	public GameObject Button_Menu;
	public GameObject Button_Back;
	public GameObject Button_Buy;
	
	public GameObject BuyCharacter;
	public GameObject PartyCharacter;
	
	/// <summary>
	/// Gold/cash display. Its IAPPopup, while non-null, blocks all other input handling in Update.
	/// </summary>
	public GoldCash _GoldCash;
	
	public Menu Menu;
	
	#region Unity_Fields
	public GameObject SelectCircle;
	public GameObject SelectCharacter;
	public GameObject EquipSlotEffect;
	
	/// <summary>
	/// InfoBox holds two sub-panels, Info_Lock and Info_UnLock. They are shown or hidden by setting
	/// their scale to 1 or 0 rather than by deactivating them.
	/// </summary>
	public GameObject InfoBox;
	
	/// <summary>
	/// Shared dimming layer behind panels and popups. Code moves it along z so that it sits just
	/// behind whichever panel or popup is topmost.
	/// </summary>
	public GameObject DarkPopup;
	#endregion

	#region UI_Fileds
	public GameObject Popup_Global_Prefab;
	public GameObject Popup_Select_Buy_Prefab;
	public GameObject Popup_Selece_Equip_Prefab;
	public GameObject Popup_Select_Buy_Sell_Prefab;
	public GameObject Popup_Select_Buy_Sell_Equip_Prefab;
	public GameObject Popup_Connect_Prefab;
	public GameObject Popup_Excption_Prefab;
	public GameObject Popup_System_Prefab;
	public GameObject Popup_Exit_Prefab;
	
	public GameObject BuyCharacter_Basic_Model;
	public GameObject BuyCharacter_Basic_Cash;
	public GameObject BuyCharacter_Basic_Gold;
	public SpriteText BuyCharacter_Basic_Name;
	public SpriteNumber BuyCharacter_Basic_HP;
	public SpriteNumber BuyCharacter_Basic_DMG;
	public SpriteNumber BuyCharacter_Basic_DR;
	public SpriteNumber BuyCharacter_Basic_Level;
	
	public GameObject BuyCharacter_Premium_Model_Parent;
	public GameObject BuyCharacter_Premium_Cash;
	public GameObject BuyCharacter_Premium_Gold;
	public GameObject BuyCharacter_Premium_Enchant;
	public SpriteText BuyCharacter_Premium_Name;
	public SpriteNumber BuyCharacter_Premium_HP;
	public SpriteNumber BuyCharacter_Premium_DMG;
	public SpriteNumber BuyCharacter_Premium_DR;
	public SpriteNumber BuyCharacter_Premium_Level;
	/// <summary>
	/// Instance created from SelCharacter.UICharacterInstance when the buy panel opens. Opening the
	/// panel again, BackButton, UnLockCharacter and OnDestroy each destroy it.
	/// </summary>
	private GameObject BuyCharacter_Premium_Model;
	
	public GameObject PartyCharacter_Party_Model_Parent;
	public GameObject PartyCharacter_Button_Equip;
	public GameObject PartyCharacter_Font_Equip_Ko;
	public GameObject PartyCharacter_Font_Equip_En;
	public GameObject PartyCharacter_Font_Equip_Ja;
	public GameObject PartyCharacter_Font_Equip_Cn;
	public GameObject PartyCharacter_Font_Equip_Tw;
	public GameObject PartyCharacter_Button_Release;
	public GameObject PartyCharacter_Font_Release_Ko;
	public GameObject PartyCharacter_Font_Release_En;
	public GameObject PartyCharacter_Font_Release_Ja;
	public GameObject PartyCharacter_Font_Release_Cn;
	public GameObject PartyCharacter_Font_Release_Tw;
	public SpriteText PartyCharacter_Character_Name;
	public SpriteNumber PartyCharacter_HP;
	public SpriteNumber PartyCharacter_DMG;
	public SpriteNumber PartyCharacter_DR;
	public SpriteNumber PartyCharacter_Level;
	/// <summary>
	/// Model shown in the party panel. A new one is created on every PartyButton and destroyed when
	/// the panel closes.
	/// </summary>
	private GameObject PartyCharacter_Model;
	public GameObject PartyCharacter_Set_Model;
	public GameObject PartyCharacter_Set_Cash;
	public GameObject PartyCharacter_Set_Gold;
	public GameObject PartyCharacter_Set_DMGUp;
	public GameObject PartyCharacter_Set_DRUp;
	public GameObject PartyCharacter_Set_Enchant;
	public SpriteText PartyCharacter_Set_Head;
	public SpriteText PartyCharacter_Set_Name;
	public SpriteNumber PartyCharacter_Set_HP;
	public SpriteNumber PartyCharacter_Set_DMG;
	public SpriteNumber PartyCharacter_Set_DR;
	
	/// <summary>
	/// Each popup field below is non-null only while that popup exists. Update checks them in a
	/// fixed order and handles only the first non-null one per frame.
	/// </summary>
	private GameObject CashBuySelectPopup;
	private GameObject GoldBuySelectPopup;
	private GameObject BuySelectPopup;
	private GameObject EquipSelectPopup;
	private GameObject BuyEquipSelectPopup;
	private GameObject BuySelectBagPopup;
	private GameObject MaxBagPopup;
	/// <summary>
	/// While non-null, Update returns at once, which freezes all input handling. ReceiveDone and
	/// ErrorDone destroy it and clear it.
	/// </summary>
	private GameObject ConnectPopup;
	private GameObject NetErrorPopup;
	private GameObject ExcptionPopup;
	private GameObject SelectReleaseFriendPopup;
	private GameObject DisableEquipPopup;
	private GameObject CharacterInfoPopup;
	private GameObject SetInfoPopup;
	private GameObject SystemPopup;
	private GameObject ExitPopup;
	
	public GameObject Info_Character_Name;
	private GameObject Info_Lock;
	private GameObject Info_UnLock;
	#endregion
	
	/// <summary>
	/// Horizontal spacing between neighbouring carousel entries. All scroll, wrap and scale math is
	/// in multiples of it.
	/// </summary>
	public float CenterWidth;
	/// <summary>
	/// TouchTimer measures time since the last drag step, which gives the fling speed. ScrollTimer
	/// measures the frame time during the scroll and sort phases and is restarted after every step.
	/// </summary>
	private Timer TouchTimer;
	private Timer ScrollTimer;
	
	/// <summary>
	/// DownPos is the touch position at the previous move step. FirstPos is where the touch began,
	/// and TouchUp uses it to tell taps in the carousel band (y between -180 and 180) from taps on
	/// the party slots above it.
	/// </summary>
	private Vector3 DownPos;
	private Vector3 FirstPos;
	private float DownTime;
	/// <summary>
	/// Carousel velocity in units per second. A positive value moves entries toward +x.
	/// </summary>
	private float SpeedX;
	
	/// <summary>
	/// Wrap bounds for entry x positions. Entries that move past MaxScrollX + CenterWidth or below
	/// MinScrollX - CenterWidth jump to the other end, so the ring's period is characterCount ×
	/// CenterWidth.
	/// </summary>
	private float MaxScrollX;
	private float MinScrollX;
	
	/// <summary>
	/// Down is set after a valid touch-down. Move is set once the drag passes 20 units
	/// horizontally. Scroll and Sort mark the two animated phases; while either is set, touches are
	/// ignored.
	/// </summary>
	private bool Down;
	private bool Move;
	private bool Scroll;
	private bool Sort;
	
	/// <summary>
	/// Index of a carousel model whose animation should stop as soon as it reaches "ani_idle", or
	/// -1 for none. SetDisableSelect sets it and Update consumes it.
	/// </summary>
	private int AniModelNum;
	
	/// <summary>
	/// SelCharacterNum is the confirmed selection and is -1 while the carousel moves.
	/// CenterCharacterNum is the entry currently closest to center and is tracked during drags and
	/// scrolls.
	/// </summary>
	private int SelCharacterNum;
	private int CenterCharacterNum;
	
	/// <summary>
	/// Selected party slot index, or -1 when no slot highlight is shown.
	/// </summary>
	private int SelSlotNum;
	
	/// <summary>
	/// Length of the most recent drag step. TouchUp divides it by the time of that step to get the
	/// fling speed.
	/// </summary>
	private float Distance;
	
	/// <summary>
	/// BuyCharacterNum indexes the character price list; 0 is the basic offer and 1 and up are
	/// premium offers. BuySetNum indexes the equipment sets for the selected class.
	/// </summary>
	private int BuyCharacterNum;
	private int BuySetNum;
	
	private Character SelCharacter;
	private CharacterPrice CharacterPrice_Basic;
	private CharacterPrice CharacterPrice_Premium;
	private CharacterPrice SetPrice;
	/// <summary>
	/// Backpack type chosen by CheckInven for expansion. AddInven uses it once the cash purchase
	/// succeeds.
	/// </summary>
	private MyInfo.InventoryType BuyInven;
	
	
	private bool IsBuyCharacter;
	private bool IsPartyCharacter;
	/// <summary>
	/// Remembers whether the pending cash set purchase should be equipped (true) or only added to
	/// the inventory. ReceiveDone reads it.
	/// </summary>
	private bool IsSetEquuip;
	private bool IsInit;
		
	//Init
	void Awake()
	{
		// IsInit stays false until Init runs, so Update does nothing during the first frames.
		IsInit = false;
		CenterCharacterNum = 0;
		Info_Lock = InfoBox.transform.FindChild("Info_Lock").gameObject;
		Info_UnLock = InfoBox.transform.FindChild("Info_UnLock").gameObject;
		
		Vector3 seletPos;
		string searchName;
		GameObject name;
		GameObject obj;
		GameObject level, levelNumber, gaugeMeter, lockIcon;
		

		// A party friend is counted in CharacterCount but gets no carousel entry, so the arrays
		// are one shorter.
		int characterCount = MyInfo.instance.CharacterCount;
		if( null != MyInfo.instance.GetPartyFriend() )
		{
			characterCount--;
		}
		
		// Example: CenterWidth 200 and 10 characters give MinScrollX = -800 and MaxScrollX = 9×200
		// - 800 = 1000. Entries then live in [-1000, 1200), a ring of period 2000.
		MinScrollX = -CenterWidth * 4;
		MaxScrollX = (characterCount - 1) * CenterWidth + MinScrollX;
		
		Characters = new GameObject[characterCount];
		Models = new GameObject[characterCount];
		for (int i = 0; i < characterCount; ++i)
		{
			SelCharacter = MyInfo.instance.GetCharacter(i);
			// Friend characters are skipped and their array slots are left unset.
			if( SelCharacter.Friend )
			{
				continue;
			}
			
			
			searchName = SelCharacter.Name;
			string path = string.Format("Character/{0}",searchName);
			name = GameObject.Find(path);
			Characters[i] = name;
			
			// The model is parented under its carousel entry and renamed to the character name, so
			// that FindChild(entry.name) locates it later.
			obj = SelCharacter.UICharacterInstance;
			obj.transform.parent = name.transform;
			obj.transform.localPosition = new Vector3(0,-90,0);
			obj.transform.localScale = new Vector3(1,1,1);
			obj.name = searchName;
			Models[i] = obj;
			
			if(i == SelCharacterNum)
			{
				obj.animation.Play();
			}
			
			// For Archer models, the "arrow" and "Weapon001" parts are hidden on every UI instance
			// in this class.
			if( SelCharacter.ID == ClassType.Archer )
			{
				obj.GetComponentInChildren<Costume>().HidePart("arrow");
				obj.GetComponentInChildren<Costume>().HidePart("Weapon001");
			}
			
			level = name.transform.FindChild("Level").gameObject;
			levelNumber = name.transform.FindChild("Level/LevelNumber").gameObject;
			gaugeMeter = name.transform.FindChild("EXP/Gauge").gameObject;
			
			// Unlocked characters show a one-based level (CurrentLevel is zero-based) and an EXP
			// gauge whose x scale is Exp / CurrentExpInfo. At level 99 or higher the gauge is
			// empty.
			if( SelCharacter.Locked == false )
			{
				levelNumber.GetComponent<SpriteNumber>().Number = SelCharacter.CurrentLevel +  1;
				levelNumber.GetComponent<SpriteNumber>().Refresh();
				
				lockIcon = name.transform.FindChild("Lock_Icon").gameObject;
				lockIcon.SetActiveRecursively(false);
				
				float ration;
				if( SelCharacter._currentLevel >= 99 )
				{
					ration = 0;
				}
				else
				{
					ration = (float)SelCharacter.Exp / (float)SelCharacter.CurrentExpInfo;
				}
				
				gaugeMeter.transform.localScale = new Vector3(ration,1,1);
			}
			else
			{
				levelNumber.GetComponent<SpriteNumber>().Number = 1;
				levelNumber.GetComponent<SpriteNumber>().Refresh();
				
				GameObject exp = name.transform.FindChild("EXP").gameObject;
				exp.SetActiveRecursively(false);
				gaugeMeter.SetActiveRecursively(false);
			}

			SetBuyButtonState(false);
			
			// Initial layout relative to the center entry, wrapped into the ring. With
			// CenterCharacterNum 0, CenterWidth 200 and 10 entries, i = 6 gives 1200, which wraps
			// to -800, so entries 6 through 9 sit left of center.
			seletPos = Characters[i].transform.localPosition;
			seletPos.x = -CenterWidth * CenterCharacterNum + i * CenterWidth;
			if( seletPos.x >= MaxScrollX + CenterWidth )
			{
				seletPos.x = MinScrollX + ( seletPos.x - ( MaxScrollX + CenterWidth ) );
			}
			else if( seletPos.x < MinScrollX - CenterWidth )
			{
				seletPos.x = MaxScrollX + ( seletPos.x - ( MinScrollX - CenterWidth ) );
			}
			Characters[i].transform.localPosition = seletPos;
			UpdateScale(name, seletPos);
		}
	}
	
	void Start()
	{
		TouchTimer = new Timer();
		ScrollTimer = new Timer();
	}
	
	public void Init()
	{
		// Clears selection visuals and both panels. Setting BuyCharacter and PartyCharacter scale
		// to 0 hides them while leaving them active.
		SetBuyButtonState(false);
		EquipSlotEffect.SetActiveRecursively(false);

		// SelSlotNum is reset to -1 first because SetSlotSelect returns without doing anything
		// when asked for the slot that is already selected.
		SelSlotNum = -1;
		SelCharacterNum = CenterCharacterNum;
		SelCharacter = MyInfo.instance.GetCharacter(SelCharacterNum);
		
		SelectCircle.SetActiveRecursively(true);	
		
		// If the centered character is in the party, its slot is highlighted without animation.
		// Otherwise the slot highlight is hidden.
		int partyNum = MyInfo.instance.GetPartyNum(MyInfo.instance.GetCharacter(SelCharacterNum).ID);
		if( partyNum >= 0 )
		{
			SetSlotSelect(partyNum, false);
			SelSlotNum = partyNum;
		}
		else
		{
			SelectCharacter.SetActiveRecursively(false);
		}
		
		BuyCharacter.transform.localScale = new Vector3(0,0,1);
		PartyCharacter.transform.localScale = new Vector3(0,0,1);
		Button_Back.SetActiveRecursively(false);
		
		DarkPopup.active = false;
		
		IsInit = true;
	}
	
	/// <summary>
	/// Entry point when this menu is shown. Init must run first because UpdateInfo and
	/// RefreshPartyIcons use the SelCharacter that Init sets.
	/// </summary>
	public void SetMenu()
	{
		Init();
		
		// Clears the reference only. The popup object itself is not destroyed here.
		if( BuySelectPopup != null )
			BuySelectPopup = null;
		
		Move = false;
		Scroll = false;
		Sort = false;
		Down = false;
		IsBuyCharacter = false;
		IsPartyCharacter = false;
		
		AniModelNum = -1;
		
		UpdateInfo(SelCharacter);
		
		RefreshPartyIcons();
		
		// Unlocks input that the previous screen or a popup may have locked.
		InputManager.instance.Locked = false;
	
		BGMManager.instance.Play((int)BGMList.BGM_Menu, true);
	}
		
	#region GameObject_Manager
	void OnDestroy()
	{
		GameObject obj;
		// Destroys every carousel model plus the buy, party and set preview models. The basic and
		// set preview objects are destroyed without a null check.
		for (int i = Models.Length - 1; i >= 0; --i)
		{
			obj = Models[i];
			Destroy(obj);
			obj = null;
		}
		
		if(BuyCharacter_Premium_Model != null)
		{
			Destroy(BuyCharacter_Premium_Model);
			BuyCharacter_Premium_Model = null;
		}
		
		if(PartyCharacter_Model != null)
		{
			Destroy(PartyCharacter_Model);
			PartyCharacter_Model = null;
		}
		Destroy(BuyCharacter_Basic_Model);
		BuyCharacter_Basic_Model = null;
		
		Destroy(PartyCharacter_Set_Model);
		PartyCharacter_Set_Model = null;
	}
	#endregion
	
	void Update()
	{
		// Nothing runs until Init has run. BattleButton, MenuButton and the exit confirmation
		// clear IsInit to stop updates when leaving this menu.
		if(IsInit == false) return;
		
		#region Connect
		// A pending network request freezes the screen. The network callbacks remove this popup.
		if( ConnectPopup != null )
			return;
		#endregion
		
		#region Exit
		// Exit confirmation: a Result of 0 sets the "SelectMenu" preference to 0, calls
		// Menu.SetMenu and stops updates. Any other result unlocks input. In both cases the popup
		// is destroyed once its Delete flag is set.
		if( null != ExitPopup )
		{
			if( ExitPopup.GetComponentInChildren<Popup_Global>().Delete )
			{
				if( 0 == (int)ExitPopup.GetComponentInChildren<Popup_Global>().Result )
				{
					PlayerPrefs.SetInt("SelectMenu", 0);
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
		#endregion
		
		#region KeyDown
		// Escape (the Android back key) is handled on key up. If a purchase popup is open, only
		// the no-socket case goes on to CreateExitPopup, which then cancels that purchase popup.
		if (Input.GetKeyUp(KeyCode.Escape))
		{
			if( null != _GoldCash.IAPPopup )
			{
				if(NetworkManager.instance._sock == null)
				CreateExitPopup();
			}						
			else if(Settings.instance._vendor == Vendor.Android)
			{
				// On Android, back acts as the Back or Menu button, but only when no modal popup
				// is open.
				if(null == _GoldCash.IAPPopup && null == CashBuySelectPopup && null == GoldBuySelectPopup && 
					null == NetErrorPopup && null == ExcptionPopup && null == EquipSelectPopup && 
					null == DisableEquipPopup && null == BuyEquipSelectPopup && null == MaxBagPopup && 
					null == BuySelectBagPopup && null == CharacterInfoPopup && null == SetInfoPopup && 
					null == SelectReleaseFriendPopup)
				{
					if( Button_Back.active )
					{
						BackButton();
					}
					else if( Button_Menu.active )
					{
						MenuButton();
					}
				}
			}
			else
			{
				CreateExitPopup();
			}
			
			return;
		}
		#endregion
		
		// While the in-app purchase popup is open, carousel and popup handling are suspended.
		if( null != _GoldCash.IAPPopup )
			return;
		
		#region Popups		
		// Handles "not enough cash, buy more?". Result 0 opens the IAP popup. Otherwise the open
		// buy or party panel goes back to z -20. The dim layer returns to z -15 either way.
		if(CashBuySelectPopup != null)
		{
			if(CashBuySelectPopup.GetComponentInChildren<Popup_Global>().Delete)
			{
				if( 0 == (int)CashBuySelectPopup.GetComponentInChildren<Popup_Global>().Result)
				{
					_GoldCash.CreateIAPPopup(BuyPriceType.Cash);
				}
				else
				{
					if(IsBuyCharacter)
					{
						BuyCharacter.transform.localPosition = new Vector3(0,0,-20);	
					}
					else if(IsPartyCharacter)
					{
						PartyCharacter.transform.localPosition = new Vector3(0,0,-20);
					}
				}
				DarkPopup.transform.localPosition = new Vector3(0,0,-15);
				
				Destroy(CashBuySelectPopup);
				CashBuySelectPopup = null;
			}
			return;
		}
		
		if(GoldBuySelectPopup != null)
		{
			if(GoldBuySelectPopup.GetComponentInChildren<Popup_Global>().Delete)
			{
				if( 0 == (int)GoldBuySelectPopup.GetComponentInChildren<Popup_Global>().Result)
				{
					_GoldCash.CreateIAPPopup(BuyPriceType.Gold);
				}
				else
				{
					if(IsBuyCharacter)
					{
						BuyCharacter.transform.localPosition = new Vector3(0,0,-20);	
					}
					else if(IsPartyCharacter)
					{
						PartyCharacter.transform.localPosition = new Vector3(0,0,-20);
					}
				}
				DarkPopup.transform.localPosition = new Vector3(0,0,-15);
				
				Destroy(GoldBuySelectPopup);
				GoldBuySelectPopup = null;
			}
			return;
		}

		// After a network error, the dim stays behind the open panel at z -5 if a panel is open;
		// otherwise the dim is hidden.
		if(NetErrorPopup != null)
		{
			if(NetErrorPopup.GetComponentInChildren<Popup_Global>().Delete)
			{
				if(IsBuyCharacter || IsPartyCharacter)
					DarkPopup.transform.localPosition = new Vector3(0,0,-5);
				else
					DarkPopup.active = false;
				
				Destroy(NetErrorPopup);
				NetErrorPopup = null;
			}
			return;
		}
		if(ExcptionPopup != null)
		{
			if(ExcptionPopup.GetComponentInChildren<Popup_Global>().Delete)
			{
				if(IsBuyCharacter || IsPartyCharacter)
					DarkPopup.transform.localPosition = new Vector3(0,0,-5);
				else
					DarkPopup.active = false;
				
	
				Destroy(ExcptionPopup);
				ExcptionPopup = null;
			}
			return;
		}

		// Handles the confirm popup shown when the party is full. Result 0 removes the last party
		// member (index PartyCount - 1) and then equips the selected character into the freed
		// slot.
		if( EquipSelectPopup != null )
		{
			if(EquipSelectPopup.GetComponentInChildren<Popup_Global>().Delete)
			{
				if( 0 == (int)EquipSelectPopup.GetComponentInChildren<Popup_Global>().Result)
				{
					MyInfo.instance.RemoveParty(MyInfo.instance.PartyCount-1);
					RefreshPartyIcons();
					EquipCharacter();
				}
				
				DarkPopup.active = false;

				Destroy(EquipSelectPopup);
				EquipSelectPopup = null;
				
				InputManager.instance.Locked = false;
			}
			return;
		}
		
		// Informational popup. Dismissing it only hides the dim and unlocks input.
		if(DisableEquipPopup != null)
		{
			if(DisableEquipPopup.GetComponentInChildren<Popup_Global>().Delete)
			{
				DarkPopup.active = false;

				Destroy(DisableEquipPopup);
				DisableEquipPopup = null;
				
				InputManager.instance.Locked = false;
			}
			return;
		}
		// Handles the confirm popup for buying a set. Cash sets are sent to the server and finish
		// in ReceiveDone. Gold sets are paid here, then equipped or added to the inventory
		// depending on the popup's Equip toggle, and then saved.
		if(BuyEquipSelectPopup != null)
		{
			if(BuyEquipSelectPopup.GetComponentInChildren<Popup_Global>().Delete)
			{
				if( 0 == (int)BuyEquipSelectPopup.GetComponentInChildren<Popup_Global>().Result)
				{
					if(SetPrice.PriceType == BuyPriceType.Cash)
					{
						// The popup's Equip value is stored because the cash result arrives later
						// in ReceiveDone.
						if( BuyEquipSelectPopup.GetComponentInChildren<Popup_Select_Buy_Sell_Equip>().Equip > 0)
						{
							IsSetEquuip = true;
						}
						else
						{
							IsSetEquuip = false;
						}
						
						NetworkManager.instance.CreateConnect(
							new NetworkManager.DoneDele(ReceiveDone), 
							new NetworkManager.ErrorDele(ErrorDone), 
							NetworkProcess.CashIndex, 
							UseCashType.Use_BuySetItem,
							SetPrice.Index);
	
						CreateConnectPopup(StringManager.instance.GetString(StringNum.Request_Buy_Item));
					}
					else
					{
						SFXManager.instance.PlaySound((int)SFXList.SFX_Trade);
						
						// Gold was already checked against the price in BuyCharacterSetButton
						// before this popup was shown.
						MyInfo.instance.Gold -= (uint)SetPrice.Price;
						_GoldCash.Refresh();
						
						if( BuyEquipSelectPopup.GetComponentInChildren<Popup_Select_Buy_Sell_Equip>().Equip > 0)
						{
							SetEquip();
							CreateSystemPopup(StringManager.instance.GetString(StringNum.System_Equip));
						}
						else
						{
							SetBuy();
							CreateSystemPopup(StringManager.instance.GetString(StringNum.System_Buy));
						}
						ALVIVEXPlayerPrefs.instance.Save(MyInfo.instance.SlotNum);
					}
				}

				Destroy(BuyEquipSelectPopup);
				BuyEquipSelectPopup = null;
			}
			return;
		}
		if(MaxBagPopup != null)
		{
			if(MaxBagPopup.GetComponentInChildren<Popup_Global>().Delete)
			{
				DarkPopup.active = false;
				
				Destroy(MaxBagPopup);
				MaxBagPopup = null;
			}
			return;
		}
		
		// Handles the popup offering a backpack expansion for cash. Result 0 requests the purchase
		// of the item at CashValues[1], and AddInven runs when ReceiveDone succeeds.
		if(BuySelectBagPopup != null)
		{
			if(BuySelectBagPopup.GetComponentInChildren<Popup_Global>().Delete)
			{
				if(0 == (int)BuySelectBagPopup.GetComponentInChildren<Popup_Global>().Result)
				{
					NetworkManager.instance.CreateConnect(
							new NetworkManager.DoneDele(ReceiveDone), 
							new NetworkManager.ErrorDele(ErrorDone), 
							NetworkProcess.CashIndex, 
							UseCashType.Use_Inven, 
							ItemManager.instance.CashValues[1].Index);
	
					CreateConnectPopup(StringManager.instance.GetString(StringNum.Request_Buy_Item));
				}
				else
				{
					DarkPopup.active = false;
				}
				
			
				Destroy(BuySelectBagPopup);
				BuySelectBagPopup = null;
			}
			return;
		}
		
		if( CharacterInfoPopup != null )
		{
			if( CharacterInfoPopup.GetComponentInChildren<Popup_Global>().Delete )
			{
				Destroy(CharacterInfoPopup);
				CharacterInfoPopup = null;
			}
			return;
		}
		
		if( SetInfoPopup != null )
		{
			if( SetInfoPopup.GetComponentInChildren<Popup_Global>().Delete )
			{
				Destroy(SetInfoPopup);
				SetInfoPopup = null;
			}
			return;
		}
		// Handles the confirm popup for releasing the friend. Result 0 removes the friend,
		// refreshes the slot icons and clears the slot selection.
		if( SelectReleaseFriendPopup != null )
		{
			if(SelectReleaseFriendPopup.GetComponentInChildren<Popup_Global>().Delete)
			{
				if( 0 == (int)SelectReleaseFriendPopup.GetComponentInChildren<Popup_Global>().Result)
				{
					MyInfo.instance.RemoveFriend();
					RefreshPartyIcons();
					SelectCharacter.SetActiveRecursively(false);
					SelSlotNum = -1;
				}
				
				DarkPopup.active = false;

				Destroy(SelectReleaseFriendPopup);
				SelectReleaseFriendPopup = null;
				
				InputManager.instance.Locked = false;
			}
			return;
		}
		#endregion
		
		#region DarkPopup
			// No popup is open at this point. The dim is hidden unless the buy panel is active, in
			// which case it stays just behind the panel.
			if(null == _GoldCash.IAPPopup )
			{
					if(BuyCharacter.active == false)
						DarkPopup.active = false;
					else
						DarkPopup.transform.localPosition = new Vector3(0,0,-5);
			}
		#endregion
		
		#region Scroll
			if(Scroll)
			{
				UpdateScroll();
			}
			else if(Sort)
			{
				UpdateSort();
			}
		#endregion
		
		#region CharacterModel
			// Stops a model that was deselected mid-animation once it has returned to idle (see
			// SetDisableSelect).
			if(AniModelNum >= 0)
			{
				GameObject model = Characters[AniModelNum].transform.FindChild(Characters[AniModelNum].name).gameObject;
				
				if(model.animation.IsPlaying("ani_idle"))
				{
					model.animation.Stop();
					AniModelNum = -1;
				}
			}
		#endregion
		
		#region Locker
			// Every frame that reaches this point with no popup open releases the input lock. A
			// lock set by a popup therefore lasts only as long as that popup makes Update return
			// early.
			if(InputManager.instance.Locked)
			{
				InputManager.instance.Locked = false;
			}
		#endregion
	}

	#region Touch
	public void TouchDown(int fingerId, InputManager.TouchInfo touch)
	{
		// Touches are ignored while the carousel animates or while a panel is open.
		if(Scroll || Sort || IsBuyCharacter || IsPartyCharacter)
			return;
		
		DownPos = FirstPos = touch._position;
		SpeedX = 0.0f;
		Down = true;
		TouchTimer.Start();
	}

	public void TouchMove(int fingerId, InputManager.TouchInfo touch)
	{
		// Drags outside the carousel band (y from -180 to 180) are ignored.
		if( -180.0f > touch._position.y || touch._position.y > 180.0f)
			return;
		
		if(Scroll || Sort || Down == false || IsBuyCharacter || IsPartyCharacter)
			return;

		// A drag becomes a move once it is at least 20 units away horizontally from where it
		// began. The selection is cleared at that moment, so SelCharacterNum is -1 for the rest of
		// the drag.
		if(Move == false)
		{
			if(Mathf.Abs( touch._position.x-FirstPos.x ) >= 20.0f )
			{
				Move = true;
				
				SetDisableSelect();
			}
			else
				SpeedX = 0.0f;
		}
		else
		{
			UpdateMove(touch);
		}
		// Records the last step length and restarts TouchTimer, so that TouchUp's speed reflects
		// only the final step, not the whole drag.
		Distance = Vector3.Distance(touch._position, DownPos);
		DownPos = touch._position;
		TouchTimer.Restart();
	}

	public void TouchUp(int fingerId, InputManager.TouchInfo touch)
	{
		if(Scroll || Sort || Down == false || IsBuyCharacter || IsPartyCharacter)
			return;
		
		if (Move)
		{
			Move = false;
			
			
			// Fling speed is the last step length divided by the time since that step. The sign
			// comes from the overall drag direction relative to FirstPos.
			SpeedX = Distance / TouchTimer.CurrentTime;

			if(touch._position.x < FirstPos.x)
				SpeedX *= -1;
			
			InitScroll();
		}
		else
		{
			if( -180.0f <= FirstPos.y && FirstPos.y < 180.0f )
			{
				// A tap in the carousel band is tested against each entry's collider. A tap on the
				// already selected entry opens a panel; a tap on any other entry scrolls it to
				// center.
				for(int i = 0; i < Characters.Length; i++)
				{
					if(RayCast(Characters[i].collider, InputManager.instance.GetRay( fingerId ) ) )
					{
						if( i == SelCharacterNum )
						{
							Character character = MyInfo.instance.GetPartyFriend();
							int num = MyInfo.instance.GetPartyIndexFromID(Characters[i].name);
							
							// Locked characters open the buy panel. Unlocked characters not in the
							// party open the party panel. Party members open it only while the
							// party has more than one member, so the last member can't be
							// released.
							if( MyInfo.instance.GetCharacter(i).Locked )
							{
								CharacterButton();
							}
							else
							{
								if( num < 0 )
								{
									PartyButton();
								}
								else if( null != character )
								{
									if( MyInfo.instance.PartyCount > 1 )
									{
										PartyButton();
									}
								}
								else
								{
									if( MyInfo.instance.PartyCount > 1 )
									{
										PartyButton();
									}
								}
							}
						}
						else
						{
							DownPos = touch._position;
							// The speed is set so the scroll starts in proportion to the entry's
							// offset. Example: an entry at x = 200 with CenterWidth 200 gives
							// SpeedX = -2500, moving the ring left.
							SpeedX = -Characters[i].transform.localPosition.x * 2500.0f / CenterWidth;
							InitScroll();
						}
						return;
					}
				}
			}
			else if( FirstPos.y > 180.0f )
			{
				// A tap above the carousel band is tested against the occupied party slots only.
				for(int i = 0; i < MyInfo.instance.PartyCount; i++)
				{
					if(RayCast(PartySlots[i].collider, InputManager.instance.GetRay( fingerId ) ) )
					{
						if(SelSlotNum == i)
						{
							Character character = MyInfo.instance.GetPartyFriend();
							// Re-tapping the selected slot acts only while the party has more than
							// one non-friend member (more than 1 without a friend, more than 2
							// with one). A friend slot offers release; any other slot opens the
							// party panel.
							if( ( null == character && MyInfo.instance.PartyCount > 1 ) ||
								( null != character && MyInfo.instance.PartyCount > 2 ) )
							{
								if( MyInfo.instance.GetPartyCharacter(i).Friend )
								{
									CreateSelectReleaseFriendPopup();
								}
								else
								{
									PartyButton();
								}
							}
						}
						else if( SelSlotNum != i )
						{
							// A friend has no carousel entry, so only the highlight moves. It uses
							// z -5, while SetSlotSelect uses -3.
							if( MyInfo.instance.GetPartyCharacter(i).Friend )
							{
								SelSlotNum = i;
								SelectCharacter.SetActiveRecursively(true);
								Vector3 pos = PartySlots[i].transform.localPosition;
								pos.z = -5;
								SelectCharacter.transform.localPosition = pos;
							}
							else
							{
								// For a regular member, the carousel scrolls to that character by
								// matching the entry's name, and the slot is selected with
								// animation.
								for(int j = 0; j < Characters.Length; j++)
								{
									if( MyInfo.instance.GetPartyCharacter(i).Name == Characters[j].name )
									{
										SpeedX = -Characters[j].transform.localPosition.x * 2500.0f / CenterWidth;
										InitScroll();
										break;
									}
								}
								
								SetSlotSelect(i, true);
							}
						}
						break;
					}
				}
			}
		}
	}

	public void TouchCancel(int fingerId, InputManager.TouchInfo touch)
	{
		// An interrupted drag continues as a scroll using the last SpeedX.
		if(Move)
		{
			InitScroll();
		}
	}
	#endregion
	
	#region Update_Methods
	/// <summary>
	/// Shifts every entry by the touch's horizontal step and wraps entries that leave the ring. The
	/// wrap test runs only in the direction of travel.
	/// </summary>
	private void UpdateMove(InputManager.TouchInfo touch)
	{
		Vector3 seletPos;
		float Distance = touch._position.x - DownPos.x;
		for(int i = 0; i < Characters.Length; ++i)
		{
			seletPos = Characters[i].transform.localPosition;
			seletPos.x += Distance;
			
			if( Distance > 0 && seletPos.x >= MaxScrollX + CenterWidth )
			{
				seletPos.x = MinScrollX + ( seletPos.x - ( MaxScrollX + CenterWidth ) );
			}
			else if( Distance < 0 && seletPos.x < MinScrollX - CenterWidth )
			{
				seletPos.x = MaxScrollX + ( seletPos.x - ( MinScrollX - CenterWidth ) );
			}
			
			Characters[i].transform.localPosition = seletPos;
			
			// An entry that crosses into the band next to center from the trailing side becomes
			// CenterCharacterNum. With CenterWidth 200 and a rightward move, that band is -150 < x
			// ≤ 0.
			if( Distance > 0 && 0 >= seletPos.x && seletPos.x > -CenterWidth + 50 ||
				Distance < 0 && 0 <= seletPos.x && seletPos.x <= CenterWidth - 50 ) 
			{
				CenterCharacterNum = i;
			}
			
			UpdateScale(Characters[i], seletPos);
		}
	}
	
	/// <summary>
	/// Switches from drag to the free scroll phase. ScrollTimer measures each frame's elapsed time
	/// from here on.
	/// </summary>
	private void InitScroll()
	{
		Down = false;
		Move = false;
		Scroll = true;

		ScrollTimer.Start();
		TouchTimer.Stop();
		
		SetDisableSelect();
	}
	
	private void UpdateScroll()
	{
		// Skips the first call, when no time has passed yet.
		if(ScrollTimer.CurrentTime <= 0.0f)
			return;
	
		Vector3 seletPos;
		
		float Distance = 0.0f;
		
		// Moves by speed × elapsed time, then restarts the timer so the next frame measures only
		// its own interval.
		Distance = SpeedX * ScrollTimer.CurrentTime;
		
		ScrollTimer.Restart();
		
		for(int i = 0; i < Characters.Length; ++i)
		{
			seletPos = Characters[i].transform.localPosition;
			seletPos.x += Distance;
			
			if( SpeedX > 0 && seletPos.x >= MaxScrollX + CenterWidth )
			{
				seletPos.x = MinScrollX + ( seletPos.x - ( MaxScrollX + CenterWidth ) );
			}
			else if( SpeedX < 0 && seletPos.x < MinScrollX - CenterWidth )
			{
				seletPos.x = MaxScrollX + ( seletPos.x - ( MinScrollX - CenterWidth ) );
			}
			
			Characters[i].transform.localPosition = seletPos;
			
			if( Distance > 0 && 0 >= seletPos.x && seletPos.x > -CenterWidth + 50 ||
				Distance < 0 && 0 <= seletPos.x && seletPos.x <= CenterWidth - 50 ) 
			{
				CenterCharacterNum = i;
			}
				
			UpdateScale(Characters[i], seletPos);
		}
		
		// Decay is SpeedX - 10 × SpeedX × dt. At dt = 0.016 that is a factor of 0.84 per frame.
		// The value is clamped at ±500, and the frame after it reaches the floor the scroll stops
		// and the sort begins.
		if(SpeedX < -MinScrollSpeed)
		{
			SpeedX = Mathf.Min(SpeedX - Distance*10, -MinScrollSpeed);
		}
		else if(SpeedX > MinScrollSpeed)
		{
			SpeedX = Mathf.Max(SpeedX - Distance*10, MinScrollSpeed);
		}
		else
		{
			Scroll = false;
			InitSort();
		}
	}
	
	private void InitSort()
	{
		Sort = true;
		// The sort speed is the negated world x of the center entry, with magnitude at least 1, so
		// it points toward x = 0. An entry exactly at 0 gets speed 0.
		if(Characters[CenterCharacterNum].transform.position.x < 0)
		{
			SpeedX = Mathf.Max(-Characters[CenterCharacterNum].transform.position.x, 1);
		}
		else if(Characters[CenterCharacterNum].transform.position.x > 0)
		{
			SpeedX = Mathf.Min(-Characters[CenterCharacterNum].transform.position.x, -1);
		}
		else
		{
			SpeedX = 0;
		}
	
		ScrollTimer.Restart();
	}
	
	/// <summary>
	/// Moves the center entry toward x = 0 at 5 × SpeedX per second and moves the other entries by
	/// the same step. When the entry arrives, it is snapped, selected and its info is shown, and
	/// the others are laid out exactly around it.
	/// </summary>
	private void UpdateSort()
	{
		Vector3 seletPos;
		
		// Party slot of the centering character, or a negative value when it is not in the party.
		// Its slot is highlighted on arrival.
		int isChange = MyInfo.instance.GetPartyNum(Characters[CenterCharacterNum].name);
		float Distance = SpeedX * 5 * ScrollTimer.CurrentTime;
		
		ScrollTimer.Restart();

		seletPos = Characters[CenterCharacterNum].transform.localPosition;
		seletPos.x += Distance;
		UpdateScale(Characters[CenterCharacterNum], seletPos);

		// Arrival means the entry is within 2 units of center on its approach side. Moving right
		// (SpeedX > 0) that is x > -2; moving left it is x < 2.
		if( SpeedX > 0 && -2 < seletPos.x || SpeedX <= 0 && 2 > seletPos.x)
		{
			if( SpeedX > 0 && -MinSortSpeed < seletPos.x )
			{
				Distance -= seletPos.x;
			}
			if( SpeedX <= 0 && MinSortSpeed > seletPos.x )
			{
				Distance -= seletPos.x;
			}

			seletPos.x = 0.0f;
			Sort = false;
			ScrollTimer.Stop();
			// The centered entry becomes the confirmed selection, which the button handlers and
			// the panels rely on.
			SelCharacterNum = CenterCharacterNum;
			
			SelectCircle.SetActiveRecursively(true);	
			SelectCircle.animation.Play(AnimationPlayMode.Mix);
			
			SelCharacter = MyInfo.instance.GetCharacter(SelCharacterNum);
	
			GameObject model = Characters[SelCharacterNum].transform.FindChild(Characters[SelCharacterNum].name).gameObject;
			
			Info_Character_Name.transform.localScale = new Vector3(1,1,1);
			
			if( SelCharacter.Locked == false )
			{
				Info_UnLock.transform.localScale = new Vector3(1,1,1);
				
				// A party member plays an attack animation and then idles, and its slot is
				// highlighted. Other characters just idle with no slot highlight.
				if(isChange >= 0)
				{
					SetSlotSelect(isChange, true);
					SelSlotNum = isChange;
					
					model.animation.Play("ani_attack");
					model.animation.PlayQueued("ani_idle");
				}
				else
				{
					SelectCharacter.SetActiveRecursively(false);
					SelSlotNum = -1;
					
					model.animation.Play("ani_idle");
				}
				
				SetBuyButtonState(false);
			}
			else
			{
				Info_Lock.transform.localScale = new Vector3(1,1,1);
				SetBuyButtonState(true);
				
				model.animation.Play("ani_idle");
			}

			UpdateInfo(SelCharacter);
			
			// Plays a side-specific animation on the carousel's parent, chosen by the final
			// approach direction.
			if(SpeedX > 0)
			{
				Characters[CenterCharacterNum].transform.parent.animation.Play("ani_left");
			}
			else
			{
				Characters[CenterCharacterNum].transform.parent.animation.Play("ani_right");
			}

			SFXManager.instance.PlaySound((int)SFXList.SFX_Move);
		}
		
		Characters[CenterCharacterNum].transform.localPosition = seletPos;
		

		
		for(int i = 0; i < Characters.Length; ++i)
		{
			if( i == CenterCharacterNum) continue;
			
			seletPos = Characters[i].transform.localPosition;

			// After arrival, every other entry is placed at (i - center) × CenterWidth and
			// wrapped. Example: center 8 with 10 entries and CenterWidth 200 puts entry 0 at
			// -1600, which wraps to 400, two steps right.
			if(Sort == false)
			{
				seletPos.x = -CenterWidth * CenterCharacterNum + i * CenterWidth;
				
				if( seletPos.x >= MaxScrollX + CenterWidth )
				{
					seletPos.x = MinScrollX + ( seletPos.x - ( MaxScrollX + CenterWidth ) );
				}
				else if( seletPos.x < MinScrollX - CenterWidth )
				{
					seletPos.x = MaxScrollX + ( seletPos.x - ( MinScrollX - CenterWidth ) );
				}
				
			}
			else
			{
				seletPos.x += Distance;									
			}
			
			Characters[i].transform.localPosition = seletPos;
			UpdateScale(Characters[i], seletPos);
		}
		
		// Sort speed decays by the step distance each frame but never below 50 in magnitude, so
		// the entry always reaches center.
		if(SpeedX < -MinSortSpeed)
		{
			SpeedX = Mathf.Min(SpeedX-Distance, -MinSortSpeed);
		}
		else if(SpeedX > MinSortSpeed)
		{
			SpeedX = Mathf.Max(SpeedX-Distance, MinSortSpeed);
		}
	}
	
	/// <summary>
	/// Scales the entry's model and its "Level" child by distance from center. Model: 1.7 - 0.001 ×
	/// |x|, at least 1.5; x = 100 gives 1.6. Level: 1.3 - 0.002 × |x|, at least 1.0; x = 100 gives
	/// 1.1. At |x| ≥ CenterWidth both use the minimum.
	/// </summary>
	private void UpdateScale(GameObject character, Vector3 pos)
	{
		Vector3 scale;
		GameObject model = character.transform.FindChild(character.name).gameObject;
		scale = model.transform.localScale;
		if( Mathf.Abs(pos.x) < CenterWidth )
		{
			scale.x = EndScale - Mathf.Abs(pos.x) * 0.001f;
			scale.x = Mathf.Max(scale.x, StartScale);
			scale.y = scale.x;
		}
		else
		{
			scale.x = StartScale;
			scale.y = StartScale;
		}
		
		model.transform.localScale = scale;

		GameObject level = character.transform.FindChild("Level").gameObject;
		scale = level.transform.localScale;
		if( Mathf.Abs(pos.x) < CenterWidth )
		{
			scale.x = EndScale_Level - Mathf.Abs(pos.x) * 0.002f;
			scale.x = Mathf.Max(scale.x, StartScale_Level );
			scale.y = scale.x;
		}
		else
		{
			scale.x = StartScale_Level;
			scale.y = StartScale_Level;
		}
		
		level.transform.localScale = scale;
	}
	
	
	//SetCharacter
	private void UpdateInfo(Character character)
	{
		// Both Chinese language settings use the NameCN text; every other language uses Name.
		if(Settings.instance._lenguage == Lengauge.CHN ||
			Settings.instance._lenguage == Lengauge.TWN)
		{
			Info_Character_Name.GetComponent<SpriteText>().Text = character.NameCN;	
		}
		else
		{
			Info_Character_Name.GetComponent<SpriteText>().Text = character.Name;
		}
		
		// Locked characters show the lock panel with the description text. Unlocked characters
		// show the stat panel, plus the "Equip" marker when they are in the party.
		if(character.Locked)
		{
			Info_Lock.transform.localScale = new Vector3(1,1,1);	
			
			GameObject charInfo = Info_Lock.transform.FindChild("Text_Info").gameObject;	
			charInfo.GetComponent<SpriteText>().Text = character.Script;	
			
			Info_UnLock.transform.localScale = new Vector3(0,0,1);				
		}
		else
		{
			Info_UnLock.transform.localScale = new Vector3(1,1,1);
			
			GameObject equip = Info_UnLock.transform.FindChild("Equip").gameObject;	
			equip.SetActiveRecursively(false);
			
			if(MyInfo.instance.GetPartyNum(character.ID) >= 0)
			{
				equip.SetActiveRecursively(true);
			}
			else
			{
				equip.SetActiveRecursively(false);
			}

			int hp = character.HP;
			GameObject hpObj = Info_UnLock.transform.FindChild("HP/Number").gameObject;	
			SpriteNumber hpNum = hpObj.GetComponent<SpriteNumber>();
			hpNum.Number = hp;
			hpNum.Refresh();
			
			int dmg = character.DMG;
			GameObject dmgNum = Info_UnLock.transform.FindChild("DMG/Number").gameObject;	
			SpriteNumber dmgObj = dmgNum.GetComponent<SpriteNumber>();
			dmgObj.Number = dmg;
			dmgObj.Refresh();
			
			int dr = character.DR;
			GameObject drObj = Info_UnLock.transform.FindChild("DR/Number").gameObject;	
			SpriteNumber drNum = drObj.GetComponent<SpriteNumber>();
			drNum.Number = dr;
			drNum.Refresh();
			
			Info_Lock.transform.localScale = new Vector3(0,0,1);
		}
	}
	
	/// <summary>
	/// Fills the premium offer panel for CharacterPrice_Premium. HP is the class value at the
	/// offer's level. DMG adds the weapon's DMG. DR adds helmet and armor DR, and the shield's DR
	/// only when the class can use shields.
	/// </summary>
	private void UpdateBuyCharacterInfo()
	{
		// The enchant badge is hidden for offers without enchantment. It is never re-shown here.
		if( CharacterPrice_Premium.Enchant <= 0 )
		{
			BuyCharacter_Premium_Enchant.SetActiveRecursively(false);
		}
		
		EquipItem equip;
		
		int hp = SelCharacter.GetHP(CharacterPrice_Premium.Level);
		BuyCharacter_Premium_HP.Number = hp;
		BuyCharacter_Premium_HP.Refresh();
		
		int dmg = SelCharacter.GetDMG(CharacterPrice_Premium.Level);
		equip = ItemManager.instance.GetItem(CharacterPrice_Premium.WeaponID) as EquipItem;
		dmg += equip.DMG;
		BuyCharacter_Premium_DMG.Number = dmg;
		BuyCharacter_Premium_DMG.Refresh();
		
		int dr = SelCharacter.GetDR(CharacterPrice_Premium.Level);
		equip = ItemManager.instance.GetItem(CharacterPrice_Premium.HelmetID) as EquipItem;
		dr += equip.DR;
		equip = ItemManager.instance.GetItem(CharacterPrice_Premium.ArmorID) as EquipItem;
		dr += equip.DR;
		if(SelCharacter.UsableShield)
		{
		equip = ItemManager.instance.GetItem(CharacterPrice_Premium.ShieldID) as EquipItem;
		dr += equip.DR;
		}
		BuyCharacter_Premium_DR.Number = dr;
		BuyCharacter_Premium_DR.Refresh();
		
		if(CharacterPrice_Premium.PriceType == BuyPriceType.Cash)
		{
			BuyCharacter_Premium_Cash.SetActiveRecursively(true);
			BuyCharacter_Premium_Gold.SetActiveRecursively(false);
			
			SpriteNumber buy = BuyCharacter_Premium_Cash.transform.FindChild("Number").GetComponent<SpriteNumber>();
			// The price number is first refreshed with -1, the value SetDisableSelect also writes
			// when it clears stats, and then with the real price.
			buy.Number = -1;
			buy.Refresh();
			buy.Number = CharacterPrice_Premium.Price;
			buy.Refresh();
		}
		else
		{
			BuyCharacter_Premium_Cash.SetActiveRecursively(false);
			BuyCharacter_Premium_Gold.SetActiveRecursively(true);
			
			SpriteNumber buy = BuyCharacter_Premium_Gold.transform.FindChild("Number").GetComponent<SpriteNumber>();
			buy.Number = -1;
			buy.Refresh();
			buy.Number = CharacterPrice_Premium.Price;
			buy.Refresh();
		}
		
		BuyCharacter_Premium_Level.Number = CharacterPrice_Premium.Level;
		BuyCharacter_Premium_Level.Refresh();
		
		// Dresses the premium preview in the offer's items. BuyCharacter_Premium_Model must
		// already exist (SetCharacterBuyInfo creates it).
		ApplyCostume(BuyCharacter_Premium_Model.GetComponent<Costume>(), CharacterPrice_Premium);
	}
	
	/// <summary>
	/// Shows the selected character's current stats. CurrentLevel is zero-based, so one is added
	/// for display.
	/// </summary>
	private void UpdateCharacterPartyInfo()
	{
		int hp = SelCharacter.HP;
		PartyCharacter_HP.Number = hp;
		PartyCharacter_HP.Refresh();
		
		int dmg = SelCharacter.DMG;
		PartyCharacter_DMG.Number = dmg;
		PartyCharacter_DMG.Refresh();
		
		int dr = SelCharacter.DR;
		PartyCharacter_DR.Number = dr;
		PartyCharacter_DR.Refresh();
		
		PartyCharacter_Level.Number = SelCharacter.CurrentLevel + 1;
		PartyCharacter_Level.Refresh();
	}
	
	/// <summary>
	/// Fills the set offer panel for SetPrice. Item stats are scaled by the set's enchant level,
	/// and the up arrows compare against the party panel's current values. UpdateCharacterPartyInfo
	/// must therefore run first.
	/// </summary>
	private void UpdateSetInfo()
	{
		if( SetPrice.Enchant <= 0 )
		{
			PartyCharacter_Set_Enchant.SetActiveRecursively(false);
		}
		
		PartyCharacter_Set_Name.Text = SetPrice.Name;
		EquipItem equip;
		
		int hp = SelCharacter.HP;
		PartyCharacter_Set_HP.Number = hp;
		PartyCharacter_Set_HP.Refresh();
		
		int dmg = SelCharacter.GetDMG(SelCharacter.CurrentLevel);
		equip = ItemManager.instance.GetItem(SetPrice.WeaponID) as EquipItem;
		dmg += equip.GetDMG(SetPrice.Enchant);
		PartyCharacter_Set_DMG.Number = dmg;
		PartyCharacter_Set_DMG.Refresh();
		
		if(dmg > PartyCharacter_DMG.Number)
		{
			PartyCharacter_Set_DMGUp.SetActiveRecursively(true);	
		}
		else
		{
			PartyCharacter_Set_DMGUp.SetActiveRecursively(false);	
		}
		
		int dr = SelCharacter.GetDR(SelCharacter.CurrentLevel);
		equip = ItemManager.instance.GetItem(SetPrice.HelmetID) as EquipItem;
		dr += equip.GetDR(SetPrice.Enchant);
		equip = ItemManager.instance.GetItem(SetPrice.ArmorID) as EquipItem;
		dr += equip.GetDR(SetPrice.Enchant);
		if(SelCharacter.UsableShield)
		{
		equip = ItemManager.instance.GetItem(SetPrice.ShieldID) as EquipItem;
		dr += equip.GetDR(SetPrice.Enchant);
		}
		PartyCharacter_Set_DR.Number = dr;
		PartyCharacter_Set_DR.Refresh();
		if(dr > PartyCharacter_DR.Number)
		{
			PartyCharacter_Set_DRUp.SetActiveRecursively(true);	
		}
		else
		{
			PartyCharacter_Set_DRUp.SetActiveRecursively(false);	
		}
		
		if(SetPrice.PriceType == BuyPriceType.Cash)
		{
			PartyCharacter_Set_Cash.SetActiveRecursively(true);
			PartyCharacter_Set_Gold.SetActiveRecursively(false);
			
			SpriteNumber cash = PartyCharacter_Set_Cash.transform.FindChild("Number").GetComponent<SpriteNumber>();
			cash.Number = -1;
			cash.Refresh();
			cash.Number = SetPrice.Price;
			cash.Refresh();
		}
		else
		{
			PartyCharacter_Set_Cash.SetActiveRecursively(false);
			PartyCharacter_Set_Gold.SetActiveRecursively(true);		
			
			SpriteNumber gold = PartyCharacter_Set_Gold.transform.FindChild("Number").GetComponent<SpriteNumber>();
			gold.Number = -1;
			gold.Refresh();
			gold.Number = SetPrice.Price;
			gold.Refresh();
		}
		
		string material = null;
		// The preview image is loaded from "Characters/Image/<Name>/<BuySetNum>". Barbarian and
		// TempleKnight get their own position and scale.
		material = string.Format("Characters/Image/{0}/" + BuySetNum, SelCharacter.Name);
		PartyCharacter_Set_Model.renderer.sharedMaterial = Resources.Load(material) as Material;
		
		if( SelCharacter.ID == ClassType.Barbarian || SelCharacter.ID == ClassType.TempleKnight )
		{
			PartyCharacter_Set_Model.transform.localPosition = new Vector3(15, 110, -1);
			PartyCharacter_Set_Model.transform.localScale = new Vector3(EndScale, EndScale, 1);
		}
		else
		{
			PartyCharacter_Set_Model.transform.localPosition = new Vector3(0, 105, -1);
			PartyCharacter_Set_Model.transform.localScale = new Vector3(1.6f, 1.6f, 1);			
		}
	}

	/// <summary>
	/// Completes a purchase of a locked character. It unlocks the entry and sets the level from the
	/// price (stored zero-based, shown one-based). It then equips and enchants the price's items,
	/// dresses the model and saves the character. Finally it closes the buy panel and shows the new
	/// stats.
	/// </summary>
	private void UnLockCharacter(GameObject character, CharacterPrice price)
	{
		GameObject lockIcon = character.transform.FindChild("Lock_Icon").gameObject;
		lockIcon.SetActiveRecursively(false);
		
		GameObject exp = character.transform.FindChild("EXP").gameObject;
		exp.SetActiveRecursively(true);
		
		GameObject gaugeMeter = character.transform.FindChild("EXP/Gauge").gameObject;
		gaugeMeter.SetActiveRecursively(true);
		float ration = 0;
		gaugeMeter.transform.localScale = new Vector3(ration,1,1);
		
		// The carousel model is the child named after its entry. The Archer parts are hidden again
		// after the unlock.
		GameObject obj = character.transform.FindChild(character.name).gameObject;
		obj.animation.Play("ani_idle");
		if( SelCharacter.ID == ClassType.Archer )
		{
			obj.GetComponentInChildren<Costume>().HidePart("arrow");
			obj.GetComponentInChildren<Costume>().HidePart("Weapon001");
		}
		SelCharacter.Locked = false;
		SelCharacter.CurrentLevel = price.Level-1;
		GameObject level = character.transform.FindChild("Level/LevelNumber").gameObject;
		level.SetActiveRecursively(true);
		
		level.GetComponent<SpriteNumber>().Number = price.Level;
		SpriteNumber number = level.GetComponent<SpriteNumber>();
		number.Refresh();
		
		EquipItem item;
		// Items are equipped only if found. The enchant level is written to the item object that
		// ItemManager returns.
		item= ItemManager.instance.GetItem(price.HelmetID) as EquipItem;
		if( item != null )
		{
			SelCharacter.ChangeSlotItem(ItemSlotType.Helmet, item, true);
			item.EnchantLV = price.Enchant;	
		}
		item = ItemManager.instance.GetItem(price.ArmorID) as EquipItem;
		if( item != null )
		{
			SelCharacter.ChangeSlotItem(ItemSlotType.Armor, item, true);
			item.EnchantLV = price.Enchant;
		}
		item = ItemManager.instance.GetItem(price.WeaponID) as EquipItem;
		if( item != null )
		{
			SelCharacter.ChangeSlotItem(ItemSlotType.Weapon, item, true);
			item.EnchantLV = price.Enchant;
		}
		if(SelCharacter.UsableShield)
		{
		item = ItemManager.instance.GetItem(price.ShieldID) as EquipItem;
		if( item != null )
		{
			SelCharacter.ChangeSlotItem(ItemSlotType.Shield, item, true);
			item.EnchantLV = price.Enchant;
		}
		}
		
		ApplyCostume(obj.GetComponent<Costume>(), price);
		
		MyInfo.instance.SaveCharacterData(SelCharacter);
		
		SetBuyButtonState(false);
		
		Destroy(BuyCharacter_Premium_Model);
		
		IsBuyCharacter = false;
		BuyCharacter.transform.localScale = new Vector3(0,0,1);
		DarkPopup.active = false;
		
		Info_Lock.transform.localScale = new Vector3(0,0,1);
		Info_UnLock.transform.localScale = new Vector3(1,1,1);
		
		GameObject equip = Info_UnLock.transform.FindChild("Equip").gameObject;	

		int hp;

		hp = SelCharacter.HP;
		GameObject hpObj = Info_UnLock.transform.FindChild("HP/Number").gameObject;	
		SpriteNumber hpNum = hpObj.GetComponent<SpriteNumber>();
		hpNum.Number = hp;
		hpNum.Refresh();
		
		int dmg = SelCharacter.DMG;
		GameObject dmgNum = Info_UnLock.transform.FindChild("DMG/Number").gameObject;	
		SpriteNumber dmgObj = dmgNum.GetComponent<SpriteNumber>();
		dmgObj.Number = dmg;
		dmgObj.Refresh();
		
		int dr = SelCharacter.DR;
		GameObject drObj = Info_UnLock.transform.FindChild("DR/Number").gameObject;	
		SpriteNumber drNum = drObj.GetComponent<SpriteNumber>();
		drNum.Number = dr;
		drNum.Refresh();

		// The character's new level is passed to the statistics call, narrowed to a byte.
		StatisticsInfo.instance.CharacterOpen( SelCharacter.ID, (byte)SelCharacter.CurrentLevel );

		Button_Back.SetActiveRecursively(false);
		Button_Menu.SetActiveRecursively(true);
	}
	
	
	
	/// <summary>
	/// Clears all selection state when the carousel starts moving. It blanks the name and the stats
	/// (writing -1) and hides both info panels, the selection circle and the slot highlight, and
	/// disables the buy button.
	/// </summary>
	private void SetDisableSelect()
	{
		SelectCharacter.SetActiveRecursively(false);
		SelSlotNum = -1;
		
		Info_Character_Name.GetComponent<SpriteText>().Text = string.Empty;	
			
		GameObject charInfo = Info_Lock.transform.FindChild("Text_Info").gameObject;	
		charInfo.GetComponent<SpriteText>().Text = string.Empty;	
		
		Info_Lock.transform.localScale = new Vector3(0,0,1);				
		
		SpriteNumber statNum;
		statNum = Info_UnLock.transform.FindChild("HP/Number").GetComponent<SpriteNumber>();
		statNum.Number = -1;
		statNum.Refresh();
		statNum = Info_UnLock.transform.FindChild("DMG/Number").GetComponent<SpriteNumber>();
		statNum.Number = -1;
		statNum.Refresh();
		statNum = Info_UnLock.transform.FindChild("DR/Number").GetComponent<SpriteNumber>();
		statNum.Number = -1;
		statNum.Refresh();
		Info_UnLock.transform.localScale = new Vector3(0,0,1);				
		
		SelectCircle.SetActiveRecursively(false);

		SetBuyButtonState(false);
		
		// If the deselected model isn't idling (it may be mid-attack), it is handed to Update
		// through AniModelNum to be stopped once it reaches idle.
		if(SelCharacterNum >= 0)
		{
			GameObject model = Characters[SelCharacterNum].transform.FindChild(Characters[SelCharacterNum].name).gameObject;
			if(model.animation.IsPlaying("ani_idle"))
			{
				model.animation.Stop();
			}
			else
			{
				AniModelNum = SelCharacterNum;	
			}
		}
			
		
		// SelCharacterNum stays -1 until UpdateSort confirms a new center. Code that indexes
		// Characters with it runs only when no scroll or sort is active.
		SelCharacterNum = -1;
	}
	
	/// <summary>
	/// Moves the highlight onto slot num at z -3, optionally replaying its animation. A request for
	/// the already selected slot does nothing.
	/// </summary>
	private void SetSlotSelect(int num, bool ani)
	{
		if( SelSlotNum == num )
			return;
		
		SelectCharacter.SetActiveRecursively(true);
		if(ani)
			SelectCharacter.animation.Play(AnimationPlayMode.Mix);

		Vector3 pos = PartySlots[num].transform.localPosition;
		pos.z = -3;
		SelectCharacter.transform.localPosition = pos;
		SelSlotNum = num;
	}
	
	private void ActiveEquipEffect(Vector3 pos)
	{
		EquipSlotEffect.SetActiveRecursively(true);
		pos.z = -1;
		EquipSlotEffect.transform.localPosition = pos;
		EquipSlotEffect.animation.Play(AnimationPlayMode.Mix);
	}
	
	/// <summary>
	/// Hit test against a single collider, up to 2000 units along the touch ray.
	/// </summary>
	private bool RayCast(Collider collider, Ray ray)
	{
		RaycastHit hit;
		if(collider.Raycast(ray, out hit, 2000.0f))
		{
			return true;
		}
		return false;
	}
	
	public void SetBuyButtonState(bool val)
	{
		UIButton button = Button_Buy.transform.FindChild("Button_Buy").gameObject.GetComponent<UIButton>();
		GameObject icon = Button_Buy.transform.FindChild("Icon").gameObject;
		GameObject back = icon.transform.FindChild("Back").gameObject;
		if(val)
		{
			button.controlIsEnabled = true;
			button.renderer.sharedMaterial = Materials[0];
			icon.renderer.sharedMaterial = Materials[0];
			back.renderer.sharedMaterial = Materials[0];
			Button_Buy.animation.Play();
		}
		else
		{
			button.controlIsEnabled = false;
			button.renderer.sharedMaterial = Materials[1];
			Button_Buy.animation.Stop();
			icon.renderer.sharedMaterial = Materials[1];
			back.renderer.sharedMaterial = Materials[1];
		}
	}
		
	#endregion
	
	#region UI_Setting
	
	/// <summary>
	/// Opens the buy panel for the selected locked character. The basic offer (price index 0) is
	/// shown as an image with its stats and price. A fresh 3D model is created for the premium
	/// offer, and UpdateBuyCharacterInfo then fills in the premium details.
	/// </summary>
	private void SetCharacterBuyInfo()
	{
		BuyCharacter_Basic_Name.Text = SelCharacter.Name;

		CharacterPrice_Basic = CharacterManager.instance.GetCharacterPrice(SelCharacter.ID, 0);

		int hp = SelCharacter.GetHP(CharacterPrice_Basic.Level);
		BuyCharacter_Basic_HP.Number = hp;
		BuyCharacter_Basic_HP.Refresh();
		
		EquipItem equip;
		int dmg = SelCharacter.GetDMG(CharacterPrice_Basic.Level);
		equip = ItemManager.instance.GetItem(CharacterPrice_Basic.WeaponID) as EquipItem;
		dmg += equip.DMG;
		BuyCharacter_Basic_DMG.Number = dmg;
		BuyCharacter_Basic_DMG.Refresh();
		
		int dr = SelCharacter.GetDR(CharacterPrice_Basic.Level);
		equip = ItemManager.instance.GetItem(CharacterPrice_Basic.HelmetID) as EquipItem;
		dr += equip.DR;
		equip = ItemManager.instance.GetItem(CharacterPrice_Basic.ArmorID) as EquipItem;
		dr += equip.DR;
		if(SelCharacter.UsableShield)
		{
		equip = ItemManager.instance.GetItem(CharacterPrice_Basic.ShieldID) as EquipItem;
		dr += equip.DR;
		}
		BuyCharacter_Basic_DR.Number = dr;
		BuyCharacter_Basic_DR.Refresh();
			
		if(CharacterPrice_Basic.PriceType == BuyPriceType.Cash)
		{
			BuyCharacter_Basic_Cash.SetActiveRecursively(true);
			BuyCharacter_Basic_Gold.SetActiveRecursively(false);
			
			SpriteNumber buy = BuyCharacter_Basic_Cash.transform.FindChild("Number").GetComponent<SpriteNumber>();
			buy.Number = -1;
			buy.Refresh();
			buy.Number = CharacterPrice_Basic.Price;
			buy.Refresh();
		}
		else
		{
			BuyCharacter_Basic_Cash.SetActiveRecursively(false);
			BuyCharacter_Basic_Gold.SetActiveRecursively(true);
			
			SpriteNumber buy = BuyCharacter_Basic_Gold.transform.FindChild("Number").GetComponent<SpriteNumber>();
			buy.Number = -1;
			buy.Refresh();
			buy.Number = CharacterPrice_Basic.Price;
			buy.Refresh();
		}
		
		BuyCharacter_Basic_Level.Number = CharacterPrice_Basic.Level;
		BuyCharacter_Basic_Level.Refresh();
		
		BuyCharacter_Premium_Name.Text = StringManager.instance.GetString(StringNum.Head_Premium);
		
		
		string material = null;
		material = string.Format("Characters/Image/{0}/" + 0, SelCharacter.Name);
		BuyCharacter_Basic_Model.renderer.sharedMaterial = Resources.Load(material) as Material;
		
		if( SelCharacter.ID == ClassType.Barbarian || SelCharacter.ID == ClassType.TempleKnight )
		{
			BuyCharacter_Basic_Model.transform.localPosition = new Vector3(15, 110, -1);
			BuyCharacter_Basic_Model.transform.localScale = new Vector3(EndScale, EndScale, 1);
		}
		else
		{
			BuyCharacter_Basic_Model.transform.localPosition = new Vector3(0, 105, -1);
			BuyCharacter_Basic_Model.transform.localScale = new Vector3(1.6f, 1.6f, 1);			
		}

		// Any previous premium model is destroyed before a new instance is made, so only one
		// exists at a time.
		if(BuyCharacter_Premium_Model != null)
		{
			Destroy(BuyCharacter_Premium_Model);
			BuyCharacter_Premium_Model = null;
		}
		BuyCharacter_Premium_Model = SelCharacter.UICharacterInstance;
		BuyCharacter_Premium_Model.transform.parent = BuyCharacter_Premium_Model_Parent.transform;
		BuyCharacter_Premium_Model.transform.localPosition = new Vector3(0,0,-1);
		BuyCharacter_Premium_Model.transform.localScale = new Vector3(1.2f, 1.2f, 1);
		BuyCharacter_Premium_Model.animation.Play();
		
		if( SelCharacter.ID == ClassType.Archer )
		{
			BuyCharacter_Premium_Model.GetComponentInChildren<Costume>().HidePart("arrow");
			BuyCharacter_Premium_Model.GetComponentInChildren<Costume>().HidePart("Weapon001");
		}
		
		UpdateBuyCharacterInfo();
	}
	
	/// <summary>
	/// Opens the party panel: the name and current stats, a new 3D model, and the set currently
	/// chosen by BuySetNum.
	/// </summary>
	private void SetCharacterPartyInfo()
	{
		PartyCharacter_Character_Name.Text = SelCharacter.Name;
		
		UpdateCharacterPartyInfo();
		
		PartyCharacter_Set_Head.Text = StringManager.instance.GetString(StringNum.Head_Set);
		
		if(PartyCharacter_Model != null)
		{
			Destroy(PartyCharacter_Model);
			PartyCharacter_Model = null;
		}
		PartyCharacter_Model = SelCharacter.UICharacterInstance;
		PartyCharacter_Model.transform.parent = PartyCharacter_Party_Model_Parent.transform;
		PartyCharacter_Model.transform.localPosition = new Vector3(0,0,-1);
		PartyCharacter_Model.transform.localScale = new Vector3(1.2f, 1.2f, 1);
		PartyCharacter_Model.animation.Play();
		
		if( SelCharacter.ID == ClassType.Archer )
		{
			PartyCharacter_Model.GetComponentInChildren<Costume>().HidePart("arrow");
			PartyCharacter_Model.GetComponentInChildren<Costume>().HidePart("Weapon001");
		}
		
		UpdateSetInfo();
	}

	/// <summary>
	/// Applies a bought set to the selected character. For each slot, any item it replaces goes to
	/// the inventory, and the equip data is saved. The shield is included only for shield-using
	/// classes. Afterwards the icons are recaptured, the party model is dressed, and the panel
	/// stats are refreshed.
	/// </summary>
	private void SetEquip()
	{
		EquipItem item ;
		Item result;
		
		// The weapon is copied before its enchant level is set. The helmet, armor and shield below
		// are used as returned by ItemManager.
		item = ItemManager.instance.GetItem(SetPrice.WeaponID).Copy() as EquipItem;
		item.EnchantLV = SetPrice.Enchant;
		result = SelCharacter.ChangeSlotItem(ItemSlotType.Weapon, item, false);
		MyInfo.instance.SaveEquipItemData(SelCharacter, ItemSlotType.Weapon, item);
		if( null != result )
		{
			MyInfo.instance.AddItem(result);
		}
		
		item = ItemManager.instance.GetItem(SetPrice.HelmetID) as EquipItem;
		item.EnchantLV = SetPrice.Enchant;
		result =SelCharacter.ChangeSlotItem(ItemSlotType.Helmet, item, false);
		MyInfo.instance.SaveEquipItemData(SelCharacter, ItemSlotType.Helmet, item);
		if( null != result )
		{
			MyInfo.instance.AddItem(result);
		}
		
		item = ItemManager.instance.GetItem(SetPrice.ArmorID) as EquipItem;
		item.EnchantLV = SetPrice.Enchant;
		result =SelCharacter.ChangeSlotItem(ItemSlotType.Armor, item, false);
		MyInfo.instance.SaveEquipItemData(SelCharacter, ItemSlotType.Armor, item);
		if( null != result )
		{
			MyInfo.instance.AddItem(result);
		}
		
		if(SelCharacter.UsableShield)
		{
		item = ItemManager.instance.GetItem(SetPrice.ShieldID) as EquipItem;
		item.EnchantLV = SetPrice.Enchant;
		result =SelCharacter.ChangeSlotItem(ItemSlotType.Shield, item, false);
		MyInfo.instance.SaveEquipItemData(SelCharacter, ItemSlotType.Shield, item);
		if( null != result )
		{
			MyInfo.instance.AddItem(result);
		}
		}
		
		DynamicIconImageCapture.instance.Snapshot();
		
		ApplyCostume(PartyCharacter_Model.GetComponent<Costume>(), SetPrice);
		
		UpdateCharacterPartyInfo();
	}
	
	/// <summary>
	/// Adds every piece of the set to the inventory at the set's enchant level, without equipping
	/// anything.
	/// </summary>
	private void SetBuy()
	{
		EquipItem item;
		
		item = ItemManager.instance.GetItem(SetPrice.WeaponID) as EquipItem;
		item.EnchantLV = SetPrice.Enchant;
		MyInfo.instance.AddItem(item);
		
		item = ItemManager.instance.GetItem(SetPrice.HelmetID) as EquipItem;
		item.EnchantLV = SetPrice.Enchant;
		MyInfo.instance.AddItem(item);
		
		item = ItemManager.instance.GetItem(SetPrice.ArmorID) as EquipItem;
		item.EnchantLV = SetPrice.Enchant;
		MyInfo.instance.AddItem(item);
		
		if(SelCharacter.UsableShield)
		{
		item = ItemManager.instance.GetItem(SetPrice.ShieldID) as EquipItem;
		item.EnchantLV = SetPrice.Enchant;
		MyInfo.instance.AddItem(item);
		}
	}
	
	/// <summary>
	/// Checks the weapon, helmet, armor and shield backpacks in that order (shield only for shield
	/// users). At the first one with no free space, it shows the max-size popup if that bag's index
	/// is 10 or more, and otherwise offers an expansion and stores the bag type in BuyInven. It
	/// returns true only when all checked bags have space.
	/// </summary>
	private bool CheckInven()
	{
		if(MyInfo.instance.GetEmptyBackpack(MyInfo.InventoryType.Weapon) <= 0)
		{
			if(MyInfo.instance.GetBackpackIndex(MyInfo.InventoryType.Weapon) >= 10)
			{
				CreateMaxBagPopup();
				return false;
			}
			else
			{
				BuyInven = MyInfo.InventoryType.Weapon;
				CreateBuyBagPopup(BuyInven);
				return false;	
			}
		}
		else if(MyInfo.instance.GetEmptyBackpack(MyInfo.InventoryType.Helmet) <= 0)
		{
			if(MyInfo.instance.GetBackpackIndex(MyInfo.InventoryType.Helmet) >= 10)
			{
				CreateMaxBagPopup();
				return false;
			}
			else
			{
				BuyInven = MyInfo.InventoryType.Helmet;
				CreateBuyBagPopup(BuyInven);
				return false;	
			}
		}
		else if(MyInfo.instance.GetEmptyBackpack(MyInfo.InventoryType.Armor) <= 0)
		{
			if(MyInfo.instance.GetBackpackIndex(MyInfo.InventoryType.Armor) >= 10)
			{
				CreateMaxBagPopup();
				return false;
			}
			else
			{
				BuyInven = MyInfo.InventoryType.Armor;
				CreateBuyBagPopup(BuyInven);
				return false;	
			}
		}
		else if(SelCharacter.UsableShield && MyInfo.instance.GetEmptyBackpack(MyInfo.InventoryType.Shield) <= 0)
		{
			if(MyInfo.instance.GetBackpackIndex(MyInfo.InventoryType.Shield) >= 10)
			{
				CreateMaxBagPopup();
				return false;
			}
			else
			{
				BuyInven = MyInfo.InventoryType.Shield;
				CreateBuyBagPopup(BuyInven);
				return false;	
			}
		}
		
		return true;
	}
	
	/// <summary>
	/// Runs after a successful cash purchase of a backpack. It grows the bag chosen by CheckInven
	/// and records the spent cash value.
	/// </summary>
	private void AddInven()
	{
		MyInfo.instance.AddBackpack( BuyInven );
		
		StatisticsInfo.instance.Use_Cash_Buy_Inven( BuyInven, NetworkManager.instance._useCashVal );
	}
	#endregion
			
	#region Create_Popups
	
	/// <summary>
	/// With the purchase popup open, this only cancels that popup. Otherwise it shows the exit
	/// confirmation at z -180, in front of the usual popup depth of -100, and locks input.
	/// </summary>
	public void CreateExitPopup()
	{
		if( null != _GoldCash.IAPPopup )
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
			
			ExitPopup.transform.parent = this.transform;
			ExitPopup.transform.localScale = new Vector3(1,1,1);
			ExitPopup.transform.localPosition = new Vector3(0,0,-180);
			
			InputManager.instance.Locked = true;
		}
	}
	
	/// <summary>
	/// Shown when the party is full. It locks input and raises the dim to z -40.
	/// </summary>
	private void CreateSelectEquipPopup()
	{
		InputManager.instance.Locked = true;
		SFXManager.instance.PlaySound((int)SFXList.SFX_Move);
		
		DarkPopup.active = true;
		DarkPopup.transform.localPosition = new Vector3(0,0,-40);
		
		EquipSelectPopup = Instantiate(Popup_Selece_Equip_Prefab) as GameObject;
		EquipSelectPopup.GetComponentInChildren<Popup_Global>().SetPopup(
			StringManager.instance.GetString(StringNum.Head_Party_Change),
			StringManager.instance.GetString(StringNum.Select_Change_Party),
			Popup_Type.SELECT);
		SetPopupTransform(EquipSelectPopup);
	}
	
	private void CreateSelectReleaseFriendPopup()
	{
		InputManager.instance.Locked = true;
		SFXManager.instance.PlaySound((int)SFXList.SFX_Move);
		
		DarkPopup.active = true;
		DarkPopup.transform.localPosition = new Vector3(0,0,-40);
		
		SelectReleaseFriendPopup = Instantiate(Popup_Global_Prefab) as GameObject;
		SelectReleaseFriendPopup.GetComponentInChildren<Popup_Global>().SetPopup(
			StringManager.instance.GetString(StringNum.Head_Party_Change),
			StringManager.instance.GetString(StringNum.Select_Release_Friend),
			Popup_Type.SELECT);
		SetPopupTransform(SelectReleaseFriendPopup);
	}
	
	private void CreateDisableChangePopup(string body)
	{
		InputManager.instance.Locked = true;
		SFXManager.instance.PlaySound((int)SFXList.SFX_Impossible);
		
		DarkPopup.active = true;
		DarkPopup.transform.localPosition = new Vector3(0,0,-40);
		
		DisableEquipPopup = Instantiate(Popup_Global_Prefab) as GameObject;
		DisableEquipPopup.GetComponentInChildren<Popup_Global>().SetPopup(
			StringManager.instance.GetString(StringNum.Head_Party_Change),
			body,
			Popup_Type.Yes);
		SetPopupTransform(DisableEquipPopup);
	}
	
	/// <summary>
	/// Offers to buy more cash. The body joins the "not enough" and "buy?" texts, both formatted
	/// with the localized currency name.
	/// </summary>
	private void CreateBuyCashPopup()
	{
		SFXManager.instance.PlaySound((int)SFXList.SFX_Impossible);
		
		DarkPopup.transform.localPosition = new Vector3(0,0,-50);
		
		string body = string.Format(
			StringManager.instance.GetString(StringNum.Deficit),
			StringManager.instance.GetString(StringNum.Cash) );
		
		string body2 = string.Format(
			StringManager.instance.GetString(StringNum.Select_Buy),
			StringManager.instance.GetString(StringNum.Cash) );
		body += " " + body2;
			
		CashBuySelectPopup = Instantiate(Popup_Global_Prefab) as GameObject;
		CashBuySelectPopup.GetComponentInChildren<Popup_Global>().SetPopup(
			StringManager.instance.GetString(StringNum.Head_Cash_Buy),
			body,
			Popup_Type.SELECT);
		SetPopupTransform(CashBuySelectPopup);
	}
	
	private void CreateBuyGoldPopup()
	{
		SFXManager.instance.PlaySound((int)SFXList.SFX_Impossible);
		
		DarkPopup.transform.localPosition = new Vector3(0,0,-50);
		
		string body = string.Format(
			StringManager.instance.GetString(StringNum.Deficit),
			StringManager.instance.GetString(StringNum.Gold) );
		
		string body2 = string.Format(
			StringManager.instance.GetString(StringNum.Select_Buy),
			StringManager.instance.GetString(StringNum.Gold) );
		body += " " + body2;
			
		GoldBuySelectPopup = Instantiate(Popup_Global_Prefab) as GameObject;
		GoldBuySelectPopup.GetComponentInChildren<Popup_Global>().SetPopup(
			StringManager.instance.GetString(StringNum.Head_Gold_Buy),
			body,
			Popup_Type.SELECT);
		SetPopupTransform(GoldBuySelectPopup);
	}
	
	/// <summary>
	/// Builds the premium offer description. It lists the level and then each item's name in its
	/// grade color with the enchant suffix in the enchant color. The shield line is added only for
	/// shield users and is prefixed with a newline, so the text never ends in one. EnchantColors is
	/// indexed by the enchant level, which must be in range.
	/// </summary>
	private void CreateCharacterInfoPopup()
	{
		SFXManager.instance.PlaySound((int)SFXList.SFX_Impossible);
		
		DarkPopup.transform.localPosition = new Vector3(0,0,-50);
		
		string body;

		body = SelCharacter.Name + Color.red + " Lv " + CharacterPrice_Premium.Level + Color.black + "\n";
		body += CharacterPrice_Premium.Name + "\n";
		
		EquipItem equip;
		string str;
		
		equip = ItemManager.instance.GetItem(CharacterPrice_Premium.WeaponID) as EquipItem;
		str = Settings.instance.GradeColors[(int)equip.ItemGrade] + equip.Name + Settings.instance.EnchantColors[CharacterPrice_Premium.Enchant] 
			+ " (+" + CharacterPrice_Premium.Enchant + ")" + Color.black + "\n";
		body += str;
		
		equip = ItemManager.instance.GetItem(CharacterPrice_Premium.HelmetID) as EquipItem;
		str = Settings.instance.GradeColors[(int)equip.ItemGrade] + equip.Name + Settings.instance.EnchantColors[CharacterPrice_Premium.Enchant] 
			+ " (+" + CharacterPrice_Premium.Enchant + ")" + Color.black + "\n";
		body += str;
		
		equip = ItemManager.instance.GetItem(CharacterPrice_Premium.ArmorID) as EquipItem;
		str = Settings.instance.GradeColors[(int)equip.ItemGrade] + equip.Name + Settings.instance.EnchantColors[CharacterPrice_Premium.Enchant] 
			+ " (+" + CharacterPrice_Premium.Enchant + ")" + Color.black;
		body += str;
		
		if(SelCharacter.UsableShield)
		{
		equip = ItemManager.instance.GetItem(CharacterPrice_Premium.ShieldID) as EquipItem;
		str = "\n" + Settings.instance.GradeColors[(int)equip.ItemGrade] + equip.Name + Settings.instance.EnchantColors[CharacterPrice_Premium.Enchant] 
			+ " (+" + CharacterPrice_Premium.Enchant + ")" + Color.black;
		body += str;
		}

		CharacterInfoPopup = Instantiate(Popup_Global_Prefab) as GameObject;
		CharacterInfoPopup.GetComponentInChildren<Popup_Global>().SetPopup(
			StringManager.instance.GetString(StringNum.Head_Character_Buy),
			body,
			Popup_Type.Yes);
		SetPopupTransform(CharacterInfoPopup);
	}

	private void CreateSetInfoPopup()
	{
		SFXManager.instance.PlaySound((int)SFXList.SFX_Impossible);
		
		DarkPopup.transform.localPosition = new Vector3(0,0,-50);
		
		string body;
		
		body = SetPrice.Name + Color.black + "\n";
		
		EquipItem equip;
		string str;
		
		equip = ItemManager.instance.GetItem(SetPrice.WeaponID) as EquipItem;
		str = Settings.instance.GradeColors[(int)equip.ItemGrade] + equip.Name + Settings.instance.EnchantColors[SetPrice.Enchant] 
			+ " (+" + SetPrice.Enchant + ")" + Color.black + "\n";
		body += str;
		
		equip = ItemManager.instance.GetItem(SetPrice.HelmetID) as EquipItem;
		str = Settings.instance.GradeColors[(int)equip.ItemGrade] + equip.Name + Settings.instance.EnchantColors[SetPrice.Enchant] 
			+ " (+" + SetPrice.Enchant + ")" + Color.black + "\n";
		body += str;
		
		equip = ItemManager.instance.GetItem(SetPrice.ArmorID) as EquipItem;
		str = Settings.instance.GradeColors[(int)equip.ItemGrade] + equip.Name + Settings.instance.EnchantColors[SetPrice.Enchant] 
			+ " (+" + SetPrice.Enchant + ")" + Color.black;
		body += str;
		
		if(SelCharacter.UsableShield)
		{
		equip = ItemManager.instance.GetItem(SetPrice.ShieldID) as EquipItem;
		str = "\n" + Settings.instance.GradeColors[(int)equip.ItemGrade] + equip.Name + Settings.instance.EnchantColors[SetPrice.Enchant] 
			+ " (+" + SetPrice.Enchant + ")" + Color.black;
		body += str;
		}

		SetInfoPopup = Instantiate(Popup_Global_Prefab) as GameObject;
		SetInfoPopup.GetComponentInChildren<Popup_Global>().SetPopup(
			StringManager.instance.GetString(StringNum.Head_Buy_Set),
			body,
			Popup_Type.Yes);
		SetPopupTransform(SetInfoPopup);
	}
	
	/// <summary>
	/// Opens the set purchase confirmation showing the price. Its extra toggle, labelled with the
	/// character's name, decides in Update whether the set is equipped or only stored.
	/// </summary>
	private void CreateBuyEquipSelectPopup(string body)
	{
		SFXManager.instance.PlaySound((int)SFXList.SFX_Impossible);
		DarkPopup.transform.localPosition = new Vector3(0,0,-50);
		BuyEquipSelectPopup = Instantiate(Popup_Select_Buy_Sell_Equip_Prefab) as GameObject;
		BuyEquipSelectPopup.GetComponentInChildren<Popup_Select_Buy_Sell>().SetPopup(
			StringManager.instance.GetString(StringNum.Head_Item_Buy),
			body,
			Popup_Type.SELECT,
			Popup_Kind.itemBuy,
			SetPrice.PriceType, 
			SetPrice.Price);
		BuyEquipSelectPopup.GetComponentInChildren<Popup_Select_Buy_Sell_Equip>().SetEquipText(
			string.Format(StringManager.instance.GetString(StringNum.Buy_Equip), SelCharacter.Name));
		SetPopupTransform(BuyEquipSelectPopup);
	}
	
	private void CreateBuyBagPopup(MyInfo.InventoryType type)
	{
		DarkPopup.transform.localPosition = new Vector3(0,0,-50);
		// The localized bag name comes from a string index offset from the inventory type. The
		// price shown is GetItemValue(1).Price, paid in cash.
		string body = string.Format(StringManager.instance.GetString(StringNum.Select_Buy_Bag), 
			StringManager.instance.GetString((StringNum)(111 + (int)type)),
			StringManager.instance.GetString((StringNum)(111 + (int)type))) ;
		
		string body2 = Color.black + body ;
			
		BuySelectBagPopup = Instantiate(Popup_Select_Buy_Sell_Prefab) as GameObject;
		BuySelectBagPopup.GetComponentInChildren<Popup_Select_Buy_Sell>().SetPopup(
			StringManager.instance.GetString(StringNum.Head_Warning_Bag),
			body2,
			Popup_Type.SELECT,
			Popup_Kind.itemBuy,
			BuyPriceType.Cash, ItemManager.instance.GetItemValue(1).Price);
		SetPopupTransform(BuySelectBagPopup);
	}
	
	private void CreateMaxBagPopup()
	{
		DarkPopup.transform.localPosition = new Vector3(0,0,-50);
		
		MaxBagPopup = Instantiate(Popup_Global_Prefab) as GameObject;
		MaxBagPopup.GetComponentInChildren<Popup_Global>().SetPopup(
			StringManager.instance.GetString(StringNum.Head_Warning_Bag),
			StringManager.instance.GetString(StringNum.Max_Inven),
			Popup_Type.Yes);
		SetPopupTransform(MaxBagPopup);
	}
	
	private void CreateSystemPopup(string body)
	{
		SystemPopup = Instantiate(Popup_System_Prefab) as GameObject;
		SystemPopup.GetComponentInChildren<Popup_System>().SetPopup(body);

		SetPopupTransform(SystemPopup);
	}
	
	/// <summary>
	/// The dim moves to z -90, just behind the popup at -100. While ConnectPopup exists, Update
	/// returns at once.
	/// </summary>
	private void CreateConnectPopup(string body)
	{
		DarkPopup.transform.localPosition = new Vector3(0,0,-90);

		ConnectPopup = Instantiate(Popup_Connect_Prefab) as GameObject;

		ConnectPopup.GetComponentInChildren<Popup_Connect>().SetPopup(body);

		SetPopupTransform(ConnectPopup);
		
	}
	
	private void CreateNetErrortPopup(string errormassage)
	{
		NetErrorPopup = Instantiate(Popup_Global_Prefab) as GameObject;
		
		NetErrorPopup.GetComponentInChildren<Popup_Global>().SetPopup(
			StringManager.instance.GetString(StringNum.Head_NetError), 
			errormassage, 
			Popup_Type.Yes);
	
		SetPopupTransform(NetErrorPopup);
	}
	
	private void CreateExceptiionPopup(string errormassage, bool exit)
	{
		ExcptionPopup = Instantiate(Popup_Excption_Prefab) as GameObject;
		
		ExcptionPopup.GetComponentInChildren<Popup_Exception>().SetPopup(
			StringManager.instance.GetString(StringNum.Head_NetError), 
			errormassage,
			Popup_Type.Yes,
			exit);
	
		SetPopupTransform(ExcptionPopup);
	}
	
	#endregion
	
	/// <summary>
	/// Parents a popup to this screen at unit scale and z -100, in front of the panels and the dim.
	/// </summary>
	private void SetPopupTransform(GameObject popup)
	{
		popup.transform.parent = this.transform;
		popup.transform.localScale = new Vector3(1,1,1);
		popup.transform.localPosition = new Vector3(0,0,-100);
	}

	//Buttons
	#region Buttons
	public void CharacterButton()
	{
		SFXManager.instance.PlaySound((int)SFXList.SFX_Move);
		
		DarkPopup.active = true;
		DarkPopup.transform.localPosition = new Vector3(0,0,-15);
		
		Button_Menu.SetActiveRecursively(false);
		Button_Back.SetActiveRecursively(true);
		
		IsBuyCharacter = true;
		BuyCharacter.transform.localScale = new Vector3(1,1,1);
		
		BuyCharacterNum = 1;
		CharacterPrice_Premium = CharacterManager.instance.GetCharacterPrice(SelCharacter.ID, BuyCharacterNum);
		
		SetCharacterBuyInfo();
	}
	
	public void LeftCharacterButton()
	{		
		SFXManager.instance.PlaySound((int)SFXList.SFX_Select);
		
		// Premium offers cycle through indices 1 to count - 1 and skip the basic offer at 0.
		// Example: with 4 prices, Left from 1 goes to 3, and Right from 3 goes to 1.
		if(BuyCharacterNum <= 1)
		{
			BuyCharacterNum = CharacterManager.instance.GetCharacterPriceCount(SelCharacter.ID)-1;
		}
		else
		{
			BuyCharacterNum--;
		}
		CharacterPrice_Premium = CharacterManager.instance.GetCharacterPrice(SelCharacter.ID, BuyCharacterNum);
		
		UpdateBuyCharacterInfo();	
	}
	
	public void RightCharacterButton()
	{
		SFXManager.instance.PlaySound((int)SFXList.SFX_Select);
		
		if(BuyCharacterNum >= CharacterManager.instance.GetCharacterPriceCount(SelCharacter.ID)-1)
		{
			BuyCharacterNum = 1;
		}
		else
		{
			BuyCharacterNum++;
		}
		CharacterPrice_Premium = CharacterManager.instance.GetCharacterPrice(SelCharacter.ID, BuyCharacterNum);
		
		UpdateBuyCharacterInfo();
	}
	
	/// <summary>
	/// Buys the basic offer. With cash, BuyCharacterNum is set to 0 so ReceiveDone unlocks using
	/// the basic price. With gold, it either asks to buy more gold (moving the panel to z -6 in
	/// front of the dim) or pays, unlocks and saves at once.
	/// </summary>
	public void BuyCharacterBasicButton()
	{
		if(CharacterPrice_Basic.PriceType == BuyPriceType.Cash)
		{
			BuyCharacterNum = 0;
			
			SFXManager.instance.PlaySound((int)SFXList.SFX_Select);
			
			NetworkManager.instance.CreateConnect(
			new NetworkManager.DoneDele(ReceiveDone), 
			new NetworkManager.ErrorDele(ErrorDone), 
			NetworkProcess.CashIndex, 
			UseCashType.Use_BuyCharacter,
			CharacterPrice_Basic.Index );
			
			CreateConnectPopup(StringManager.instance.GetString(StringNum.Request_Buy_Item));
		}
		else
		{
			// The gold total is widened to long before comparing it with the price.
			if(CharacterPrice_Basic.PriceType == BuyPriceType.Gold && (long)MyInfo.instance.Gold < CharacterPrice_Basic.Price)
			{
				SFXManager.instance.PlaySound((int)SFXList.SFX_Select);
				BuyCharacter.transform.localPosition = new Vector3(0,0,-6);
				CreateBuyGoldPopup();
			}
			else
			{			
				BuyCharacterNum = 0;
				
				SFXManager.instance.Play(4, false);
				
				MyInfo.instance.Gold -= (uint)CharacterPrice_Basic.Price;
				StatisticsInfo.instance.Use_Gold_Etc(CharacterPrice_Basic.Price);
				
				_GoldCash.Refresh();
				
				UnLockCharacter(Characters[SelCharacterNum], CharacterPrice_Basic);
				ALVIVEXPlayerPrefs.instance.Save(MyInfo.instance.SlotNum);
				
				InputManager.instance.Locked = false;
			}
		}
	}
	
	/// <summary>
	/// Buys the currently shown premium offer. ReceiveDone unlocks with CharacterPrice_Premium
	/// because BuyCharacterNum stays at 1 or above.
	/// </summary>
	public void BuyCharacterPremiumButton()
	{
		if(CharacterPrice_Premium.PriceType == BuyPriceType.Cash)
		{			
			SFXManager.instance.PlaySound((int)SFXList.SFX_Select);
			
			NetworkManager.instance.CreateConnect(
			new NetworkManager.DoneDele(ReceiveDone), 
			new NetworkManager.ErrorDele(ErrorDone), 
			NetworkProcess.CashIndex, 
			UseCashType.Use_BuyCharacter,
			CharacterPrice_Premium.Index );
			
			CreateConnectPopup(StringManager.instance.GetString(StringNum.Request_Buy_Item));
		}
		else
		{
			if(CharacterPrice_Premium.PriceType == BuyPriceType.Gold && (long)MyInfo.instance.Gold < CharacterPrice_Premium.Price)
			{
				SFXManager.instance.PlaySound((int)SFXList.SFX_Select);
				BuyCharacter.transform.localPosition = new Vector3(0,0,-6);
				CreateBuyGoldPopup();
			}
			else
			{
				SFXManager.instance.Play(4, false);
				
				MyInfo.instance.Gold -= (uint)CharacterPrice_Premium.Price;
				StatisticsInfo.instance.Use_Gold_Etc(CharacterPrice_Premium.Price);
				
				_GoldCash.Refresh();
				
				UnLockCharacter(Characters[SelCharacterNum], CharacterPrice_Premium);
				ALVIVEXPlayerPrefs.instance.Save(MyInfo.instance.SlotNum);
				
				InputManager.instance.Locked = false;			
			}
		}
	}
	
	/// <summary>
	/// Opens the party panel. Party members get the Release button, others get the Equip button,
	/// each with the label object for the current language (English is used for any other
	/// language). Set selection starts at index 0.
	/// </summary>
	public void PartyButton()
	{
		SFXManager.instance.PlaySound((int)SFXList.SFX_Move);
		
		DarkPopup.active = true;
		DarkPopup.transform.localPosition = new Vector3(0,0,-15);
		
		Button_Menu.SetActiveRecursively(false);
		Button_Back.SetActiveRecursively(true);
		
		if(MyInfo.instance.GetPartyNum(SelCharacter.ID) >= 0)
		{
			PartyCharacter_Button_Equip.SetActiveRecursively(false);
			PartyCharacter_Button_Release.SetActiveRecursively(true);
			if(Settings.instance._lenguage == Lengauge.KOR)
			{
				PartyCharacter_Font_Release_Ko.active = true;
				PartyCharacter_Font_Release_En.active = false;
				PartyCharacter_Font_Release_Ja.active = false;
				PartyCharacter_Font_Release_Cn.active = false;
				PartyCharacter_Font_Release_Tw.active = false;
			}
			else if(Settings.instance._lenguage == Lengauge.JAP)
			{
				PartyCharacter_Font_Release_Ko.active = false;
				PartyCharacter_Font_Release_En.active = false;
				PartyCharacter_Font_Release_Ja.active = true;
				PartyCharacter_Font_Release_Cn.active = false;
				PartyCharacter_Font_Release_Tw.active = false;
			}
			else if(Settings.instance._lenguage == Lengauge.CHN)
			{
				PartyCharacter_Font_Release_Ko.active = false;
				PartyCharacter_Font_Release_En.active = false;
				PartyCharacter_Font_Release_Ja.active = false;
				PartyCharacter_Font_Release_Cn.active = true;
				PartyCharacter_Font_Release_Tw.active = false;
			}
			else if(Settings.instance._lenguage == Lengauge.TWN)
			{
				PartyCharacter_Font_Release_Ko.active = false;
				PartyCharacter_Font_Release_En.active = false;
				PartyCharacter_Font_Release_Ja.active = false;
				PartyCharacter_Font_Release_Cn.active = false;
				PartyCharacter_Font_Release_Tw.active = true;
			}
			else
			{
				PartyCharacter_Font_Release_Ko.active = false;
				PartyCharacter_Font_Release_En.active = true;
				PartyCharacter_Font_Release_Ja.active = false;
				PartyCharacter_Font_Release_Cn.active = false;
				PartyCharacter_Font_Release_Tw.active = false;
			}
		}
		else
		{
			PartyCharacter_Button_Equip.SetActiveRecursively(true);
			PartyCharacter_Button_Release.SetActiveRecursively(false);
			if(Settings.instance._lenguage == Lengauge.KOR)
			{
				PartyCharacter_Font_Equip_Ko.active = true;
				PartyCharacter_Font_Equip_En.active = false;
				PartyCharacter_Font_Equip_Ja.active = false;
				PartyCharacter_Font_Equip_Cn.active = false;
				PartyCharacter_Font_Equip_Tw.active = false;
			}
			else if(Settings.instance._lenguage == Lengauge.JAP)
			{
				PartyCharacter_Font_Equip_Ko.active = false;
				PartyCharacter_Font_Equip_En.active = false;
				PartyCharacter_Font_Equip_Ja.active = true;
				PartyCharacter_Font_Equip_Cn.active = false;
				PartyCharacter_Font_Equip_Tw.active = false;
			}
			else if(Settings.instance._lenguage == Lengauge.CHN)
			{
				PartyCharacter_Font_Equip_Ko.active = false;
				PartyCharacter_Font_Equip_En.active = false;
				PartyCharacter_Font_Equip_Ja.active = false;
				PartyCharacter_Font_Equip_Cn.active = true;
				PartyCharacter_Font_Equip_Tw.active = false;
			}
			else if(Settings.instance._lenguage == Lengauge.TWN)
			{
				PartyCharacter_Font_Equip_Ko.active = false;
				PartyCharacter_Font_Equip_En.active = false;
				PartyCharacter_Font_Equip_Ja.active = false;
				PartyCharacter_Font_Equip_Cn.active = false;
				PartyCharacter_Font_Equip_Tw.active = true;
			}
			else
			{
				PartyCharacter_Font_Equip_Ko.active = false;
				PartyCharacter_Font_Equip_En.active = true;
				PartyCharacter_Font_Equip_Ja.active = false;
				PartyCharacter_Font_Equip_Cn.active = false;
				PartyCharacter_Font_Equip_Tw.active = false;
			}
		}
		
		IsPartyCharacter = true;
		PartyCharacter.transform.localScale = new Vector3(1,1,1);
	
		BuySetNum = 0;
		SetPrice = ItemManager.instance.GetSetItem(SelCharacter.ID, BuySetNum);
		
		SetCharacterPartyInfo();
	}

	/// <summary>
	/// Sets cycle through 0 to count - 1 in both directions.
	/// </summary>
	public void LeftSetButton()
	{	
		SFXManager.instance.PlaySound((int)SFXList.SFX_Select);
		
		if(BuySetNum <= 0)
		{
			BuySetNum = ItemManager.instance.GetSetItemCount(SelCharacter.ID)-1;
		}
		else
		{
			BuySetNum--;
		}
		SetPrice = ItemManager.instance.GetSetItem(SelCharacter.ID, BuySetNum);
		UpdateSetInfo();
	}
	
	public void RightSetButton()
	{
		SFXManager.instance.PlaySound((int)SFXList.SFX_Select);
		
		if(BuySetNum >= ItemManager.instance.GetSetItemCount(SelCharacter.ID)-1)
		{
			BuySetNum = 0;
		}
		else
		{
			BuySetNum++;
		}
		SetPrice = ItemManager.instance.GetSetItem(SelCharacter.ID, BuySetNum);
		UpdateSetInfo();
	}
	
	/// <summary>
	/// Checks bag space before anything else, then gold if the set costs gold. Cash affordability
	/// is left to the server.
	/// </summary>
	public void BuyCharacterSetButton()
	{
		if(CheckInven() == false)
			return;
		if(SetPrice.PriceType == BuyPriceType.Gold && (long)MyInfo.instance.Gold < SetPrice.Price)
		{
			SFXManager.instance.PlaySound((int)SFXList.SFX_Select);
			PartyCharacter.transform.localPosition = new Vector3(0,0,-6);
			CreateBuyGoldPopup();
		}
		else
		{
			string weapon = Color.black + SetPrice.Name;
			string body = string.Format(StringManager.instance.GetString(StringNum.Select_Buy), weapon);
			CreateBuyEquipSelectPopup(body);
		}
	}
	
	/// <summary>
	/// With four or more members, the player must confirm replacing the last one. Otherwise the
	/// character joins directly.
	/// </summary>
	public void EquipButton()
	{
		if(MyInfo.instance.PartyCount >= 4)
		{
			CreateSelectEquipPopup();
		}
		else
		{
			EquipCharacter();
		}
	}
	
	/// <summary>
	/// Adds the selected character to the party. The new slot index is the party size minus the
	/// friend, if one is present. The slot is highlighted with an equip effect, the model attacks
	/// and then idles, the panel closes and the data is saved.
	/// </summary>
	private void EquipCharacter()
	{
		Character character = MyInfo.instance.GetCharacter(SelCharacterNum);
		// Adding a character that is already in the party is refused with a popup.
		if(MyInfo.instance.GetPartyIndexFromID(character.ID) >= 0)
		{
			CreateDisableChangePopup(StringManager.instance.GetString(StringNum.Already_Party_Character));
			return;
		}
		
		SFXManager.instance.PlaySound((int)SFXList.SFX_Equip);
		
		Character friend = MyInfo.instance.GetPartyFriend();
		int partyChar = MyInfo.instance.PartyCount;
		if( null != friend )
		{
			partyChar--;
		}
		
		SetSlotSelect(partyChar, true);
		Vector3 pos = PartySlots[SelSlotNum].transform.localPosition;
		
		ActiveEquipEffect(pos);
		
		Character chararcter = MyInfo.instance.GetCharacter(SelCharacterNum);
		
		MyInfo.instance.AddParty(chararcter);
		RefreshPartyIcons();

		GameObject equip = Info_UnLock.transform.FindChild("Equip").gameObject;	
		equip.SetActiveRecursively(true);
		
		GameObject model = Characters[SelCharacterNum].transform.FindChild(Characters[SelCharacterNum].name).gameObject;
		model.animation.Play("ani_attack");
		model.animation.PlayQueued("ani_idle");
		if( chararcter.ID == ClassType.Archer )
		{
			model.GetComponentInChildren<Costume>().HidePart("arrow");
			model.GetComponentInChildren<Costume>().HidePart("Weapon001");
		}
		
		IsPartyCharacter = false;
		Destroy(PartyCharacter_Model);
		PartyCharacter_Model = null;
		PartyCharacter.transform.localScale = new Vector3(0,0,1);
		
		DarkPopup.active = false;
		
		Button_Back.SetActiveRecursively(false);
		Button_Menu.SetActiveRecursively(true);

		ALVIVEXPlayerPrefs.instance.Save(MyInfo.instance.SlotNum);
	}
	
	public void CharacterInfoButton()
	{
		CreateCharacterInfoPopup();
	}
	
	public void SetInfoButton()
	{
		CreateSetInfoPopup();
	}

	/// <summary>
	/// Removes the selected slot's occupant. It uses RemoveFriend when the selected character is
	/// the friend, and RemoveParty otherwise. The panel then closes, the data is saved and the slot
	/// selection is cleared.
	/// </summary>
	public void ReleaseButton()
	{
		if(SelSlotNum < 0) return;
		
		SelectCharacter.SetActiveRecursively(false);
		
		SelCharacter = MyInfo.instance.GetCharacter(SelCharacterNum);
		Character character = MyInfo.instance.GetPartyFriend(); 
		if( null != character && character.ID == SelCharacter.ID )
			
		{
			MyInfo.instance.RemoveFriend();
		}
		else
		{
			MyInfo.instance.RemoveParty(SelSlotNum);
		}
		
		RefreshPartyIcons();
		
		// SelSlotNum is still valid here, because it is reset only at the end, so the effect plays
		// on the slot that was released.
		Vector3 pos = PartySlots[SelSlotNum].transform.localPosition;
		ActiveEquipEffect(pos);
		
		GameObject equip = Info_UnLock.transform.FindChild("Equip").gameObject;	
		equip.SetActiveRecursively(false);
		
		IsPartyCharacter = false;
		Destroy(PartyCharacter_Model);
		PartyCharacter_Model = null;
		PartyCharacter.transform.localScale = new Vector3(0,0,1);
		
		DarkPopup.active = false;
		
		Button_Back.SetActiveRecursively(false);
		Button_Menu.SetActiveRecursively(true);
		
		ALVIVEXPlayerPrefs.instance.Save(MyInfo.instance.SlotNum);
		
		SelSlotNum = -1;
	}
	
	/// <summary>
	/// Closes whichever panel is open. The premium preview is put back in the basic costume before
	/// it is destroyed.
	/// </summary>
	public void BackButton()
	{
		SFXManager.instance.PlaySound((int)SFXList.SFX_Cancel);
		
		if(IsBuyCharacter == true)
		{
			IsBuyCharacter = false;
			
			ApplyCostume(BuyCharacter_Premium_Model.GetComponent<Costume>(), CharacterPrice_Basic);
			Destroy(BuyCharacter_Premium_Model);
			BuyCharacter_Premium_Model = null;
			
			BuyCharacter.transform.localScale = new Vector3(0,0,1);
			DarkPopup.active = false;
		}
		
		if(IsPartyCharacter == true)
		{
			IsPartyCharacter = false;
			Destroy(PartyCharacter_Model);
			PartyCharacter_Model = null;
			PartyCharacter.transform.localScale = new Vector3(0,0,1);
			DarkPopup.active = false;
		}

		Button_Back.SetActiveRecursively(false);
		Button_Menu.SetActiveRecursively(true);
	}
	
	/// <summary>
	/// Low-end devices load the stage-select scene. Others switch menus in place through the
	/// "SelectMenu" preference (5) and Menu.SetMenu. Updates stop in both cases.
	/// </summary>
	public void BattleButton()
	{
		SFXManager.instance.PlaySound((int)SFXList.SFX_Move);
		
		InputManager.instance.Locked = true;
		
		if(Settings.instance._lowdevice)
		{
			Utils.LoadLevelAsync("SelectStage");
		}
		else
		{
			PlayerPrefs.SetInt("SelectMenu", 5);
			Menu.SetMenu();	
		}
		
		IsInit = false;
	}
	
	/// <summary>
	/// Same as BattleButton, but it returns to the main scene or to "SelectMenu" 0.
	/// </summary>
	public void MenuButton()
	{
		SFXManager.instance.PlaySound((int)SFXList.SFX_Cancel);
		
		InputManager.instance.Locked = true;
		
		if(Settings.instance._lowdevice)
		{
			Utils.LoadLevelAsync("Main");
		}
		else
		{
			PlayerPrefs.SetInt("SelectMenu", 0);
			Menu.SetMenu();
		}
		
		IsInit = false;
	}
	#endregion
	
	/// <summary>
	/// Success callback for network requests. For a cash request it stores the returned cash and
	/// finishes the pending purchase chosen by the server's use type. BuyCharacterNum picks the
	/// basic or premium price, and IsSetEquuip picks equip or store for sets. The connect popup is
	/// always removed, which unblocks Update.
	/// </summary>
	public void ReceiveDone()
	{
		if(NetworkManager.instance._lastProcess == NetworkProcess.CashIndex)
		{
			SFXManager.instance.Play(4, false);
			
			MyInfo.instance.Cash = (uint)NetworkManager.instance._cashInfo;
			_GoldCash.Refresh();
			
			if( NetworkManager.instance._use_cash_type == UseCashType.Use_BuyCharacter )
			{
				if(BuyCharacterNum == 0)
				{
					UnLockCharacter(Characters[SelCharacterNum], CharacterPrice_Basic);
				}
				else
				{
					UnLockCharacter(Characters[SelCharacterNum], CharacterPrice_Premium);
				}
				ALVIVEXPlayerPrefs.instance.Save(MyInfo.instance.SlotNum);
				DarkPopup.transform.localPosition = new Vector3(0,0,-15);
			}
			else if( NetworkManager.instance._use_cash_type == UseCashType.Use_BuySetItem )
			{
				if(IsSetEquuip)
				{
					SetEquip();
				}
				else
				{
					SetBuy();
				}
				ALVIVEXPlayerPrefs.instance.Save(MyInfo.instance.SlotNum);
			}
			else if( NetworkManager.instance._use_cash_type == UseCashType.Use_Inven )
			{
				AddInven();
			}
			
			StatisticsInfo.instance.Use_Cash_Etc( NetworkManager.instance._useCashVal );
			
			InputManager.instance.Locked = false;
		}
		else
		{
			DarkPopup.transform.localPosition = new Vector3(0,0,-15);
		}
		Destroy(ConnectPopup);
		ConnectPopup = null;
	}
	
	public void ErrorDone()
	{
		// A cash request that fails with ack -22 offers to buy more cash. Any ack of -50 or lower
		// shows the exception popup, which may exit. Everything else shows a plain network error.
		if(NetworkManager.instance._lastProcess == NetworkProcess.CashIndex && NetworkManager.instance._ack == -22)
			CreateBuyCashPopup();
		else if(NetworkManager.instance._ack <= -50)
			CreateExceptiionPopup(NetworkManager.instance.retMessage, NetworkManager.instance._exceptionExit);
		else
			CreateNetErrortPopup(NetworkManager.instance.retMessage);

		Destroy(ConnectPopup);
		ConnectPopup = null;
	}

	/// <summary>
	/// Recaptures icons, marks every slot empty, and then enables the first PartyCount slots,
	/// showing a photo in the friend's slot. PartySlots must have at least PartyCount entries.
	/// </summary>
	public void RefreshPartyIcons()
	{
		DynamicIconImageCapture.instance.Snapshot();
		
		foreach(GameObject slot in PartySlots)
		{
			slot.GetComponent<PartySlot>().SetState(PartySlot.SlotState.Empty);
		}
		
		for(int i = 0; i<MyInfo.instance.PartyCount; i++)
		{
			PartySlots[i].GetComponent<PartySlot>().SetState(PartySlot.SlotState.Enabled);
			if(MyInfo.instance.GetPartyCharacter(i).Friend)
			{
				PartySlots[i].GetComponent<PartySlot>().ActivePhoto();
			}
		}
	}

	/// <summary>
	/// Sets the helmet, armor, weapon and shield textures from "Costumes/&lt;Icon&gt;" for the
	/// price's items, and clears a slot whose item or icon is missing. The shield follows
	/// SelCharacter.UsableShield, so SelCharacter must be the character being dressed.
	/// </summary>
	public void ApplyCostume(Costume costume, CharacterPrice price)
	{
		EquipItem item = ItemManager.instance.GetItem(price.HelmetID) as EquipItem;
		if(item != null && item.Icon != null)
		{
			costume.Helmet._texture = Resources.Load("Costumes/" + item.Icon) as Texture2D;
		}
		else
		{
			costume.Helmet._texture = null;
		}
		
		item = ItemManager.instance.GetItem(price.ArmorID) as EquipItem;
		if(item != null && item.Icon != null)
		{
			costume.Armor._texture = Resources.Load("Costumes/" + item.Icon) as Texture2D;
		}
		else
		{
			costume.Armor._texture = null;
		}
		
		item = ItemManager.instance.GetItem(price.WeaponID) as EquipItem;
		if(item != null && item.Icon != null)
		{
			costume.Weapon._texture = Resources.Load("Costumes/" + item.Icon) as Texture2D;
		}
		else
		{
			costume.Weapon._texture = null;
		}
		
		if(SelCharacter.UsableShield)
		{
		item = ItemManager.instance.GetItem(price.ShieldID) as EquipItem;
		if(item != null && item.Icon != null)
		{
			costume.Shield._texture = Resources.Load("Costumes/" + item.Icon) as Texture2D;
		}
		else
		{
			costume.Shield._texture = null;
		}
		}
		else
		{
			costume.Shield._texture = null;
		}
		costume.Apply();
	}
	
	/// <summary>
	/// Pausing sets the time scale to 0. Resuming restores the time scale stored in MyInfo and
	/// calls the BGM manager's Pause.
	/// </summary>
	void OnApplicationPause(bool pause)
	{		
		if(pause)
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
