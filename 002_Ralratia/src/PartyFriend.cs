/*
 * Runs a Unity screen where the player browses a server-fetched friend list, opens one friend's
 * party to inspect characters and gear, and can add a friend's character to their own party or
 * remove members from it. Start requests the list through NetworkManager, and ReceiveDone or
 * ErrorDone later either builds list rows or, after a second tap on a row, fills the friend view
 * from UserInfo and plays an in-animation. Touches arrive as InputManager events. Popups are
 * created by helper methods and then polled in Update, which acts on each one's result once it
 * reports Delete and destroys it. The InputManager lock, the DarkPopup backdrop and the popup
 * fields are the state these paths hand between one another.
 */
using UnityEngine;
using System.Collections.Generic;
using Ralratia;

public class PartyFriend : MonoBehaviour
{
    /// <summary>
    /// Slots for the player's own party, indexed like MyInfo's party; only the first
    /// MyInfo.instance.PartyCount entries are treated as filled.
    /// </summary>
    public GameObject[] PartySlots;

    public GoldCash _GoldCash;

    public GameObject SelectPartySlot;

    public GameObject EquipSlotEffect;
    /// <summary>
    /// Index of the highlighted own-party slot. A second tap on the same slot opens the release
    /// prompt instead of moving the highlight.
    /// </summary>
    private int SelPartySlotNum;

    /// <summary>
    /// Slots showing the opened friend's party; only the first UserInfo.instance.PartyCount are
    /// enabled by SetFriendData.
    /// </summary>
    public GameObject[] FriendSlots;

    public UIScrollList List_Friend;
    public GameObject Friend_Slot_Prefab;
    public GameObject Button_More_List_Prefab;

    /// <summary>
    /// One model per friend party member, rebuilt by SetFriendData. Only the model of the selected
    /// friend slot is kept active.
    /// </summary>
    public GameObject[] Friend_Models;

    public GameObject Friends;

    public GameObject SelectFriendSlot;
    /// <summary>
    /// Selected friend party slot, or -1 when no friend character is shown. Awake and
    /// ReleaseFriendData reset it, and SelectCharacter hides the previous entry's model only when
    /// it is 0 or more.
    /// </summary>
    private int SelFriendSlotNum;
    private int SelList = -1;

    public SpriteText Friend_ID;
    public SpriteText Friend_Grade;
    public SpriteText Friend_Point;
    public SpriteNumber Friend_Record_Win;
    public SpriteNumber Friend_Record_Lose;
    public SpriteNumber Friend_Rank;
    public SpriteNumber Friend_WinPoint;
    /// <summary>
    /// Last tapped list row. A tap on the same row again starts the friend party request. It starts
    /// at 0, so a first tap on row 0 already counts as the second tap.
    /// </summary>
    private int SelListNum;

    /// <summary>
    /// The same list instance is handed to NetworkManager as _userInfos. ReceiveDone and
    /// SetFriendList read from it once the list request completes.
    /// </summary>
    public List<GetUserInfo> FriendInfos = new List<GetUserInfo>();

    /// <summary>
    /// Equipment slot frames. Index 3 is hidden while the shown character has UsableShield false.
    /// </summary>
    public GameObject[] EquipSlots;
    public GameObject EquipItemParent;
    /// <summary>
    /// Icon objects created by SetEquipItem, one per EquipSlots index. A null entry means no icon,
    /// and TouchDown skips taps on such slots.
    /// </summary>
    public GameObject[] EquipItems;

    public SpriteNumber Character_Level_Number;
    public GameObject Character_HP;
    private SpriteNumber Character_HP_Number;
    public GameObject Character_AP;
    private SpriteNumber Character_AP_Number;
    public GameObject Character_DP;
    private SpriteNumber Character_DP_Number;
    public GameObject Character_Exp;

    public GameObject ItemInfo;
    public GameObject SelectItemSlot;
    /// <summary>
    /// Selected equipment slot, or -1 when none is highlighted yet.
    /// </summary>
    private int SelItemSlotNum;

    public GameObject[] Item_MagicSlot;
    public GameObject Item_Name;
    private GameObject Item_Capacity;
    public GameObject[] SpecialEffect;
    private GameObject Item_AP;
    private GameObject Item_DP;
    private SpriteText Item_Text;
    private SpriteText Item_Info;
    private SpriteNumber Item_HP_Number;
    private SpriteNumber Item_AP_Number;
    private SpriteNumber Item_DP_Number;

    public SpriteManager FontManager;

    public GameObject DarkPopup;
    public GameObject Popup_Connect_Prefab;
    public GameObject Popup_Global_Prefab;
    public GameObject Popup_Excption_Prefab;
    public GameObject Popup_Exit_Prefab;
    /// <summary>
    /// Each popup field is non-null only while that popup exists. Update checks them in a fixed
    /// order and handles only the first one it finds each frame.
    /// </summary>
    private GameObject ConnectPopup;
    private GameObject ErrorPopup;
    private GameObject ExcptionPopup;
    private GameObject NoListPopup;
    private GameObject SelectReleasePopup;
    private GameObject DisableEquipPopup;
    private GameObject DisablePartyPopup;
    private GameObject ExitPopup;

    public GameObject Button_Menu;
    public GameObject Button_Back;

    /// <summary>
    /// Set by SetPopupTransform and cleared when a popup closes.
    /// </summary>
    private bool IsPopup;

    private int ListPage;

    /// <summary>
    /// Tracks whether the screen is in list mode (SelectFriend) or friend view mode (SelectParty).
    /// </summary>
    private PartyFriend_State State;

    public GameObject Info_Box;

    // Use this for initialization
    void Awake()
    {
        // These four subscriptions are removed again in OnDestroy. Without that, the InputManager
        // singleton would keep calling into a destroyed screen.
        InputManager.instance.touchDown += TouchDown;
        InputManager.instance.touchMove += TouchMove;
        InputManager.instance.touchUp += TouchUp;
        InputManager.instance.touchCancel += TouchCancel;

        // Marks the slots for the current party so that SelPartySlotNum 0 below points at a real
        // slot.
        RefreshPartyIcons();

        SelPartySlotNum = 0;
        // The highlight copies the slot's x and y and uses z -10, the depth every selection marker
        // on this screen uses.
        SelectPartySlot.transform.localPosition
            = new Vector3(PartySlots[SelPartySlotNum].transform.localPosition.x, PartySlots[SelPartySlotNum].transform.localPosition.y, -10f);
        SelectPartySlot.animation.Play(AnimationPlayMode.Stop);
        EquipSlotEffect.SetActiveRecursively(false);
        SelectItemSlot.SetActiveRecursively(false);

        SelItemSlotNum = -1;
        SelFriendSlotNum = -1;
        IsPopup = false;
        Info_Box.SetActiveRecursively(false);
    }

