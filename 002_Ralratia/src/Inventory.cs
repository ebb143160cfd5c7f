/*
 * Runs an inventory and equipment screen for a party of characters. Each frame, Update first lets
 * UpdatePopup handle whichever modal popup is open. It then steps the HP/AP/DP readouts toward
 * their targets and animates any item icon flying to a slot. Touch callbacks and button callbacks
 * select, drag, swap, equip, release, sell, enchant, repair and socket items; each change goes
 * through MyInfo.instance and is usually followed by a save of the current slot. Selection lives
 * in parallel index fields that use -1 for none. Icon GameObjects sit in arrays that mirror
 * MyInfo's data for the current tab and backpack page. Cash purchases go through NetworkManager,
 * whose ReceiveDone or ErrorDone callback closes the connect popup and applies the result.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Nothing happens in Update until Init has run and set IsInit. SetMenu is the public entry that
/// runs Init and then builds the icons for the saved party member and the current tab.
/// </summary>
public class Inventory : MonoBehaviour
{
	/// <summary>
	/// State indices passed to UIRadioBtn.SetState in SetTabButton(EquipPartType): Off is applied
	/// to the tab being left, On to the tab just chosen.
	/// </summary>
	private const int RadioStateOn = 0;
	private const int RadioStateOff = 1;

	/// <summary>
	/// One entry per possible party position. Init activates the first PartyCount and hides the
	/// rest, and TouchDown ray-casts only those to switch character.
	/// </summary>
	public GameObject[] PartySlots;
	public GameObject SelectCharacter;

	/// <summary>
	/// While _GoldCash.IAPPopup is non-null, UpdatePopup treats it as a blocking popup, and Escape
	/// is routed to cancelling it.
	/// </summary>
	public GoldCash _GoldCash;

	public GameObject Button_Battle;
	public GameObject Button_Back;

	/// <summary>
	/// Per-party-member indicators, indexed like PartySlots. SetItemLevel turns on an up or down
	/// arrow for each character who can use the selected item and for whom it compares better or
	/// worse.
	/// </summary>
	public GameObject[] UpArrows;
	public GameObject[] DownArrows;

	public Menu Menu;

	public GameObject Characters;
	/// <summary>
	/// UI character models indexed by party position. Init destroys the old array and builds a new
	/// one with exactly PartyCount entries, and only the selected character's model is left active.
	/// </summary>
	public GameObject[] Models;

	/// <summary>
	/// Equipment slots are indexed by ItemSlotType value, and EquipItems holds the icon shown in
	/// each slot, or null. EquipSlots[3] is hidden for characters whose UsableShield is false, and
	/// re-shown when another character is selected.
	/// </summary>
	public GameObject[] EquipSlots;
	public GameObject[] EquipItems;
	/// <summary>
	/// Three socket positions per equipment slot, flattened as slot*3+socket; for example slot 2,
	/// socket 1 is index 7. SocketItems holds the magic stone icons at the same indexes.
	/// </summary>
	public GameObject[] SocketSlots;
	public GameObject[] SocketItems;

	/// <summary>
	/// Slots of the backpack page currently shown. InvenItems[i] is the icon for
	/// MyInfo.GetItem(SelTabType, CurBagNum, i), or null when that slot is empty.
	/// </summary>
	public GameObject[] InvenSlots;
	public GameObject[] InvenItems;

	/// <summary>
	/// Tab buttons indexed by (int)InventoryType. The active tab is placed at y -24, and
	/// InitTabButton returns the previous one to y 10.
	/// </summary>
	public GameObject[] Button_Tabs;

	/// <summary>
	/// Drop area used by TouchUp: an inventory item released over it, rather than over a specific
	/// slot, is equipped through ItemEquip if the item allows it.
	/// </summary>
	public Collider EquipCollider;

	/// <summary>
	/// Parents for the spawned icons. SetMenu, ChangeCharacter and SetInvenItem clear icons by
	/// destroying every child of these objects.
	/// </summary>
	public GameObject EquipItemParent;
	public GameObject InvenItemParent;

	/// <summary>
	/// Item detail panel. Awake caches its named children (Name, Text, Capacity, AP, DP, Info and
	/// three Magic_Slot rows) into the private Item_* fields.
	/// </summary>
	public GameObject ItemInfo;
    /// <summary>
    /// Popup prefabs. Each Create*Popup method instantiates one and keeps the instance in the
    /// matching private field until UpdatePopup destroys it.
    /// </summary>
    public GameObject Popup_Global_Prefab;
	public GameObject Popup_Select_Sell_Prefab;
	public GameObject Popup_Item_Get_Prefab;
	public GameObject Popup_MagicStone_List_Prefab;
	public GameObject Popup_Enchant_Prefab;
	public GameObject Popup_Select_BoxOpen_Prefab;
    public GameObject Popup_Connect_Prefab;
	public GameObject Popup_Excption_Prefab;
	public GameObject Popup_Exit_Prefab;

	/// <summary>
	/// Box opening effect. BoxOpenEffect and CreateBoxOpenSelectPopup place it over the selected
	/// inventory slot at z -20 and play it.
	/// </summary>
	public GameObject BoxOpen_Effect;

    public UIButton Button_Back_Bag;
    public UIButton Button_Next_Bag;
	public UIButton Button_Buy_Bag;
	/// <summary>
	/// Highlight frame that follows the selected or drag-hovered slot. Socketselect marks the
	/// chosen socket while the socket menu is open.
	/// </summary>
	public GameObject Slotselect;
	public GameObject Socketselect;

	public GameObject Character_HP;
	public GameObject Character_AP;
	public GameObject Character_DP;
	public GameObject Character_Exp;
	public GameObject Button_Level;
	/// <summary>
	/// The three socket rows of the info panel. SetItemInfo shows one row per socket the item has
	/// (MsSlot) and sets each stone toggle's state.
	/// </summary>
	private GameObject[] Item_MagicSlot = new GameObject[3];
	/// <summary>
	/// Labels for item special effects, index-matched to EquipItem.EffectDatas and laid out left to
	/// right by SetItemInfo.
	/// </summary>
	public GameObject[] SpecialEffect;

	/// <summary>
	/// Page counter: Bag_Cur_Number shows CurBagNum + 1 and Bag_Max_Number shows MaxBagNum, so page
	/// index 0 of 3 reads as 1 of 3.
	/// </summary>
	public SpriteNumber Bag_Cur_Number;
	public SpriteNumber Bag_Max_Number;
	public SpriteNumber Character_Level_Number;

    /// <summary>
    /// Dimming overlay. It sits at DarkPosZ behind popups placed by SetPopupTransform, and at z -10
    /// behind an open slot menu or box effect.
    /// </summary>
    public GameObject DarkPopup;

    /// <summary>
    /// Localized variants of the level display. SetActivity_EquipLevelObject activates one and
    /// points Button_Level and Character_Level_Number at it.
    /// </summary>
    public GameObject Inven_Equip_Level;
	public GameObject Inven_Equip_Level_Cn;
	public GameObject Inven_Equip_Level_Tw;
	
	/// <summary>
	/// SelectItem is the icon the player selected or is dragging. MoveItem is the icon Update moves
	/// toward DestPos, and it is cleared when the icon arrives.
	/// </summary>
	private GameObject SelectItem;
	private GameObject MoveItem;

	/// <summary>
	/// Each popup handle is non-null only while that popup exists. UpdatePopup polls its
	/// Popup_Global.Delete flag, acts on Result, then destroys the popup and nulls the field.
	/// </summary>
	private GameObject CashBuySelectPopup = null;
	private GameObject GoldBuySelectPopup = null;
	private GameObject SellSelectPopup = null;
    private GameObject RepairSelectPopup = null;
    private GameObject OpenSelectPopup = null;
	private GameObject BuyInevenPopup = null;
	private GameObject BuyLevelPopup = null;

	private GameObject ItemGetPopup = null;
    
	private GameObject MagicStoneListPopup = null;
	private GameObject EnchantPopup = null;
	private GameObject Enchant_Max_Popup = null;

	private GameObject ConnectPopup = null;
	private GameObject NetErrorPopup = null;
	private GameObject ExcptionPopup = null;
	private GameObject ExitPopup = null;
	private GameObject FullBagPopup = null;

	private GameObject Item_Name = null;
	private GameObject Item_Capacity = null;
	private GameObject Item_AP = null;
	private GameObject Item_DP = null;
	private SpriteText Item_Text = null;
	private SpriteText Item_Info = null;
	private SpriteNumber Item_AP_Number = null;
	private SpriteNumber Item_DP_Number = null;
	private SpriteNumber Character_HP_Number = null;
	private SpriteNumber Character_AP_Number = null;
	private SpriteNumber Character_DP_Number = null;

	/// <summary>
	/// Targets for the stat readouts. UpdateEquipEffect moves the displayed numbers a step per
	/// frame until they equal these.
	/// </summary>
	private int NewHP = 0;
	private int NewAP = 0;
	private int NewDP = 0;

	/// <summary>
	/// CurBagNum is the zero-based backpack page being shown; MaxBagNum is the page count from
	/// MyInfo.GetBackpackIndex for the current tab.
	/// </summary>
	private int CurBagNum = 0;
	private int MaxBagNum = 0;
	/// <summary>
	/// Selected tab. It picks which backpack MyInfo reads for every inventory slot lookup, and it
	/// maps to an equipment slot in ChangeCharacter.
	/// </summary>
	private MyInfo.InventoryType SelTabType;
	
	/// <summary>
	/// Party index of the shown character, -1 before the first ChangeCharacter. SelCharacterName is
	/// refreshed from that character in SetCharacterInfo.
	/// </summary>
	private int SelCharacterNum;
	private string SelCharacterName;

	/// <summary>
	/// Slot whose item the info panel and action buttons target; -1 means none. SelSocketNum is the
	/// socket picked in the socket menu.
	/// </summary>
	private int SelEquipSlotNum;
	private int SelInvenSlotNum;
	private int SelSocketNum;

	/// <summary>
	/// Slot last touched or highlighted, which is also the source slot of a drag; -1 means none.
	/// </summary>
	private int CurEquipSlotNum;
	private int CurInvenSlotNum;

	/// <summary>
	/// Slot under the finger during a drag, kept by TouchMove and read by TouchUp to decide the
	/// drop target; -1 means none.
	/// </summary>
	private int MoveEquipSlotNum;
	private int MoveInvenSlotNum;
	
	private Vector3 OrgPos;
	private Vector3 DestPos;

	/// <summary>
	/// 1 when idle and 1.5 while dragging. The check in TouchMove uses it to raise the icon to z
	/// -15 only on the first drag frame.
	/// </summary>
	private float ItemScale;

	/// <summary>
	/// bDrag is set once TouchMove passes the 20-unit threshold, and TouchUp does nothing without
	/// it. bMove is true while Update is moving MoveItem.
	/// </summary>
	private bool bDrag = false;
	private bool bMove = false;
	/// <summary>
	/// Move speed in units per second, set in InitMove to ten times the start distance, so every
	/// move takes about a tenth of a second.
	/// </summary>
	private float Speed = 0.0f;
	private float DestDistance = 0.0f;
	private Vector3 MoveDir;

	/// <summary>
	/// Equipment slot indexes the selected inventory item may go into, taken from
	/// ItemInfo.GetEnableSlot in SelectInvenItem. ItemEquip tries them in order.
	/// </summary>
	private int[] EnableEquipSlot = null;
	private Ralratia.Item ReleaseItem = null;
	/// <summary>
	/// Reward produced by BoxOpen and shown by the item get popup.
	/// </summary>
	private Ralratia.Item BoxOpenItem = null;

	/// <summary>
	/// SlotButton is true while the action button menu of the selected slot is open; SlotSocket is
	/// true while its socket menu is open. TouchDown ignores touches while either is set.
	/// </summary>
	private bool SlotButton = false;
	private bool SlotSocket = false;

	/// <summary>
	/// Overlay and popup depths used by SetPopupTransform; Init sets them to -40 and -45.
	/// </summary>
	private float DarkPosZ;
	private float PopupPosZ;

	/// <summary>
	/// True from the moment the box effect starts until CreateItemGetPopup. While set, TouchDown,
	/// TouchMove and TouchUp return at once.
	/// </summary>
	private bool OpenBox = false;
	/// <summary>
	/// Backpack type to enlarge when a Use_Inven cash purchase succeeds; read by AddBackPack.
	/// </summary>
	private MyInfo.InventoryType BuyInven;
	private int OpenCash = 0;
	/// <summary>
	/// True while a popup placed by SetPopupTransform is open. Update only calls UpdatePopup when
	/// this is set.
	/// </summary>
	private bool Popup = false;

	private bool IsInit = false;
	/// <summary>
	/// Screen position of the TouchDown that picked an inventory item. TouchMove ignores motion
	/// within 20 units of it, so a tap does not start a drag.
	/// </summary>
	private Vector2 InputPos;

	/// <summary>
	/// Caches child components by fixed child names. These lookups need the hierarchy set up in the
	/// scene and fail if a name is missing.
	/// </summary>
	void Awake()
	{
		IsInit = false;

        Character_HP_Number = Character_HP.transform.FindChild("Number").gameObject.GetComponentInChildren<SpriteNumber>();
        Character_AP_Number = Character_AP.transform.FindChild("Number").gameObject.GetComponentInChildren<SpriteNumber>();
        Character_DP_Number = Character_DP.transform.FindChild("Number").gameObject.GetComponentInChildren<SpriteNumber>();

		Item_Name = ItemInfo.transform.FindChild("Name").gameObject;

		// The stone toggles only display a stone's type and grade, so their input is switched off
		// in each of the three rows.
		Item_MagicSlot[0] = ItemInfo.transform.FindChild("Magic_Slot1").gameObject;
		UIStateToggleBtn MagicState = Item_MagicSlot[0].transform.FindChild("Stone").gameObject.GetComponentInChildren<UIStateToggleBtn>();
		MagicState.controlIsEnabled = false;

		Item_MagicSlot[1] = ItemInfo.transform.FindChild("Magic_Slot2").gameObject;
		MagicState = Item_MagicSlot[1].transform.FindChild("Stone").gameObject.GetComponentInChildren<UIStateToggleBtn>();
		MagicState.controlIsEnabled = false;

		Item_MagicSlot[2] = ItemInfo.transform.FindChild("Magic_Slot3").gameObject;
		MagicState = Item_MagicSlot[2].transform.FindChild("Stone").gameObject.GetComponentInChildren<UIStateToggleBtn>();
		MagicState.controlIsEnabled = false;
		
		Item_Text = ItemInfo.transform.FindChild("Text").gameObject.GetComponentInChildren<SpriteText>();
		Item_Capacity = ItemInfo.transform.FindChild("Capacity").gameObject;
		Item_AP = ItemInfo.transform.FindChild("Capacity/AP").gameObject;
        Item_AP_Number = Item_AP.transform.FindChild("Number").gameObject.GetComponentInChildren<SpriteNumber>();
		Item_DP = ItemInfo.transform.FindChild("Capacity/DP").gameObject;
        Item_DP_Number = Item_DP.transform.FindChild("Number").gameObject.GetComponentInChildren<SpriteNumber>();
		Item_Info = ItemInfo.transform.FindChild("Info").gameObject.GetComponentInChildren<SpriteText>();
	}

	// Use this for initialization
	void Start()
	{
		// SelTabType starts on Weapon. Init and the inventory loaders read it for the backpack
		// counts and item lookups.
		SelTabType = MyInfo.InventoryType.Weapon;
		SetActivity_EquipLevelObject();
	}

	/// <summary>
	/// Resets selection and motion state and rebuilds the party slots, character models and page
	/// buttons. It does not create item icons; SetMenu does that afterwards.
	/// </summary>
	public void Init()
	{
        Button_Back.SetActiveRecursively(false);
		BoxOpen_Effect.SetActiveRecursively(false);
		Slotselect.active = false;
		Socketselect.active = false;
        DarkPopup.active = false;

		// Depths for SetPopupTransform: the overlay at -40 and popups at -45.
		DarkPosZ = -40.0f;
		PopupPosZ = -45.0f;

		SelectItem = null;
		// -1 tells ChangeCharacter there is no previous character whose model and icons must be
		// torn down.
		SelCharacterNum = -1;

		SelEquipSlotNum = -1;
		MoveEquipSlotNum = -1;
		SelSocketNum = -1;
		SelInvenSlotNum = -1;

		CurEquipSlotNum = -1;
		CurInvenSlotNum = -1;

		MoveInvenSlotNum = -1;

		ItemScale = 1.0f;

		bMove = false;
		bDrag = false;

		SlotButton = false;
		SlotSocket = false;

		OpenBox = false;
		Popup = false;

		InitArrow();

		int PartyCount = MyInfo.instance.PartyCount;

		for (int i=0; i<PartySlots.Length; i++)
		{
			if (i < PartyCount)
			{
				PartySlots[i].SetActiveRecursively(true);
				PartySlots[i].GetComponentInChildren<PartySlot>().SetState(PartySlot.SlotState.Enabled);
				// Party members flagged Friend get their photo shown on the slot.
				if (MyInfo.instance.GetPartyCharacter(i).Friend)
				{
					PartySlots[i].GetComponent<PartySlot>().ActivePhoto();
				}
			}
			else
			{
				PartySlots[i].SetActiveRecursively(false);
			}
		}

		// Old models are destroyed before the array is reallocated, because the new array length
		// follows the current PartyCount.
		for (int i=0; i<Models.Length; i++)
		{
			Object.Destroy(Models[i]);
			Models[i] = null;
		}

		Models = new GameObject[PartyCount];
		
		for (int i=0; i<PartyCount; i++)
		{
			// The party position holding the friend gets its model from RefreshModelFriend; every
			// other position uses the character's own UI instance.
			if (MyInfo.instance.GetPartyFriendNum() == i)
				RefreshModelFriend(i);
			else
				RefreshModelCharacter(i);
				
            // Each model and arrow starts hidden; ChangeCharacter activates only the selected
            // model.
            Models[i].SetActiveRecursively(false);
            
            UpArrows[i].SetActiveRecursively(false);
            DownArrows[i].SetActiveRecursively(false);
		}

		CurBagNum = 0;
		Bag_Cur_Number.Number = CurBagNum + 1;
		Bag_Cur_Number.Refresh();

		// For example, MaxBagNum 3 with CurBagNum 0 shows 1/3, keeps Back disabled and enables
		// Next.
		MaxBagNum = MyInfo.instance.GetBackpackIndex(SelTabType);
		Bag_Max_Number.Number = MaxBagNum;
		Bag_Max_Number.Refresh();

		// At 10 pages the buy-bag button is disabled.
		if (MaxBagNum >= 10)
			Button_Buy_Bag.controlIsEnabled = false;
		
		// CurBagNum was just set to 0, so the back button always ends up disabled here.
		if (CurBagNum <= 0)
		{
			Button_Back_Bag.SetState((int)UIButton.CONTROL_STATE.DISABLED);
            Button_Back_Bag.controlIsEnabled = false;
		}
		
		// With a single page (MaxBagNum 1), 0 >= 0 holds and Next is disabled as well.
		if (CurBagNum >= MaxBagNum - 1)
		{
			Button_Next_Bag.SetState((int)UIButton.CONTROL_STATE.DISABLED);
            Button_Next_Bag.controlIsEnabled = false;
		}
		else
		{
			Button_Next_Bag.SetState((int)UIButton.CONTROL_STATE.NORMAL);
            Button_Next_Bag.controlIsEnabled = true;
		}

		ItemInfo.GetComponentInChildren<UIStateToggleBtn>().controlIsEnabled = false;
		
		// From here Update starts handling input, popups and animation.
		IsInit = true;
	}

	/// <summary>
	/// Full screen setup: resets state, rebuilds the inventory icons for page 0 of the current tab,
	/// clears old equipment icons, then selects the saved party member.
	/// </summary>
	public void SetMenu()
	{
		this.Init();

		InitInvenItem();

		GameObject slot;
		// Children are walked from last to first while destroying, so removing one does not shift
		// the indexes still to visit.
		for (int i=EquipItemParent.transform.GetChildCount()-1; i>=0; i--)
		{
			slot = EquipItemParent.transform.GetChild(i).gameObject;
			Destroy(slot);
		}

		// The saved party index is restored here. ChangeCharacter wraps an out-of-range value to
		// 0, and since Init set SelCharacterNum to -1, it skips the teardown of a previous
		// character.
		this.ChangeCharacter(PlayerPrefs.GetInt("SelectPartyNum"));
		// Up/down markers must be computed after the character is chosen, because they compare
		// against that character's equipment.
		this.SetInvenSlotType();

		// 입력 잠금 해제
		InputManager.instance.Locked = false;

		BGMManager.instance.Play((int)BGMList.BGM_Menu, true);
	}

	/// <summary>
	/// Activates the level display that matches the language setting and repoints Button_Level and
	/// Character_Level_Number to it. Every later level update uses these references.
	/// </summary>
	void SetActivity_EquipLevelObject()
	{
		Inven_Equip_Level.SetActiveRecursively(false);
		Inven_Equip_Level_Cn.SetActiveRecursively(false);
		Inven_Equip_Level_Tw.SetActiveRecursively(false);

		if (Settings.instance._lenguage == Ralratia.Lengauge.CHN)
		{
			Inven_Equip_Level_Cn.SetActiveRecursively(true);
			Button_Level = Inven_Equip_Level_Cn;
			this.Character_Level_Number = Inven_Equip_Level_Cn.GetComponentInChildren<SpriteNumber>();
		}
		else if (Settings.instance._lenguage == Ralratia.Lengauge.TWN)
		{
			Inven_Equip_Level_Tw.SetActiveRecursively(true);
			Button_Level = Inven_Equip_Level_Tw;
			this.Character_Level_Number = Inven_Equip_Level_Tw.GetComponentInChildren<SpriteNumber>();
		}
		else
		{
			Inven_Equip_Level.SetActiveRecursively(true);
			Button_Level = Inven_Equip_Level;
			this.Character_Level_Number = Inven_Equip_Level.GetComponentInChildren<SpriteNumber>();
		}
	}

	/// <summary>
	/// Destroys all remaining icons and models when the screen object is destroyed, and nulls the
	/// array entries.
	/// </summary>
	private void OnDestroy()
	{
		for (int i=0; i<EquipItems.Length; i++)
		{
			if (EquipItems[i] != null)
			{
				Destroy(EquipItems[i]);
				EquipItems[i] = null;
			}
		}
		
		for (int i=0; i<SocketItems.Length; i++)
		{
			if (SocketItems[i] != null)
			{
				Destroy(SocketItems[i]);
				SocketItems[i] = null;
			}
		}
		
		for (int i=0; i<InvenItems.Length; i++)
		{
			if (InvenItems[i] != null)
			{
				Destroy(InvenItems[i]);
				InvenItems[i] = null;
			}
		}
		
		for (int i=0; i<Models.Length; i++)
		{
			Destroy(Models[i]);
			Models[i] = null;
		}
	}

	/// <summary>
	/// Returns true when a popup consumed this frame, so Update skips the rest. The order is fixed:
	/// a pending connect popup blocks everything, then the exit popup, then Escape, then the IAP
	/// popup. After that, one other popup is handled through the else-if chain.
	/// </summary>
	private bool UpdatePopup()
	{
		// A network request is in flight. ReceiveDone or ErrorDone destroys this popup; until then
		// no input is processed.
		if (ConnectPopup != null)
		{
			return true;
		}
		
		if (ExitPopup != null)
		{
			// Delete is set by the popup when the player closes it. Throughout this method, Result
			// 0 is treated as the confirming choice.
			if (ExitPopup.GetComponentInChildren<Popup_Global>().Delete)
			{
				if ((int)ExitPopup.GetComponentInChildren<Popup_Global>().Result == 0)
				{
					// Confirming exit switches to the main menu and clears IsInit, so this
					// screen's Update stops running.
					PlayerPrefs.SetInt("SelectMenu", (int)Ralratia.Menu.MAIN);
					this.Menu.SetMenu();
					this.IsInit = false;
				}
				else
				{
					InputManager.instance.Locked = false;
				}
				
				Destroy(ExitPopup);
				ExitPopup = null;
			}
			return true;
		}
		else if (Input.GetKeyUp(KeyCode.Escape))
        {
            // Escape while the IAP popup is open only acts when no socket is open, and then goes
            // through CreateExitPopup, which cancels the IAP popup.
            if (_GoldCash.IAPPopup != null)
			{
				if (NetworkManager.instance._sock == null)
				{
					CreateExitPopup();
				}
			}
			return true;
        }

		if (_GoldCash.IAPPopup != null)
		{
			return true;
		}

		// Any input lock left from an earlier frame is released once no connect, exit or IAP popup
		// is pending.
		if (InputManager.instance.Locked)
		{
			InputManager.instance.Locked = false;
		}

		if (EnchantPopup != null)
		{
			if(EnchantPopup.GetComponentInChildren<Popup_Global>().Delete)
			{
				// After enchanting, the panel is refreshed with the enchanted item. An equipment
				// slot selection takes precedence over an inventory one, and stats are reloaded
				// since enchant level can change them.
				this.CloseSlot_All();
				
				Ralratia.EquipItem equip = null;
				
				if (SelEquipSlotNum >= 0)
				{
					equip = MyInfo.instance.GetPartyCharacter(SelCharacterNum).GetSlotItem(SelEquipSlotNum);
				}
				else if (SelInvenSlotNum >= 0)
				{
					equip = MyInfo.instance.GetItem(SelTabType, CurBagNum, SelInvenSlotNum) as Ralratia.EquipItem;
				}
				
				this.SetItemInfo(equip);
				this.SetCharacterInfo();

				Destroy(EnchantPopup);
				EnchantPopup = null;
				Popup = false;
				InputManager.instance.Locked = false;
				DarkPopup.active = false;
			}
			
			return true;
		}
		else if (MagicStoneListPopup != null)
		{
			if (MagicStoneListPopup.GetComponentInChildren<Popup_Global>().Delete)
			{
				// SelSlotNum >= 0 means the player picked a stone from the list.
				if (MagicStoneListPopup.GetComponentInChildren<Popup_MagicStone_List>().SelSlotNum >= 0)
				{
					Ralratia.Item item = MagicStoneListPopup.GetComponentInChildren<Popup_MagicStone_List>().GetSelectItem();
					// The stone is fitted only if the player owns at least one copy.
					if (MyInfo.instance.GetItemCount(item.ItemID) > 0)
					{
						Ralratia.Item oldstone = MyInfo.instance.GetItem(item.ItemID);
						MyInfo.instance.DetermineMagicStone(oldstone);
						Ralratia.EquipItem equip = MyInfo.instance.GetPartyCharacter(SelCharacterNum).GetSlotItem(SelEquipSlotNum);
						GameObject newstone_slot = Instantiate(Resources.Load("Item Icons/" + oldstone.Icon)) as GameObject;
						// Socket icon index. For example, equipment slot 1 and socket 2 give 1*3+2
						// = 5.
						int ItemNum = SelEquipSlotNum*3+SelSocketNum;

						// Any stone icon already in that socket is replaced.
						if (SocketItems[ItemNum] != null)
						{
							Destroy(SocketItems[ItemNum]);
						}
						
						newstone_slot.name = oldstone.ItemID.ToString();
						newstone_slot.transform.parent = SocketSlots[ItemNum].transform;
						newstone_slot.transform.localScale = new Vector3(newstone_slot.transform.localScale.x, newstone_slot.transform.localScale.y, 1);
						newstone_slot.transform.localPosition = new Vector3(0, 0, -1.0f);
						
						SocketItems[ItemNum] = newstone_slot;
						// The stone goes into the equipment's socket array and is saved with the
						// equipment. Only then is it removed from the inventory and the slot saved
						// again.
						equip.MagicStoneSlots[SelSocketNum] = (Ralratia.MagicStone)oldstone;
						
						Ralratia.Character curchr = MyInfo.instance.GetPartyCharacter(SelCharacterNum);
						MyInfo.instance.SaveEquipItemData(curchr, (Ralratia.ItemSlotType)SelEquipSlotNum, equip);

						MyInfo.instance.RemoveItem(oldstone);
						ALVIVEXPlayerPrefs.instance.Save(MyInfo.instance.SlotNum);

						SetItemInfo(oldstone);
					}
				}
				
				// Only the action menu is closed. The overlay stays active and returns to z -10,
				// the depth used while a slot menu is open.
				CloseSlot();
				
				DarkPopup.transform.localPosition = new Vector3(0.0f, 0.0f, -10.0f);
				Destroy(MagicStoneListPopup);
				MagicStoneListPopup = null;
				Popup = false;
			}
			return true;
		}
		else if (CashBuySelectPopup != null)
		{
			if (CashBuySelectPopup.GetComponentInChildren<Popup_Global>().Delete)
			{
				// Confirming opens the IAP popup. Popup stays true then, so UpdatePopup keeps
				// running and the IAP check near the top blocks other input.
				if ((int)CashBuySelectPopup.GetComponentInChildren<Popup_Global>().Result == 0)
				{
					_GoldCash.CreateIAPPopup(Ralratia.BuyPriceType.Cash);
				}
				else
				{
					Popup = false;
				}
				
				Destroy(CashBuySelectPopup);
				CashBuySelectPopup = null;
				
				this.CloseSlot_All();
				DarkPopup.active = false;
			}
			
			return true;
		}
		else if (GoldBuySelectPopup != null)
		{
			if (GoldBuySelectPopup.GetComponentInChildren<Popup_Global>().Delete)
			{
				if ((int)GoldBuySelectPopup.GetComponentInChildren<Popup_Global>().Result == 0)
				{
					_GoldCash.CreateIAPPopup(Ralratia.BuyPriceType.Gold);
				}
				else
				{
					Popup = false;
				}
				
				Destroy(GoldBuySelectPopup);
				GoldBuySelectPopup = null;

				CloseSlot_All();
				DarkPopup.active = false;
			}
			
			return true;
		}
		else if (SellSelectPopup != null)
		{
			if (SellSelectPopup.GetComponentInChildren<Popup_Global>().Delete)
			{
				// Result 0 sells the item at SelInvenSlotNum on the current page.
				if ((int)SellSelectPopup.GetComponentInChildren<Popup_Global>().Result == 0)
				{
					SFXManager.instance.PlaySound((int)SFXList.SFX_Trade);
					Ralratia.Item item = MyInfo.instance.GetItem(SelTabType, CurBagNum, SelInvenSlotNum);
					if (item != null)
					{
						// If adding SellPrice would pass MyInfo.MaxGold, the sale is dropped and
						// an over-gold notice opens instead. This path returns before the later
						// cleanup.
						if (MyInfo.instance.Gold + item.SellPrice > MyInfo.MaxGold)
						{
							Destroy(SellSelectPopup);
							SellSelectPopup = null;
							Popup = false;
							this.CreateOverGoldPopup();
							return true;
						}
						
						// After the sale, the icon is destroyed and the arrows, slot menu, slot
						// visuals and selection are all reset.
						MyInfo.instance.SellItem(SelTabType, CurBagNum, SelInvenSlotNum);
						_GoldCash.Refresh();
						ALVIVEXPlayerPrefs.instance.Save(MyInfo.instance.SlotNum);
						
						if (InvenItems[SelInvenSlotNum] != null)
						{
							Destroy(InvenItems[SelInvenSlotNum]);
							InvenItems[SelInvenSlotNum] = null;
						}

						this.InitArrow();
						this.InitSlot();
						this.InitInvenSlotType(SelInvenSlotNum);
						this.InitSelect();
					}
				}
				else
				{
					this.CloseSlot();
				}
				
				Destroy(SellSelectPopup);
				this.DarkPopup.active = false;
				SellSelectPopup = null;
				Popup = false;
			}
			
			return true;
		}
		else if (FullBagPopup != null && FullBagPopup.GetComponentInChildren<Popup_Global>().Delete)
		{
			InputManager.instance.Locked = false;
			this.DarkPopup.active = false;
			Popup = false;
		
			Destroy(FullBagPopup);
			FullBagPopup = null;
		}

		if (BuyInevenPopup != null)
		{
			if (BuyInevenPopup.GetComponentInChildren<Popup_Global>().Delete)
			{
				if ((int)BuyInevenPopup.GetComponentInChildren<Popup_Global>().Result == 0)
				{
					// Confirming a backpack purchase sends a Use_Inven cash request. On success,
					// ReceiveDone calls AddBackPack, which enlarges the backpack stored in
					// BuyInven.
					NetworkManager.instance.CreateConnect(new NetworkManager.DoneDele(ReceiveDone), new NetworkManager.ErrorDele(ErrorDone), Ralratia.NetworkProcess.CashIndex, Ralratia.UseCashType.Use_Inven, ItemManager.instance.CashValues[1].Index);
					this.CreateConnectPopup(StringManager.instance.GetString(Ralratia.StringNum.Request_Buy_Item));
				}
				else
				{
					InputManager.instance.Locked = false;
					DarkPopup.active = false;
					Popup = false;
				}
				
				Destroy(BuyInevenPopup);
				BuyInevenPopup = null;
				
				this.CloseSlot_All();
			}
			
			return true;
		}
		else if (BuyLevelPopup != null)
		{
			if (BuyLevelPopup.GetComponentInChildren<Popup_Global>().Delete)
			{
				if ((int)BuyLevelPopup.GetComponentInChildren<Popup_Global>().Result == 0)
				{
					// The level purchase is priced by the entry that GetLevelPrice returns for the
					// character's current level.
					NetworkManager.instance.CreateConnect(new NetworkManager.DoneDele(ReceiveDone), new NetworkManager.ErrorDele(ErrorDone), Ralratia.NetworkProcess.CashIndex, Ralratia.UseCashType.Use_Level, ItemManager.instance.GetLevelPrice(MyInfo.instance.GetPartyCharacter(SelCharacterNum).CurrentLevel).Index);
					this.CreateConnectPopup(StringManager.instance.GetString(Ralratia.StringNum.Request_Buy_Item));
				}
				else
				{
					InputManager.instance.Locked = false;
					DarkPopup.active = false;
					Popup = false;
				}
				
				Destroy(BuyLevelPopup);
				BuyLevelPopup = null;
			}
			
			return true;
		}
        else if (RepairSelectPopup != null)
        {
            if (RepairSelectPopup.GetComponentInChildren<Popup_Global>().Delete)
            {
                if ((int)RepairSelectPopup.GetComponentInChildren<Popup_Global>().Result == 0)
                {
                    // Repair is paid with a Use_RepairItem request, and ReceiveDone calls
                    // RepairItem when it succeeds.
                    NetworkManager.instance.CreateConnect(new NetworkManager.DoneDele(ReceiveDone), new NetworkManager.ErrorDele(ErrorDone), Ralratia.NetworkProcess.CashIndex, Ralratia.UseCashType.Use_RepairItem, ItemManager.instance.CashValues[0].Index);
					this.CreateConnectPopup(StringManager.instance.GetString(Ralratia.StringNum.Request_Repair));
                }
                else
                {
                    InputManager.instance.Locked = false;
                    DarkPopup.active = false;
                    Popup = false;
                    this.CloseSlot_All();
                    this.CloseSlot();
                }

                GameObject.Destroy(RepairSelectPopup);
                RepairSelectPopup = null;
			}
			
			return true;
        }
		else if (OpenSelectPopup != null)
		{
			if (OpenSelectPopup.GetComponentInChildren<Popup_Global>().Delete)
			{
				this.CloseSlotButton();
				// On confirm the key is checked again. If one is owned, or the key item does not
				// exist, the effect plays at once; otherwise a Use_BoxOpen purchase is sent, and
				// ReceiveDone plays the effect on success.
				if ((int)OpenSelectPopup.GetComponentInChildren<Popup_Global>().Result == 0)
				{
					Ralratia.Item item = MyInfo.instance.GetItem(SelTabType, CurBagNum, SelInvenSlotNum);
					Ralratia.Item keyItem = ItemManager.instance.GetItem((item as Ralratia.RewardBox).KeyID);
					
					if (keyItem != null)
					{
						int addCnt = MyInfo.instance.GetItemCount(keyItem.ItemID);
						if (addCnt > 0)
						{
							this.BoxOpenEffect();
						}
						else
						{
							DarkPopup.active = true;
							DarkPopup.transform.localPosition = new Vector3(0.0f, 0.0f, -10.0f);
							NetworkManager.instance.CreateConnect(new NetworkManager.DoneDele(ReceiveDone), new NetworkManager.ErrorDele(ErrorDone), Ralratia.NetworkProcess.CashIndex, Ralratia.UseCashType.Use_BoxOpen, keyItem.CashIndex);
							this.CreateConnectPopup(StringManager.instance.GetString(Ralratia.StringNum.Request_Buy_Item));
						}
					}
					else
					{
						this.BoxOpenEffect();
					}
				}
				else
				{
					InputManager.instance.Locked = false;
					DarkPopup.active = false;
					Popup = false;
				}
				
				Destroy(OpenSelectPopup);
				OpenSelectPopup = null;

				// Popup stays true only when a connect popup was just created for the key
				// purchase.
				Popup = ConnectPopup != null;
			}

			return true;
		}
		else if (ItemGetPopup != null)
		{
			if (ItemGetPopup.GetComponentInChildren<Popup_Global>().Delete)
			{
				// Closing the reward popup closes the slot menu and clears the selection before
				// input resumes.
				this.InitSlot();
				this.InitSelect();
				Destroy(ItemGetPopup);
				ItemGetPopup = null;
				
				DarkPopup.active = false;
				Popup = false;
				InputManager.instance.Locked = false;
			}
			
			return true;
		}
		else if (Enchant_Max_Popup != null)
		{
			if (Enchant_Max_Popup.GetComponentInChildren<Popup_Global>().Delete)
			{
				// Closing the max-enchant notice also closes whichever slot menu was open.
				this.CloseSlot_All();
				
				Destroy(Enchant_Max_Popup);
				Enchant_Max_Popup = null;
				DarkPopup.active = false;
				Popup = false;
			}

			return true;
		}	
        else if (NetErrorPopup != null)
        {
            if (NetErrorPopup.GetComponentInChildren<Popup_Global>().Delete)
            {
                Destroy(NetErrorPopup);
                NetErrorPopup = null;
                InputManager.instance.Locked = false;
				DarkPopup.active = false;
				Popup = false;
			}
			
            return true;
		}
		else if (ExcptionPopup != null)
		{
			if (ExcptionPopup.GetComponentInChildren<Popup_Global>().Delete)
			{
				Destroy(ExcptionPopup);
				ExcptionPopup = null;
				InputManager.instance.Locked = false;
				DarkPopup.active = false;
				Popup = false;
			}
			
			return true;
		}

		// No tracked popup matched, so Update goes on with stat and icon animation.
		return false;
	}

	/// <summary>
	/// Steps each displayed stat toward its target with a step of 100, 10 or 1 depending on the
	/// gap. For example, HP 250 going to 380 shows 350, then 360 and 370, then counts up one per
	/// frame to 380.
	/// </summary>
	private void UpdateEquipEffect()
	{
        int val;
        int add;

        if (NewHP != Character_HP_Number.Number)
        {
            val = Mathf.Abs(Character_HP_Number.Number - NewHP);
            // The step is picked by the remaining gap: more than 100 steps by 100, more than 10 by
            // 10, otherwise by 1.
            if (val > 100)
                add = 100;
            else if (val > 10)
                add = 10;
            else
                add = 1;

            if (NewHP > Character_HP_Number.Number)
            {
                // The step is reduced if it would pass the target.
                if (NewHP < Character_HP_Number.Number + add)
                    add = add - (Character_HP_Number.Number + add - NewHP);
            }
            else if (NewHP < Character_HP_Number.Number)
            {
                // When decreasing, the step is negated and clamped the same way.
                add *= -1;
                if (NewHP > Character_HP_Number.Number + add)
                    add = add - (Character_HP_Number.Number + add - NewHP);
            }
            
            Character_HP_Number.Number += add;
            Character_HP_Number.Refresh();
        }

        if (NewAP != Character_AP_Number.Number)
        {
            val = Mathf.Abs(Character_AP_Number.Number - NewAP);
            if (val > 100)
                add = 100;
            else if (val > 10)
                add = 10;
            else
                add = 1;

            if (NewAP > Character_AP_Number.Number)
            {
                if (NewAP < Character_AP_Number.Number + add)
                    add = add - (Character_AP_Number.Number + add - NewAP);
            }
            else if (NewAP < Character_AP_Number.Number)
            {
                add *= -1;
                if (NewAP > Character_AP_Number.Number + add)
                    add = add - (Character_AP_Number.Number + add - NewAP);
            }

            Character_AP_Number.Number += add;
            Character_AP_Number.Refresh();
        }

        if (NewDP != Character_DP_Number.Number)
        {
            val = Mathf.Abs(Character_DP_Number.Number - NewDP);
            if (val > 100)
                add = 100;
            else if (val > 10)
                add = 10;
            else
                add = 1;

            if (NewDP > Character_DP_Number.Number)
            {
                if (NewDP < Character_DP_Number.Number + add)
                    add = add - (Character_DP_Number.Number + add - NewDP);
            }
            else if (NewDP < Character_DP_Number.Number)
            {
                add *= -1;
                if (NewDP > Character_DP_Number.Number + add)
                    add = add - (Character_DP_Number.Number + add - NewDP);
            }

            Character_DP_Number.Number += add;
            Character_DP_Number.Refresh();
        }
	}

    // Update is called once per frame
    void Update()
    {
		// Nothing runs until Init has finished. The menu switches clear IsInit so this screen
		// stops updating.
		if (!IsInit)
		{
			return;
		}

		if (Popup)
		{
			// If UpdatePopup returns false, no popup is blocking, and the frame continues below.
			if (this.UpdatePopup())
				return;
		}
		else if (Input.GetKeyUp(KeyCode.Escape))
        {
			
            // Escape with no popup open. With the IAP popup up, it only acts when no socket is
            // open. On Android it closes the slot menu if the back button is showing, and
            // otherwise leaves for the main menu. Elsewhere it asks to exit.
            if (_GoldCash.IAPPopup != null)
			{
				if(NetworkManager.instance._sock == null)
				{
					this.CreateExitPopup();
				}
			}
			else
			{
				if (Settings.instance._vendor == Ralratia.Vendor.Android)
				{
					if (this.Button_Back.active)
					{
						this.BackButton();
					}
					else
					{
						this.MenuButton();
					}
				}
				else
				{
					this.CreateExitPopup();
				}
			}
            return;
        }
		
		this.UpdateEquipEffect();

		// Moves the returning icon along MoveDir at Speed until it reaches DestPos.
		if (bMove && MoveItem != null)
		{
			if (DestDistance > 0.0f)
			{
				float dist = Speed * Time.deltaTime;
				MoveItem.transform.localPosition += MoveDir * dist;
				
				Vector3 dir = DestPos - MoveItem.transform.localPosition;
				dir.Normalize();
				
				// A negative dot product means the icon has passed DestPos this frame, so it snaps
				// to the destination at z -5 and the move ends.
				float angle=Vector3.Dot(MoveDir, dir);
				if (angle < 0.0f)
				{
					MoveItem.transform.localPosition = new Vector3(DestPos.x, DestPos.y, -5.0f);
					
					MoveItem = null;
					bMove = false;
					
					MoveInvenSlotNum = -1;
				}
				else
				{
					DestDistance = Vector3.Distance(DestPos, MoveItem.transform.localPosition);
				}
			}
			else
			{
				// A zero distance means InitMove found the icon already in place.
				MoveItem.transform.localPosition = new Vector3(DestPos.x, DestPos.y, -5.0f);
				
				MoveItem = null;
				bMove = false;
				
				MoveInvenSlotNum = -1;
			}
		}
		
		// Clears any input lock left after this frame's work.
		if (InputManager.instance.Locked)
		{
			InputManager.instance.Locked = false;
		}
    }

	/// <summary>
	/// Picks what a touch lands on. An equipment slot only clears the inventory selection. An
	/// inventory item becomes the drag source. Empty space clears every selection and then checks
	/// the party slots to switch character.
	/// </summary>
	public void TouchDown(int fingerId, InputManager.TouchInfo touch)
	{
		// Touches are ignored while an icon moves, a box opens, a slot or socket menu is open, or
		// a popup is up.
		if (bMove == true || OpenBox == true || SlotButton == true || SlotSocket == true || Popup == true)
			return;

		for (int i=0; i<EquipSlots.Length; i++)
		{
			// Equipment slots are not selected here; SelectEquipSlot handles them. This only drops
			// any inventory selection.
			if (this.RayCast(EquipSlots[i].collider, InputManager.instance.GetRay(fingerId)))
			{
				if (CurInvenSlotNum >= 0)
				{
					CurInvenSlotNum = -1;
				}
				
				if (SelInvenSlotNum >= 0)
				{
					SelInvenSlotNum = -1;
				}
				
				return;
			}
		}

		for (int i=0; i<InvenSlots.Length; i++)
		{
			if (this.RayCast(InvenSlots[i].collider, InputManager.instance.GetRay(fingerId)))
			{
				// Empty inventory slots are skipped, so a touch there falls through to the
				// clearing code below.
				if (InvenItems[i] == null)
				{
					continue;
				}

				// Touching the already-current slot keeps the existing selection.
				if (i != CurInvenSlotNum)
				{
					CurInvenSlotNum = i;
					this.SelectInvenItem(CurInvenSlotNum);

					if (CurEquipSlotNum >= 0)
					{
						CurEquipSlotNum = -1;
					}
					
					if (SelEquipSlotNum >= 0)
					{
						SelEquipSlotNum = -1;
					}
				}

				// Remembered so TouchMove can ignore jitter under 20 units.
				InputPos = touch._position;
				return;
			}
		}

		// The touch hit no slot, so the highlight and all four selection indexes are cleared.
		Slotselect.SetActiveRecursively(false);

		SelectItem = null;
		
		if (SelEquipSlotNum >= 0)
		{
			SelEquipSlotNum = -1;
		}
		
		if (SelInvenSlotNum >= 0)
		{
			SelInvenSlotNum = -1;
		}
		
		if (CurEquipSlotNum >= 0)
		{
			CurEquipSlotNum = -1;
		}
		
		if (CurInvenSlotNum >= 0)
		{
			CurInvenSlotNum = -1;
		}

		// Only the active party slots are tested. Touching a different member saves the choice in
		// PlayerPrefs so SetMenu can restore it.
		for (int i=0; i<MyInfo.instance.PartyCount; i++)
		{
			if (this.RayCast(PartySlots[i].collider, InputManager.instance.GetRay(fingerId)))
			{
				if (SelCharacterNum != i)
				{
					PlayerPrefs.SetInt("SelectPartyNum", i);
					SFXManager.instance.PlaySound((int)SFXList.SFX_Move);
					this.ChangeCharacter(i);
					this.SetInvenSlotType();
				}

				return;
			}
		}
	}
	
	/// <summary>
	/// Drags the selected inventory icon under the finger and tracks which equipment or inventory
	/// slot it hovers. The highlight moves only when the hovered slot changes.
	/// </summary>
	public void TouchMove(int fingerId, InputManager.TouchInfo touch)
	{
		if (SlotButton || OpenBox)
			return;
		
		// Motion under 20 units from the touch-down point does not start a drag.
		if (Vector2.Distance(InputPos, touch._position) < 20.0f)
		{
			return;
		}

		if (SelectItem != null)
		{
			// Drags start only from an inventory slot; without one the selection is dropped.
			if (CurInvenSlotNum < 0)
			{
				SelectItem = null;
				return;
			}
			else if (CurEquipSlotNum >= 0 && MyInfo.instance.GetPartyCharacter(SelCharacterNum).Friend)
			{
				SelectItem = null;
				return;
			}

			bDrag = true;

			// On the first drag frame the icon grows to 1.5 and is raised to z -15.
			if (ItemScale != 1.5f)
			{
				ItemScale = 1.5f;
				SelectItem.transform.localPosition = new Vector3(SelectItem.transform.localPosition.x, SelectItem.transform.localPosition.y, -15);
			}

			SelectItem.transform.localScale = new Vector3(ItemScale, ItemScale, 1);
			SelectItem.transform.localPosition = new Vector3(touch._position.x, touch._position.y, -15);

			// Hovering an equipment slot moves the highlight there and clears any hovered
			// inventory slot.
			for (int i=0; i<EquipSlots.Length; i++)
			{
				if (this.RayCast(EquipSlots[i].collider, InputManager.instance.GetRay(fingerId)))
				{
					if (i != MoveEquipSlotNum)
					{
						Slotselect.SetActiveRecursively(true);
						Slotselect.transform.localPosition = new Vector3(EquipSlots[i].transform.localPosition.x, EquipSlots[i].transform.localPosition.y, -1.0f);
						Slotselect.animation.Play();
						
						MoveEquipSlotNum = i;
					}

					if (MoveInvenSlotNum >= 0)
					{
						MoveInvenSlotNum = -1;
					}

					return;
				}
			}
	
			// The finger left the equipment slots, so that hover is cleared before inventory slots
			// are tested.
			if (MoveEquipSlotNum >= 0)
			{
				MoveEquipSlotNum = -1;
				Slotselect.SetActiveRecursively(false);
			}

			// Hovering an inventory slot works the same way; leaving all slots clears the
			// highlight.
			for (int i=0; i<InvenSlots.Length; i++)
			{
				if (this.RayCast(InvenSlots[i].collider, InputManager.instance.GetRay(fingerId)))
				{
					if (i != MoveInvenSlotNum)
					{
						Slotselect.SetActiveRecursively(true);
						Slotselect.transform.localPosition = new Vector3(InvenSlots[i].transform.localPosition.x, InvenSlots[i].transform.localPosition.y, -1.0f);
						Slotselect.animation.Play();

						MoveInvenSlotNum = i;
					}

					if (MoveEquipSlotNum >= 0)
					{
						MoveEquipSlotNum = -1;
					}

					return;
				}
			}

			if (MoveInvenSlotNum >= 0)
			{
				MoveInvenSlotNum = -1;
				Slotselect.SetActiveRecursively(false);
			}
		}
	}
	
	/// <summary>
	/// Resolves a finished drag from inventory slot CurInvenSlotNum. The item may be equipped into
	/// an empty slot or swapped with the item in an occupied one. It may be moved or swapped within
	/// the page, or auto-equipped over EquipCollider. Otherwise it is sent back. Each accepted
	/// change is written to MyInfo and saved.
	/// </summary>
	public void TouchUp(int fingerId, InputManager.TouchInfo touch)
	{
		// Only a real drag reaches here; taps end at this check.
		if (OpenBox || SelectItem == null || bMove || !bDrag)
			return;
		
		bDrag = false;
		SelectItem.transform.localScale = new Vector3(1, 1, 1);

		if (CurInvenSlotNum >= 0)
		{
			if (MoveEquipSlotNum >= 0)
			{
				// Dropping on an equipment slot needs three things: the shown character is not a
				// friend, the item allows that character, and the item allows that slot.
				if (!MyInfo.instance.GetPartyCharacter(SelCharacterNum).Friend
					&& SelectItem.GetComponentInChildren<ItemInfo>().IsEnableCharacter(SelCharacterName)
				    && SelectItem.GetComponentInChildren<ItemInfo>().IsEnableSlot(MoveEquipSlotNum))
				{
					// Target slot is empty. The icon moves into the equipment layer and the item
					// leaves the inventory.
					if (EquipItems[MoveEquipSlotNum] == null)
					{
						EquipItems[MoveEquipSlotNum] = SelectItem;
						SelectItem.transform.parent = EquipItemParent.transform;
						EquipItems[MoveEquipSlotNum].transform.localPosition = new Vector3(EquipSlots[MoveEquipSlotNum].transform.localPosition.x, EquipSlots[MoveEquipSlotNum].transform.localPosition.y, -5);

						InvenItems[CurInvenSlotNum] = null;
						
						Ralratia.Character curchr = MyInfo.instance.GetPartyCharacter(SelCharacterNum);
						// RemoveItem takes the item out of the inventory data, and it is saved
						// into the equipment slot before the character's in-memory slot changes.
						Ralratia.EquipItem newequip = MyInfo.instance.RemoveItem(SelTabType, CurBagNum, CurInvenSlotNum) as Ralratia.EquipItem;
						MyInfo.instance.SaveEquipItemData(curchr, (Ralratia.ItemSlotType)MoveEquipSlotNum, newequip);
						ALVIVEXPlayerPrefs.instance.Save(MyInfo.instance.SlotNum);
						
						curchr.ChangeSlotItem((Ralratia.ItemSlotType)MoveEquipSlotNum, newequip, true);
						this.UpdateCharacterInfo();
						this.SetEquipItem(newequip, MoveEquipSlotNum);
						this.InitInvenSlotType(CurInvenSlotNum);

						this.DisableInfo();
						SFXManager.instance.PlaySound((int)SFXList.SFX_Equip);

						SelInvenSlotNum = -1;
						CurInvenSlotNum = -1;

						CurEquipSlotNum = MoveEquipSlotNum;
						
						// Clears the highlight on every slot the item could have used.
						if (EnableEquipSlot != null)
						{
							for (int i=0; i<EnableEquipSlot.Length; i++)
							{
								EquipSlots[EnableEquipSlot[i]].GetComponentInChildren<UIStateToggleBtn>().SetToggleState(0);
							}
						}

						return;
					}
					else
					{
						// Target slot is occupied. The dragged icon takes the slot, and the old
						// equipment's icon is raised to z -10 and sent back to the source
						// inventory slot.
						GameObject equip = EquipItems[MoveEquipSlotNum];
						EquipItems[MoveEquipSlotNum] = SelectItem;
						EquipItems[MoveEquipSlotNum].transform.parent = EquipItemParent.transform;
						EquipItems[MoveEquipSlotNum].transform.localPosition = new Vector3(EquipSlots[MoveEquipSlotNum].transform.localPosition.x, EquipSlots[MoveEquipSlotNum].transform.localPosition.y, -5);
						equip.transform.localPosition = new Vector3(equip.transform.localPosition.x, equip.transform.localPosition.y, -10);

						InvenItems[CurInvenSlotNum] = equip;
						InvenItems[CurInvenSlotNum].transform.parent = InvenItemParent.transform;
						SelectItem = MoveItem = equip;

						DestPos = InvenSlots[CurInvenSlotNum].transform.localPosition;

						Ralratia.Character curchr = MyInfo.instance.GetPartyCharacter(SelCharacterNum);
						Ralratia.EquipItem oldequip = MyInfo.instance.GetPartyCharacter(SelCharacterNum).GetSlotItem((Ralratia.ItemSlotType)MoveEquipSlotNum);
						// ChangeItem puts the old equipment into the inventory slot and returns
						// the item that was there, which becomes the new equipment.
						Ralratia.EquipItem newequip = MyInfo.instance.ChangeItem(SelTabType, CurBagNum, CurInvenSlotNum, oldequip) as Ralratia.EquipItem;

						MyInfo.instance.SaveEquipItemData(curchr, (Ralratia.ItemSlotType)MoveEquipSlotNum, newequip);
						ALVIVEXPlayerPrefs.instance.Save(MyInfo.instance.SlotNum);
						
						curchr.ChangeSlotItem((Ralratia.ItemSlotType)MoveEquipSlotNum, newequip, true);
						this.UpdateCharacterInfo();
						EquipSlots[MoveEquipSlotNum].GetComponentInChildren<ItemSlot>().InitButton();
						this.SetEquipItem(newequip, MoveEquipSlotNum);
						InvenSlots[CurInvenSlotNum].GetComponentInChildren<ItemSlot>().InitButton();
						this.SetInvenItem(oldequip, CurInvenSlotNum);

						this.SetInvenSlotType(oldequip, CurInvenSlotNum);

						SFXManager.instance.PlaySound((int)SFXList.SFX_Equip);
						
						if (oldequip != null)
						{
							this.SetItemInfo(oldequip);
						}
						
						if (SelInvenSlotNum >= 0)
						{
							this.SetItemLevel();
						}
					}
				}
				else
				{
					// The drop is refused, and the icon flies back to its source slot.
					SFXManager.instance.PlaySound((int)SFXList.SFX_Impossible);
					MoveItem = SelectItem;
					DestPos = InvenSlots[CurInvenSlotNum].transform.localPosition;
				}
			}
			else if (MoveInvenSlotNum >= 0)
			{
				// An empty inventory target is a plain move: the data is removed from the source
				// and placed in the target, then saved.
				if (InvenItems[MoveInvenSlotNum] == null)
				{
					InvenItems[MoveInvenSlotNum] = SelectItem;
					InvenItems[MoveInvenSlotNum].transform.localPosition = new Vector3(InvenSlots[MoveInvenSlotNum].transform.localPosition.x, InvenSlots[MoveInvenSlotNum].transform.localPosition.y, -5);
					InvenItems[CurInvenSlotNum] = null;

					Ralratia.Item itemA = MyInfo.instance.RemoveItem(SelTabType, CurBagNum, CurInvenSlotNum);
					MyInfo.instance.ChangeItem(SelTabType, CurBagNum, MoveInvenSlotNum, itemA);
					ALVIVEXPlayerPrefs.instance.Save(MyInfo.instance.SlotNum);

					this.InitInvenSlotType(CurInvenSlotNum);
					this.SetInvenItem(itemA, MoveInvenSlotNum);
					this.SetInvenSlotType(itemA, MoveInvenSlotNum);
					
					CurInvenSlotNum = MoveInvenSlotNum;
					SelInvenSlotNum = MoveInvenSlotNum;

					SFXManager.instance.PlaySound((int)SFXList.SFX_Move);
					
					SetItemInfo(itemA);
					return;
				}
				else if (InvenItems[MoveInvenSlotNum] != SelectItem)
				{
					// An occupied target is a swap. The displaced icon is raised to z -10 and
					// animated back to the source slot.
					GameObject item = InvenItems[MoveInvenSlotNum];
					InvenItems[MoveInvenSlotNum] = SelectItem;
					InvenItems[MoveInvenSlotNum].transform.localPosition = new Vector3(InvenSlots[MoveInvenSlotNum].transform.localPosition.x, InvenSlots[MoveInvenSlotNum].transform.localPosition.y, -5);
					item.transform.localPosition = new Vector3(item.transform.localPosition.x, item.transform.localPosition.y, -10);
					InvenItems[CurInvenSlotNum] = item;

					MoveItem = item;
					DestPos = InvenSlots[CurInvenSlotNum].transform.localPosition;

					// Both items are taken out before being put back crossed, so neither
					// overwrites the other.
					Ralratia.Item itemA = MyInfo.instance.RemoveItem(SelTabType, CurBagNum, CurInvenSlotNum);
					Ralratia.Item itemB = MyInfo.instance.RemoveItem(SelTabType, CurBagNum, MoveInvenSlotNum);
					MyInfo.instance.ChangeItem(SelTabType, CurBagNum, CurInvenSlotNum, itemB);
					MyInfo.instance.ChangeItem(SelTabType, CurBagNum, MoveInvenSlotNum, itemA);
					ALVIVEXPlayerPrefs.instance.Save(MyInfo.instance.SlotNum);

					InvenSlots[MoveInvenSlotNum].GetComponent<ItemSlot>().SetItem(itemA, Ralratia.BuyPriceType.Gold);
					this.SetInvenSlotType(itemB, CurInvenSlotNum);
					InvenSlots[CurInvenSlotNum].GetComponent<ItemSlot>().SetItem(itemB, Ralratia.BuyPriceType.Gold);
					this.SetInvenSlotType(itemA, MoveInvenSlotNum);

					CurInvenSlotNum = MoveInvenSlotNum;
					SelInvenSlotNum = MoveInvenSlotNum;

					SetItemInfo(itemA);
					
					SFXManager.instance.PlaySound((int)SFXList.SFX_Move);
				}
				else
				{
					// Dropped on its own slot, the icon just returns.
					MoveItem = SelectItem;
					DestPos = InvenSlots[CurInvenSlotNum].transform.localPosition;
				}
			}
			else
			{
				// Dropped outside any slot: it is equipped if it is equipment for this character
				// and the release point is over EquipCollider.
				if (SelectItem.GetComponentInChildren<ItemInfo>().IsEnableEquip()
				    && SelectItem.GetComponentInChildren<ItemInfo>().IsEnableCharacter(SelCharacterName)
				    && this.RayCast(EquipCollider, InputManager.instance.GetRay(fingerId)))
				{
					this.ItemEquip();
				}
				else
				{
					SFXManager.instance.PlaySound((int)SFXList.SFX_Impossible);
					MoveItem = SelectItem;
					DestPos = InvenSlots[CurInvenSlotNum].transform.localPosition;
				}
			}
		}

		// The highlight is placed on the slot that ends up current. Equipment is checked first,
		// then inventory.
		Slotselect.SetActiveRecursively(true);

		if (CurEquipSlotNum >= 0)
		{
			Slotselect.transform.localPosition = new Vector3(EquipSlots[CurEquipSlotNum].transform.localPosition.x, EquipSlots[CurEquipSlotNum].transform.localPosition.y, -1.0f);
		}
		else if (CurInvenSlotNum >= 0)
		{
			Slotselect.transform.localPosition = new Vector3(InvenSlots[CurInvenSlotNum].transform.localPosition.x, InvenSlots[CurInvenSlotNum].transform.localPosition.y, -1.0f);
		}

		Slotselect.animation.Play();
		
		// Any icon that must fly back starts its move here; Update finishes it.
		if (MoveItem != null)
		{
			this.InitMove();
		}
	}

	public void TouchCancel(int fingerId, InputManager.TouchInfo touch)
	{
		
	}

	/// <summary>
	/// Applied after a successful Use_Inven purchase. It enlarges the backpack in BuyInven, records
	/// the spend, and refreshes the page count for the current tab. At 10 pages the buy button is
	/// disabled.
	/// </summary>
	void AddBackPack()
	{
		MyInfo.instance.AddBackpack(BuyInven);
        StatisticsInfo.instance.Use_Cash_Buy_Inven(BuyInven, NetworkManager.instance._useCashVal);

		MaxBagNum = MyInfo.instance.GetBackpackIndex(SelTabType);
		if (MaxBagNum >= 10)
			Button_Buy_Bag.controlIsEnabled = false;
		
		Bag_Max_Number.Number = MaxBagNum;
		Bag_Max_Number.Refresh();
		
		// Next is re-enabled if it was disabled and the new page count leaves a page after the
		// current one.
		if (Button_Next_Bag.controlIsEnabled == false && CurBagNum < MaxBagNum - 1)
		{
            Button_Next_Bag.SetState((int)UIButton.CONTROL_STATE.OVER);
            Button_Next_Bag.controlIsEnabled = true;
		}
	}

	/// <summary>
	/// Applied after a successful level purchase. The displayed level is CurrentLevel + 1, so the
	/// cheat value 98 shows as 99. The level button is disabled from CurrentLevel 98 on.
	/// </summary>
	void AddLevel()
	{
		Ralratia.Character equip = MyInfo.instance.GetPartyCharacter(SelCharacterNum);
		equip.CurrentLevel++;
		if (Settings.instance.Cheat && Settings.instance.CheatData.Level)
		{
			equip.CurrentLevel = 99 - 1;
		}
		
		Character_Level_Number.Number = equip.CurrentLevel + 1;
		Character_Level_Number.Refresh();
		
		if (equip.CurrentLevel >= 98)
		{
            Button_Level.GetComponentInChildren<UIButton>().SetState((int)UIButton.CONTROL_STATE.DISABLED);
			Button_Level.GetComponentInChildren<UIButton>().controlIsEnabled = false;
		}
		
		MyInfo.instance.SaveCharacterData(equip);
		this.SetCharacterInfo();
	}

    /// <summary>
    /// Applied after a successful repair purchase. It clears the item's Destroy flag. Equipped
    /// items are saved through SaveEquipItemData; inventory items are saved by saving that backpack
    /// type.
    /// </summary>
    void RepairItem()
    {
        Ralratia.Character curchr = MyInfo.instance.GetPartyCharacter(SelCharacterNum);
        Ralratia.EquipItem item = null;

        if (SelEquipSlotNum >= 0)
        {
            item = MyInfo.instance.GetPartyCharacter(SelCharacterNum).GetSlotItem(SelEquipSlotNum);
            
            item.Destroy = false;
			MyInfo.instance.SaveEquipItemData(curchr, (Ralratia.ItemSlotType)SelEquipSlotNum, item);
		}
		else
		{
			item = MyInfo.instance.GetItem(SelTabType, CurBagNum, SelInvenSlotNum) as Ralratia.EquipItem;
			item.Destroy = false;
			MyInfo.instance.SaveInvenData(SelTabType);
		}
		
		StatisticsInfo.instance.AddRepairCnt(item.EquipClass, item.EquipPart, item.ItemLV, (byte)item.EnchantLV);

		this.SetItemInfo(item);
		this.CloseSlot_All();
	}

	/// <summary>
	/// Starts the box effect over the selected inventory slot and sets OpenBox, which blocks touch
	/// handling until CreateItemGetPopup clears it.
	/// </summary>
	void BoxOpenEffect()
	{
        DarkPopup.active = true;
        DarkPopup.transform.localPosition = new Vector3(0.0f, 0.0f, -10.0f);

		BoxOpen_Effect.gameObject.SetActiveRecursively(true);
		BoxOpen_Effect.transform.localPosition = new Vector3(InvenSlots[SelInvenSlotNum].transform.localPosition.x, InvenSlots[SelInvenSlotNum].transform.localPosition.y, -20.0f);
		BoxOpen_Effect.GetComponentInChildren<Box_Open_Effect>().Play();

		OpenBox = true;
	}

	/// <summary>
	/// Turns the selected box into its reward. The box is removed from the inventory and its icon
	/// destroyed. One key is used if one is owned. A copy of the reward is added and saved, then
	/// the page is rebuilt and the reward popup opened.
	/// </summary>
	public void BoxOpen()
	{
		Ralratia.Item item = MyInfo.instance.RemoveItem(SelTabType, CurBagNum, SelInvenSlotNum);
		
		Destroy(InvenItems[SelInvenSlotNum]);
		
		Ralratia.Item keyItem = ItemManager.instance.GetItem((item as Ralratia.RewardBox).KeyID);
		if (keyItem != null)
		{
			int addCnt = MyInfo.instance.GetItemCount(keyItem.ItemID);
			if (addCnt > 0)
			{
				MyInfo.instance.UseItem(keyItem.ItemID, 1);
			}
		}
		
		// The reward is copied so the inventory gets its own instance, not the one held by
		// ItemManager.
		BoxOpenItem = ItemManager.instance.GetRewardItem(item.ItemID).Copy();
		MyInfo.instance.AddItem(BoxOpenItem);
		ALVIVEXPlayerPrefs.instance.Save(MyInfo.instance.SlotNum);

		this.InitInvenItem();
		this.SetInvenSlotType();
		this.DisableInfo();
		this.CloseSlot();

		this.CreateItemGetPopup();
	}

	/// <summary>
	/// Hides the info panel's contents by scaling them to zero and deactivating the socket rows and
	/// effect labels.
	/// </summary>
	void DisableInfo()
	{
		ItemInfo.GetComponentInChildren<UIStateToggleBtn>().SetToggleState(1);
		
		Item_Name.transform.localScale = new Vector3(0, 0, 1);
		Item_Text.transform.localScale = new Vector3(0, 0, 1);
		Item_Capacity.transform.localScale = new Vector3(0, 0, 1);
		
		foreach(GameObject MagicSlot in Item_MagicSlot)
		{
			MagicSlot.SetActiveRecursively(false);
		}

		foreach(GameObject Effect in SpecialEffect)
		{
			Effect.SetActiveRecursively(false);
		}
	}

	/// <summary>
	/// Shows the selected character's level, stats and experience bar. It sets the displayed
	/// numbers and their targets together, so no count-up animation follows.
	/// </summary>
	void SetCharacterInfo()
	{
		Ralratia.Character character = MyInfo.instance.GetPartyCharacter(SelCharacterNum);
		
		Models[SelCharacterNum].SetActiveRecursively(true);
		
		Character_Level_Number.Number = character.CurrentLevel + 1;
		Character_Level_Number.Refresh();
		
		// Level purchase is unavailable from CurrentLevel 98 on or for a friend character.
		if (character.CurrentLevel >= 98 || character.Friend)
		{
			Button_Level.GetComponentInChildren<UIButton>().SetState((int)UIButton.CONTROL_STATE.DISABLED);
			Button_Level.GetComponentInChildren<UIButton>().controlIsEnabled = false;
		}
		else
		{
			Button_Level.GetComponentInChildren<UIButton>().SetState((int)UIButton.CONTROL_STATE.NORMAL);
			Button_Level.GetComponentInChildren<UIButton>().controlIsEnabled = true;
		}
		
		float OrgHp = (float)character.HP;
		// A percentage party skill scales HP, otherwise its value is added. For example, HP 200
		// with 0.1 gives 220; a flat 15 gives 215.
		if (MyInfo.instance.GetPartySkill((int)Ralratia.PartySkillType.Hp).ValueType == Ralratia.PartySkillValueType.Percentage)
		{
			OrgHp = OrgHp + (OrgHp * MyInfo.instance.GetPartySkill((int)Ralratia.PartySkillType.Hp).Value);
		}
		else
		{
			OrgHp = OrgHp + MyInfo.instance.GetPartySkill((int)Ralratia.PartySkillType.Hp).Value;
		}
		
		Character_HP_Number.Number = NewHP = (int)OrgHp;
		Character_HP_Number.Refresh();
		
		float OrgDmg = (float)character.DMG;
		if (MyInfo.instance.GetPartySkill((int)Ralratia.PartySkillType.DMG).ValueType == Ralratia.PartySkillValueType.Percentage)
		{
			// For damage and defense the bonus is truncated to an integer before it is added. For
			// example, DMG 55 with 0.1 adds 5, not 5.5, giving 60.
			OrgDmg = OrgDmg + (int)(OrgDmg * MyInfo.instance.GetPartySkill((int)Ralratia.PartySkillType.DMG).Value);
		}
		else
		{
			OrgDmg = OrgDmg + (int)MyInfo.instance.GetPartySkill((int)Ralratia.PartySkillType.DMG).Value;
		}
		
		Character_AP_Number.Number = NewAP = (int)OrgDmg;
		Character_AP_Number.Refresh();
		
		float OrgDef = (float)character.DR;
		if (MyInfo.instance.GetPartySkill((int)Ralratia.PartySkillType.DR).ValueType == Ralratia.PartySkillValueType.Percentage)
		{
			OrgDef = OrgDef + (int)(OrgDef * MyInfo.instance.GetPartySkill((int)Ralratia.PartySkillType.DR).Value);
		}
		else
		{
			OrgDef = OrgDef + (int)MyInfo.instance.GetPartySkill((int)Ralratia.PartySkillType.DR).Value;
		}
		
		Character_DP_Number.Number = NewDP = (int)OrgDef;
		Character_DP_Number.Refresh();

        // The name is refreshed here, so code that reads SelCharacterName before this call sees
        // the previous character's name.
        SelCharacterName = character.Name;

		// The bar's x scale is the fraction of experience toward the next level.
		float val = (float)character.Exp / (float)character.CurrentExpInfo;
		Character_Exp.transform.localScale = new Vector3(val, 1, 1);
	}

	/// <summary>
	/// Fills the info panel for any item. It first hides every optional part, then shows what the
	/// category needs. Equipment gets a name with state, grade and enchant, sockets, AP or DP and
	/// effect labels. Magic stones get a name and a script. Other items get a name and a script.
	/// </summary>
	void SetItemInfo(Ralratia.Item item)
	{
		Item_Name.transform.localScale = new Vector3(1, 1, 1);
		Item_Name.GetComponentInChildren<SpriteText>().Color = Color.white;
		Item_Text.GetComponentInChildren<SpriteText>().Color = Color.black;
		
		Item_Text.Text = string.Empty;
		Item_Info.Text = string.Empty;
		
		if (Item_AP.transform.localScale.x != 0)
			Item_AP.transform.localScale = new Vector3(0, 0, 1);
		
		if (Item_DP.transform.localScale.x != 0)
			Item_DP.transform.localScale = new Vector3(0, 0, 1);

		for(int i=0; i<SpecialEffect.Length; i++)
		{
			SpecialEffect[i].SetActiveRecursively(false);
		}

		for (int i=0; i<3; i++)
		{
			Item_MagicSlot[i].SetActiveRecursively(false);
		}
		
		// Non-equipment shows the text block. Equipment shows the capacity block, and the toggle
		// is forced to state 1 when an equipment slot is selected.
		if (item.Catagory != ItemManager.ItemCatagory.EquipItem)
		{
			ItemInfo.GetComponentInChildren<UIStateToggleBtn>().SetToggleState(1);
			Item_Text.transform.localScale = new Vector3(1, 1, 1);
		}
		else
		{
			if (SelEquipSlotNum >= 0)
			{
				ItemInfo.GetComponentInChildren<UIStateToggleBtn>().SetToggleState(1);
			}
			
			Item_Capacity.transform.localScale = new Vector3(1, 1, 1);
			Item_Text.transform.localScale = new Vector3(0, 0, 1);
		}
		
		switch (item.Catagory)
		{
		case ItemManager.ItemCatagory.EquipItem:
			string name;
			// Destroyed items get a red prefix word before the grade-colored name.
			if ((item as Ralratia.EquipItem).Destroy == true)
			{
				name = Color.red + StringManager.instance.GetString(Ralratia.StringNum.Destroy) + " " + Settings.instance.GradeColors[(int)(item.ItemGrade)] + item.Name;
			}
			else
			{
				name = Settings.instance.GradeColors[(int)(item.ItemGrade)] + item.Name;
			}
			
			// Grades above Normal append a label whose string id is 31 plus the grade value.
			if (item.ItemGrade > Ralratia.ItemGradeType.Normal)
			{
				name += " " + StringManager.instance.GetString((Ralratia.StringNum)(31 + (int)item.ItemGrade));
			}
			
			// For an inventory item, the panel toggle follows that slot's level type, so it
			// matches the slot's up or down marker.
			if (CurInvenSlotNum >= 0)
			{
				ItemInfo.GetComponentInChildren<UIStateToggleBtn>().SetToggleState((int)(InvenSlots[CurInvenSlotNum].GetComponentInChildren<ItemSlot>()._SlotLevelType));
			}
			else
			{
				ItemInfo.GetComponentInChildren<UIStateToggleBtn>().SetToggleState(1);
			}
			
			Ralratia.EquipItem equip = item as Ralratia.EquipItem;
			// Accessories skip sockets and stats and show their script text instead.
			if (equip.EquipPart != (Ralratia.EquipItem.EquipPartType.Accessary))
			{
				string enchant = string.Empty;
				// The enchant color is indexed by level minus one. For example, EnchantLV 3 uses
				// EnchantColors[2] and appends " +3".
				if (equip.EnchantLV > 0)
				{
					enchant = string.Format(Settings.instance.EnchantColors[equip.EnchantLV - 1] + " +" + equip.EnchantLV, null as object);
				}
				Item_Name.GetComponentInChildren<SpriteText>().Text = name + enchant;
				
				for (int i=0; i<3; i++)
				{
					// Only the first MsSlot rows are shown, and empty sockets use state 0.
					if (i < equip.MsSlot)
					{
						Item_MagicSlot[i].SetActiveRecursively(true);
						Ralratia.MagicStone stone = equip.MagicStoneSlots[i];
						
						UIStateToggleBtn State = Item_MagicSlot[i].transform.FindChild("Stone").gameObject.GetComponentInChildren<UIStateToggleBtn>();
						State.controlIsEnabled = false;
						
						if (stone != null)
						{
							int StateNum;
							// The state depends on the stone kind and grade: critical is 1 +
							// grade, evasion is 4 + grade, and any other kind is 7 + grade. For
							// example, a critical stone with grade value 1 shows state 2.
							if (stone.CriticalRate != 0)
							{
								StateNum = 1 + (int)stone.ItemGrade;
							}
							else if (stone.EvasionRate != 0)
							{
								StateNum = 4 + (int)stone.ItemGrade;
							}
							else
							{
								StateNum = 7 + (int)stone.ItemGrade;
							}
							
							State.SetToggleState(StateNum);
						}
						else
						{
							State.SetToggleState(0);
						}
					}
					else
					{
						Item_MagicSlot[i].SetActiveRecursively(false);
					}
				}
				
				// Only one stat is shown: DR if it is non-zero, otherwise DMG.
				if (equip.DR != 0)
				{
					Item_DP.transform.localScale = new Vector3(1, 1, 1);
                    Item_DP_Number.Number = equip.DR;
                    Item_DP_Number.Refresh();
				}
				else if (equip.DMG != 0)
				{
					Item_AP.transform.localScale = new Vector3(1, 1, 1);
                    Item_AP_Number.Number = equip.DMG;
                    Item_AP_Number.Refresh();
				}

				// Effect labels start at the first label's x and each next label is shifted by the
				// width of the previous text. Null and Random effects are skipped and keep their
				// labels hidden.
				float OrgPosX = this.SpecialEffect[0].transform.localPosition.x;

				for(int i=0; i<equip.EffectDatas.Length; i++)
				{
					if (equip.EffectDatas[i].EffectType != Ralratia.ItemEffectType.Null && equip.EffectDatas[i].EffectType != Ralratia.ItemEffectType.Random)
					{
						Vector3 pos = this.SpecialEffect[0].transform.localPosition;
						string effectInfo = ItemManager.instance.GetItemEffectData((int)equip.EffectDatas[i].EffectType).EffectInfo;
						SpecialEffect[i].SetActiveRecursively(true);
						SpecialEffect[i].GetComponent<SpriteText>().Text = effectInfo;	
						pos.x = OrgPosX;
						SpecialEffect[i].transform.localPosition = pos;
						OrgPosX = OrgPosX + SpecialEffect[i].GetComponent<SpriteText>().GetWidth(effectInfo);
					}
				}
			}
			else
			{
				Item_Name.GetComponentInChildren<SpriteText>().Text = name;
				Item_Text.transform.localScale = new Vector3(1, 1, 1);
				Item_Text.Text = item.Script;
			}
			
			break;
			
		case ItemManager.ItemCatagory.MagicStone:
			ItemInfo.GetComponentInChildren<UIStateToggleBtn>().SetToggleState(1);
			
			string stonename = Settings.instance.GradeColors[(int)(item.ItemGrade)] + item.Name;
			if (item.ItemGrade > Ralratia.ItemGradeType.Normal)
			{
				stonename += " " + StringManager.instance.GetString((Ralratia.StringNum)(31 + (int)item.ItemGrade));
			}
			
			Item_Name.GetComponentInChildren<SpriteText>().Text = stonename;
			
			string body;
			// When an equipment slot is current, a stone's text gets the sum of its evasion,
			// vampire and critical values appended. For example, 0, 0 and 5 give " +5".
			if (CurEquipSlotNum >= 0)
			{
				int stonescript = (item as Ralratia.MagicStone).EvasionRate +
					(item as Ralratia.MagicStone).VampireVal +
					(item as Ralratia.MagicStone).CriticalRate;
				
				body = string.Format(item.Script + " +" + stonescript, null as object);
			}
			else
			{
				body = item.Script;
			}
			
			Item_Text.Text = body;
			
			break;

		default:
			ItemInfo.GetComponentInChildren<UIStateToggleBtn>().SetToggleState(1);
			string coloredName;
			coloredName = Settings.instance.GradeColors[(int)(item.ItemGrade)] + item.Name;
			
			if (item.ItemGrade > Ralratia.ItemGradeType.Normal)
			{
				coloredName += " " + StringManager.instance.GetString((Ralratia.StringNum)(31 + (int)item.ItemGrade));
			}
			
			Item_Name.GetComponentInChildren<SpriteText>().Text = coloredName;
			Item_Text.Text = item.Script;
			
			break;
		}
	}

	/// <summary>
	/// Starts a move of MoveItem toward DestPos at depth -10. Speed is ten times the distance, so
	/// the trip takes about 0.1 seconds whatever its length.
	/// </summary>
	void InitMove()
	{
		DestPos.z = -10.0f;
		DestDistance = Vector3.Distance(DestPos, MoveItem.transform.localPosition);
		MoveDir = DestPos - MoveItem.transform.localPosition;
		MoveDir.Normalize();
		Speed = DestDistance * 10.0f;
		bMove = true;
	}
	
	/// <summary>
	/// Clears the highlight and the selection. The selected equipment slot is cleared before the
	/// inventory one, and the info panel is hidden only if something was selected.
	/// </summary>
	void InitSelect()
	{
		Slotselect.SetActiveRecursively(false);
		SelectItem = null;
		
		if (SelEquipSlotNum >= 0)
		{
			this.DisableInfo();
			SelEquipSlotNum = -1;
		}
		else if (SelInvenSlotNum >= 0)
		{
			this.DisableInfo();
			SelInvenSlotNum = -1;
		}
		
		if (CurEquipSlotNum >= 0)
		{
			CurEquipSlotNum = -1;
		}
		else if (CurInvenSlotNum >= 0)
		{
			CurInvenSlotNum = -1;
		}
	}

	/// <summary>
	/// Switches the shown party member. It tears down the previous character's model state,
	/// equipment icons and socket icons, then shows the new model and its equipment. The equipment
	/// slot matching the current tab is highlighted, and the stats are loaded.
	/// </summary>
	void ChangeCharacter(int val)
	{
		int i=0;

		if (SelCharacterNum >= 0)
		{
			Models[SelCharacterNum].SetActiveRecursively(false);
			
			// The previous character had the shield slot hidden, so it is shown and reset before
			// the next character is evaluated.
			if (!MyInfo.instance.GetPartyCharacter(SelCharacterNum).UsableShield)
			{
				EquipSlots[3].SetActiveRecursively(true);
				EquipSlots[3].GetComponentInChildren<ItemSlot>().Init();
			}
			
			GameObject equip;
			// Icons are destroyed from the parent, then the array entries are cleared.
			for (i=EquipItemParent.transform.GetChildCount()-1; i>=0; i--)
			{
				equip = EquipItemParent.transform.GetChild(i).gameObject;
				Destroy(equip);
				
				equip = null;
			}

			for (i=0; i<EquipItems.Length; i++)
			{
				if (EquipItems[i] != null)
				{
					EquipItems[i] = null;
				}
			}
			
			for (i=0; i<SocketSlots.Length; i++)
			{
				// Object.Destroy takes effect at the end of the frame, so counting upward over the
				// children still visits each one.
				for (int j=0; j<SocketSlots[i].transform.GetChildCount(); j++)
				{
					equip = SocketSlots[i].transform.GetChild(j).gameObject;
					Destroy(equip);
					
					equip = null;
				}
			}
			
			for (i=0; i<SocketItems.Length; i++)
			{
				if (SocketItems[i] != null)
				{
					SocketItems[i] = null;
				}
			}

			SelInvenSlotNum = -1;
			CurInvenSlotNum = -1;
			SelectItem = null;

			InitArrow();
		}

		// An index past the party size falls back to the first member.
		if (val >= MyInfo.instance.PartyCount)
		{
			val = 0;
		}
		
		SelCharacterNum = val;
		SelectCharacter.animation.Play();
		
		Vector3 pos = new Vector3(PartySlots[val].transform.localPosition.x,
			PartySlots[val].transform.localPosition.y,
			PartySlots[val].transform.localPosition.z);
		pos.z -= 5;
		SelectCharacter.transform.localPosition = pos;
		
		Models[SelCharacterNum].SetActiveRecursively(true);
		
		// SelCharacterName is only refreshed by SetCharacterInfo at the end, so this check sees
		// the name from the previous selection.
		if (SelCharacterName == "Archer")
		{
			Models[SelCharacterNum].GetComponentInChildren<Costume>().HidePart("arrow");
			Models[SelCharacterNum].GetComponentInChildren<Costume>().HidePart("Weapon001");
		}
		
		Animation ani = Models[SelCharacterNum].GetComponentInChildren<Animation>();
		ani.Play();
		
		if (!MyInfo.instance.GetPartyCharacter(SelCharacterNum).UsableShield)
		{
			EquipSlots[3].SetActiveRecursively(false);
		}
		
		SetEquipItem();

		Ralratia.EquipItem selequip = null;
		
		i = -1;
		// Maps the current tab to an equipment slot; the accessory tab uses Accessary1. Etc and
		// RewardBox leave -1, so the selection is left as it is.
		switch (SelTabType)
		{
		case MyInfo.InventoryType.Weapon:
			i = (int)Ralratia.ItemSlotType.Weapon;
			break;
		case MyInfo.InventoryType.Helmet:
			i = (int)Ralratia.ItemSlotType.Helmet;
			break;
		case MyInfo.InventoryType.Armor:
			i = (int)Ralratia.ItemSlotType.Armor;
			break;
		case MyInfo.InventoryType.Shield:
			i = (int)Ralratia.ItemSlotType.Shield;
			break;
		case MyInfo.InventoryType.Accessary:
			i = (int)Ralratia.ItemSlotType.Accessary1;
			break;
		}

		if (i >= 0)
		{
			selequip = MyInfo.instance.GetPartyCharacter(SelCharacterNum).GetSlotItem(i);
			if (selequip != null)
			{
				if (!Slotselect.active)
				{
					Slotselect.SetActiveRecursively(true);
				}
				// selequip is non-null, so SetEquipItem has just made an icon for slot i, and the
				// highlight can use its position.
				Slotselect.transform.localPosition = new Vector3(EquipItems[i].transform.localPosition.x, EquipItems[i].transform.localPosition.y, -1.0f);
				Slotselect.animation.Play();
				
				this.SetItemInfo(selequip);
			}
			else
			{
				this.InitSelect();
			}
		}

		this.SetCharacterInfo();
	}

	/// <summary>
	/// Recomputes the stat targets with party skill bonuses, the same way SetCharacterInfo does,
	/// but leaves the displayed numbers so UpdateEquipEffect counts up or down to them.
	/// </summary>
	void UpdateCharacterInfo()
	{
		Ralratia.Character character = MyInfo.instance.GetPartyCharacter(SelCharacterNum);
		
		float OrgHp = (float)character.HP;
		if (MyInfo.instance.GetPartySkill((int)Ralratia.PartySkillType.Hp).ValueType == Ralratia.PartySkillValueType.Percentage)
		{
			OrgHp = OrgHp + (OrgHp * MyInfo.instance.GetPartySkill((int)Ralratia.PartySkillType.Hp).Value);
		}
		else
		{
			OrgHp = OrgHp + MyInfo.instance.GetPartySkill((int)Ralratia.PartySkillType.Hp).Value;
		}
		
		NewHP = (int)OrgHp;
		
		float OrgDmg = (float)character.DMG;
		if (MyInfo.instance.GetPartySkill((int)Ralratia.PartySkillType.DMG).ValueType == Ralratia.PartySkillValueType.Percentage)
		{
			OrgDmg = OrgDmg + (int)(OrgDmg * MyInfo.instance.GetPartySkill((int)Ralratia.PartySkillType.DMG).Value);
		}
		else
		{
			OrgDmg = OrgDmg + (int)MyInfo.instance.GetPartySkill((int)Ralratia.PartySkillType.DMG).Value;
		}
		
		NewAP = (int)OrgDmg;
		
		float OrgDef = (float)character.DR;
		if (MyInfo.instance.GetPartySkill((int)Ralratia.PartySkillType.DR).ValueType == Ralratia.PartySkillValueType.Percentage)
		{
			OrgDef = OrgDef + (int)(OrgDef * MyInfo.instance.GetPartySkill((int)Ralratia.PartySkillType.DR).Value);
		}
		else
		{
			OrgDef = OrgDef + (int)MyInfo.instance.GetPartySkill((int)Ralratia.PartySkillType.DR).Value;
		}
		
		NewDP = (int)OrgDef;
	}

	/// <summary>
	/// Creates an icon for every filled equipment slot from 0 through Accessary2 at z -5, and an
	/// icon for each filled socket in slot*3+socket.
	/// </summary>
	void SetEquipItem()
	{
		GameObject itemslot = null;
		GameObject stoneslot = null;
		
		Ralratia.Character curchr = MyInfo.instance.GetPartyCharacter(SelCharacterNum);
		Ralratia.EquipItem equip = null;
		Ralratia.MagicStone stone = null;

		for (int i=0; i<=(int)Ralratia.ItemSlotType.Accessary2; i++)
		{
			equip = curchr.GetSlotItem(i);
			if (equip != null)
			{
				itemslot = Instantiate(Resources.Load("Item Icons/" + equip.Icon)) as GameObject;
				Vector3 slotscale = itemslot.transform.localScale;
				
				itemslot.transform.parent = EquipItemParent.transform;
				itemslot.transform.localScale = new Vector3(slotscale.x, slotscale.y, 1);
				
				itemslot.name = equip.ItemID.ToString();
				
				itemslot.transform.localPosition = new Vector3(EquipSlots[i].transform.localPosition.x, EquipSlots[i].transform.localPosition.y, -5);
				EquipItems[i] = itemslot;
				
				EquipSlots[i].GetComponentInChildren<ItemSlot>().SetItem(equip, Ralratia.BuyPriceType.Gold);
				
				for (int j=0; j<equip.MsSlot; j++)
				{
					stone = equip.MagicStoneSlots[j];
					if (stone != null)
					{
						stoneslot = Instantiate(Resources.Load("Item Icons/" + stone.Icon)) as GameObject;
						
						int ItemNum = i*3+j;
						stoneslot.transform.parent = SocketSlots[ItemNum].transform;
						stoneslot.transform.localScale = new Vector3(1, 1, 1);
						
						stoneslot.name = stone.ItemID.ToString();
						stoneslot.transform.localPosition = new Vector3(0, 0, -1.0f);
						
						SocketItems[ItemNum] = stoneslot;
					}
				}
			}
		}
	}

	/// <summary>
	/// Updates only the slot button's item data; the icon is handled by the caller.
	/// </summary>
	void SetEquipItem(Ralratia.Item item, int slotnum)
	{
		EquipSlots[slotnum].GetComponentInChildren<ItemSlot>().SetItem(item, Ralratia.BuyPriceType.Gold);
	}

	void InitInvenItem()
	{
		this.SetInvenItem();
	}

	/// <summary>
	/// Rebuilds every inventory icon for the current tab and page. All old children are destroyed
	/// before new icons are parented, so the backward loop never reaches the new ones.
	/// </summary>
	void SetInvenItem()
	{
		GameObject item = null;

		for (int i=InvenItemParent.transform.GetChildCount()-1; i>=0; i--)
		{
			item = InvenItemParent.transform.GetChild(i).gameObject;
			Destroy(item);
			
			item = null;
		}
		
		for (int i=0; i<InvenItems.Length; i++)
		{
			if (InvenItems[i] != null)
			{
				InvenItems[i] = null;
			}
			
			// Empty slots reset their button; filled ones get an icon at z -5 named after the
			// ItemID.
			Ralratia.Item invenitem = MyInfo.instance.GetItem(SelTabType, CurBagNum, i);
			if (invenitem != null)
			{
				GameObject invenitemslot = Instantiate(Resources.Load("Item Icons/" + invenitem.Icon)) as GameObject;
				Vector3 itemscale = invenitemslot.transform.localScale;
				
				invenitemslot.transform.parent = InvenItemParent.transform;
				invenitemslot.transform.localScale = new Vector3(itemscale.x, itemscale.y, 1);
				
				invenitemslot.name = invenitem.ItemID.ToString();
				
				invenitemslot.transform.localPosition = new Vector3(InvenSlots[i].transform.localPosition.x, InvenSlots[i].transform.localPosition.y, -5);
				InvenItems[i] = invenitemslot;
				
				InvenSlots[i].GetComponentInChildren<ItemSlot>().SetItem(invenitem, Ralratia.BuyPriceType.Gold);
			}
			else
			{
				InvenSlots[i].GetComponentInChildren<ItemSlot>().InitItem();
			}
		}
	}

	void SetInvenItem(Ralratia.Item item, int slotnum)
	{
		InvenSlots[slotnum].GetComponentInChildren<ItemSlot>().SetItem(item, Ralratia.BuyPriceType.Gold);
	}
	
	/// <summary>
	/// Marks every slot on the page as Disabled when the item does not allow the shown character.
	/// Equipment gets an Up or Down level marker from comparing it with what the character wears in
	/// each slot it fits.
	/// </summary>
	void SetInvenSlotType()
	{
		Ralratia.Slot_Base_Type SlotType = Ralratia.Slot_Base_Type.Normal;
		Ralratia.Slot_Level_Type SlotLevelType = Ralratia.Slot_Level_Type.Normal;
		
		Ralratia.Item item = null;
		Ralratia.EquipItem equipA = null;
		Ralratia.EquipItem equipB = null;
		
		int[] EnableEquipSlotA;
		
		int Eval = 0;
		int Ival = 0;
		
		Ralratia.Character partyMember = MyInfo.instance.GetPartyCharacter(SelCharacterNum);
		
		for (int i=0; i<InvenSlots.Length; i++)
		{
			SlotType = Ralratia.Slot_Base_Type.Normal;
			SlotLevelType = Ralratia.Slot_Level_Type.Normal;
			
			if (InvenItems[i] != null)
			{
				item = MyInfo.instance.GetItem(SelTabType, CurBagNum, i);
				
				if (item.Catagory != ItemManager.ItemCatagory.EquipItem)
				{
					SlotType = Ralratia.Slot_Base_Type.Normal;
					SlotLevelType = Ralratia.Slot_Level_Type.Normal;
				}
				else
				{
					equipB = item as Ralratia.EquipItem;
					
					if (!InvenItems[i].GetComponentInChildren<ItemInfo>().IsEnableCharacter(partyMember.Name))
					{
						SlotType = Ralratia.Slot_Base_Type.Disabled;
						SlotLevelType = Ralratia.Slot_Level_Type.Normal;
						InvenItems[i].GetComponentInChildren<ItemInfo>().SetDisableCharacter(1);
						
					}
					else
					{
						SlotType = Ralratia.Slot_Base_Type.Normal;
						InvenItems[i].GetComponentInChildren<ItemInfo>().SetDisableCharacter(0);
						EnableEquipSlotA = InvenItems[i].GetComponentInChildren<ItemInfo>().GetEnableSlot();
						
						// Each compatible slot is compared in turn: first DR + DMG, then ItemLV,
						// then ItemGrade. Up wins: once set it stays, and Down is only set while
						// the result is not yet Up. For example, DR 5 against an equipped DR 3
						// gives Up.
						for (int j=0; j<EnableEquipSlotA.Length; j++)
						{
							equipA = partyMember.GetSlotItem(EnableEquipSlotA[j]);
							if (equipA != null)
							{
								Eval = equipA.DR + equipA.DMG;
								Ival = equipB.DR + equipB.DMG;
								if (Eval > Ival)
								{
									if (SlotLevelType != Ralratia.Slot_Level_Type.Up)
										SlotLevelType = Ralratia.Slot_Level_Type.Down;
								}
								else if (Eval < Ival)
								{
									SlotLevelType = Ralratia.Slot_Level_Type.Up;
								}
								else
								{
									if (equipA.ItemLV > item.ItemLV)
									{
										if (SlotLevelType != Ralratia.Slot_Level_Type.Up)
											SlotLevelType = Ralratia.Slot_Level_Type.Down;
									}
									else if (equipA.ItemLV < item.ItemLV)
									{
										SlotLevelType = Ralratia.Slot_Level_Type.Up;
									}
									else
									{
										if (equipA.ItemGrade > item.ItemGrade)
										{
											if (SlotLevelType != Ralratia.Slot_Level_Type.Up)
												SlotLevelType = Ralratia.Slot_Level_Type.Down;
										}
										else if (equipA.ItemGrade < item.ItemGrade)
										{
											SlotLevelType = Ralratia.Slot_Level_Type.Up;
										}
									}
								}
							}
						}
					}
				}
			}
			else
			{
				SlotType = Ralratia.Slot_Base_Type.Normal;
				SlotLevelType = Ralratia.Slot_Level_Type.Normal;
			}
			
			InvenSlots[i].GetComponentInChildren<ItemSlot>().SetBaseType(SlotType);
			InvenSlots[i].GetComponentInChildren<ItemSlot>().SetLevelType(SlotLevelType);
			
		}
	}
	
	/// <summary>
	/// Returns one inventory slot to the empty look: button, item, base type and level type reset.
	/// </summary>
	void InitInvenSlotType(int slotnum)
	{
		InvenSlots[slotnum].GetComponentInChildren<ItemSlot>().InitButton();
		InvenSlots[slotnum].GetComponentInChildren<ItemSlot>().InitItem();
		InvenSlots[slotnum].GetComponentInChildren<ItemSlot>().InitBaseType();
		InvenSlots[slotnum].GetComponentInChildren<ItemSlot>().InitLevelType();
	}
	
	/// <summary>
	/// Sets one slot's marker after a move or swap. Unlike the full pass, it compares only ItemLV
	/// and then ItemGrade, with the same rule that Up is never overwritten by Down.
	/// </summary>
	void SetInvenSlotType(Ralratia.Item item, int slotnum)
	{
		Ralratia.Slot_Base_Type SlotType = Ralratia.Slot_Base_Type.Normal;
		Ralratia.Slot_Level_Type SlotLevelType = Ralratia.Slot_Level_Type.Normal;
		Ralratia.EquipItem equip = null;
		
		int[] EnableEquipSlotA;
		
		Ralratia.Character partyMember = MyInfo.instance.GetPartyCharacter(SelCharacterNum);
		
		if (InvenSlots[slotnum] != null)
		{
			if (!InvenItems[slotnum].GetComponentInChildren<ItemInfo>().IsEnableCharacter(partyMember.Name))
			{
				SlotType = Ralratia.Slot_Base_Type.Disabled;
				InvenItems[slotnum].GetComponentInChildren<ItemInfo>().SetDisableCharacter(1);
			}
			else
			{
				SlotType = Ralratia.Slot_Base_Type.Normal;
				InvenItems[slotnum].GetComponentInChildren<ItemInfo>().SetDisableCharacter(0);
			}
			
			if (item.Catagory != ItemManager.ItemCatagory.EquipItem)
			{
				SlotLevelType = Ralratia.Slot_Level_Type.Normal;
			}
			else
			{
				EnableEquipSlotA = InvenItems[slotnum].GetComponentInChildren<ItemInfo>().GetEnableSlot();
				for (int j=0; j<EnableEquipSlotA.Length; j++)
				{
					equip = partyMember.GetSlotItem(EnableEquipSlotA[j]);
					if (equip != null)
					{
						if (equip.ItemLV  < item.ItemLV ||
						    (equip.ItemLV == item.ItemLV && equip.ItemGrade < item.ItemGrade))
						{
							SlotLevelType = Ralratia.Slot_Level_Type.Up;
						}
						else if (equip.ItemLV  > item.ItemLV ||
						    (equip.ItemLV == item.ItemLV && equip.ItemGrade > item.ItemGrade))
						{
							if (SlotLevelType != Ralratia.Slot_Level_Type.Up)
								SlotLevelType = Ralratia.Slot_Level_Type.Down;
						}
					}
				}
			}
		}
		
		InvenSlots[slotnum].GetComponentInChildren<ItemSlot>().SetBaseType(SlotType);
		InvenSlots[slotnum].GetComponentInChildren<ItemSlot>().SetLevelType(SlotLevelType);
	}

	/// <summary>
	/// Makes an equipment slot's icon the selection and highlights it. A selected inventory slot is
	/// cleared when the highlight was already showing.
	/// </summary>
	void SelectEquipItem(int val)
	{
		if (!Slotselect.active)
		{
			Slotselect.active = true;
		}
		else
		{
			if (SelInvenSlotNum >= 0)
			{
				SelInvenSlotNum = -1;
				CurInvenSlotNum = -1;
			}
		}
		
		SelectItem = EquipItems[val];
		DestPos = SelectItem.transform.localPosition;
		
		SelEquipSlotNum = val;
		if (!Slotselect.active)
		{
			Slotselect.SetActiveRecursively(true);
		}
        Slotselect.transform.localPosition = new Vector3(EquipItems[val].transform.localPosition.x, EquipItems[val].transform.localPosition.y, -1.0f);
		Slotselect.animation.Play();
	}

	/// <summary>
	/// Makes an inventory icon the selection and drag source and highlights its slot. It caches the
	/// equipment slots the item fits for ItemEquip and the drag checks.
	/// </summary>
	void SelectInvenItem(int val)
	{
		if (!Slotselect.active)
		{
			Slotselect.SetActiveRecursively(true);
		}
		else
		{
			if (SelEquipSlotNum >= 0)
			{
				SelEquipSlotNum = -1;
				CurEquipSlotNum = -1;
			}
		}
		
		SelectItem = InvenItems[val];
		DestPos = SelectItem.transform.localPosition;
		
		CurInvenSlotNum = val;
		
		Slotselect.transform.localPosition = new Vector3(InvenSlots[val].transform.localPosition.x, InvenSlots[val].transform.localPosition.y, -1.0f);
		Slotselect.animation.Play();

        EnableEquipSlot = SelectItem.GetComponentInChildren<ItemInfo>().GetEnableSlot();
	}
	
	/// <summary>
	/// Equips the current inventory item into the first fitting slot. An empty slot takes it
	/// directly. An occupied slot swaps its item back into the inventory slot. For a multi-slot
	/// item whose first slot is filled, the second slot is used. The change is saved, stone icons
	/// are rebuilt, and the icon flies to the equipment slot.
	/// </summary>
	public void ItemEquip()
	{
		Ralratia.EquipItem oldequip = null;
		Ralratia.EquipItem newequip;
		// item is looked up with SelInvenSlotNum only to read its EquipPart; the moves themselves
		// use CurInvenSlotNum.
		Ralratia.Item item = MyInfo.instance.GetItem(SelTabType, CurBagNum, SelInvenSlotNum);
		
		if (SelectItem.GetComponentInChildren<ItemInfo>().IsEnableCharacter(SelCharacterName))
		{
			for (int i=0; i<EnableEquipSlot.Length; i++)
			{
				
				if ((item as Ralratia.EquipItem).EquipPart != Ralratia.EquipItem.EquipPartType.Accessary)
				{
					// For non-accessories, the target slot's three socket icons are removed before
					// new ones are built from the item's own stones.
					for (int j=EnableEquipSlot[i]*3; j<EnableEquipSlot[i]*3+3; j++)
					{
						if (SocketItems[j] != null)
						{
							Destroy(SocketItems[j]);
							SocketItems[j] = null;
						}
					}
				}

				if (EquipItems[EnableEquipSlot[i]] == null)
				{
					EquipItems[EnableEquipSlot[i]] = SelectItem;
					SelectItem.transform.parent = EquipItemParent.transform;
					
					MoveItem = SelectItem;
					InvenItems[CurInvenSlotNum] = null;
					
					Ralratia.Character curchr = MyInfo.instance.GetPartyCharacter(SelCharacterNum);
					newequip = MyInfo.instance.RemoveItem(SelTabType, CurBagNum, CurInvenSlotNum) as Ralratia.EquipItem;
					
					curchr.ChangeSlotItem((Ralratia.ItemSlotType)EnableEquipSlot[i], newequip, true);
					
					MyInfo.instance.SaveEquipItemData(curchr, (Ralratia.ItemSlotType)EnableEquipSlot[i], newequip);
					ALVIVEXPlayerPrefs.instance.Save(MyInfo.instance.SlotNum);
					
					if (EnableEquipSlot != null)
					{
						for (int j=0; j<EnableEquipSlot.Length; j++)
						{
							EquipSlots[EnableEquipSlot[j]].GetComponentInChildren<UIStateToggleBtn>().SetToggleState(0);
						}
					}
					
					this.UpdateCharacterInfo();
					this.DisableInfo();
					this.SetEquipItem(newequip, EnableEquipSlot[i]);
					this.InitInvenSlotType(CurInvenSlotNum);
					CurInvenSlotNum = -1;
					
					Slotselect.SetActiveRecursively(false);
					SelectItem = null;
				}
				else
				{
					// With more than one fitting slot, a filled first slot is skipped so the next
					// slot is tried.
					if (i == 0 && EnableEquipSlot.Length > 1)
					{
						continue;
					}

					// The displaced icon takes the inventory slot, while the new item becomes
					// MoveItem and flies to the equipment slot.
					GameObject equipitem = EquipItems[EnableEquipSlot[i]];
					equipitem.transform.localPosition = new Vector3(InvenSlots[CurInvenSlotNum].transform.localPosition.x, InvenSlots[CurInvenSlotNum].transform.localPosition.y, -10);
					EquipItems[EnableEquipSlot[i]] = SelectItem;
					EquipItems[EnableEquipSlot[i]].transform.parent = EquipItemParent.transform;
					
					MoveItem = SelectItem;
					
					SelectItem = equipitem;
					InvenItems[CurInvenSlotNum] = equipitem;
					InvenItems[CurInvenSlotNum].transform.localPosition = new Vector3(InvenSlots[CurInvenSlotNum].transform.localPosition.x, InvenSlots[CurInvenSlotNum].transform.localPosition.y, -5);
					InvenItems[CurInvenSlotNum].transform.parent = InvenItemParent.transform;
					
					Ralratia.Character curchr = MyInfo.instance.GetPartyCharacter(SelCharacterNum);
					oldequip = curchr.GetSlotItem(EnableEquipSlot[i]);
					newequip = MyInfo.instance.ChangeItem(SelTabType, CurBagNum, CurInvenSlotNum, oldequip) as Ralratia.EquipItem;
					curchr.ChangeSlotItem((Ralratia.ItemSlotType)EnableEquipSlot[i], newequip, true);
					
					MyInfo.instance.SaveEquipItemData(curchr, (Ralratia.ItemSlotType)EnableEquipSlot[i], newequip);
					ALVIVEXPlayerPrefs.instance.Save(MyInfo.instance.SlotNum);
					
					this.UpdateCharacterInfo();
					this.SetEquipItem(newequip, EnableEquipSlot[i]);
					this.InitInvenSlotType(CurInvenSlotNum);
					this.SetInvenItem(oldequip, CurInvenSlotNum);
					this.SetInvenSlotType(oldequip, CurInvenSlotNum);
				}
				
				if ((item as Ralratia.EquipItem).EquipPart != Ralratia.EquipItem.EquipPartType.Accessary)
				{
					for (int k=0; k<newequip.MsSlot; k++)
					{
						Ralratia.MagicStone stone = newequip.MagicStoneSlots[k];
						if (stone != null)
						{
							GameObject stoneslot = Instantiate(Resources.Load("Item Icons/" + stone.Icon)) as GameObject;
							
							int ItemNum = EnableEquipSlot[i]*3+k;
							
							stoneslot.transform.parent = SocketSlots[ItemNum].transform;
							stoneslot.transform.localScale = new Vector3(1, 1, 1);
							
							stoneslot.name = stone.ItemID.ToString();
							stoneslot.transform.localPosition = new Vector3(0, 0, -1.0f);
							
							SocketItems[ItemNum] = stoneslot;
						}
					}
				}

				DestPos = EquipSlots[EnableEquipSlot[i]].transform.localPosition;
				
				// The character model is rebuilt to show the new equipment, and then
				// DynamicIconImageCapture.Snapshot is called.
				RefreshModelCharacter(SelCharacterNum);
				DynamicIconImageCapture.instance.Snapshot();
				
				this.InitMove();
				this.SetItemLevel();
				
				if (oldequip != null)
				{
					this.SetItemInfo(oldequip);
				}

                SFXManager.instance.PlaySound((int)SFXList.SFX_Equip);

				// Only the first slot that accepts the item is handled.
				return;
			}
		}
	}

	/// <summary>
	/// Unequips the selected item back into the inventory. Slots numbered below Accessary1 return
	/// immediately. If the item's backpack is full, a purchase offer opens instead. If the item
	/// lands on a page other than the one shown, its icon is destroyed rather than moved.
	/// </summary>
	public void ItemRelease()
	{
		if (SelEquipSlotNum < (int)Ralratia.ItemSlotType.Accessary1)
		{
			return;
		}
		
		SFXManager.instance.PlaySound((int)SFXList.SFX_Equip);
		
		Ralratia.Character present = MyInfo.instance.GetPartyCharacter(SelCharacterNum);
		ReleaseItem = present.GetSlotItem(SelEquipSlotNum);
		MyInfo.InventoryType ReleaseItemType = MyInfo.instance.GetBackpackType(ReleaseItem);
		if (MyInfo.instance.IsFullBackpack(ReleaseItemType))
		{
			// The backpack name uses string id 111 plus the backpack type value.
			string strbody = string.Format(StringManager.instance.GetString(Ralratia.StringNum.InvenFull_Release), StringManager.instance.GetString((Ralratia.StringNum)(111 + (int)ReleaseItemType)));
			string strselect = string.Format(StringManager.instance.GetString(Ralratia.StringNum.Select_Buy_Inven), StringManager.instance.GetString((Ralratia.StringNum)(111 + (int)ReleaseItemType)));
			string strtext = Color.black + strbody + " " + strselect;

			BuyInven = ReleaseItemType;
			this.CreateBuyInvenPopup(strtext);
			
			return;
		}
		
		Ralratia.Item releaseItem = present.RemoveSlotItem((Ralratia.ItemSlotType)SelEquipSlotNum);
		MyInfo.instance.SaveEquipItemData(present, (Ralratia.ItemSlotType)SelEquipSlotNum, null as Ralratia.EquipItem);
		
		// AddItem returns the backpack page the item landed on; it is compared with the page
		// shown.
		int FitBackPack = MyInfo.instance.AddItem(releaseItem);
		ALVIVEXPlayerPrefs.instance.Save(MyInfo.instance.SlotNum);
		
		if (FitBackPack != CurBagNum)
		{
			Destroy(SelectItem);
		}
		else
		{
			// On the shown page, the icon moves into the first empty inventory slot.
			for (int i=0; i<InvenItems.Length; i++)
			{
				if (InvenItems[i] == null)
				{
					InvenItems[i] = EquipItems[SelEquipSlotNum];
					InvenItems[i].transform.parent = InvenItemParent.transform;
					InvenItems[i].transform.localPosition = new Vector3(InvenSlots[i].transform.localPosition.x, InvenSlots[i].transform.localPosition.y, -5);
					InvenItems[i].transform.parent = InvenItemParent.transform;
					this.SetInvenItem(releaseItem, i);

					break;
				}
			}
		}

		EquipItems[SelEquipSlotNum] = null;
		EquipSlots[SelEquipSlotNum].GetComponentInChildren<ItemSlot>().InitItem();
		
		this.CloseSlotButton();
		SelEquipSlotNum = -1;
		CurEquipSlotNum = -1;
		
		Slotselect.SetActiveRecursively(false);
		SelectItem = null;
		
		this.UpdateCharacterInfo();
		this.DisableInfo();
	}

	/// <summary>
	/// Opens a box that needs no key (KeyID &lt; 0) or whose key is owned by starting the effect
	/// directly. Otherwise it asks whether to buy the key with cash at the key's CashPrice.
	/// </summary>
	void CreateBoxOpenSelectPopup()
	{
		InputManager.instance.Locked = true;
		Ralratia.Item item = MyInfo.instance.GetItem(SelTabType, CurBagNum, SelInvenSlotNum);
		
		if ((item as Ralratia.RewardBox).KeyID < 0)
		{
			this.CloseSlotButton();
			
			BoxOpen_Effect.gameObject.SetActiveRecursively(true);
			BoxOpen_Effect.transform.localPosition = new Vector3(InvenSlots[SelInvenSlotNum].transform.localPosition.x, InvenSlots[SelInvenSlotNum].transform.localPosition.y, -20.0f);
			BoxOpen_Effect.GetComponentInChildren<Box_Open_Effect>().Play();
			
			OpenBox = true;
		}
		else
		{
			Ralratia.Item keyItem = ItemManager.instance.GetItem((item as Ralratia.RewardBox).KeyID);
			int addCnt = MyInfo.instance.GetItemCount(keyItem.ItemID);
			if (addCnt > 0)
			{
				this.CloseSlotButton();
				
				BoxOpen_Effect.gameObject.SetActiveRecursively(true);
				BoxOpen_Effect.transform.localPosition = new Vector3(InvenSlots[SelInvenSlotNum].transform.localPosition.x, InvenSlots[SelInvenSlotNum].transform.localPosition.y, -20.0f);
				BoxOpen_Effect.GetComponentInChildren<Box_Open_Effect>().Play();
				
				OpenBox = true;
			}
			else
			{
				this.OpenCash = ItemManager.instance.GetItem((item as Ralratia.RewardBox).KeyID).CashPrice;
				
				string OpenItemInfo = Settings.instance.GradeColors[(int)(item.ItemGrade)] + item.Name + Color.black;
				string OpenKeyInfo = Settings.instance.GradeColors[(int)(keyItem.ItemGrade)] + keyItem.Name + Color.black;
				string popupbody = string.Format(StringManager.instance.GetString(Ralratia.StringNum.Select_Box_Open_Cash), OpenKeyInfo, keyItem.CashPrice, OpenItemInfo);
				
				OpenSelectPopup = Instantiate(Popup_Select_BoxOpen_Prefab) as GameObject;
				OpenSelectPopup.GetComponentInChildren<Popup_Select_Open_Box>().SetPopup(StringManager.instance.GetString(Ralratia.StringNum.Head_Box_Open),
				                                                                         popupbody,
				                                                                         Ralratia.Popup_Type.SELECT,
				                                                                         Ralratia.Popup_Kind.OpenCash,
				                                                                         this.OpenCash);
				this.SetPopupTransform(OpenSelectPopup);
			}
		}
	}

	/// <summary>
	/// Cancels the IAP popup if open; otherwise it opens the exit question at z -180. It is placed
	/// directly, not through SetPopupTransform, so the Popup flag and the overlay are left as they
	/// were.
	/// </summary>
	void CreateExitPopup()
	{
		if (_GoldCash.IAPPopup != null)
		{
			_GoldCash.IAPPopup.GetComponentInChildren<Popup_IAP>().CancelButton();
		}
		else
		{
			SFXManager.instance.PlaySound((int)SFXList.SFX_Cancel);
			ExitPopup = Instantiate(Popup_Exit_Prefab) as GameObject;
			ExitPopup.GetComponentInChildren<Popup_Global>().SetPopup(StringManager.instance.GetString(Ralratia.StringNum.Head_Notice),
			                                                          StringManager.instance.GetString(Ralratia.StringNum.Select_Menu),
			                                                          Ralratia.Popup_Type.SELECT);
			ExitPopup.transform.parent = this.transform;
			ExitPopup.transform.localScale = new Vector3(1, 1, 1);
			ExitPopup.transform.localPosition = new Vector3(0.0f, 0.0f, -180.0f);
			
			InputManager.instance.Locked = true;
		}
	}
	
	/// <summary>
	/// Ends the box opening state and shows the reward in BoxOpenItem.
	/// </summary>
	void CreateItemGetPopup()
	{
		OpenBox = false;

		ItemGetPopup = Instantiate(Popup_Item_Get_Prefab) as GameObject;
		ItemGetPopup.GetComponentInChildren<Popup_Item>().SetPopup(StringManager.instance.GetString(Ralratia.StringNum.Head_Item_Get),
		                                                           StringManager.instance.GetString(Ralratia.StringNum.Item_Move_Inven),
		                                                           Ralratia.Popup_Type.Yes,
		                                                           Ralratia.Popup_Kind.ItemGet_Inven,
		                                                           BoxOpenItem);
		this.SetPopupTransform(ItemGetPopup);
	}
	
	/// <summary>
	/// Asks to sell the selected item. Items with Band &lt; 0 are priced at SellPrice; others at
	/// SellPrice times BundleCount. For example, 10 gold with a bundle of 5 shows 50.
	/// </summary>
	void CreateSellSelectPopup()
	{
		Ralratia.Item item = MyInfo.instance.GetItem(SelTabType, CurBagNum, SelInvenSlotNum);
		
		string enchant = string.Empty;
		if (item.Catagory == ItemManager.ItemCatagory.EquipItem)
		{
			if ((item as Ralratia.EquipItem).EnchantLV > 0)
			{
				enchant = string.Format(Settings.instance.EnchantColors[(item as Ralratia.EquipItem).EnchantLV - 1] + " +" + (item as Ralratia.EquipItem).EnchantLV, null as object);
			}
		}
		
		string name = Settings.instance.GradeColors[(int)(item.ItemGrade)] + item.Name + enchant;
		string strbody = string.Format(StringManager.instance.GetString(Ralratia.StringNum.Select_Sell), name);

		int price = 0;
		if (item.Band < 0)
		{
			price = item.SellPrice;
		}
		else
		{
			price = item.SellPrice * item.BundleCount;
		}
		
		SellSelectPopup = Instantiate(Popup_Select_Sell_Prefab) as GameObject;
		SellSelectPopup.GetComponentInChildren<Popup_Select_Buy_Sell>().SetPopup(StringManager.instance.GetString(Ralratia.StringNum.Head_Item_Sell),
		                                                                         strbody,
		                                                                         Ralratia.Popup_Type.SELECT,
		                                                                         Ralratia.Popup_Kind.ItemSell,
		                                                                         Ralratia.BuyPriceType.Gold,
		                                                                         price);
		this.SetPopupTransform(SellSelectPopup);
	}
	
	/// <summary>
	/// Reports a cash shortfall and offers a cash purchase; confirming opens the IAP popup.
	/// </summary>
	void CreateBuyCashPopup()
	{
		SFXManager.instance.PlaySound((int)SFXList.SFX_Impossible);
		string strbody = string.Format(StringManager.instance.GetString(Ralratia.StringNum.Deficit), StringManager.instance.GetString(Ralratia.StringNum.Cash));
		string strselect = string.Format(StringManager.instance.GetString(Ralratia.StringNum.Select_Buy), StringManager.instance.GetString(Ralratia.StringNum.Cash));
		
		strbody = strbody + " " + strselect;
		
		CashBuySelectPopup = Instantiate(Popup_Global_Prefab) as GameObject;
		CashBuySelectPopup.GetComponentInChildren<Popup_Global>().SetPopup(StringManager.instance.GetString(Ralratia.StringNum.Head_Cash_Buy),
		                                                                   strbody,
		                                                                   Ralratia.Popup_Type.SELECT);
		this.SetPopupTransform(CashBuySelectPopup);
	}
	
	void CreateBuyGoldPopup()
	{
		SFXManager.instance.PlaySound((int)SFXList.SFX_Impossible);
		string strbody = string.Format(StringManager.instance.GetString(Ralratia.StringNum.Deficit), StringManager.instance.GetString(Ralratia.StringNum.Gold));
		string strselect = string.Format(StringManager.instance.GetString(Ralratia.StringNum.Select_Buy), StringManager.instance.GetString(Ralratia.StringNum.Gold));
		
		strbody = strbody + " " + strselect;
		
		GoldBuySelectPopup = Instantiate(Popup_Global_Prefab) as GameObject;
		GoldBuySelectPopup.GetComponentInChildren<Popup_Global>().SetPopup(StringManager.instance.GetString(Ralratia.StringNum.Head_Gold_Buy),
		                                                                   strbody,
		                                                                   Ralratia.Popup_Type.SELECT);
		this.SetPopupTransform(GoldBuySelectPopup);
	}
	
	/// <summary>
	/// Offer to buy another backpack page, shown with the price from CashValues[0].
	/// </summary>
	void CreateBuyInvenPopup(string strbody)
	{
		BuyInevenPopup = Instantiate(Popup_Select_Sell_Prefab) as GameObject;
		BuyInevenPopup.GetComponentInChildren<Popup_Select_Buy_Sell>().SetPopup(StringManager.instance.GetString(Ralratia.StringNum.Head_Buy_Inven),
		                                                                        strbody,
		                                                                        Ralratia.Popup_Type.SELECT,
		                                                                        Ralratia.Popup_Kind.BuyInven,
		                                                                        Ralratia.BuyPriceType.Cash,
		                                                                        ItemManager.instance.CashValues[0].Price);
		this.SetPopupTransform(BuyInevenPopup);
	}
	
	/// <summary>
	/// Offer to buy a level for the named character at the given price.
	/// </summary>
	void CreateBuyLevelPopup(int buyprice)
	{
		string strbody = Color.black + string.Format(StringManager.instance.GetString(Ralratia.StringNum.Select_Buy_Level), SelCharacterName);
		
		BuyLevelPopup = Instantiate(Popup_Select_Sell_Prefab) as GameObject;
		BuyLevelPopup.GetComponentInChildren<Popup_Select_Buy_Sell>().SetPopup(StringManager.instance.GetString(Ralratia.StringNum.Head_Buy_Level),
		                                                                       strbody,
		                                                                       Ralratia.Popup_Type.SELECT,
		                                                                       Ralratia.Popup_Kind.BuyLevel,
		                                                                       Ralratia.BuyPriceType.Cash,
		                                                                       buyprice);
		this.SetPopupTransform(BuyLevelPopup);
	}
    
    /// <summary>
    /// Offer to repair the selected item. An equipment slot selection takes precedence over an
    /// inventory one.
    /// </summary>
    void CreateRepairSelectPopup()
    {
        Ralratia.Item item = null;
        if (SelEquipSlotNum >= 0)
        {
            item = MyInfo.instance.GetPartyCharacter(SelCharacterNum).GetSlotItem(SelEquipSlotNum);
        }
        else if (SelInvenSlotNum >= 0)
        {
            item = MyInfo.instance.GetItem(SelTabType, CurBagNum, SelInvenSlotNum);
        }
       
		string enchant = string.Empty;
		if (item.Catagory == ItemManager.ItemCatagory.EquipItem)
		{
			if ((item as Ralratia.EquipItem).EnchantLV > 0)
			{
				enchant = Settings.instance.EnchantColors[(item as Ralratia.EquipItem).EnchantLV - 1] + " +" + (item as Ralratia.EquipItem).EnchantLV + Color.black;
			}
		}
		
		string name = Settings.instance.GradeColors[(int)(item.ItemGrade)] + item.Name + enchant;
        string strbody = string.Format(StringManager.instance.GetString(Ralratia.StringNum.Select_Repair), name);
        
        RepairSelectPopup = Instantiate(Popup_Select_Sell_Prefab) as GameObject;
        RepairSelectPopup.GetComponentInChildren<Popup_Select_Buy_Sell>().SetPopup(StringManager.instance.GetString(Ralratia.StringNum.Head_Item_Repair),
		                                                                           strbody,
		                                                                           Ralratia.Popup_Type.SELECT,
		                                                                           Ralratia.Popup_Kind.ItemRepair,
		                                                                           Ralratia.BuyPriceType.Cash,
		                                                                           ItemManager.instance.CashValues[0].Price);
        this.SetPopupTransform(RepairSelectPopup);
    }
    
	/// <summary>
	/// Lists the magic stones that ItemManager returns, for the socket chosen in SelectSoketSlot.
	/// </summary>
	void CreateMagicStoneListPopup(string head, string body)
	{
		MagicStoneListPopup = Instantiate(Popup_MagicStone_List_Prefab) as GameObject;
		
		System.Collections.Generic.List<Ralratia.Item> hash = ItemManager.instance.GetMagicStone();
		MagicStoneListPopup.GetComponentInChildren<Popup_MagicStone_List>().SetItemList(hash,
		                                                                                head,
		                                                                                body,
		                                                                                Ralratia.Popup_Type.SELECT);
		
		this.SetPopupTransform(MagicStoneListPopup);
	}
	
	/// <summary>
	/// Opens enchanting for the equipped item if an equipment slot is selected; otherwise for the
	/// selected inventory item, with no owner character.
	/// </summary>
	void CreateEnchantPopup()
	{
		EnchantPopup = Instantiate(Popup_Enchant_Prefab) as GameObject;
		
		if (SelEquipSlotNum >= 0)
		{
			Ralratia.Character equiper = MyInfo.instance.GetPartyCharacter(SelCharacterNum);

			Ralratia.EquipItem equip = equiper.GetSlotItem(SelEquipSlotNum);
			EnchantPopup.GetComponentInChildren<Popup_Enchant>().SetItemEnchant(equiper, equip, SelEquipSlotNum, true);
		}
		else if (SelInvenSlotNum >= 0)
		{
			Ralratia.EquipItem equip = MyInfo.instance.GetItem(SelTabType, CurBagNum, SelInvenSlotNum) as Ralratia.EquipItem;
			EnchantPopup.GetComponentInChildren<Popup_Enchant>().SetItemEnchant(null, equip, SelInvenSlotNum, false);
		}
		
		this.SetPopupTransform(EnchantPopup);
	}

	void CreateEnchantMaxPopup()
	{
		Enchant_Max_Popup = Instantiate(Popup_Global_Prefab) as GameObject;
		Enchant_Max_Popup.GetComponentInChildren<Popup_Global>().SetPopup(StringManager.instance.GetString(Ralratia.StringNum.Head_Enchant_Item),
		                                                                  StringManager.instance.GetString(Ralratia.StringNum.Item_Enchant_Max),
		                                                                  Ralratia.Popup_Type.Yes);
		this.SetPopupTransform(Enchant_Max_Popup);
	}

	/// <summary>
	/// Notice that a backpack is full and at its page limit; the slot menu is closed first.
	/// </summary>
	void CreateFullBagPopup()
	{
		this.CloseSlotButton();
		
		FullBagPopup = Instantiate(Popup_Global_Prefab) as GameObject;
		FullBagPopup.GetComponentInChildren<Popup_Global>().SetPopup(StringManager.instance.GetString(Ralratia.StringNum.Head_Warning_Bag),
		                                                             StringManager.instance.GetString(Ralratia.StringNum.Full_Inven),
		                                                             Ralratia.Popup_Type.Yes);
		this.SetPopupTransform(FullBagPopup);
	}

    /// <summary>
    /// Shown while a network request runs; ReceiveDone and ErrorDone destroy it.
    /// </summary>
    void CreateConnectPopup(string body)
    {
        ConnectPopup = Instantiate(Popup_Connect_Prefab) as GameObject;
        ConnectPopup.GetComponentInChildren<Popup_Connect>().SetPopup(body);
        this.SetPopupTransform(ConnectPopup);
    }
	
	void CreateNetErrortPopup(string errormassage)
	{
		NetErrorPopup = Instantiate(Popup_Global_Prefab) as GameObject;
		NetErrorPopup.GetComponentInChildren<Popup_Global>().SetPopup(StringManager.instance.GetString(Ralratia.StringNum.Head_NetError),
		                                                              errormassage,
		                                                              Ralratia.Popup_Type.Yes);
		this.SetPopupTransform(NetErrorPopup);
	}
	
	void CreateExceptiionPopup(string errormassage, bool exit)
	{
		ExcptionPopup = Instantiate(Popup_Excption_Prefab) as GameObject;
		ExcptionPopup.GetComponentInChildren<Popup_Exception>().SetPopup(StringManager.instance.GetString(Ralratia.StringNum.Head_NetError),
		                                                                 errormassage,
		                                                                 Ralratia.Popup_Type.Yes,
		                                                                 exit);
		this.SetPopupTransform(ExcptionPopup);
	}

	/// <summary>
	/// Warns that the sale would exceed the gold cap, showing MyInfo.MaxGold with thousands
	/// separators. It reuses the ExcptionPopup field, so UpdatePopup closes it like any exception
	/// popup.
	/// </summary>
	void CreateOverGoldPopup()
	{
		string strhead = StringManager.instance.GetString(Ralratia.StringNum.Head_Item_Sell);
		string strbody = StringManager.instance.GetString(Ralratia.StringNum.OVER_BUY_POINT);
		strbody = string.Format(strbody, "GOLD", MyInfo.MaxGold.ToString("#,##0"));
		ExcptionPopup = Instantiate(Popup_Excption_Prefab) as GameObject;
		ExcptionPopup.GetComponentInChildren<Popup_Exception>().SetPopup(strhead,
		                                                                 strbody,
		                                                                 Ralratia.Popup_Type.Yes);
		this.SetPopupTransform(ExcptionPopup);
	}

	/// <summary>
	/// Every popup placed here sets Popup so Update polls it, shows the overlay at DarkPosZ, and
	/// sits at PopupPosZ in front of it under this object.
	/// </summary>
	void SetPopupTransform(GameObject popup)
	{
		Popup = true;
		
		DarkPopup.active = true;
		DarkPopup.transform.localPosition = new Vector3(0.0f, 0.0f, DarkPosZ);
		
		popup.transform.parent = this.transform;
		popup.transform.localScale = new Vector3(1, 1, 1);
		popup.transform.localPosition = new Vector3(0.0f, 0.0f, PopupPosZ);
	}

	/// <summary>
	/// Shows how the selected inventory item compares for each party member who can use it, using
	/// up and down arrows per member. The same result is set on the slot's marker, so the last
	/// matching member decides it. The info panel is refreshed at the end.
	/// </summary>
	private void SetItemLevel()
	{
		Ralratia.Item item = MyInfo.instance.GetItem(SelTabType, CurBagNum, SelInvenSlotNum);
		this.InitArrow();
		
		if (item != null)
		{
			if (item.Catagory == ItemManager.ItemCatagory.EquipItem)
			{
				string[] enableChr = InvenItems[SelInvenSlotNum].GetComponentInChildren<ItemInfo>().GetEnableCharacter();
				
				Ralratia.Character character;
				Ralratia.EquipItem equipitem;
				Ralratia.Slot_Level_Type SlotLevelType;
				
				for (int i=0; i<MyInfo.instance.PartyCount; i++)
				{
					character = MyInfo.instance.GetPartyCharacter(i);
					foreach(string str in enableChr)
					{
						if (str == character.Name)
						{
							equipitem = item as Ralratia.EquipItem;
							SlotLevelType = this.CheckItemLevel(character, equipitem);
							
							InvenSlots[SelInvenSlotNum].GetComponent<ItemSlot>().SetLevelType(SlotLevelType);
							if (SlotLevelType == Ralratia.Slot_Level_Type.Down)
							{
								this.SetDownArrow(i, true);
							}
							else if (SlotLevelType == Ralratia.Slot_Level_Type.Up)
							{
								this.SetUpArrow(i, true);
							}
							break;
						}
					}
				}
			}
			
			this.SetItemInfo(item);
		}
	}
	
	/// <summary>
	/// Compares an item against what a character wears in each slot the item fits and returns Up,
	/// Down or Normal. An empty fitting slot gives Up. Accessories compare level, then grade. Other
	/// items compare DR + DMG, then level, then grade, and a full tie sets Normal, replacing an
	/// earlier result.
	/// </summary>
	private Ralratia.Slot_Level_Type CheckItemLevel(Ralratia.Character character, Ralratia.EquipItem equipitem)
	{
		Ralratia.Slot_Level_Type CheckLevelType = Ralratia.Slot_Level_Type.Normal;
		
		Ralratia.EquipItem EquiupedEquip = null;
		
		int[] EnableEquipSlota = InvenItems[SelInvenSlotNum].GetComponent<ItemInfo>().GetEnableSlot();
		
		int Oval = 0;
		int Nval = 0;
		
		for (int i=0; i<EnableEquipSlota.Length; i++)
		{
			EquiupedEquip = character.GetSlotItem(EnableEquipSlota[i]);
			if (EquiupedEquip != null)
			{
				if (equipitem.EquipPart == Ralratia.EquipItem.EquipPartType.Accessary)
				{
					if (EquiupedEquip.ItemLV > equipitem.ItemLV)
					{
						if (CheckLevelType != Ralratia.Slot_Level_Type.Up)
							CheckLevelType = Ralratia.Slot_Level_Type.Down;
					}
					else if (EquiupedEquip.ItemGrade > equipitem.ItemGrade)
					{
						if (CheckLevelType != Ralratia.Slot_Level_Type.Up)
							CheckLevelType = Ralratia.Slot_Level_Type.Down;
					}
					else if (EquiupedEquip.ItemGrade < equipitem.ItemGrade)
					{
						CheckLevelType = Ralratia.Slot_Level_Type.Up;
					}
				}
				else
				{
					Oval = EquiupedEquip.DR + EquiupedEquip.DMG;
					Nval = equipitem.DR + equipitem.DMG;
					if (Oval > Nval)
					{
						if (CheckLevelType != Ralratia.Slot_Level_Type.Up)
							CheckLevelType = Ralratia.Slot_Level_Type.Down;
					}
					else if (Oval < Nval)
					{
						CheckLevelType = Ralratia.Slot_Level_Type.Up;
					}
					else
					{
						if (EquiupedEquip.ItemLV > equipitem.ItemLV)
						{
							if (CheckLevelType != Ralratia.Slot_Level_Type.Up)
								CheckLevelType = Ralratia.Slot_Level_Type.Down;
						}
						else if (EquiupedEquip.ItemLV < equipitem.ItemLV)
						{
							CheckLevelType = Ralratia.Slot_Level_Type.Up;
						}
						else
						{
							if (EquiupedEquip.ItemGrade > equipitem.ItemGrade)
							{
								if (CheckLevelType != Ralratia.Slot_Level_Type.Up)
									CheckLevelType = Ralratia.Slot_Level_Type.Down;
							}
							else if (EquiupedEquip.ItemGrade < equipitem.ItemGrade)
							{
								CheckLevelType = Ralratia.Slot_Level_Type.Up;
							}
							else
							{
								CheckLevelType = Ralratia.Slot_Level_Type.Normal;
							}
						}
					}
				}
			}
			else
			{
				CheckLevelType = Ralratia.Slot_Level_Type.Up;
			}
		}
		
		return CheckLevelType;
	}

	/// <summary>
	/// A second tap on the selected equipment slot toggles its menus. Tapping a different filled
	/// slot selects it, switches to the matching tab and shows its info. Nothing is selected while
	/// an inventory slot is being hovered by a drag.
	/// </summary>
	void SelectEquipSlot(int val)
	{
		if (SelEquipSlotNum == val)
		{
			if (!SlotButton && !SlotSocket)
			{
				this.OpenSlotButton();
			}
			else
			{
				this.CloseSlot_All();
			}
		}
		else
		{
			if (EquipItems[val] != null && MoveInvenSlotNum < 0)
			{
				this.InitArrow();
				
				Ralratia.EquipItem equip = MyInfo.instance.GetPartyCharacter(SelCharacterNum).GetSlotItem(val);
				// SelEquipSlotNum is set before switching tabs so AccessaryButton keeps Accessary2
				// when that slot was chosen.
				SelEquipSlotNum = val;
				this.SetTabButton(equip.EquipPart);
				this.SetItemInfo(equip);
			}
		}
	}
	
	/// <summary>
	/// Button callbacks: 1 Helmet, 2 Armor, 3 Weapon, 4 Shield, 5 and 6 the two accessory slots.
	/// </summary>
	public void Equip_Slot_1()
	{
		this.SelectEquipSlot((int)Ralratia.ItemSlotType.Helmet);
	}
	
	public void Equip_Slot_2()
	{
		this.SelectEquipSlot((int)Ralratia.ItemSlotType.Armor);
	}
	
	public void Equip_Slot_3()
	{
		this.SelectEquipSlot((int)Ralratia.ItemSlotType.Weapon);
	}
	
	public void Equip_Slot_4()
	{
		this.SelectEquipSlot((int)Ralratia.ItemSlotType.Shield);
	}
	
	public void Equip_Slot_5()
	{
		this.SelectEquipSlot((int)Ralratia.ItemSlotType.Accessary1);
	}
	
	public void Equip_Slot_6()
	{
		this.SelectEquipSlot((int)Ralratia.ItemSlotType.Accessary2);
	}

	/// <summary>
	/// A second tap on the selected inventory slot toggles its menus. Tapping a different filled
	/// slot selects it and shows the arrows and info.
	/// </summary>
	void SelectInvenSlot(int val)
	{
		SFXManager.instance.PlaySound((int)SFXList.SFX_Move);

		if (SelInvenSlotNum == val)
		{
			if (!SlotButton && !SlotSocket)
			{
				this.OpenSlotButton();
			}
			else
			{
				this.CloseSlot_All();
			}
		}
		else
		{
			if (InvenItems[val] != null && MoveInvenSlotNum < 0)
			{
				// SelectInvenItem sets the current slot, then the selected slot is set, because
				// SetItemLevel reads SelInvenSlotNum.
				this.SelectInvenItem(val);
				SelInvenSlotNum = val;
				this.SetItemLevel();
			}
		}
	}

	/// <summary>
	/// Inventory button n selects slot index n - 1.
	/// </summary>
	public void Inven_Slot_1()
	{
		this.SelectInvenSlot(0);
	}

	public void Inven_Slot_2()
	{
		this.SelectInvenSlot(1);
	}
	
	public void Inven_Slot_3()
	{
		this.SelectInvenSlot(2);
	}
	
	public void Inven_Slot_4()
	{
		this.SelectInvenSlot(3);
	}
	
	public void Inven_Slot_5()
	{
		this.SelectInvenSlot(4);
	}
	
	public void Inven_Slot_6()
	{
		this.SelectInvenSlot(5);
	}

	public void Inven_Slot_7()
	{
		this.SelectInvenSlot(6);
	}
	
	public void Inven_Slot_8()
	{
		this.SelectInvenSlot(7);
	}
	
	public void Inven_Slot_9()
	{
		this.SelectInvenSlot(8);
	}
	
	public void Inven_Slot_10()
	{
		this.SelectInvenSlot(9);
	}

	//슬롯 초기화
	public void InitSlot()
	{
		// Closes the selected slot's menu visuals, restarts the character animation and clears
		// both menu flags.
		DarkPopup.active = false;
		
		if (SelCharacterName == "Archer")
		{
			Models[SelCharacterNum].GetComponentInChildren<Costume>().HidePart("arrow");
			Models[SelCharacterNum].GetComponentInChildren<Costume>().HidePart("Weapon001");
		}
		
		Animation ani = Models[SelCharacterNum].GetComponentInChildren<Animation>();
		ani.Play();
		
		Button_Back.SetActiveRecursively(false);
		
		if (SelEquipSlotNum >= 0)
		{
			this.DownSlotPos(Ralratia.Slot_Type.Equip, SelEquipSlotNum);
			EquipSlots[SelEquipSlotNum].GetComponentInChildren<ItemSlot>().InitButton();
		}
		else if (SelInvenSlotNum >= 0)
		{
			this.DownSlotPos(Ralratia.Slot_Type.Inven, SelInvenSlotNum);
			InvenSlots[SelInvenSlotNum].GetComponentInChildren<ItemSlot>().InitButton();
		}
		
		SlotButton = false;
		SlotSocket = false;
	}

	/// <summary>
	/// Closes whichever menu is open. After closing the socket menu, the panel shows the equipment
	/// again.
	/// </summary>
	public void CloseSlot_All()
	{
		if (SlotButton)
		{
			this.CloseSlotButton();
		}
		else if (SlotSocket)
		{
			this.CloseSocketButton();
			this.SetItemInfo(MyInfo.instance.GetPartyCharacter(SelCharacterNum).GetSlotItem(SelEquipSlotNum));
		}
	}
	
	/// <summary>
	/// Closes only the action button menu; an open socket menu stays.
	/// </summary>
	public void CloseSlot()
	{
		if (SlotButton)
		{
			this.CloseSlotButton();
		}
	}

	/// <summary>
	/// Returns a slot and its icon to their resting depths (-1 and -5) and plays the close
	/// animation for the open menu type.
	/// </summary>
	void DownSlotPos(Ralratia.Slot_Type slottype, int val)
	{
		if (slottype == Ralratia.Slot_Type.Equip)
		{
			if (SlotSocket)
			{
				EquipSlots[val].GetComponentInChildren<ItemSlot>().SetCloseSocketAni();
			}
			else
			{
				EquipSlots[val].GetComponentInChildren<ItemSlot>().SetCloseButtonAni();
			}
			
			Vector3 slotpos = EquipSlots[val].transform.localPosition;
			slotpos.z = -1.0f;
			EquipSlots[val].transform.localPosition = slotpos;
			
			Vector3 itempos = EquipItems[val].transform.localPosition;
			itempos.z = -5.0f;
			EquipItems[val].transform.localPosition = itempos;
		}
		else if (slottype == Ralratia.Slot_Type.Inven)
		{
			InvenSlots[val].GetComponentInChildren<ItemSlot>().SetCloseButtonAni();
			
			Vector3 invenpos = InvenSlots[val].transform.localPosition;
			invenpos.z = -1.0f;
			InvenSlots[val].transform.localPosition = invenpos;
			
			if (InvenItems[val] != null)
			{
				Vector3 itempos = InvenItems[val].transform.localPosition;
				itempos.z = -5.0f;
				InvenItems[val].transform.localPosition = itempos;
			}
		}
	}

	/// <summary>
	/// Opens the action buttons on the selected slot. It is refused for a friend character or while
	/// an icon is moving. The slot and icon are lifted to z -13 and -15, past the overlay at -10.
	/// </summary>
	void OpenSlotButton()
	{
		if (MyInfo.instance.GetPartyCharacter(SelCharacterNum).Friend)
		{
			SFXManager.instance.PlaySound((int)SFXList.SFX_Impossible);
			return;
		}

		if (bMove)
		{
			return;
		}

		SFXManager.instance.PlaySound((int)SFXList.SFX_Move);

		Models[SelCharacterNum].animation.Stop();

        DarkPopup.active = true;
        DarkPopup.transform.localPosition = new Vector3(0.0f, 0.0f, -10.0f);
		
		SlotButton = true;

		if (SelEquipSlotNum >= 0)
		{
			EquipSlots[SelEquipSlotNum].GetComponentInChildren<ItemSlot>().SetOpenButtonAni();
			
			Vector3 slotpos = EquipSlots[SelEquipSlotNum].transform.localPosition;
			slotpos.z = -13.0f;
			EquipSlots[SelEquipSlotNum].transform.localPosition = slotpos;
			
			Vector3 itempos = EquipItems[SelEquipSlotNum].transform.localPosition;
			itempos.z = -15.0f;
			EquipItems[SelEquipSlotNum].transform.localPosition = itempos;
		}
		else if (SelInvenSlotNum >= 0)
		{
			InvenSlots[SelInvenSlotNum].GetComponentInChildren<ItemSlot>().SetOpenButtonAni();
			
			Vector3 invenpos = InvenSlots[SelInvenSlotNum].transform.localPosition;
			invenpos.z = -13.0f;
			InvenSlots[SelInvenSlotNum].transform.localPosition = invenpos;
			
			Vector3 itempos = InvenItems[SelInvenSlotNum].transform.localPosition;
			itempos.z = -15.0f;
			InvenItems[SelInvenSlotNum].transform.localPosition = itempos;
		}
		
		Button_Back.SetActiveRecursively(true);
	}

	/// <summary>
	/// Reverses OpenSlotButton: it restarts the character animation, hides the overlay, plays the
	/// close animation and restores depths -1 and -5.
	/// </summary>
	void CloseSlotButton()
	{
		if (SelCharacterName == "Archer")
		{
			Models[SelCharacterNum].GetComponentInChildren<Costume>().HidePart("arrow");
			Models[SelCharacterNum].GetComponentInChildren<Costume>().HidePart("Weapon001");
		}
		
		Animation ani = Models[SelCharacterNum].GetComponentInChildren<Animation>();
		ani.Play();
		
		DarkPopup.active = false;
		SlotButton = false;

		if (SelEquipSlotNum >= 0)
		{
			EquipSlots[SelEquipSlotNum].GetComponentInChildren<ItemSlot>().SetCloseButtonAni();

			Vector3 pos = EquipSlots[SelEquipSlotNum].transform.localPosition;
			pos.z = -1.0f;
			EquipSlots[SelEquipSlotNum].transform.localPosition = pos;

			if (EquipItems[SelEquipSlotNum] != null)
			{
				pos = EquipItems[SelEquipSlotNum].transform.localPosition;
				pos.z = -5.0f;
				EquipItems[SelEquipSlotNum].transform.localPosition = pos;
			}
		}
		else if (SelInvenSlotNum >= 0)
		{
			InvenSlots[SelInvenSlotNum].GetComponentInChildren<ItemSlot>().SetCloseButtonAni();
			
			Vector3 pos = InvenSlots[SelInvenSlotNum].transform.localPosition;
			pos.z = -1.0f;
			InvenSlots[SelInvenSlotNum].transform.localPosition = pos;
			
			if (InvenItems[SelInvenSlotNum] != null)
			{
				pos = InvenItems[SelInvenSlotNum].transform.localPosition;
				pos.z = -5.0f;
				InvenItems[SelInvenSlotNum].transform.localPosition = pos;
			}
		}
		
		Button_Back.SetActiveRecursively(SlotButton);
	}

	/// <summary>
	/// Switches the equipment slot from its action buttons to its socket menu.
	/// </summary>
	public void OpenSocketButton(int val)
	{
		SFXManager.instance.PlaySound((int)SFXList.SFX_Soket);

		SlotButton = false;
		SlotSocket = true;

		EquipSlots[val].GetComponentInChildren<ItemSlot>().InitButton();
		EquipSlots[val].GetComponentInChildren<ItemSlot>().SetOpenSocketAni();
	}
	
	public void OpenSocketButton()
	{
		this.OpenSocketButton(SelEquipSlotNum);
	}

	/// <summary>
	/// Closes the socket menu, clears the chosen socket and returns the slot to rest.
	/// </summary>
	void CloseSocketButton(int val)
	{
		SelSocketNum = -1;
		
		if (SelCharacterName == "Archer")
		{
			Models[SelCharacterNum].GetComponentInChildren<Costume>().HidePart("arrow");
			Models[SelCharacterNum].GetComponentInChildren<Costume>().HidePart("Weapon001");
		}
		
		Animation ani = Models[SelCharacterNum].GetComponentInChildren<Animation>();
		ani.Play();
		
		DarkPopup.active = false;
		this.DownSlotPos(Ralratia.Slot_Type.Equip, val);
		
		SlotSocket = false;
		Socketselect.SetActiveRecursively(SlotSocket);
		
		Button_Back.SetActiveRecursively(SlotSocket);
	}

	void CloseSocketButton()
	{
		this.CloseSocketButton(SelEquipSlotNum);
	}

	/// <summary>
	/// Picks a socket. A filled socket shows its stone. An empty socket, or a repeat tap on the
	/// same one, opens the stone list.
	/// </summary>
	void SelectSoketSlot(int val)
	{
		SFXManager.instance.PlaySound((int)SFXList.SFX_Move);

		if (SelSocketNum != val)
		{
			// Switching from another socket closes the action menu first.
			if (SelSocketNum >= 0)
			{
				this.CloseSlot();
			}
		
			SelSocketNum = val;
			
			if (!Socketselect.active)
			{
				Socketselect.SetActiveRecursively(true);
			}
			Socketselect.animation.Play();
			
			Vector3 socketpos = EquipSlots[SelEquipSlotNum].GetComponentInChildren<ItemSlot>().GetSocketSlotPos(SelSocketNum);
			Socketselect.transform.localPosition = new Vector3(socketpos.x, socketpos.y, socketpos.z - 1.0f);
			
			Ralratia.Item equipitem = MyInfo.instance.GetPartyCharacter(SelCharacterNum).GetSlotItem(SelEquipSlotNum).MagicStoneSlots[SelSocketNum];
			if (equipitem != null)
			{
				SetItemInfo(equipitem);
			}
			else
			{
				this.CreateMagicStoneListPopup(StringManager.instance.GetString(Ralratia.StringNum.Head_Equip_MagicStone),
				                               StringManager.instance.GetString(Ralratia.StringNum.Select_MagicStone));
			}
		}
		else
		{
			this.CreateMagicStoneListPopup(StringManager.instance.GetString(Ralratia.StringNum.Head_Equip_MagicStone),
			                               StringManager.instance.GetString(Ralratia.StringNum.Select_MagicStone));
		}
	}
	
	public void Socket_Button_1()
	{
		this.SelectSoketSlot(0);
	}
	
	public void Socket_Button_2()
	{
		this.SelectSoketSlot(1);
	}
	
	public void Socket_Button_3()
	{
		this.SelectSoketSlot(2);
	}

	/// <summary>
	/// Equip and Release run their action, then close the menu and clear SlotButton.
	/// </summary>
	public void EquipButton()
	{
		this.ItemEquip();
		this.CloseSlotButton();
		this.SlotButton = false;
	}

	public void ReleaseButton()
	{
		this.ItemRelease();
		this.CloseSlotButton();
		this.SlotButton = false;
	}
	
	/// <summary>
	/// Items at EnchantLV 10 or more get the max-enchant notice; others open the enchant popup.
	/// </summary>
	public void UpgradeButton()
	{
		SFXManager.instance.PlaySound((int)SFXList.SFX_Move);

		Ralratia.EquipItem equip = null;

		if (SelEquipSlotNum >= 0)
		{
			equip = MyInfo.instance.GetPartyCharacter(SelCharacterNum).GetSlotItem(SelEquipSlotNum);
		}
		else if (SelInvenSlotNum >= 0)
		{
			equip = MyInfo.instance.GetItem(SelTabType, CurBagNum, SelInvenSlotNum) as Ralratia.EquipItem;
		}

		this.CloseSlotButton();
		
		if (equip.EnchantLV >= 10)
		{
			this.CreateEnchantMaxPopup();
		}
		else
		{
			this.CreateEnchantPopup();
		}
	}

    public void RepairButton()
    {
        SFXManager.instance.PlaySound((int)SFXList.SFX_Move);
        this.CreateRepairSelectPopup();
    }

    /// <summary>
    /// Before opening a box, each backpack type from Weapon up to Max is checked. The first full
    /// one stops the flow with a full notice at 10 pages, or a purchase offer below that.
    /// </summary>
    public void KeyButton()
	{
		SFXManager.instance.PlaySound((int)SFXList.SFX_Move);

		for (MyInfo.InventoryType invenType=MyInfo.InventoryType.Weapon; invenType<MyInfo.InventoryType.Max; invenType=invenType+1)
		{
			if (MyInfo.instance.IsFullBackpack(invenType))
			{
				if (MyInfo.instance.GetBackpackIndex(invenType) >= 10)
				{
					this.CreateFullBagPopup();
				}
				else
				{
					string strbody = string.Format(StringManager.instance.GetString(Ralratia.StringNum.InvenFull_BoxOpen), StringManager.instance.GetString((Ralratia.StringNum)(111 + (int)invenType)));
					string strselect = string.Format(StringManager.instance.GetString(Ralratia.StringNum.Select_Buy_Inven), StringManager.instance.GetString((Ralratia.StringNum)(111 + (int)invenType)));
					
					string strtext = Color.black + strbody + strselect;
					
					BuyInven = invenType;
                    this.CreateBuyInvenPopup(strtext);
                }
                
                return;
            }
        }
        
        this.CreateBoxOpenSelectPopup();
    }

	/// <summary>
	/// Selling needs a selected inventory slot that still holds an icon.
	/// </summary>
	public void SellButton()
	{
		SFXManager.instance.PlaySound((int)SFXList.SFX_Select);

		if (SelInvenSlotNum >= 0 && InvenItems[SelInvenSlotNum] != null)
		{
			this.CreateSellSelectPopup();
		}
	}

	/// <summary>
	/// Level purchase is offered below CurrentLevel 98.
	/// </summary>
	public void LevelButton()
	{
		SFXManager.instance.PlaySound((int)SFXList.SFX_Move);

		Ralratia.Character character = MyInfo.instance.GetPartyCharacter(SelCharacterNum);
		
		if (character.CurrentLevel < 98)
		{
            DarkPopup.active = true;
            DarkPopup.transform.localPosition = new Vector3(0.0f, 0.0f, -10.0f);

			this.CreateBuyLevelPopup(ItemManager.instance.GetLevelPrice(character.CurrentLevel).Price);
		}
	}

	public void InvenButton()
	{
		SFXManager.instance.PlaySound((int)SFXList.SFX_Move);

		// The guard tests the current page index against 10; the purchase applies to the current
		// tab.
		if (CurBagNum < 10)
		{
			SFXManager.instance.PlaySound((int)SFXList.SFX_Select);
			
			string strbody = string.Format(StringManager.instance.GetString(Ralratia.StringNum.Select_Buy_Inven), StringManager.instance.GetString((Ralratia.StringNum)(111 + (int)SelTabType)));
			string strtext = Color.black +strbody;
			
			BuyInven = SelTabType;
			
			this.CreateBuyInvenPopup(strtext);
		}
	}
	

	/// <summary>
	/// Hides every party member's arrows.
	/// </summary>
	void InitArrow()
	{
		for (int i=0; i<MyInfo.instance.PartyCount; i++)
		{
			if (UpArrows[i].active == true)
			{
				UpArrows[i].active = false;
			}
			
			if (DownArrows[i].active == true)
			{
				DownArrows[i].active = false;
			}
		}
	}
	
	/// <summary>
	/// The arrow animation plays only when the arrow turns on.
	/// </summary>
	void SetUpArrow(int slotnum, bool active)
	{
		if (UpArrows[slotnum].active != active)
		{
			UpArrows[slotnum].active = active;
			if (UpArrows[slotnum].active)
			{
				UpArrows[slotnum].animation.Play();
			}
		}
	}
	
	void SetDownArrow(int slotnum, bool active)
	{
		if (DownArrows[slotnum].active != active)
		{
			DownArrows[slotnum].active = active;
			if (DownArrows[slotnum].active)
			{
				DownArrows[slotnum].animation.Play();
			}
		}
	}

	/// <summary>
	/// Shows the previous backpack page. Back disables on page 0. Next re-enables when it lands on
	/// the second-last page; for example, with 3 pages, going from index 2 to 1.
	/// </summary>
	public void PreBagButton()
	{
		SFXManager.instance.PlaySound((int)SFXList.SFX_Move);

		CurBagNum--;
		
		Bag_Cur_Number.Number = CurBagNum + 1;
		Bag_Cur_Number.Refresh();
		
		if (CurBagNum <= 0)
		{
			Button_Back_Bag.SetState((int)UIButton.CONTROL_STATE.DISABLED);
            Button_Back_Bag.controlIsEnabled = false;
		}
		
		if (CurBagNum == MaxBagNum-2)
		{
            Button_Next_Bag.SetState((int)UIButton.CONTROL_STATE.OVER);
            Button_Next_Bag.controlIsEnabled = true;
		}
		
		this.InitSelect();
		this.DisableInfo();
		this.SetInvenItem();
		this.SetInvenSlotType();
	}

	/// <summary>
	/// Shows the next backpack page. Next disables on the last page, and Back re-enables when it
	/// leaves page 0.
	/// </summary>
	public void NextBagButton()
	{
		SFXManager.instance.PlaySound((int)SFXList.SFX_Move);

		CurBagNum++;
		
		Bag_Cur_Number.Number = CurBagNum + 1;
		Bag_Cur_Number.Refresh();
		
		if (CurBagNum >= MaxBagNum-1)
		{
            Button_Next_Bag.SetState((int)UIButton.CONTROL_STATE.DISABLED);
            Button_Next_Bag.controlIsEnabled = false;
		}
		
		if (CurBagNum == 1)
		{
            Button_Back_Bag.SetState((int)UIButton.CONTROL_STATE.NORMAL);
            Button_Back_Bag.controlIsEnabled = true;
		}
		
		this.InitSelect();
		this.DisableInfo();
		this.SetInvenItem();
		this.SetInvenSlotType();
	}
	
	/// <summary>
	/// Called before SelTabType changes. It lowers the old tab to y 10. On a real tab change it
	/// resets to page 0 and recomputes the page count and buttons for the new tab.
	/// </summary>
	void InitTabButton(MyInfo.InventoryType seltab)
	{
		Vector3 pos = Button_Tabs[(int)SelTabType].transform.localPosition;
		pos.y = 12.0f - 2.0f;
		Button_Tabs[(int)SelTabType].transform.localPosition = pos;
		
		if (SelTabType != seltab)
		{
			this.InitArrow();
			CurBagNum = 0;
			
			Bag_Cur_Number.Number = CurBagNum + 1;
			Bag_Cur_Number.Refresh();
			
			MaxBagNum = MyInfo.instance.GetBackpackIndex(seltab);
			Bag_Max_Number.Number = MaxBagNum;
			Bag_Max_Number.Refresh();
			if (MaxBagNum >= 10)
				Button_Buy_Bag.controlIsEnabled = false;
			else
				Button_Buy_Bag.controlIsEnabled = true;
			
			if (CurBagNum <= 0)
			{
				Button_Back_Bag.SetState((int)UIButton.CONTROL_STATE.DISABLED);
                Button_Back_Bag.controlIsEnabled = false;
			}
			else
			{
                Button_Back_Bag.SetState((int)UIButton.CONTROL_STATE.NORMAL);
                Button_Back_Bag.controlIsEnabled = true;
			}
			
			if (CurBagNum >= MaxBagNum-1)
			{
                Button_Next_Bag.SetState((int)UIButton.CONTROL_STATE.DISABLED);
                Button_Next_Bag.controlIsEnabled = false;
			}
			else
			{
                Button_Next_Bag.SetState((int)UIButton.CONTROL_STATE.NORMAL);
                Button_Next_Bag.controlIsEnabled = true;
			}
			
		}
	}

	/// <summary>
	/// Raises the current tab to y -24, rebuilds the page's icons and markers, and selects the
	/// equipment in SelEquipSlotNum if there is one. Otherwise it clears the selection and panel.
	/// The tab sound plays only after Init.
	/// </summary>
	void SetTabButton()
	{
		Vector3 pos = Button_Tabs[(int)SelTabType].transform.localPosition;
		pos.y = -24.0f;
		Button_Tabs[(int)SelTabType].transform.localPosition = pos;
		
		MoveInvenSlotNum = -1;
		
		this.InitInvenItem();
		this.SetInvenSlotType();

		Ralratia.EquipItem equip = null;
		if (SelEquipSlotNum >= 0)
		{
			equip = MyInfo.instance.GetPartyCharacter(SelCharacterNum).GetSlotItem(SelEquipSlotNum) as Ralratia.EquipItem;
		}
		
		if (equip != null)
		{
			this.SelectEquipItem(SelEquipSlotNum);
			this.SetItemInfo(equip);
		}
		else
		{
			this.InitSelect();
			this.DisableInfo();
		}
		
		if (IsInit)
		{
			SFXManager.instance.PlaySound((int)SFXList.SFX_Move);
		}
	}

	/// <summary>
	/// The radio state is turned off on the tab being left. The tab handler then changes
	/// SelTabType, so On lands on the newly chosen tab.
	/// </summary>
	void SetTabButton(Ralratia.EquipItem.EquipPartType equiptype)
	{
		switch (equiptype)
		{
		case Ralratia.EquipItem.EquipPartType.Helmet:
			Button_Tabs[(int)SelTabType].GetComponentInChildren<UIRadioBtn>().SetState(RadioStateOff);
			this.HelmetButton();
			Button_Tabs[(int)SelTabType].GetComponentInChildren<UIRadioBtn>().SetState(RadioStateOn);
			break;
		case Ralratia.EquipItem.EquipPartType.Armor:
			Button_Tabs[(int)SelTabType].GetComponentInChildren<UIRadioBtn>().SetState(RadioStateOff);
			this.ArmorButton();
			Button_Tabs[(int)SelTabType].GetComponentInChildren<UIRadioBtn>().SetState(RadioStateOn);
			break;
		case Ralratia.EquipItem.EquipPartType.Weapon:
			Button_Tabs[(int)SelTabType].GetComponentInChildren<UIRadioBtn>().SetState(RadioStateOff);
			this.WeaponButton();
			Button_Tabs[(int)SelTabType].GetComponentInChildren<UIRadioBtn>().SetState(RadioStateOn);
			break;
		case Ralratia.EquipItem.EquipPartType.Shield:
			Button_Tabs[(int)SelTabType].GetComponentInChildren<UIRadioBtn>().SetState(RadioStateOff);
			this.ShieldButton();
			Button_Tabs[(int)SelTabType].GetComponentInChildren<UIRadioBtn>().SetState(RadioStateOn);
			break;
		case Ralratia.EquipItem.EquipPartType.Accessary:
			Button_Tabs[(int)SelTabType].GetComponentInChildren<UIRadioBtn>().SetState(RadioStateOff);
			this.AccessaryButton();
			Button_Tabs[(int)SelTabType].GetComponentInChildren<UIRadioBtn>().SetState(RadioStateOn);
			break;
		default:
			break;
		}
	}

	/// <summary>
	/// Each tab handler resets the old tab first, then sets the tab type and matching equipment
	/// slot, then rebuilds.
	/// </summary>
	public void WeaponButton()
	{
		this.InitTabButton(MyInfo.InventoryType.Weapon);

		SelTabType = MyInfo.InventoryType.Weapon;
		SelEquipSlotNum = (int)Ralratia.ItemSlotType.Weapon;
		
		this.SetTabButton();
	}
	
	public void HelmetButton()
	{
		this.InitTabButton(MyInfo.InventoryType.Helmet);

		SelTabType = MyInfo.InventoryType.Helmet;
		SelEquipSlotNum = (int)Ralratia.ItemSlotType.Helmet;
		
		this.SetTabButton();
	}
	
	public void ArmorButton()
	{
		this.InitTabButton(MyInfo.InventoryType.Armor);

		SelTabType = MyInfo.InventoryType.Armor;
		SelEquipSlotNum = (int)Ralratia.ItemSlotType.Armor;
		
		this.SetTabButton();
	}
	
	public void ShieldButton()
	{
		this.InitTabButton(MyInfo.InventoryType.Shield);

		SelTabType = MyInfo.InventoryType.Shield;
		SelEquipSlotNum = (int)Ralratia.ItemSlotType.Shield;
		
		this.SetTabButton();
	}
	
	public void AccessaryButton()
	{
		this.InitTabButton(MyInfo.InventoryType.Accessary);

		SelTabType = MyInfo.InventoryType.Accessary;
		// Keeps Accessary2 if it was already selected; otherwise Accessary1.
		if (SelEquipSlotNum < (int)(Ralratia.ItemSlotType.Accessary1))
		{
			SelEquipSlotNum = (int)Ralratia.ItemSlotType.Accessary1;
		}

		this.SetTabButton();
	}
	
	public void EtcButton()
	{
		this.InitTabButton(MyInfo.InventoryType.Etc);

		SelTabType = MyInfo.InventoryType.Etc;
		// These tabs have no equipment slot, so the selection is cleared.
		SelEquipSlotNum = -1;
		
		this.SetTabButton();
	}
	
	public void BoxButton()
	{
		this.InitTabButton(MyInfo.InventoryType.RewardBox);

		SelTabType = MyInfo.InventoryType.RewardBox;
		SelEquipSlotNum = -1;
		
		this.SetTabButton();
	}

	public void BackButton()
	{
        Debug.Log("BackButton");

		// Ignored while a popup is open.
		if (Popup)
			return;
			
        this.CloseSlot_All();
	}

	/// <summary>
	/// Leaving the screen locks input and clears IsInit so Update stops.
	/// </summary>
	public void ShopButton()
	{
		SFXManager.instance.PlaySound((int)SFXList.SFX_Select);

		InputManager.instance.Locked = true;

		PlayerPrefs.SetInt("SelectMenu", (int)Ralratia.Menu.SHOP);
		this.Menu.SetMenu();
		
		this.IsInit = false;
	}

	public void BattleButton()
	{
		SFXManager.instance.PlaySound((int)SFXList.SFX_Select);

		InputManager.instance.Locked = true;

		// Low-end devices load a separate scene asynchronously instead of switching menus in
		// place.
		if (Settings.instance._lowdevice)
		{
			Ralratia.Utils.LoadLevelAsync("SelectStage");
		}
		else
		{
			PlayerPrefs.SetInt("SelectMenu", (int)Ralratia.Menu.DUNGEON);
			this.Menu.SetMenu();
		}

		this.IsInit = false;
	}

	public void MenuButton()
	{
		SFXManager.instance.PlaySound((int)SFXList.SFX_Cancel);

		InputManager.instance.Locked = true;

		if (Settings.instance._lowdevice)
		{
			Ralratia.Utils.LoadLevelAsync("Main");
		}
		else
		{
			PlayerPrefs.SetInt("SelectMenu", (int)Ralratia.Menu.MAIN);
			this.Menu.SetMenu();
		}
		
		this.IsInit = false;
	}

	/// <summary>
	/// Network success callback. Only a reply with no message for a cash request is applied. It
	/// updates cash and runs the action for the use type. It then closes the popup state, unlocks
	/// input, and saves slot 0 and the current slot. The connect popup is destroyed in any case.
	/// </summary>
	public void ReceiveDone()
	{
		if (NetworkManager.instance.retMessage == null && NetworkManager.instance._lastProcess == Ralratia.NetworkProcess.CashIndex)
		{
			MyInfo.instance.Cash = (uint)NetworkManager.instance._cashInfo;
			_GoldCash.Refresh();
			
			if (NetworkManager.instance._use_cash_type == Ralratia.UseCashType.Use_Inven)
			{
				this.AddBackPack();
			}
			else if (NetworkManager.instance._use_cash_type == Ralratia.UseCashType.Use_Level)
			{
				StatisticsInfo.instance.Use_Cash_Etc(NetworkManager.instance._useCashVal);
				
				this.AddLevel();
			}
			else if (NetworkManager.instance._use_cash_type == Ralratia.UseCashType.Use_BoxOpen)
			{
				StatisticsInfo.instance.Use_Cash_Open_Box(MyInfo.instance.GetItem(SelTabType, CurBagNum, SelInvenSlotNum).ItemLV, NetworkManager.instance._useCashVal);
				
				this.BoxOpenEffect();
			}
			else if (NetworkManager.instance._use_cash_type == Ralratia.UseCashType.Use_RepairItem)
			{
				StatisticsInfo.instance.Use_Cash_Etc(NetworkManager.instance._useCashVal);
				this.RepairItem();
			}
			else
			{
				StatisticsInfo.instance.Use_Cash_Etc(NetworkManager.instance._useCashVal);
			}
			
			DarkPopup.active = false;
			Popup = false;
			InputManager.instance.Locked = false;
			
			ALVIVEXPlayerPrefs.instance.Save(0);
			ALVIVEXPlayerPrefs.instance.Save(MyInfo.instance.SlotNum);
		}
		
		Destroy(ConnectPopup);
		ConnectPopup = null;
	}

	/// <summary>
	/// Network failure callback. A cash request refused with ACK_CASH_GOLD_LIMIT offers a cash
	/// purchase. Acks at or below ACK_EXCEPTION_MESSAGE show the exception popup. Any other ack
	/// shows a network error. The connect popup is destroyed in every case.
	/// </summary>
	public void ErrorDone()
	{
		if (NetworkManager.instance._lastProcess == Ralratia.NetworkProcess.CashIndex && NetworkManager.instance._ack == (int)Network.PU_Packet.ACK_CASH_GOLD_LIMIT)
		{
			this.CreateBuyCashPopup();
		}
		else if (NetworkManager.instance._ack <= (int)Network.PU_Packet.ACK_EXCEPTION_MESSAGE)
		{
			CreateExceptiionPopup(NetworkManager.instance.retMessage, NetworkManager.instance._exceptionExit);
		}
		else
		{
			this.CreateNetErrortPopup(NetworkManager.instance.retMessage);
		}
		
		Destroy(ConnectPopup);
		ConnectPopup = null;
	}

	/// <summary>
	/// True when the ray hits the collider within 2000 units.
	/// </summary>
	bool RayCast(Collider collider, Ray ray)
	{
		RaycastHit hit;
		
		if (collider.Raycast(ray, out hit, 2000))
		{
			return true;
		}
		
		return false;
	}

	/// <summary>
	/// Replaces a party member's model with its UI instance under Characters. It resets the
	/// position, scales it to 1.5, starts its animation and applies its costume.
	/// </summary>
	void RefreshModelCharacter(int index)
	{
		if (Models[index] != null)
		{
			Destroy(Models[index]);
		}
		
		this.Models[index] = MyInfo.instance.GetPartyCharacter(index).UICharacterInstance;
		this.Models[index].transform.parent = this.Characters.transform;
		this.Models[index].transform.localPosition = new Vector3(0, 0, 0);
		this.Models[index].transform.localScale = new Vector3(1.5f, 1.5f, 1.0f);
		
		this.Models[index].animation.Play();
		MyInfo.instance.GetPartyCharacter(index).ApplyCostume(this.Models[index].GetComponentInChildren<Costume>());
	}
	
	/// <summary>
	/// Like RefreshModelCharacter, but a Friend character uses its friend instance. The party
	/// friend's costume is applied.
	/// </summary>
	void RefreshModelFriend(int index)
	{
		if (Models[index] != null)
		{
			Destroy(Models[index]);
		}

		Ralratia.Character character = MyInfo.instance.GetPartyCharacter(index);
		if(character.Friend)
		{
			this.Models[index] = MyInfo.instance.GetPartyCharacter(index).UIFriendInstance;
		}
		else
		{
			this.Models[index] = MyInfo.instance.GetPartyCharacter(index).UICharacterInstance;
		}
		
		this.Models[index].transform.parent = this.Characters.transform;
		this.Models[index].transform.localPosition = new Vector3(0, 0, 0);
		this.Models[index].transform.localScale = new Vector3(1.5f, 1.5f, 1.0f);
		
		this.Models[index].animation.Play();
		MyInfo.instance.GetPartyFriend().ApplyCostume(this.Models[index].GetComponentInChildren<Costume>());
	}

    /// <summary>
    /// Pausing sets Time.timeScale to 0. On resume it restores MyInfo.instance.CurTimeScale and
    /// calls BGMManager.instance.Pause().
    /// </summary>
    private void OnApplicationPause(bool pause)
    {
        if (pause)
        {
            Time.timeScale = 0f;
        }
        else
        {
            Time.timeScale = MyInfo.instance.CurTimeScale;
            BGMManager.instance.Pause();
        }
    }
}
