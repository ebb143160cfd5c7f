/*
 * Runs the menu scene: it waits for the screen roots to appear, wires each screen's component to
 * shared objects, shows the screen chosen by the stored "SelectMenu" value and forwards touch
 * input to it. Values 0 to 4 map to the Main, Inventory, Shop, SkillTree and Party components, and
 * anything else maps to StageSelect. Awake subscribes the touch handlers and sets up the party
 * slots. Update polls each frame until the needed roots exist, then calls Init, which calls
 * SetMenu; only then do the touch handlers act.
 */
using UnityEngine;

public class Menu : MonoBehaviour 
{
	//PartySlot
	public GameObject Parent_PartySlot;
	public GameObject[] PartySlots;
	//Character
	public GameObject SelectCharacter;
	//StatusButton, PartySlotButton
	public GameObject[] UpArrows;
	public GameObject[] DownArrows;
	
	public Camera MainCamera;
	public GameObject EquipSlotEffect;
	
	GameObject Parent_Main;
	GameObject Main;
	GameObject Parent_Inven;
	GameObject Inven;
	GameObject Parent_Shop;
	GameObject Shop;
	GameObject Parent_Skill;
	GameObject Skill;
	GameObject Parent_Party;
	GameObject Party;
	GameObject Parent_StageSelect;
	GameObject StageSelect;
	
	byte MenuType;
	bool IsInit;
	public GoldCash _GoldCash;
	public GameObject _BGPopup;
	public GameObject _DarkPopup;
	
	public GameObject Root_Loading;
	public SpriteText Tip;
	
	void Awake()
	{
		// Only one finger is tracked, so the handlers below never see two touches at once.
		Input.multiTouchEnabled = false;
		
		// These subscriptions are removed in OnDestroy. Until IsInit is set, each handler returns
		// at once.
		InputManager.instance.touchDown += TouchDown;
		InputManager.instance.touchMove += TouchMove;
		InputManager.instance.touchUp += TouchUp;
		InputManager.instance.touchCancel += TouchCancel;
		
		Tip.Text = TipStringManager.instance.GetTipString();
		int PartyCount = MyInfo.instance.PartyCount;
		// Slots with an index below PartyCount are shown and enabled, and the rest are hidden. For
		// example, a PartyCount of 2 with four slots enables slots 0 and 1 and hides slots 2 and
		// 3.
		for (int i = 0; i < PartySlots.Length; i++)
		{
			if (i < PartyCount)
			{
				PartySlots[i].SetActiveRecursively(true);
				PartySlots[i].GetComponentInChildren<PartySlot>().SetState(PartySlot.SlotState.Enabled);
				if (MyInfo.instance.GetPartyCharacter(i).Friend)
					PartySlots[i].GetComponent<PartySlot>().ActivePhoto();
			}
			else
				PartySlots[i].SetActiveRecursively(false);
		}
	}
	
	void Start () 
	{
		// Clearing IsInit makes Update start polling for the screen roots.
		IsInit = false;
	}
	
	void Init()
	{
		// On a low device only the selected screen is set up. Selections 1 and 2, and any value
		// other than 0, 3, 4 or 5, set up both inventory and shop.
		if (Settings.instance._lowdevice)
		{
			if (PlayerPrefs.GetInt("SelectMenu") == 0)
				InitMain();
			else if (PlayerPrefs.GetInt("SelectMenu") == 3)
				InitSkill();
			else if (PlayerPrefs.GetInt("SelectMenu") == 4)
				InitParty();
			else if (PlayerPrefs.GetInt("SelectMenu") == 5)
				InitStageSelect();
			else
			{
				InitInvntory();
				InitShop();
			}
		}
		else
		{
			// Otherwise all six screens are wired, so every reference SetMenu and the touch
			// handlers use is set.
			InitMain();
			InitInvntory();
			InitShop();
			InitSkill();
			InitParty();
			InitStageSelect();
		}
		
		SetMenu();
	}
	
	void OnDestroy()
	{
		InputManager.instance.touchDown -= TouchDown;
		InputManager.instance.touchMove -= TouchMove;
		InputManager.instance.touchUp -= TouchUp;
		InputManager.instance.touchCancel -= TouchCancel;
	}
	
