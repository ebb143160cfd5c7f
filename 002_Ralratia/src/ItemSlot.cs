/*
 * Drives one item slot in the UI, whose behaviour depends on _SlotType: equipment, inventory or
 * shop. A caller stores an item with SetItem, and the button and socket panels open and close in
 * two phases. SetOpenButtonAni plays an animation and shows the buttons that fit the item, then
 * the animation event Evnet_End_OpenButtonAni enables input on the visible ones. SetCloseButtonAni
 * disables input at once, and Event_End_CloseButtonAni hides the buttons when the animation ends.
 * The held _Item is shared by all of these and is cast to EquipItem in the equipment and socket
 * paths, so those calls need an equipment item set first.
 */
using UnityEngine;
using Ralratia;

public class ItemSlot : MonoBehaviour
{
	/// <summary> 캐시로딩  - All </summary>
	public GameObject Cash;
	/// <summary> 슬롯 배경  - All </summary>
	public GameObject Base_Normal, Base_Disabled;
	/// <summary> 다발 - Inventory </summary>
	public GameObject Bundle;
	/// <summary> 장착/구매/보상받기 버튼 - All </summary>
	public UIButton Button_Equip;
	/// <summary> 판매 버튼 - Inventory </summary>
	public UIButton Button_Sell;
	/// <summary> 강화 버튼 - Equipment  </summary>
	public UIButton Button_Upgrade;
	/// <summary> 수리버튼 - Equipment </summary>
	public UIButton Button_Repair;
	/// <summary> 마법소캣 해제 버튼 - Equipment </summary>
	public UIButton Button_Socket;
	/// <summary> 장착해제 버튼 - Equipment </summary>
	public UIButton Button_UnEquip;
	/// <summary> 보물상자 열쇠 사용 버튼 - Inventory </summary>
	public UIButton Button_Key;
	/// <summary> 소캣슬롯 - Equipment </summary>
	public UIButton Socket_1, Socket_2, Socket_3;
	/// <summary>
	/// Selects which buttons each method touches. Equipment paths null-check most buttons, but
	/// inventory paths use Upgrade, Repair, Sell, Equip and Key directly, so an inventory slot
	/// needs all five assigned.
	/// </summary>
	public Slot_Type _SlotType = Slot_Type.Equip;
	public Slot_Base_Type _SlotBaseType;
	public Slot_Level_Type _SlotLevelType;
	public EquipItem.EquipPartType _EquipType;
	/// <summary>
	/// Set true when an open animation starts. Init clears both, InitButton clears OpenButton, and
	/// Event_End_CloseSocketAni clears OpenSocket.
	/// </summary>
	public bool OpenButton, OpenSocket;
	private Item _Item = null;
	private void Awake()
	{
		// Runs when the component wakes, so every button starts collapsed, disabled and hidden
		// before any item is set.
		Init();
	}
	public void Init()
	{
		OpenButton = false;
		OpenSocket = false;
		switch (_SlotType)
		{
			case Slot_Type.Equip:
				{
					if (Button_Upgrade != null)
					{
						// Each button is reset the same three ways (local origin, input off,
						// object inactive); the open methods undo these in stages.
						Button_Upgrade.transform.localPosition = new Vector3(0, 0, 0);
						Button_Upgrade.controlIsEnabled = false;
						Button_Upgrade.gameObject.active = false;
					}
					if (Button_Repair != null)
					{
						Button_Repair.transform.localPosition = new Vector3(0, 0, 0);
						Button_Repair.controlIsEnabled = false;
						Button_Repair.gameObject.active = false;
					}
					if (Button_Socket != null)
					{
						Button_Socket.transform.localPosition = new Vector3(0, 0, 0);
						Button_Socket.controlIsEnabled = false;
						Button_Socket.gameObject.active = false;
					}
					if (Button_UnEquip != null)
					{
						Button_UnEquip.transform.localPosition = new Vector3(0, 0, 0);
						Button_UnEquip.controlIsEnabled = false;
						Button_UnEquip.gameObject.active = false;
					}
					if (Socket_1 != null)
					{
						// Sockets go to local (0,0,1) and are hidden, but their input flag is left
						// unchanged here.
						Socket_1.transform.localPosition = new Vector3(0, 0, 1);
						Socket_1.gameObject.active = false;
					}
					if (Socket_2 != null)
					{
						Socket_2.transform.localPosition = new Vector3(0, 0, 1);
						Socket_2.gameObject.active = false;
					}
					if (Socket_3 != null)
					{
						Socket_3.transform.localPosition = new Vector3(0, 0, 1);
						Socket_3.gameObject.active = false;
					}
					break;
				}
			case Slot_Type.Inven:
				{
					// Inventory slots start on the normal background, and their buttons are used
					// without null checks.
					SetBaseType(Slot_Base_Type.Normal);
					Button_Upgrade.transform.localPosition = new Vector3(0, 0, 0);
					Button_Upgrade.controlIsEnabled = false;
					Button_Upgrade.gameObject.active = false;
					Button_Repair.transform.localPosition = new Vector3(0, 0, 0);
					Button_Repair.controlIsEnabled = false;
					Button_Repair.gameObject.active = false;
					Button_Sell.transform.localPosition = new Vector3(0, 0, 0);
					Button_Sell.controlIsEnabled = false;
					Button_Sell.gameObject.active = false;
					Button_Equip.transform.localPosition = new Vector3(0, 0, 0);
					Button_Equip.controlIsEnabled = false;
					Button_Equip.gameObject.active = false;
					Button_Key.transform.localPosition = new Vector3(0, 0, 0);
					Button_Key.controlIsEnabled = false;
					Button_Key.gameObject.active = false;
					break;
				}
			case Slot_Type.Shop:
				{
					// The cash indicator stays hidden until SetItem is called with a gold price.
					this.Cash.active = false;
					break;
				}
		}
		OpenButton = false;
		OpenSocket = false;
	}
	public void InitItem()
	{
		if (_SlotType == Slot_Type.Shop)
		{
			if (Cash.active == true)
				Cash.active = false;
		}
		// The bundle is hidden by scaling it to (0,0,1) rather than deactivating it. This happens
		// when there is no item, or when the previous item had shown a bundle count.
		if (_Item == null || (_Item.Band >= 0 && _Item.BundleCount > 1))
		{

			Bundle.transform.localScale = new Vector3(0, 0, 1);
		}
		_Item = null;
	}
	/// <summary>
	/// buytype matters only for shop slots, where the cash indicator is shown for Gold and hidden
	/// for any other price type.
	/// </summary>
	public void SetItem(Item item, BuyPriceType buytype = BuyPriceType.Gold)
	{
		_Item = item;
		if (_SlotType == Slot_Type.Shop)
		{
			switch (buytype)
			{
				case BuyPriceType.Gold: { Cash.active = true; break; }
				default: { Cash.active = false; break; }
			}
		}
		// Equipment slots never show a bundle count; other slot types read the SpriteNumber on the
		// bundle's "Number" child.
		if (_SlotType != Slot_Type.Equip)
		{
			SpriteNumber Bundle_Number = Bundle.transform.FindChild("Number").gameObject.GetComponent<SpriteNumber>();
			// A count is shown only when Band is not negative and more than one unit is bundled. A
			// single item, or a negative Band, takes the else branch.
			if ((_Item.Band >= 0 && _Item.BundleCount > 1))
			{
				Bundle.transform.localScale = new Vector3(1, 1, 1);
				// -1 is the same value the else branch uses to clear the number. It is written and
				// refreshed before the real count.
				Bundle_Number.Number = -1;
				Bundle_Number.Refresh();
				// Counts are capped for display: 12000 shows as 9000, while 5 shows as 5.
				Bundle_Number.Number = _Item.BundleCount > 9000 ? 9000 : _Item.BundleCount;
				Bundle_Number.Refresh();
			}
			else if (Bundle != null)
			{
				Bundle_Number.Number = -1;
				Bundle_Number.Refresh();
				Bundle.transform.localScale = new Vector3(0, 0, 1);
			}
		}
	}
	/// <summary>
	/// Resets the background to normal without changing _SlotBaseType and without the equipment
	/// guard that SetBaseType has.
	/// </summary>
	public void InitBaseType()
	{
		Base_Normal.active = true;
		Base_Disabled.active = false;
	}
	public void SetBaseType(Slot_Base_Type type)
	{
		// Equipment slots ignore background changes.
		if (_SlotType == Slot_Type.Equip)
			return;

		_SlotBaseType = type;
		// Only Disabled shows the disabled background; any other value shows the normal one.
		if (type == Slot_Base_Type.Disabled)
		{
			Base_Normal.active = false;
			Base_Disabled.active = true;
		}
		else
		{
			Base_Normal.active = true;
			Base_Disabled.active = false;
		}
	}
	/// <summary>
	/// Both level methods only store a value and ignore equipment slots; nothing in this class
	/// reads _SlotLevelType.
	/// </summary>
	public void InitLevelType()
	{
		if (_SlotType == Slot_Type.Equip)
			return;
		_SlotLevelType = Slot_Level_Type.Normal;
	}
	public void SetLevelType(Slot_Level_Type type)
	{
		if (_SlotType == Slot_Type.Equip)
			return;
		_SlotLevelType = type;
	}
	/// <summary>
	/// Collapses, disables and hides the buttons of the current slot type. The equipment path casts
	/// _Item, so an item must already be set: a null _Item makes the EquipPart access throw
	/// NullReferenceException.
	/// </summary>
	public void InitButton()
	{
		OpenButton = false;
		if (_SlotType == Slot_Type.Equip)
		{
			Button_Upgrade.transform.localPosition = new Vector3(0, 0, 0);
			Button_Repair.transform.localPosition = new Vector3(0, 0, 0);
			Button_Socket.transform.localPosition = new Vector3(0, 0, 0);
			Button_Upgrade.controlIsEnabled = false;
			Button_Repair.controlIsEnabled = false;
			Button_Socket.controlIsEnabled = false;
			Button_Upgrade.gameObject.active = false;
			Button_Repair.gameObject.active = false;
			Button_Socket.gameObject.active = false;
			if (Button_UnEquip != null)
			{
				Button_UnEquip.transform.localPosition = new Vector3(0, 0, 0);
				Button_UnEquip.controlIsEnabled = false;
				Button_UnEquip.gameObject.active = false;
			}
			// Socket buttons are reset only for non-accessory items; an accessory's sockets keep
			// their current state.
			if (((EquipItem)_Item).EquipPart != EquipItem.EquipPartType.Accessary)
			{
				Socket_1.transform.localPosition = new Vector3(0, 0, 1);
				Socket_1.gameObject.active = false;
				Socket_1.controlIsEnabled = false;
				Socket_2.transform.localPosition = new Vector3(0, 0, 1);
				Socket_2.gameObject.active = false;
				Socket_2.controlIsEnabled = false;
				Socket_3.transform.localPosition = new Vector3(0, 0, 1);
				Socket_3.gameObject.active = false;
				Socket_3.controlIsEnabled = false;
			}
		}
		else if (_SlotType == Slot_Type.Inven)
		{
			Button_Upgrade.transform.localPosition = new Vector3(0, 0, 0);
			Button_Repair.transform.localPosition = new Vector3(0, 0, 0);
			Button_Equip.transform.localPosition = new Vector3(0, 0, 0);
			Button_Sell.transform.localPosition = new Vector3(0, 0, 0);
			Button_Key.transform.localPosition = new Vector3(0, 0, 0);
			Button_Upgrade.controlIsEnabled = false;
			Button_Repair.controlIsEnabled = false;
			Button_Equip.controlIsEnabled = false;
			Button_Sell.controlIsEnabled = false;
			Button_Key.controlIsEnabled = false;
			Button_Upgrade.gameObject.active = false;
			Button_Repair.gameObject.active = false;
			Button_Equip.gameObject.active = false;
			Button_Sell.gameObject.active = false;
			Button_Key.gameObject.active = false;
		}
	}
	/// <summary>
	/// Only activates buttons. Their input stays off until the animation calls
	/// Evnet_End_OpenButtonAni.
	/// </summary>
	public void SetOpenButtonAni()
	{
		gameObject.animation.Play("ani_open_button");
		if (_SlotType == Slot_Type.Inven)
		{
			// For inventory equipment, non-accessories get Upgrade, or Repair when Destroy is set,
			// and every equipment item gets Equip. Reward boxes get Key, and every inventory item
			// gets Sell.
			if (_Item.Catagory == ItemManager.ItemCatagory.EquipItem)
			{
				if (((EquipItem)_Item).EquipPart != EquipItem.EquipPartType.Accessary)
				{
					if (((EquipItem)_Item).Destroy == false)
					{
						Button_Upgrade.gameObject.active = true;
					}
					else
					{
						Button_Repair.gameObject.active = true;
					}
				}
				Button_Equip.gameObject.active = true;
			}
			else if (_Item.Catagory == ItemManager.ItemCatagory.RewardBox)
			{
				Button_Key.gameObject.active = true;
			}
			Button_Sell.gameObject.active = true;
		}
		else if (_SlotType == Slot_Type.Equip)
		{
			// An equipped accessory gets only UnEquip. Any other piece gets Socket when MsSlot is
			// above zero, plus Upgrade or Repair depending on Destroy.
			if (((EquipItem)_Item).EquipPart == EquipItem.EquipPartType.Accessary)
			{
				Button_UnEquip.gameObject.active = true;
			}
			else
			{
				if (((EquipItem)_Item).MsSlot > 0)
				{
					Button_Socket.gameObject.active = true;
				}
				if (((EquipItem)_Item).Destroy == false)
				{
					Button_Upgrade.gameObject.active = true;
				}
				else
				{
					Button_Repair.gameObject.active = true;
				}
			}
		}
		OpenButton = true;
	}
	/// <summary>
	/// Enables input only on buttons that SetOpenButtonAni made active, so buttons that do not
	/// apply to the item stay unclickable.
	/// </summary>
	public void Evnet_End_OpenButtonAni()
	{
		if (_SlotType == Slot_Type.Inven)
		{
			if (Button_Upgrade.gameObject.active == true)
				Button_Upgrade.controlIsEnabled = true;
			if (Button_Repair.gameObject.active == true)
				Button_Repair.controlIsEnabled = true;
			if (Button_Equip.gameObject.active == true)
				Button_Equip.controlIsEnabled = true;
			if (Button_Key.gameObject.active == true)
				Button_Key.controlIsEnabled = true;
			if (Button_Sell.gameObject.active == true)
				Button_Sell.controlIsEnabled = true;
		}
		else if (_SlotType == Slot_Type.Equip)
		{
			if (Button_Upgrade != null && Button_Upgrade.gameObject.active == true)
				Button_Upgrade.controlIsEnabled = true;
			if (Button_Repair != null && Button_Repair.gameObject.active == true)
				Button_Repair.controlIsEnabled = true;
			if (Button_Socket != null && Button_Socket.gameObject.active == true)
				Button_Socket.controlIsEnabled = true;
			if (Button_UnEquip != null && Button_UnEquip.gameObject.active == true)
				Button_UnEquip.controlIsEnabled = true;
		}
	}
	/// <summary>
	/// Input goes off at once, so clicks during the closing animation are ignored; the buttons stay
	/// visible until Event_End_CloseButtonAni. OpenButton is not cleared here.
	/// </summary>
	public void SetCloseButtonAni()
	{
		gameObject.animation.Play("ani_close_button");
		if (_SlotType == Slot_Type.Inven)
		{
			Button_Upgrade.controlIsEnabled = false;
			Button_Repair.controlIsEnabled = false;
			Button_Equip.controlIsEnabled = false;
			Button_Sell.controlIsEnabled = false;
			Button_Key.controlIsEnabled = false;
		}
		else if (_SlotType == Slot_Type.Equip)
		{
			if (Button_Upgrade != null)
				Button_Upgrade.controlIsEnabled = false;
			if (Button_Repair != null)
				Button_Repair.controlIsEnabled = false;
			if (Button_Socket != null)
				Button_Socket.controlIsEnabled = false;
			if (Button_UnEquip != null)
				Button_UnEquip.controlIsEnabled = false;
		}
	}
	/// <summary>
	/// Hides the buttons after the closing animation, completing the second phase of the close.
	/// </summary>
	public void Event_End_CloseButtonAni()
	{
		if (_SlotType == Slot_Type.Inven)
		{
			Button_Upgrade.gameObject.active = false;
			Button_Repair.gameObject.active = false;
			Button_Equip.gameObject.active = false;
			Button_Sell.gameObject.active = false;
			Button_Key.gameObject.active = false;
		}
		else if (_SlotType == Slot_Type.Equip)
		{
			if (Button_Upgrade != null)
				Button_Upgrade.gameObject.active = false;
			if (Button_Repair != null)
				Button_Repair.gameObject.active = false;
			if (Button_Socket != null)
				Button_Socket.gameObject.active = false;
			if (Button_UnEquip != null)
				Button_UnEquip.gameObject.active = false;
		}
	}
	/// <summary>
	/// All three sockets are shown. Sockets beyond the item's MsSlot get state 3 and the others get
	/// 0: MsSlot 1 gives sockets 2 and 3 state 3, and MsSlot 2 gives socket 2 state 0 and socket 3
	/// state 3. With MsSlot 0 no state is set, and Socket_1's state is never set here.
	/// </summary>
	public void SetOpenSocketAni()
	{
		gameObject.animation.Play("ani_open_soket");
		OpenSocket = true;
		if (Socket_1 != null)
			Socket_1.gameObject.active = OpenSocket;
		if (Socket_2 != null)
			Socket_2.gameObject.active = OpenSocket;
		if (Socket_3 != null)
			Socket_3.gameObject.active = OpenSocket;
		if (((EquipItem)_Item).MsSlot > 0)
		{
			if (((EquipItem)_Item).MsSlot < 3)
				Socket_3.SetState(3);
			else
				Socket_3.SetState(0);
			if (((EquipItem)_Item).MsSlot < 2)
				Socket_2.SetState(3);
			else
				Socket_2.SetState(0);
		}
	}
	/// <summary>
	/// Enables Socket_1 plus as many more sockets as MsSlot allows: MsSlot 2 enables sockets 1 and
	/// 2, MsSlot 3 enables all three, and MsSlot 0 enables none.
	/// </summary>
	public void Evnet_End_OpenSocketAni()
	{
		if (((EquipItem)_Item).MsSlot > 0)
		{
			if (((EquipItem)_Item).MsSlot > 2)
				Socket_3.controlIsEnabled = true;
			if (((EquipItem)_Item).MsSlot > 1)
				Socket_2.controlIsEnabled = true;
			Socket_1.controlIsEnabled = true;
		}
	}
	/// <summary>
	/// Adds the socket's local position to the slot's local position: a slot at (100,0,0) and a
	/// socket at (0,0,1) give (100,0,1). 0 selects Socket_1, 1 selects Socket_2, and any other
	/// value selects Socket_3.
	/// </summary>
	public Vector3 GetSocketSlotPos(int val)
	{
		if (val == 0)
			return this.transform.localPosition + Socket_1.transform.localPosition;
		else if (val == 1)
			return this.transform.localPosition + Socket_2.transform.localPosition;
		return this.transform.localPosition + Socket_3.transform.localPosition;
	}
	/// <summary>
	/// Only plays the animation; the sockets stay active and OpenSocket stays true until
	/// Event_End_CloseSocketAni runs.
	/// </summary>
	public void SetCloseSocketAni()
	{
		gameObject.animation.Play("ani_close_soket");
	}
	public void Event_End_CloseSocketAni()
	{
		OpenSocket = false;
		Socket_1.gameObject.active = OpenSocket;
		Socket_2.gameObject.active = OpenSocket;
		Socket_3.gameObject.active = OpenSocket;
	}
}