    void Start()
    {
        InputManager.instance.Locked = false;

        // Children are looked up by path. A renamed child makes FindChild return null, and the
        // call then fails here at start-up.
        Character_HP_Number = Character_HP.transform.FindChild("Number").gameObject.GetComponent<SpriteNumber>();
        Character_AP_Number = Character_AP.transform.FindChild("Number").gameObject.GetComponent<SpriteNumber>();
        Character_DP_Number = Character_DP.transform.FindChild("Number").gameObject.GetComponent<SpriteNumber>();

        // The three magic stone toggles are display only. Turning off controlIsEnabled stops taps
        // from changing their state, which SetItemInfo sets in code.
        UIStateToggleBtn stateBtn = Item_MagicSlot[0].transform.FindChild("Stone").gameObject.GetComponent<UIStateToggleBtn>();
        stateBtn.controlIsEnabled = false;
        stateBtn = Item_MagicSlot[1].transform.FindChild("Stone").gameObject.GetComponent<UIStateToggleBtn>();
        stateBtn.controlIsEnabled = false;
        stateBtn = Item_MagicSlot[2].transform.FindChild("Stone").gameObject.GetComponent<UIStateToggleBtn>();
        stateBtn.controlIsEnabled = false;

        Item_Text = ItemInfo.transform.FindChild("Text").gameObject.GetComponent<SpriteText>();

        Item_Capacity = ItemInfo.transform.FindChild("Capacity").gameObject;
        Item_AP = ItemInfo.transform.FindChild("Capacity/AP").gameObject;
        Item_AP_Number = Item_AP.transform.FindChild("Number").gameObject.GetComponent<SpriteNumber>();
        Item_DP = ItemInfo.transform.FindChild("Capacity/DP").gameObject;
        Item_DP_Number = Item_DP.transform.FindChild("Number").gameObject.GetComponent<SpriteNumber>();

        Item_Info = ItemInfo.transform.FindChild("Info").gameObject.GetComponent<SpriteText>();
        // Must come after the lookups above, because SetItemInfo writes to Item_AP, Item_DP,
        // Item_Text, Item_Info and the magic slots to blank the item panel.
        SetItemInfo(null);

        // Shares the friend list with the network layer and sets its page number to 1 before the
        // first list request is sent.
        NetworkManager.instance._userInfos = FriendInfos;
        NetworkManager.instance._listPageNum = 1;
        ConnectFriendList();
    }

    void OnDestroy()
    {
        // Mirrors the subscriptions made in Awake.
        InputManager.instance.touchDown -= TouchDown;
        InputManager.instance.touchMove -= TouchMove;
        InputManager.instance.touchUp -= TouchUp;
        InputManager.instance.touchCancel -= TouchCancel;

        // Icon objects are parented under EquipItemParent rather than owned by the slots, so they
        // are destroyed explicitly.
        for (int i = 0; i < EquipItems.Length; i++)
        {
            if (EquipItems[i] != null)
            {
                Destroy(EquipItems[i]);
                EquipItems[i] = null;
            }
        }
    }