	/// <summary>
	/// Each Init method follows the path Parent_X/Root_X/X. The root must already be findable in
	/// the scene, which Update checks before calling Init.
	/// </summary>
	public void InitMain()
	{
		Parent_Main = GameObject.Find("Parent_Main");
		Main = Parent_Main.transform.FindChild("Root_Main").gameObject.transform.FindChild("Main").gameObject;
		Main.GetComponent<Main>().Menu = this;
		Main.GetComponent<Main>()._GoldCash = _GoldCash;
		Main.GetComponent<Main>().DarkPopup = _DarkPopup;
	}
	
	public void InitInvntory()
	{
		Parent_Inven = GameObject.Find("Parent_Inventory");
		Inven = Parent_Inven.transform.FindChild("Root_Inventory").gameObject.transform.FindChild("Inventory").gameObject;
		Inven.GetComponent<Inventory>().Menu = this;
		// Inventory and Shop receive the same set of shared objects: party slots, selected
		// character, arrows, gold display and dark popup.
		Inven.GetComponent<Inventory>().PartySlots = PartySlots;
		Inven.GetComponent<Inventory>().SelectCharacter = SelectCharacter;
		Inven.GetComponent<Inventory>().UpArrows = UpArrows;
		Inven.GetComponent<Inventory>().DownArrows = DownArrows;
		Inven.GetComponent<Inventory>()._GoldCash = _GoldCash;
		Inven.GetComponent<Inventory>().DarkPopup = _DarkPopup;
	}
	
	public void InitShop()
	{
		Parent_Shop = GameObject.Find("Parent_Shop");
		Shop = Parent_Shop.transform.FindChild("Root_Shop").gameObject.transform.FindChild("Shop").gameObject;
		Shop.GetComponent<Shop>().Menu = this;
		Shop.GetComponent<Shop>().PartySlots = PartySlots;
		Shop.GetComponent<Shop>().SelectCharacter = SelectCharacter;
		Shop.GetComponent<Shop>().UpArrows = UpArrows;
		Shop.GetComponent<Shop>().DownArrows = DownArrows;
		Shop.GetComponent<Shop>()._GoldCash = _GoldCash;
		Shop.GetComponent<Shop>().DarkPopup = _DarkPopup;
	}
	
	public void InitSkill()
	{
		// SkillTree gets no arrows, unlike Inventory and Shop.
		Parent_Skill = GameObject.Find("Parent_SkillTree");
		Skill = Parent_Skill.transform.FindChild("Root_SkillTree").gameObject.transform.FindChild("SkillTree").gameObject;
		Skill.GetComponent<SkillTree>().Menu = this;
		Skill.GetComponent<SkillTree>().PartySlots = PartySlots;
		Skill.GetComponent<SkillTree>().SelectCharacter = SelectCharacter;
		Skill.GetComponent<SkillTree>()._GoldCash = _GoldCash;
		Skill.GetComponent<SkillTree>().DarkPopup = _DarkPopup;
	}
	
	public void InitParty()
	{
		Parent_Party = GameObject.Find("Parent_Party");
		Party = Parent_Party.transform.FindChild("Root_Party").gameObject.transform.FindChild("Party").gameObject;
		Party.GetComponent<Party>().Menu = this;
		Party.GetComponent<Party>().PartySlots = PartySlots;
		Party.GetComponent<Party>().SelectCharacter = SelectCharacter;
		// Only Party receives EquipSlotEffect, which SetMenu shows just for selection 4.
		Party.GetComponent<Party>().EquipSlotEffect = EquipSlotEffect;
		Party.GetComponent<Party>()._GoldCash = _GoldCash;
		Party.GetComponent<Party>().DarkPopup = _DarkPopup;
	}
	
	public void InitStageSelect()
	{
		Parent_StageSelect = GameObject.Find("Parent_StageSelect");
		StageSelect = Parent_StageSelect.transform.FindChild("Root_StageSelect").gameObject.transform.FindChild("StageSelect").gameObject;
		StageSelect.GetComponent<StageSelect>().Menu = this;
		StageSelect.GetComponent<StageSelect>().PartySlots = PartySlots;
		StageSelect.GetComponent<StageSelect>()._GoldCash = _GoldCash;
		StageSelect.GetComponent<StageSelect>().DarkPopup = _DarkPopup;
		// Only StageSelect receives the background popup.
		StageSelect.GetComponent<StageSelect>().BGPopup = _BGPopup;
	}
	
