/*
 * Item information popup built on Popup_Global. SetPopup writes the grade-coloured name, places a
 * fresh item icon in the slot, and for equipment shows the magic socket slots and either a defence
 * or a damage number; other items show their script text. Awake must run before SetPopup because
 * it caches the DMG and DR children under Capacity. The popup owns the instantiated icon and
 * destroys it in OnDestroy.
 */
using UnityEngine;
using Ralratia;

public class Popup_Item : Popup_Global
{
	public SpriteText Name;
	public GameObject Slot;
	public SpriteText Info;
	public SpriteText Noty;
	public GameObject MagicSlot; // 0 1 2슬롯
	public GameObject Capacity;
	private Popup_Kind Kind = Popup_Kind.Global;
	private GameObject Item;
	GameObject Item_DMG, Item_DR;
	SpriteNumber Item_DMG_Number, Item_DR_Number;
	GameObject[] Slots;

	public override void Awake()
	{
		base.Awake();
		Item_DMG = Capacity.transform.FindChild("DMG").gameObject;
		Item_DMG_Number = Item_DMG.transform.FindChild("Number").gameObject.GetComponent<SpriteNumber>();
		Item_DR = Capacity.transform.FindChild("DR").gameObject;
		Item_DR_Number = Item_DR.transform.FindChild("Number").gameObject.GetComponent<SpriteNumber>();
	}

	void OnDestroy()
	{
		Destroy(Item);
		Item = null;
	}

	/// <summary>
	/// 팝업창 - 아이템 정보를 알려줌 예: 가격, 강화, 제련 수치 등
	/// </summary>
	public void SetPopup(string head, string body, Popup_Type type, Popup_Kind kind, Item getitem)
	{
		InitButton(type);
		Kind = kind;
		Head.Text = head;
		// The grade indexes GradeColors, the colour is prefixed to the name, and Color.black is
		// appended after it.
		Name.Text = Settings.instance.GradeColors[(int)getitem.ItemGrade] + getitem.Name + Color.black;
		// For grades above Normal, the grade's string is looked up by offsetting
		// StringNum.Item_Grade_Normal by the grade value and is appended to the name.
		if (getitem.ItemGrade > ItemGradeType.Normal)
			Name.Text += " " + StringManager.instance.GetString(StringNum.Item_Grade_Normal + (int)getitem.ItemGrade);

		Noty.Text = body;

		// Both stat displays are hidden by zero scale first, so only the branch below decides
		// which one appears.
		Item_DMG.transform.localScale = new Vector3(0, 0, 1);
		Item_DR.transform.localScale = new Vector3(0, 0, 1);

		Item = Instantiate(Resources.Load("Item Icons/" + getitem.Icon)) as GameObject;
		Item.transform.parent = Slot.transform;
		Item.transform.localScale = new Vector3(1, 1, 1);
		Item.transform.localPosition = new Vector3(0, 0, -1);
		Item.layer = LayerMask.NameToLayer("UIManager");
		switch (getitem.Catagory)
		{
			case ItemManager.ItemCatagory.EquipItem:
				{
					Slots = new GameObject[3];
					Slots[0] = MagicSlot.transform.FindChild("Magic_Slot1").gameObject;
					Slots[1] = MagicSlot.transform.FindChild("Magic_Slot2").gameObject;
					Slots[2] = MagicSlot.transform.FindChild("Magic_Slot3").gameObject;
					// MsSlot 0 to 2 sets how many magic slots are scaled visible. Any other value
					// leaves their scales as they were.
					switch ((getitem as EquipItem).MsSlot)
					{
						case 0:
							Slots[0].transform.localScale = new Vector3(0, 0, 0);
							Slots[1].transform.localScale = new Vector3(0, 0, 0);
							Slots[2].transform.localScale = new Vector3(0, 0, 0);
							break;
						case 1:
							Slots[0].transform.localScale = new Vector3(1, 1, 1);
							Slots[1].transform.localScale = new Vector3(0, 0, 0);
							Slots[2].transform.localScale = new Vector3(0, 0, 0);
							break;
						case 2:
							Slots[0].transform.localScale = new Vector3(1, 1, 1);
							Slots[1].transform.localScale = new Vector3(1, 1, 1);
							Slots[2].transform.localScale = new Vector3(0, 0, 0);
							break;
					}
					// DR takes precedence: an item with DR 5 and DMG 10 shows only the DR number
					// 5.
					if (((EquipItem)getitem).DR > 0)
					{
						Item_DR.transform.localScale = new Vector3(1, 1, 1);
						Item_DMG.transform.localScale = new Vector3(0, 0, 1);
						Item_DR_Number.Number = ((EquipItem)getitem).DR;
						Item_DR_Number.Refresh();
					}
					else if (((EquipItem)getitem).DMG > 0)
					{
						Item_DMG.transform.localScale = new Vector3(1, 1, 1);
						Item_DR.transform.localScale = new Vector3(0, 0, 1);
						Item_DMG_Number.Number = ((EquipItem)getitem).DMG;
						Item_DMG_Number.Refresh();
					}
					else
					{
						// With neither stat above zero, the magic slots are deactivated and the
						// item's script text is shown instead.
						MagicSlot.SetActiveRecursively(false);
						Item_DMG.transform.localScale = new Vector3(0, 0, 1);
						Item_DR.transform.localScale = new Vector3(0, 0, 1);
						Info.Text = getitem.Script;
					}
					break;
				}
			default:
				{
					MagicSlot.SetActiveRecursively(false);
					Info.Text = getitem.Script;
					break;
				}
		}
	}
}