    /// <summary>
    /// Polls popups in priority order and returns after the first one found, so only one popup is
    /// acted on per frame. A popup is acted on only after its Popup_Global reports Delete, and then
    /// it is destroyed and its field nulled.
    /// </summary>
    void Update()
    {
        // While a network request is in flight nothing else is handled. ReceiveDone and ErrorDone
        // clear ConnectPopup.
        if (ConnectPopup != null)
        {
            return;
        }

        // The exit popup is a yes/no choice. Yes leaves for the Main scene, and any other result
        // just unlocks input.
        if (ExitPopup != null)
        {
            if (ExitPopup.GetComponentInChildren<Popup_Global>().Delete == true)
            {
                if (ExitPopup.GetComponentInChildren<Popup_Global>().Result == Popup_Result.YES)
                {
                    Utils.LoadLevelAsync("Main");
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

        // The Escape key also arrives as the Android back key. On Android it acts like the
        // on-screen Back or Menu button, and on other platforms it opens the exit prompt.
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            // While the purchase popup is open, the exit path runs only when no socket is open.
            // CreateExitPopup then cancels the purchase popup instead of opening the exit prompt.
            if (_GoldCash.IAPPopup != null)
            {
                if (NetworkManager.instance._sock == null)
                {
                    CreateExitPopup();
                }
            }
            else if (Settings.instance._vendor == Vendor.Android)
            {
                // The back key is ignored while any of these popups is up, so it cannot skip past
                // a pending prompt.
                if (_GoldCash.IAPPopup == null && NoListPopup == null
                    && ErrorPopup == null && ExcptionPopup == null
                    && SelectReleasePopup == null && DisableEquipPopup == null && DisablePartyPopup == null)
                {
                    // Back is visible in friend view mode and Menu in list mode, so the key acts
                    // on whichever mode is showing.
                    if (Button_Back.active)
                        BackButton();
                    else if (Button_Menu.active)
                        MenuButton();
                }
            }
            else
            {
                CreateExitPopup();
            }
            
            return;
        }

        // NoListPopup is also the popup made by CreateDisablePartyPopup(head, body), so closing
        // either one goes to the Main scene.
        if (NoListPopup != null)
        {
            if (NoListPopup.GetComponentInChildren<Popup_Global>().Delete == true)
            {
                Destroy(NoListPopup);
                NoListPopup = null;

                // Input stays locked while the scene loads so that no touch reaches this screen in
                // the meantime.
                InputManager.instance.Locked = true;

                Utils.LoadLevelAsync("Main");
            }

            return;
        }

        if (ErrorPopup != null)
        {
            if (ErrorPopup.GetComponentInChildren<Popup_Global>().Delete == true)
            {
                Destroy(ErrorPopup);
                ErrorPopup = null;

                // A failed list request leaves nothing to show, so the screen exits. A failed
                // friend party request restores the list view that SelectListFriend hid by scaling
                // it to zero.
                if (NetworkManager.instance._lastProcess == NetworkProcess.GetGlMatchList)
                {
                    InputManager.instance.Locked = true;
                    Utils.LoadLevelAsync("Main");
                }
                else
                {
                    List_Friend.gameObject.transform.localScale = new Vector3(1, 1, 1);
                    Button_Menu.SetActiveRecursively(true);

                    DarkPopup.SetActiveRecursively(false);
                    State = PartyFriend_State.PartyFriend_SelectFriend;
                    IsPopup = false;
                    InputManager.instance.Locked = false;
                }
            }

            return;
        }
        
        // Handled like ErrorPopup. Only the popup prefab differs, which ErrorDone picks by the ack
        // value.
        if (ExcptionPopup != null)
        {
            if (ExcptionPopup.GetComponentInChildren<Popup_Global>().Delete == true)
            {
                Destroy(ExcptionPopup);
                ExcptionPopup = null;

                if (NetworkManager.instance._lastProcess == NetworkProcess.GetGlMatchList)
                {
                    InputManager.instance.Locked = true;
                    Utils.LoadLevelAsync("Main");
                }
                else
                {
                    List_Friend.gameObject.transform.localScale = new Vector3(1, 1, 1);
                    Button_Menu.SetActiveRecursively(true);

                    DarkPopup.SetActiveRecursively(false);
                    State = PartyFriend_State.PartyFriend_SelectFriend;
                    IsPopup = false;
                    InputManager.instance.Locked = false;
                }
            }

            return;
        }

        // On Yes, removes the selected member. A friend character goes through RemoveFriend, since
        // a party holds at most one friend, and an own character goes through RemoveParty with its
        // index. The party is then saved for the current slot.
        if (SelectReleasePopup != null)
        {
            if (SelectReleasePopup.GetComponentInChildren<Popup_Global>().Delete == true)
            {
                if (SelectReleasePopup.GetComponentInChildren<Popup_Global>().Result == Popup_Result.YES)
                {
                    //게임 파티에서 빼기
                    SFXManager.instance.PlaySound((int)SFXList.SFX_Equip);

                    Character chara = MyInfo.instance.GetPartyCharacter(SelPartySlotNum);

                    if (chara.Friend == true)
                    {
                        MyInfo.instance.RemoveFriend();
                    }
                    else
                    {
                        MyInfo.instance.RemoveParty(SelPartySlotNum);
                    }

                    ALVIVEXPlayerPrefs.instance.Save(MyInfo.instance.SlotNum);

                    RefreshPartyIcons();

                    Vector3 pos = PartySlots[SelPartySlotNum].transform.localPosition;
                    ActiveEquipEffect(pos);

                    // Keeps the highlight on a filled slot. For example, with 3 members and slot 2
                    // selected, removal leaves PartyCount 2, and 2 <= 2 moves the highlight to
                    // slot 1.
                    if (MyInfo.instance.PartyCount <= SelPartySlotNum)
                    {
                        SelPartySlotNum--;
                        SelectPartySlot.transform.localPosition
                            = new Vector3(PartySlots[SelPartySlotNum].transform.localPosition.x, PartySlots[SelPartySlotNum].transform.localPosition.y, -10f);
                        SelectPartySlot.animation.Play(AnimationPlayMode.Stop);
                    }
                }

                Destroy(SelectReleasePopup);
                SelectReleasePopup = null;

                DarkPopup.SetActiveRecursively(false);
                IsPopup = false;
                InputManager.instance.Locked = false;
            }

            return;
        }

        // DisableEquipPopup and DisablePartyPopup are plain notices. Closing one only restores the
        // Back button and input, and the party stays unchanged.
        if (DisableEquipPopup != null)
        {
            if (DisableEquipPopup.GetComponentInChildren<Popup_Global>().Delete == true)
            {
                Destroy(DisableEquipPopup);
                DisableEquipPopup = null;

                DarkPopup.SetActiveRecursively(false);
                Button_Back.SetActiveRecursively(true);
                IsPopup = false;
                InputManager.instance.Locked = false;
            }

            return;
        }

        if (DisablePartyPopup != null)
        {
            if (DisablePartyPopup.GetComponentInChildren<Popup_Global>().Delete == true)
            {
                Destroy(DisablePartyPopup);
                DisablePartyPopup = null;

                DarkPopup.SetActiveRecursively(false);
                Button_Back.SetActiveRecursively(true);
                IsPopup = false;
                InputManager.instance.Locked = false;
            }

            return;
        }

        // This is reached only when no tracked popup exists, so the backdrop is hidden and any
        // input lock is cleared every frame in that case.
        if (DarkPopup.active == true)
        {
            DarkPopup.active = false;
        }

        if (InputManager.instance.Locked == true)
        {
            InputManager.instance.Locked = false;
        }
    }

    /// <summary>
    /// Hit-tests three groups in order: own party slots, friend party slots, then equipment slots.
    /// The first hit returns. Each loop covers only filled slots, so empty frames ignore taps.
    /// </summary>
    void TouchDown(int fingerId, InputManager.TouchInfo touch)
    {
        for (int i = 0; i < MyInfo.instance.PartyCount; i++)
        {
            if (RayCast(PartySlots[i].collider, InputManager.instance.GetRay(fingerId)))
            {
                SFXManager.instance.PlaySound((int)SFXList.SFX_Move);

                // The first tap moves the highlight, and a second tap on the same slot asks to
                // release that member.
                if (SelPartySlotNum != i)
                {
                    SelectPartySlot.transform.localPosition
                        = new Vector3(PartySlots[i].transform.localPosition.x, PartySlots[i].transform.localPosition.y, -10f);
                    SelectPartySlot.animation.Play(AnimationPlayMode.Stop);

                    SelPartySlotNum = i;
                }
                else
                {
                    ReleaseButton();
                }

                return;
            }
        }

        // Bounded by the friend's party count from UserInfo, not by FriendSlots.Length. A second
        // tap on the selected friend tries to add that character to the player's party.
        for (int i = 0; i < UserInfo.instance.PartyCount; i++)
        {
            if (RayCast(FriendSlots[i].collider, InputManager.instance.GetRay(fingerId)))
            {
                SFXManager.instance.PlaySound((int)SFXList.SFX_Move);

                if (SelFriendSlotNum != i)
                {
                    // SelFriendSlotNum below 0 means no friend is selected yet and the marker is
                    // still hidden from Awake.
                    if (SelFriendSlotNum < 0)
                        SelectFriendSlot.SetActiveRecursively(true);

                    SelectFriendSlot.transform.localPosition
                        = new Vector3(FriendSlots[i].transform.localPosition.x, FriendSlots[i].transform.localPosition.y, -10f);
                    SelectFriendSlot.animation.Play(AnimationPlayMode.Stop);

                    SelectCharacter(i);
                }
                else
                {
                    ChangeButton();
                }

                return;
            }
        }

        for (int i = 0; i < EquipSlots.Length; i++)
        {
            if (RayCast(EquipSlots[i].collider, InputManager.instance.GetRay(fingerId)))
            {
                // SetEquipItem fills EquipItems only after SelectCharacter has set
                // SelFriendSlotNum, and ReleaseFriendData clears them when it resets it to -1.
                // This check keeps -1 from reaching GetPartyCharacter below.
                if (EquipItems[i] == null)
                    continue;

                if (i != SelItemSlotNum)
                {
                    SFXManager.instance.PlaySound((int)SFXList.SFX_Move);

                    SelItemSlotNum = i;
                    SelectItemSlot.transform.localPosition
                        = new Vector3(EquipSlots[i].transform.localPosition.x, EquipSlots[i].transform.localPosition.y, -10f);
                    SelectItemSlot.animation.Play(AnimationPlayMode.Stop);

                    EquipItem item = UserInfo.instance.GetPartyCharacter(SelFriendSlotNum).GetSlotItem(i);

                    SetItemInfo(item);
                }

                return;
            }
        }
    }

    void TouchMove(int fingerId, InputManager.TouchInfo touch)
    {
    }

    void TouchUp(int fingerId, InputManager.TouchInfo touch)
    {

    }

    void TouchCancel(int fingerId, InputManager.TouchInfo touch)
    {

    }

    /// <summary>
    /// Tests only the given collider rather than the whole scene, so overlapping objects cannot
    /// block a slot. The hit distance is capped at 2000 units.
    /// </summary>
    bool RayCast(Collider collider, Ray ray)
    {
        RaycastHit hit;

        if (collider.Raycast(ray, out hit, 2000f))
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Appends rows only for entries past the rows already in List_Friend, so each request adds one
    /// page. For example, with 10 rows and 20 entries it builds rows for entries 10 to 19.
    /// MoreButton removes the trailing More row first, so the row count matches the entries already
    /// shown.
    /// </summary>
    void SetFriendList()
    {
        int listCount;
        int cnt;

        if (FriendInfos.Count > List_Friend.Count)
        {
            listCount = List_Friend.Count;
            ListPage++;

            for (cnt = listCount; cnt < FriendInfos.Count; cnt++)
            {
                UIListItemContainer container = (GameObject.Instantiate(Friend_Slot_Prefab) as GameObject).GetComponent<UIListItemContainer>();

                SpriteText gl_id = container.transform.FindChild("Slot/Font_Ralratia").gameObject.GetComponent<SpriteText>();
                // Entries without a gl_id show a dash placeholder instead of an empty label.
                if (FriendInfos[cnt]._gl_id == null || FriendInfos[cnt]._gl_id == string.Empty)
                {
                    gl_id.Text = "------";
                }
                else
                {
                    gl_id.Text = FriendInfos[cnt]._gl_id;
                }

                SpriteText userId = container.transform.FindChild("Slot/Font_Game").gameObject.GetComponent<SpriteText>();
                // Shows user id and slot number joined by an underscore, e.g. user "abc" in slot 2
                // shows "abc_2".
                userId.Text = string.Format("{0}_{1}", FriendInfos[cnt]._user_id, FriendInfos[cnt]._slot_num);

                SpriteText grade = container.transform.FindChild("Slot/Font_Grade").gameObject.GetComponent<SpriteText>();
                // Grade color prefix plus a label taken from StringManager, with the grade value
                // added to a fixed base and cast to StringNum.
                grade.Text = Settings.instance.GradeColors[(int)FriendInfos[cnt]._grade]
                    + StringManager.instance.GetString((StringNum)(87 + FriendInfos[cnt]._grade));
                
                SpriteNumber rank = container.transform.FindChild("Slot/Number_Rank").gameObject.GetComponent<SpriteNumber>();
                rank.Manager = FontManager;
                rank.Number = FriendInfos[cnt]._ranking;
                rank.Refresh();

                SpriteNumber point = container.transform.FindChild("Slot/Number_Point").gameObject.GetComponent<SpriteNumber>();
                point.Manager = FontManager;
                point.Number = FriendInfos[cnt]._point;
                point.Refresh();

                UIRadioBtn btn = container.transform.GetChild(0).GetComponent<UIRadioBtn>();

                // The row's button is named after its index into FriendInfos. FriendListDelegate
                // parses this name back to find the entry.
                string name = string.Format("{0}", cnt);
                btn.name = name;
                btn.AddInputDelegate(FriendListDelegate);

                List_Friend.AddItem(container, null);
            }

            listCount = List_Friend.Count;

            // The More row is added only while the network layer reports another page. Its button
            // name "More" is the one value FriendListDelegate does not parse as an index.
            if (NetworkManager.instance._isnextpage == true)
            {
                UIListItemContainer itemMore = (GameObject.Instantiate(Button_More_List_Prefab) as GameObject).GetComponent<UIListItemContainer>();

                UIButton btn = itemMore.transform.GetChild(0).GetComponent<UIButton>();
                btn.name = "More";
                btn.AddInputDelegate(FriendListDelegate);
                btn.controlIsEnabled = true;
                btn.SetState(0);

                List_Friend.AddItem(itemMore, null);
            }
        }

        // ConnectFriendList hid the menu button for the request, so it is shown again whether or
        // not rows were added.
        Button_Menu.SetActiveRecursively(true);
    }

    /// <summary>
    /// Removes rows from the last index down, so the remaining indices stay valid while the list
    /// shrinks, then resets the page counter.
    /// </summary>
    void ReleaseFriendList()
    {
        int idx = 0;

        idx = List_Friend.Count - 1;
        for (; 0 <= idx; idx--)
        {
            List_Friend.RemoveItem(idx, true);
        }

        ListPage = 0;
    }

    public void FriendListDelegate(ref POINTER_INFO ptr)
    {
        // Only taps count, so drags used to scroll the list do not select rows.
        if (ptr.evt == POINTER_INFO.INPUT_EVENT.TAP)
        {
            SFXManager.instance.PlaySound((int)SFXList.SFX_Move);

            if (ptr.targetObj.name == "More")
            {
                MoreButton();
            }
            else
            {
                // Relies on SetFriendList naming every non-More button with its integer index.
                int val = int.Parse(ptr.targetObj.name);
                SelectListFriend(val);
            }
        }
    }

    void SelectListFriend(int val)
    {
        if (SelListNum != val)
        {
            SelListNum = val;
        }
        else
        {
            // Hides the list by scaling it to zero instead of deactivating it. The error paths in
            // Update restore it to scale 1.
            List_Friend.gameObject.transform.localScale = new Vector3(0, 0, 1);
            Button_Menu.SetActiveRecursively(false);
            State = PartyFriend_State.PartyFriend_SelectParty;

            // Input stays locked until ReceiveDone plays the in-animation or an error popup is
            // closed.
            InputManager.instance.Locked = true;

            //친구 데이터 요청
            NetworkManager.instance.CreateConnect(ReceiveDone,
                ErrorDone,
                new object[] { NetworkProcess.GetMatchUser, (byte)5, FriendInfos[val]._user_id, FriendInfos[val]._gl_id, FriendInfos[val]._slot_num});

            CreateConnectPopup(StringManager.instance.GetString(StringNum.Request_Friend_Party));
        }
    }

    /// <summary>
    /// Fills the friend summary from NetworkManager._userInfo and the friend's party from
    /// UserInfo.instance. It then builds hidden models for every member and selects member 0.
    /// </summary>
    void SetFriendData()
    {
        Friend_ID.Text = NetworkManager.instance._userInfo._user_id;
        Friend_Grade.Text = Settings.instance.GradeColors[(int)NetworkManager.instance._userInfo._grade]
            + StringManager.instance.GetString((StringNum)(87 + NetworkManager.instance._userInfo._grade));
        Friend_Point.Text = StringManager.instance.GetString(StringNum.jum);
        Friend_Record_Win.Number = NetworkManager.instance._userInfo._win;
        Friend_Record_Win.Refresh();
        Friend_Record_Lose.Number = NetworkManager.instance._userInfo._lose;
        Friend_Record_Lose.Refresh();
        Friend_Rank.Number = NetworkManager.instance._userInfo._ranking;
        Friend_Rank.Refresh();
        Friend_WinPoint.Number = NetworkManager.instance._userInfo._point;
        Friend_WinPoint.Refresh();

        int count = UserInfo.instance.PartyCount;
        // The model array is reallocated to the friend's party size before RefreshModelFriend
        // indexes into it.
        Friend_Models = new GameObject[count];

        // All friend slots are reset to Empty first, so slots left over from a larger previous
        // party do not stay enabled.
        foreach (GameObject slot in FriendSlots)
        {
            slot.GetComponent<PartySlot>().SetState(PartySlot.SlotState.Empty);
        }

        Character character;
        for (int i = 0; i < count; i++)
        {
            FriendSlots[i].GetComponent<PartySlot>().SetState(PartySlot.SlotState.Enabled);

            character = UserInfo.instance.GetPartyCharacter(i);
            // Marks the character as a friend. After AddFriend, ReleaseButton, the release popup
            // and RefreshPartyIcons tell it apart from own members by this flag.
            character.Friend = true;
            RefreshModelFriend(i);

            // Every model starts hidden, and SelectCharacter activates the selected one.
            Friend_Models[i].SetActiveRecursively(false);
        }

        DynamicIconImageCaptureUser.instance.FriendSnapshot();

        // SelFriendSlotNum is -1 here, because ReleaseFriendData resets it, so SelectCharacter has
        // no old model to hide before showing slot 0.
        SelectCharacter(0);

        Info_Box.SetActiveRecursively(true);
    }

    /// <summary>
    /// Undoes SetFriendData before the list is shown again. It clears the labels, sets the counters
    /// to -1, destroys the equipment icons and models, and shows shield slot 3 again.
    /// </summary>
    void ReleaseFriendData()
    {
        Friend_Grade.Text = string.Empty;
        Friend_Point.Text = string.Empty;
        Friend_Record_Win.Number = -1;
        Friend_Record_Win.Refresh();
        Friend_Record_Lose.Number = -1;
        Friend_Record_Lose.Refresh();
        Friend_Rank.Number = -1;
        Friend_Rank.Refresh();
        Friend_WinPoint.Number = -1;
        Friend_WinPoint.Refresh();

        for (int i = 0; i < EquipItems.Length; i++)
        {
            if (EquipItems[i] != null)
            {
                Destroy(EquipItems[i]);
                EquipItems[i] = null;
            }
        }

        for (int i = 0; i < Friend_Models.Length; i++)
        {
            Destroy(Friend_Models[i]);
            Friend_Models[i] = null;
        }

        EquipSlots[3].SetActiveRecursively(true);
        SelFriendSlotNum = -1;
    }

    /// <summary>
    /// Switches the shown friend character. It hides the previous model and icons, shows the new
    /// model and stats, rebuilds the equipment icons and selects slot 0. It returns false if the
    /// character is missing or SetEquipItem fails, and in that case the equipment slot is not
    /// reset.
    /// </summary>
    bool SelectCharacter(int val)
    {
        if (SelFriendSlotNum >= 0)
        {
            Friend_Models[SelFriendSlotNum].SetActiveRecursively(false);

            // Slot 3 is restored before the icons are cleared, because the new character may be
            // allowed a shield.
            if (UserInfo.instance.GetPartyCharacter(SelFriendSlotNum).UsableShield == false)
            {
                EquipSlots[3].SetActiveRecursively(true);
            }

            for (int i = 0; i < EquipItems.Length; i++)
            {
                if (EquipItems[i] != null)
                {
                    Destroy(EquipItems[i]);
                    EquipItems[i] = null;
                }
            }
        }

        SelFriendSlotNum = val;

        if (SelectFriendSlot.active == false)
            SelectFriendSlot.active = true;
        SelectFriendSlot.transform.localPosition
            = new Vector3(FriendSlots[SelFriendSlotNum].transform.localPosition.x, FriendSlots[SelFriendSlotNum].transform.localPosition.y, -10f);
        SelectFriendSlot.animation.Play(AnimationPlayMode.Stop);

        //모델 로드
        Character character = UserInfo.instance.GetPartyCharacter(SelFriendSlotNum);
        if (character == null)
            return false;
        Friend_Models[SelFriendSlotNum].SetActiveRecursively(true);

        // Archer models hide these two costume parts in this view.
        if (character.Name == "Archer")
        {
            Friend_Models[SelFriendSlotNum].GetComponentInChildren<Costume>().HidePart("arrow");
            Friend_Models[SelFriendSlotNum].GetComponentInChildren<Costume>().HidePart("Weapon001");
        }

        Animation anim = Friend_Models[SelFriendSlotNum].GetComponentInChildren<Animation>();
        anim.Play(AnimationPlayMode.Stop);

        // Characters that cannot use a shield get slot 3 hidden.
        if (UserInfo.instance.GetPartyCharacter(SelFriendSlotNum).UsableShield == false)
        {
            EquipSlots[3].SetActiveRecursively(false);
        }

        // CurrentLevel is shown plus one, e.g. stored 0 displays as level 1.
        Character_Level_Number.Number = character.CurrentLevel + 1;
        Character_Level_Number.Refresh();

        // Party skill 2 raises HP, as a fraction of the base when ValueType is 0 and as a flat
        // amount otherwise. For example, HP 100 with Value 0.1 gives 110, and with a flat Value 15
        // gives 115. HP keeps the fraction until the cast for display.
        float tempHP = character.HP;
        if ((int)UserInfo.instance.GetPartySkill(2).ValueType == 0)
            tempHP = tempHP + (tempHP * UserInfo.instance.GetPartySkill(2).Value);
        else
            tempHP = tempHP + UserInfo.instance.GetPartySkill(2).Value;
        Character_HP_Number.Number = (int)tempHP;
        Character_HP_Number.Refresh();

        // Party skill 3 raises AP. Unlike HP, the bonus is truncated before it is added: DMG 45
        // with Value 0.1 gives 45 + 4 = 49.
        float tempAP = character.DMG;
        if ((int)UserInfo.instance.GetPartySkill(3).ValueType == 0)
            tempAP = tempAP + (int)(tempAP * UserInfo.instance.GetPartySkill(3).Value);
        else
            tempAP = tempAP + (int)UserInfo.instance.GetPartySkill(3).Value;
        Character_AP_Number.Number = (int)tempAP;
        Character_AP_Number.Refresh();

        // Party skill 4 raises DP, truncating the bonus the same way as AP.
        float tempDP = character.DR;
        if ((int)UserInfo.instance.GetPartySkill(4).ValueType == 0)
            tempDP = tempDP + (int)(tempDP * UserInfo.instance.GetPartySkill(4).Value);
        else
            tempDP = tempDP + (int)UserInfo.instance.GetPartySkill(4).Value;
        Character_DP_Number.Number = (int)tempDP;
        Character_DP_Number.Refresh();

        // The bar width is the ratio of current exp to CurrentExpInfo, e.g. 30 of 120 scales the
        // bar to 0.25 along x.
        float exp = (float)(character.Exp) / (float)(character.CurrentExpInfo);
        Character_Exp.transform.localScale = new Vector3(exp, 1f, 1f);

        if (SetEquipItem() == false)
        {
            return false;
        }

        //현재 장비 슬롯 리셋
        SelectEquipSlot(0);

        // SelectEquipSlot returns early when slot 0 was already selected, so the item panel is
        // refreshed here for that case too.
        if (SelItemSlotNum >= 0)
        {
            EquipItem item = UserInfo.instance.GetPartyCharacter(SelFriendSlotNum).GetSlotItem(SelItemSlotNum);
            if (item != null)
            {
                SetItemInfo(item);
            }
        }

        return true;
    }

    /// <summary>
    /// Creates an icon for each of the six slots 0 to 5 from the Resources prefab "Item Icons/"
    /// plus the item's Icon. It stops with false at the first empty slot, so earlier icons stay
    /// created and later slots get none.
    /// </summary>
    bool SetEquipItem()
    {
        GameObject item;
        EquipItem equiped;
        Vector3 scale;

        Character character = UserInfo.instance.GetPartyCharacter(SelFriendSlotNum);

        for (int i = 0; i <= 5; i++)
        {
            equiped = character.GetSlotItem(i);
            if (equiped != null)
            {
                item = UnityEngine.Object.Instantiate(Resources.Load("Item Icons/" + equiped.Icon)) as GameObject;
                scale = item.transform.localScale;

                // Icons go under EquipItemParent at the slot's x and y with z -5. The z of -5 is
                // less deep than the -10 selection marker. Keeping the prefab's x and y scale
                // stops reparenting from distorting the icon.
                item.transform.parent = EquipItemParent.transform;
                item.transform.localScale = new Vector3(scale.x, scale.y, 1);
                // The icon object is named after the ItemID.
                item.name = equiped.ItemID.ToString();
                item.transform.localPosition
                    = new Vector3(EquipSlots[i].transform.localPosition.x, EquipSlots[i].transform.localPosition.y, -5f);
                EquipItems[i] = item;
            }
            else
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Moves the equipment highlight and shows that slot's item of the selected friend character.
    /// It does nothing if the slot is already selected.
    /// </summary>
    void SelectEquipSlot(int val)
    {
        if (SelItemSlotNum == val)
            return;

        if (SelectItemSlot.active == false)
            SelectItemSlot.SetActiveRecursively(true);

        SelItemSlotNum = val;

        SelectItemSlot.transform.localPosition
            = new Vector3(EquipSlots[SelItemSlotNum].transform.localPosition.x, EquipSlots[SelItemSlotNum].transform.localPosition.y, -10f);
        SelectItemSlot.animation.Play(AnimationPlayMode.Stop);

        EquipItem item = UserInfo.instance.GetPartyCharacter(SelFriendSlotNum).GetSlotItem(SelItemSlotNum);

        SetItemInfo(item);
    }

    /// <summary>
    /// Blanks the whole item panel first, then fills it for the given item. Null leaves the panel
    /// empty. Only EquipItem gets a detailed layout, and other categories show just the text area.
    /// </summary>
    void SetItemInfo(Item item)
    {
        Item_Name.transform.localScale = new Vector3(1f, 1f, 1f);
        Item_Name.GetComponent<SpriteText>().Color = Color.white;
        Item_Name.GetComponent<SpriteText>().Text = string.Empty;
        Item_Text.GetComponent<SpriteText>().Color = Color.black;
        Item_Text.Text = string.Empty;
        Item_Info.Text = string.Empty;
        
        // AP and DP rows are hidden by scaling to zero. Later only one of them is scaled back,
        // depending on the item's stats.
        Vector3 temp = Item_AP.transform.localScale;

        if (temp.x != 0f)
            Item_AP.transform.localScale = new Vector3(0f, 0f, 1f);

        temp = Item_DP.transform.localScale;

        if (temp.x != 0f)
            Item_DP.transform.localScale = new Vector3(0f, 0f, 1f);

        for (int i = 0; i < 3; i++)
        {
            Item_MagicSlot[i].SetActiveRecursively(false);
        }

        if (item == null)
            return;
        
        if (item.Catagory != ItemManager.ItemCatagory.EquipItem)
        {
            Item_Text.transform.localScale = new Vector3(1f, 1f, 1f);
        }
        else
        {
            for (int i = 0; i < 3; i++)
            {
                Item_MagicSlot[i].SetActiveRecursively(true);
            }
            
            Item_Capacity.transform.localScale = new Vector3(1f, 1f, 1f);
            Item_Text.transform.localScale = new Vector3(0f, 0f, 1f);

            // Effect rows are hidden for each effect the item carries. The loop at the end shows
            // only those of them with a real effect type.
            for (int i = 0; i < (item as EquipItem).EffectDatas.Length; i++)
            {
                SpecialEffect[i].SetActiveRecursively(false);
            }
        }

        switch (item.Catagory)
        {
            case ItemManager.ItemCatagory.EquipItem:
                {
                    string text;
                    string equipText;

                    // Items flagged Destroy get a red prefix and a StringManager label ahead of
                    // the grade-colored name.
                    if ((item as EquipItem).Destroy == true)
                    {
                        text = Color.red + StringManager.instance.GetString(StringNum.User_Grade_Amateur)
                            + Settings.instance.GradeColors[(int)item.ItemGrade] + item.Name;
                    }
                    else
                    {
                        text = Settings.instance.GradeColors[(int)item.ItemGrade] + item.Name;
                    }

                    EquipItem eItem = item as EquipItem;
                    // Enchant colors are indexed from zero, so level 3 uses EnchantColors[2]
                    // followed by " +3". Level 0 adds nothing.
                    if (eItem.EnchantLV > 0)
                    {
                        equipText = string.Format(Settings.instance.EnchantColors[eItem.EnchantLV-1] + " +" + eItem.EnchantLV);
                    }
                    else
                    {
                        equipText = string.Empty;
                    }

                    Item_Name.GetComponent<SpriteText>().Text = text + equipText;

                    MagicStone stone;
                    UIStateToggleBtn stateBtn;
                    int stateNum;

                    // Shows as many stone sockets as the item's MsSlot value. Each socket's toggle
                    // state encodes the stone: 0 is empty, 1 + grade is a critical stone, 4 +
                    // grade an evasion stone, and 7 + grade any other stone. For example, a
                    // critical stone of grade 2 gives state 3.
                    for (int i = 0; i < 3; i++)
                    {
                        if (i < eItem.MsSlot)
                        {
                            Item_MagicSlot[i].SetActiveRecursively(true);

                            stone = eItem.MagicStoneSlots[i];
                            stateBtn = Item_MagicSlot[i].transform.FindChild("Stone").gameObject.GetComponent<UIStateToggleBtn>();
                            stateBtn.controlIsEnabled = false;

                            if (stone != null)
                            {
                                if (stone.CriticalRate != 0)
                                {
                                    stateNum = 1 + (int)stone.ItemGrade;
                                }
                                else if (stone.EvasionRate != 0)
                                {
                                    stateNum = 4 + (int)stone.ItemGrade;
                                }
                                else
                                {
                                    stateNum = 7 + (int)stone.ItemGrade;
                                }

                                stateBtn.SetToggleState(stateNum);
                            }
                            else
                            {
                                stateBtn.SetToggleState(0);
                            }
                        }
                        else
                        {
                            Item_MagicSlot[i].SetActiveRecursively(false);
                        }
                    }

                    // Shows DP when the item has it and AP otherwise. An item with both shows only
                    // DP.
                    if (eItem.DR != 0)
                    {
                        Item_DP.transform.localScale = new Vector3(1f, 1f, 1f);
                        Item_DP_Number.Number = eItem.DR;
                        Item_DP_Number.Refresh();
                    }
                    else if (eItem.DMG != 0)
                    {
                        Item_AP.transform.localScale = new Vector3(1f, 1f, 1f);
                        Item_AP_Number.Number = eItem.DMG;
                        Item_AP_Number.Refresh();
                    }

                    for (int i = 0; i < eItem.EffectDatas.Length; i++)
                    {
                        // Effect types Null and Random show no text.
                        if (eItem.EffectDatas[i].EffectType != ItemEffectType.Null && eItem.EffectDatas[i].EffectType != ItemEffectType.Random)
                        {
                            string itemEffect = ItemManager.instance.GetItemEffectData((int)eItem.EffectDatas[i].EffectType).EffectInfo;

                            SpecialEffect[i].SetActiveRecursively(true);
                            SpecialEffect[i].GetComponent<SpriteText>().Text = itemEffect;
                        }
                    }
                }
                break;
        }
    }

    /// <summary>
    /// When the purchase popup is open, cancels it and returns instead of asking to exit. The exit
    /// popup sits at z -180 and bypasses SetPopupTransform, so the backdrop and IsPopup stay
    /// unchanged. Update handles its answer.
    /// </summary>
    public void CreateExitPopup()
    {
        if (_GoldCash.IAPPopup != null)
        {
            _GoldCash.IAPPopup.GetComponentInChildren<Popup_IAP>().CancelButton();

            return;
        }

        SFXManager.instance.PlaySound((int)SFXList.SFX_Cancel);

        ExitPopup = GameObject.Instantiate(Popup_Exit_Prefab) as GameObject;
        ExitPopup.GetComponentInChildren<Popup_Global>().SetPopup(StringManager.instance.GetString(StringNum.Head_Notice),
                        StringManager.instance.GetString(StringNum.Select_Menu),
                        Popup_Type.SELECT);
        ExitPopup.transform.parent = this.transform;
        ExitPopup.transform.localScale = new Vector3(1f, 1f, 1f);
        ExitPopup.transform.localPosition = new Vector3(0f, 0f, -180f);

        InputManager.instance.Locked = true;
    }

    /// <summary>
    /// Stores its popup in NoListPopup, so closing it is handled by the NoList branch of Update,
    /// which loads the Main scene.
    /// </summary>
    void CreateDisablePartyPopup(string head, string body)
    {
        NoListPopup = GameObject.Instantiate(Popup_Global_Prefab) as GameObject;
        NoListPopup.GetComponentInChildren<Popup_Global>().SetPopup(head, body, Popup_Type.Yes);
        SetPopupTransform(NoListPopup);

        Button_Back.SetActiveRecursively(false);
    }

    /// <summary>
    /// While ConnectPopup exists, Update ignores everything else. The Menu and Back buttons are
    /// hidden until the response code shows them again.
    /// </summary>
    void CreateConnectPopup(string body)
    {
        ConnectPopup = GameObject.Instantiate(Popup_Connect_Prefab) as GameObject;
        ConnectPopup.GetComponentInChildren<Popup_Connect>().SetPopup(body);
        SetPopupTransform(ConnectPopup);

        Button_Menu.SetActiveRecursively(false);
        Button_Back.SetActiveRecursively(false);
    }

    /// <summary>
    /// Closing this popup is handled in Update, which exits to Main after a failed list request or
    /// restores the list otherwise.
    /// </summary>
    void CreateNetErrortPopup(string errormassage)
    {
        ErrorPopup = GameObject.Instantiate(Popup_Global_Prefab) as GameObject;
        ErrorPopup.GetComponentInChildren<Popup_Global>().SetPopup(
            StringManager.instance.GetString(StringNum.Head_NetError),
            errormassage,
            Popup_Type.Yes);
        SetPopupTransform(ErrorPopup);
    }

    /// <summary>
    /// The exit flag is passed on to Popup_Exception with the server message.
    /// </summary>
    void CreateExceptiionPopup(string errormassage, bool exit)
    {
        ExcptionPopup = GameObject.Instantiate(Popup_Excption_Prefab) as GameObject;
        ExcptionPopup.GetComponentInChildren<Popup_Exception>().SetPopup(
            StringManager.instance.GetString(StringNum.Head_NetError),
            errormassage,
            Popup_Type.Yes, exit);
        SetPopupTransform(ExcptionPopup);
    }

    /// <summary>
    /// Closing this popup sends the player to the Main scene.
    /// </summary>
    void CreateNoListPopup(string head, string body)
    {
        NoListPopup = GameObject.Instantiate(Popup_Global_Prefab) as GameObject;
        NoListPopup.GetComponentInChildren<Popup_Global>().SetPopup(head, body, Popup_Type.Yes);
        SetPopupTransform(NoListPopup);
    }

    //==============================================================================//
    public void ConnectFriendList()
    {
        string passwd;
        // Picks where the gl id comes from: Settings when running in the emulator, the iOS binding
        // on iOS, and the Android binding on other platforms. The bytes are decoded as UTF-8 and
        // stored as MyInfo.GLID.
        if (Settings.instance._emulater == true)
        {
            MyInfo.instance.GLID = System.Text.UTF8Encoding.UTF8.GetString(Settings.instance._glID);
            passwd = System.Text.UTF8Encoding.UTF8.GetString(Settings.instance._glPass);
        }
        else if (Settings.instance._vendor == Vendor.iOS)
        {
            MyInfo.instance.GLID = System.Text.UTF8Encoding.UTF8.GetString(RalratiaBinding.getRalratiaLiveID());
            passwd = System.Text.UTF8Encoding.UTF8.GetString(RalratiaBinding.getRalratiaLivePW());
        }
        else
        {
            MyInfo.instance.GLID = System.Text.UTF8Encoding.UTF8.GetString(RalratiaADBinding.getRalratiaLiveID());
            passwd = System.Text.UTF8Encoding.UTF8.GetString(RalratiaADBinding.getRalratiaLivePW());
        }

        Button_Menu.SetActiveRecursively(false);
        Button_Back.SetActiveRecursively(false);

        // Sets the list again before each request, including requests from MoreButton, so the
        // response lands in FriendInfos. ReceiveDone or ErrorDone runs when the request finishes.
        NetworkManager.instance._userInfos = FriendInfos;
        NetworkManager.instance.CreateConnect(ReceiveDone,
            ErrorDone,
            new object[] { NetworkProcess.GetGlMatchList });

        CreateConnectPopup(StringManager.instance.GetString(StringNum.Request_Friend_List));
    }

    /// <summary>
    /// A yes/no prompt. Update performs the removal only on Yes.
    /// </summary>
    void CreateSelectReleasePopup(string body)
    {
        SelectReleasePopup = GameObject.Instantiate(Popup_Global_Prefab) as GameObject;
        SelectReleasePopup.GetComponentInChildren<Popup_Global>().SetPopup(StringManager.instance.GetString(StringNum.Head_Party_Release), body, Popup_Type.SELECT);
        SetPopupTransform(SelectReleasePopup);
    }

    /// <summary>
    /// The notice shown when ChangeButton refuses to add a friend. The body text gives the reason.
    /// </summary>
    void CreateDisableChangePopup(string body)
    {
        SFXManager.instance.PlaySound((int)SFXList.SFX_Impossible);

        DisableEquipPopup = GameObject.Instantiate(Popup_Global_Prefab) as GameObject;
        DisableEquipPopup.GetComponentInChildren<Popup_Global>().SetPopup(StringManager.instance.GetString(StringNum.Head_Party_Change), body, Popup_Type.Yes);
        SetPopupTransform(DisableEquipPopup);

        Button_Back.SetActiveRecursively(false);
    }

    void CreateDisablePartyPopup()
    {
        SFXManager.instance.PlaySound((int)SFXList.SFX_Impossible);

        DisablePartyPopup = GameObject.Instantiate(Popup_Global_Prefab) as GameObject;
        DisablePartyPopup.GetComponentInChildren<Popup_Global>().SetPopup(StringManager.instance.GetString(StringNum.Head_Party_Change),
            StringManager.instance.GetString(StringNum.Fail_AddParty), Popup_Type.Yes);
        SetPopupTransform(DisablePartyPopup);

        Button_Back.SetActiveRecursively(false);
    }

    //==============================================================================//

    void SetPopupTransform(GameObject popup)
    {
        // Locks input and shows the backdrop. Update clears both when the popup is closed. The
        // backdrop at z -45 and the popup at z -50 keep them at fixed, distinct depths under this
        // object.
        InputManager.instance.Locked = true;
        IsPopup = true;
        DarkPopup.active = true;
        DarkPopup.transform.localPosition = new Vector3(0f, 0f, -45f);
        popup.transform.parent = transform;
        popup.transform.localScale = new Vector3(1f, 1f, 1f);
        popup.transform.localPosition = new Vector3(0f, 0f, -50f);
    }

    /// <summary>
    /// pos is a Vector3 struct passed by value, so setting z to -1 does not change the caller's
    /// value.
    /// </summary>
    void ActiveEquipEffect(Vector3 pos)
    {
        EquipSlotEffect.SetActiveRecursively(true);
        pos.z = -1f;
        EquipSlotEffect.transform.localPosition = pos;
        EquipSlotEffect.animation.Play(AnimationPlayMode.Stop);
    }

    /// <summary>
    /// Removes the trailing More row before fetching, so SetFriendList sees only friend rows when
    /// it counts which entries are new.
    /// </summary>
    public void MoreButton()
    {
        SFXManager.instance.PlaySound((int)SFXList.SFX_Move);

        List_Friend.RemoveItem(List_Friend.Count - 1, true);

        ConnectFriendList();
    }

    /// <summary>
    /// A friend member can always be released. An own member only while more than minCnt members
    /// remain, where minCnt is 2 if a friend is in the party and 1 otherwise. For example, a party
    /// of 2 with a friend gives no prompt, but a party of 3 with a friend does.
    /// </summary>
    public void ReleaseButton()
    {
        Character character = MyInfo.instance.GetPartyCharacter(SelPartySlotNum);
        if (character.Friend == true)
        {
            CreateSelectReleasePopup(StringManager.instance.GetString(StringNum.Select_Release_Friend));
        }
        else
        {
            character = MyInfo.instance.GetPartyFriend();

            int minCnt;
            if (character != null)
                minCnt = 2;
            else
                minCnt = 1;

            if (MyInfo.instance.PartyCount > minCnt)
            {
                CreateSelectReleasePopup(StringManager.instance.GetString(StringNum.Select_Release_Party));
            }
        }
    }

    /// <summary>
    /// Checks run in order and the first failure shows a notice. The friend character's level must
    /// not exceed the highest level in the player's party, its class must not already be in the
    /// party, and another friend may be present only if the selected party slot holds that friend.
    /// The party must also have a free slot.
    /// </summary>
    public void ChangeButton()
    {
        int maxLevel = 0;
        for (int i = 0; i < MyInfo.instance.PartyCount; i++)
        {
            if (maxLevel < MyInfo.instance.GetPartyCharacter(i)._currentLevel)
                maxLevel = MyInfo.instance.GetPartyCharacter(i)._currentLevel;
        }

        if (maxLevel < UserInfo.instance.GetPartyCharacter(SelFriendSlotNum).CurrentLevel)
        {
            //메세지 출력
            CreateDisablePartyPopup();
            return;
        }

        ClassType classID = UserInfo.instance.GetPartyCharacter(SelFriendSlotNum).ID;
        if (MyInfo.instance.GetPartyIndexFromID(classID) >= 0)
        {
            //메세지 출력
            CreateDisableChangePopup(StringManager.instance.GetString(StringNum.Already_Party_Character));
            return;
        }

        Character friend = MyInfo.instance.GetPartyFriend();
        // Compares references, so the check passes only when the selected party slot holds that
        // same friend object.
        if ((friend != null) && ((object)friend != (object)MyInfo.instance.GetPartyCharacter(SelPartySlotNum)))
        {
            //메세지 출력
            CreateDisableChangePopup(StringManager.instance.GetString(StringNum.Already_Party_Friend));
            return;
        }

        if (MyInfo.instance.PartyCount >= PartySlots.Length)
        {
            //메세지 출력
            CreateDisableChangePopup(StringManager.instance.GetString(StringNum.Already_Full_Party));
            return;
        }

        SFXManager.instance.PlaySound((int)SFXList.SFX_Equip);

        Character addChara = UserInfo.instance.GetPartyCharacter(SelFriendSlotNum);
        MyInfo.instance.AddFriend(addChara);

        RefreshPartyIcons();

        // The effect plays on the last filled slot after AddFriend.
        Vector3 pos = PartySlots[MyInfo.instance.PartyCount - 1].transform.localPosition;
        ActiveEquipEffect(pos);
    }

    /// <summary>
    /// Finishes entering friend view: shows Back, unlocks input and hides the backdrop left from
    /// the connect popup.
    /// </summary>
    public void Event_End_All_In()
    {
        Button_Back.SetActiveRecursively(true);
        InputManager.instance.Locked = false;
        DarkPopup.active = false;
    }

    /// <summary>
    /// Finishes leaving friend view: clears the friend data and models, then restores the list and
    /// Menu button that SelectListFriend hid.
    /// </summary>
    public void Event_End_All_Out()
    {
        ReleaseFriendData();

        List_Friend.gameObject.transform.localScale = new Vector3(1f, 1f, 1f);
        Button_Menu.SetActiveRecursively(true);
        InputManager.instance.Locked = false;
    }

    /// <summary>
    /// Leaves friend view. Input stays locked, the info box and item panel are cleared, and the
    /// "ani_all_out" animation is played on this object.
    /// </summary>
    public void BackButton()
    {
        SFXManager.instance.PlaySound((int)SFXList.SFX_Cancel);
        InputManager.instance.Locked = true;

        Button_Back.SetActiveRecursively(false);
        Info_Box.SetActiveRecursively(false);
        SetItemInfo(null);

        State = PartyFriend_State.PartyFriend_SelectFriend;
        this.animation.Play("ani_all_out");
    }

    public void MenuButton()
    {
        SFXManager.instance.PlaySound((int)SFXList.SFX_Cancel);
        InputManager.instance.Locked = true;

        Utils.LoadLevelAsync("Main");
    }

    /// <summary>
    /// Resets every own-party slot to Empty, then enables the first PartyCount slots and shows a
    /// photo on friend members. It finishes with an icon snapshot.
    /// </summary>
    public void RefreshPartyIcons()
    {
        foreach (GameObject slot in PartySlots)
        {
            slot.GetComponent<PartySlot>().SetState(PartySlot.SlotState.Empty);
        }

        for (int i = 0; i < MyInfo.instance.PartyCount; i++)
        {
            PartySlots[i].GetComponent<PartySlot>().SetState(PartySlot.SlotState.Enabled);

            if (MyInfo.instance.GetPartyCharacter(i).Friend == true)
            {
                PartySlots[i].GetComponent<PartySlot>().ActivePhoto();
            }
        }

        DynamicIconImageCapture.instance.Snapshot();
    }

    /// <summary>
    /// Replaces the model at this index with the character's UIFriendInstance, places it at the
    /// origin under Friends at 1.5x scale, starts its animation and applies the character's
    /// costume.
    /// </summary>
    void RefreshModelFriend(int index)
    {
        if (Friend_Models[index] != null)
        {
            Destroy(Friend_Models[index]);
            Friend_Models[index] = null;
        }

        Friend_Models[index] = UserInfo.instance.GetPartyCharacter(index).UIFriendInstance;

        Friend_Models[index].transform.parent = Friends.transform;
        Friend_Models[index].transform.localPosition = new Vector3(0, 0, 0);
        Friend_Models[index].transform.localScale = new Vector3(1.5f, 1.5f, 1);
        Friend_Models[index].animation.Play();

        UserInfo.instance.GetPartyCharacter(index).ApplyCostume(Friend_Models[index].GetComponentInChildren<Costume>());
    }

    /// <summary>
    /// Branches on which request finished. A list request either shows the empty-list notice or
    /// builds rows and unlocks input. A friend party request, GetMatchUser or GetPvPWeight, fills
    /// the friend view and starts "ani_all_in". The connect popup is destroyed last in every case,
    /// which lets Update resume.
    /// </summary>
    public void ReceiveDone()
    {
        if (NetworkManager.instance._lastProcess == NetworkProcess.GetGlMatchList)
        {
            if (FriendInfos.Count <= 0)
            {
                CreateNoListPopup(StringManager.instance.GetString(StringNum.Head_Friend_List), StringManager.instance.GetString(StringNum.No_FriendList));
            }
            else
            {
                SetFriendList();

                DarkPopup.active = false;
                InputManager.instance.Locked = false;
            }
        }
        else if (NetworkManager.instance._lastProcess == NetworkProcess.GetMatchUser
            || NetworkManager.instance._lastProcess == NetworkProcess.GetPvPWeight)
        {
            SetFriendData();

            State = PartyFriend_State.PartyFriend_SelectParty;
            this.animation.Play("ani_all_in");
        }

        Destroy(ConnectPopup);
        ConnectPopup = null;
    }

    /// <summary>
    /// Chooses the popup by the ack code: values at or below -50 use the exception popup, and any
    /// other failure uses the network error popup. Both show the server's retMessage. Destroying
    /// the connect popup lets Update poll the new one.
    /// </summary>
    public void ErrorDone()
    {
        if (NetworkManager.instance._ack <= -50)
        {
            CreateExceptiionPopup(NetworkManager.instance.retMessage, NetworkManager.instance._exceptionExit);
        }
        else
        {
            CreateNetErrortPopup(NetworkManager.instance.retMessage);
        }

        Destroy(ConnectPopup);
        ConnectPopup = null;
    }

    void OnApplicationPause(bool pause)
    {
        // Time is frozen while the application is paused. On resume, the scale comes back from
        // MyInfo.CurTimeScale rather than a fixed 1, and BGMManager.Pause is called.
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