	public void SetMenu()
	{
		// Setting IsInit here stops Update's polling and lets the touch handlers forward input.
		if (!IsInit)
			IsInit = true;
		
		// Selection 0 hides the party slots and the background popup; every other selection shows
		// them.
		if (PlayerPrefs.GetInt("SelectMenu") == 0)
		{
			Parent_PartySlot.SetActiveRecursively(false);
			_BGPopup.active = false;
		}
		else
		{
			Parent_PartySlot.SetActiveRecursively(true);
			_BGPopup.active = true;
		}
		
		if (PlayerPrefs.GetInt("SelectMenu") == 4)
			EquipSlotEffect.SetActiveRecursively(true);
		else
			EquipSlotEffect.SetActiveRecursively(false);
		
		// The selected character is hidden on selections 0 and 5.
		if (PlayerPrefs.GetInt("SelectMenu") == 0 || PlayerPrefs.GetInt("SelectMenu") == 5)
			SelectCharacter.SetActiveRecursively(false);
		else
			SelectCharacter.SetActiveRecursively(true);
		
		// Screens are hidden by moving their root to z 1000 and shown by moving it back to z 0. On
		// a low device only the inventory/shop pair is loaded together, so only the unselected one
		// of those two is pushed away. For example, selection 1 moves the shop to z 1000, and the
		// switch below then brings the inventory to z 0.
		if (Settings.instance._lowdevice)
		{
			if (PlayerPrefs.GetInt("SelectMenu") == 1)
				Parent_Shop.transform.localPosition = new Vector3(0.0f, 0.0f, 1000.0f);
			else if (PlayerPrefs.GetInt("SelectMenu") == 2)
				Parent_Inven.transform.localPosition = new Vector3(0.0f, 0.0f, 1000.0f);
		}
		else
		{
			// With every screen loaded, all roots are pushed away first, and the switch then
			// brings back only the selected one.
			Parent_Main.transform.localPosition = new Vector3(0.0f, 0.0f, 1000.0f);
			Parent_Inven.transform.localPosition = new Vector3(0.0f, 0.0f, 1000.0f);
			Parent_Shop.transform.localPosition = new Vector3(0.0f, 0.0f, 1000.0f);
			Parent_Skill.transform.localPosition = new Vector3(0.0f, 0.0f, 1000.0f);
			Parent_Party.transform.localPosition = new Vector3(0.0f, 0.0f, 1000.0f);
			Parent_StageSelect.transform.localPosition = new Vector3(0.0f, 0.0f, 1000.0f);
		}
		
		
		// MenuType is cached here so the touch handlers route by it without reading PlayerPrefs
		// again. The switch sends every value above 4 to the stage select screen.
		MenuType = (byte)PlayerPrefs.GetInt("SelectMenu");
		switch(MenuType)
		{
		case 0:
			Parent_Main.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
			Main.GetComponent<Main>().SetMenu();
			break;
		case 1:
			Parent_Inven.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
			Inven.GetComponent<Inventory>().SetMenu();
			break;
		case 2:
			Parent_Shop.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
			Shop.GetComponent<Shop>().SetMenu();
			break;
		case 3:
			Parent_Skill.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
			Skill.GetComponent<SkillTree>().SetMenu();
			break;
		case 4:
			Parent_Party.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
			Party.GetComponent<Party>().SetMenu();
			break;
		default:
			Parent_StageSelect.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
			StageSelect.GetComponent<StageSelect>().SetMenu();
			break;
		}
		
		// Arrows start hidden after the selected screen's own SetMenu has run.
		foreach (GameObject BT in UpArrows)
			BT.SetActiveRecursively(false);
		foreach (GameObject BT in DownArrows)
			BT.SetActiveRecursively(false);
	}
	
	void Update() 
	{
		// Polling runs each frame until SetMenu sets IsInit. Each check calls GameObject.Find,
		// which finds only active objects.
		if (!IsInit)
		{
			if (Settings.instance._lowdevice)
			{
				// Both roots are required here because Init sets up inventory and shop together
				// for these selections.
				if (PlayerPrefs.GetInt("SelectMenu") == 1 || PlayerPrefs.GetInt("SelectMenu") == 2)
				{
					if (GameObject.Find("Parent_Inventory") != null && GameObject.Find("Parent_Shop") != null)
					{
						Init();
						Root_Loading.SetActiveRecursively(false);
						
						DynamicIconImageCapture.instance.Snapshot();
					}
				}
				else if ((PlayerPrefs.GetInt("SelectMenu") == 0 && GameObject.Find("Parent_Main") != null) ||
						 (PlayerPrefs.GetInt("SelectMenu") == 3 && GameObject.Find("Parent_SkillTree") != null) ||
						 (PlayerPrefs.GetInt("SelectMenu") == 4 && GameObject.Find("Parent_Party") != null) ||
						 (PlayerPrefs.GetInt("SelectMenu") == 5 && GameObject.Find("Parent_StageSelect") != null))
				{
					Init();
					Root_Loading.SetActiveRecursively(false);
					
					DynamicIconImageCapture.instance.Snapshot();
				}
				
				// On a low device the full six-root check below is never reached.
				return;
			}
			
			// Without the low-device path, all six roots must exist before anything is wired,
			// because Init and SetMenu touch every one of them.
			if (GameObject.Find("Parent_Main") != null && GameObject.Find("Parent_Inventory") != null && GameObject.Find("Parent_Shop") != null && GameObject.Find("Parent_SkillTree") != null && GameObject.Find("Parent_Party") != null &&
				GameObject.Find("Parent_StageSelect") != null)
			{
				Init();
				// The loading root stays visible until wiring succeeds, and the icon snapshot is
				// taken only after the screens are set up.
				Root_Loading.SetActiveRecursively(false);
				
				DynamicIconImageCapture.instance.Snapshot();
			}
		}
	}
	
	public void TouchDown(int fingerId, InputManager.TouchInfo touch)
	{
		if (!IsInit)
			return;
		
		// The routing matches SetMenu's switch, so input reaches the screen currently placed at z
		// 0.
		if (MenuType == 0)
			Main.GetComponent<Main>().TouchDown(fingerId, touch);
		else if (MenuType == 1)
			Inven.GetComponent<Inventory>().TouchDown(fingerId, touch);
		else if (MenuType == 2)
			Shop.GetComponent<Shop>().TouchDown(fingerId, touch);
		else if (MenuType == 3)
			Skill.GetComponent<SkillTree>().TouchDown(fingerId, touch);
		else if (MenuType == 4)
			Party.GetComponent<Party>().TouchDown(fingerId, touch);
		else
			StageSelect.GetComponent<StageSelect>().TouchDown(fingerId, touch);
	}
	
	public void TouchMove(int fingerId, InputManager.TouchInfo touch)
	{
		if (!IsInit)
			return;
		
		// The same MenuType routing applies to move events.
		if (MenuType == 0)
			Main.GetComponent<Main>().TouchMove(fingerId, touch);
		else if (MenuType == 1)
			Inven.GetComponent<Inventory>().TouchMove(fingerId, touch);
		else if (MenuType == 2)
			Shop.GetComponent<Shop>().TouchMove(fingerId, touch);
		else if (MenuType == 3)
			Skill.GetComponent<SkillTree>().TouchMove(fingerId, touch);
		else if (MenuType == 4)
			Party.GetComponent<Party>().TouchMove(fingerId, touch);
		else
			StageSelect.GetComponent<StageSelect>().TouchMove(fingerId, touch);
	}
	
	public void TouchUp(int fingerId, InputManager.TouchInfo touch)
	{
		if (!IsInit)
			return;
		
		// Release events are routed the same way.
		if (MenuType == 0)
			Main.GetComponent<Main>().TouchUp(fingerId, touch);
		else if (MenuType == 1)
			Inven.GetComponent<Inventory>().TouchUp(fingerId, touch);
		else if (MenuType == 2)
			Shop.GetComponent<Shop>().TouchUp(fingerId, touch);
		else if (MenuType == 3)
			Skill.GetComponent<SkillTree>().TouchUp(fingerId, touch);
		else if (MenuType == 4)
			Party.GetComponent<Party>().TouchUp(fingerId, touch);
		else
			StageSelect.GetComponent<StageSelect>().TouchUp(fingerId, touch);
	}
	
	public void TouchCancel(int fingerId, InputManager.TouchInfo touch)
	{
		if (!IsInit)
			return;
		
		// Cancelled touches go to the same screen, so it can reset whatever its TouchDown started.
		if (MenuType == 0)
			Main.GetComponent<Main>().TouchCancel(fingerId, touch);
		else if (MenuType == 1)
			Inven.GetComponent<Inventory>().TouchCancel(fingerId, touch);
		else if (MenuType == 2)
			Shop.GetComponent<Shop>().TouchCancel(fingerId, touch);
		else if (MenuType == 3)
			Skill.GetComponent<SkillTree>().TouchCancel(fingerId, touch);
		else if (MenuType == 4)
			Party.GetComponent<Party>().TouchCancel(fingerId, touch);
		else
			StageSelect.GetComponent<StageSelect>().TouchCancel(fingerId, touch);
	}
}
