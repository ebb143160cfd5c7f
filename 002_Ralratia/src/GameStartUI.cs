/*
 * Drives the save-slot selection menu: it fills each slot's labels from saved data, opens slots or
 * deletes them, and switches between the slot, tip, setting, data and about frames. Start runs a
 * one-time device check, then starts at most one startup job: a first-run user-info request, a
 * pending purchase report, an ID prompt or a message fetch. Update handles popups as a priority
 * chain, dealing with at most one popup each frame. NetworkManager calls RecieveDone or ErrorDone
 * when a request ends; these read _lastProcess, store the results and remove the connect popup,
 * which unblocks Update. Input stays locked while any popup is open.
 */
#pragma warning disable 1591
using UnityEngine;
using Ralratia;

public class GameStartUI : MonoBehaviour
{
    /// <summary>
    /// Header whose state index follows the front frame: 0 slot select, 1 tip, 2 setting, 3 about,
    /// 4 data.
    /// </summary>
    public UIStateToggleBtn m_Title;
    /// <summary>
    /// Frames are switched by their local z: 0 puts a frame in front, 500 moves it back.
    /// </summary>
    public GameObject m_SelectSlotFrame;
    public GameObject m_SettingFrame;
    public GameObject m_TipFrame;
    public GameObject m_DataFrame;
    public GameObject m_AboutFrame;
    /// <summary>
    /// Slot i (1-based, in list order) uses m_ModeText[i-1], m_InfoText[i-1] and
    /// m_DeleteButton[i-1], so those arrays must be at least as long as this one.
    /// </summary>
    public GameObject[] m_SlotList;
    public SpriteText[] m_ModeText;
    public SpriteText[] m_InfoText;

    public UIButton[] m_DeleteButton;
    /// <summary>
    /// Backdrop shown behind every popup placed by SetPopupTransform and hidden when the flow
    /// returns to idle.
    /// </summary>
    public GameObject m_BGPopup;
    public GameObject Button_Back;
    public GameObject       Popup_Global_Prefab;
    public GameObject       Popup_Input_Prefab;
    public GameObject       Popup_Connect_Prefab;
    public GameObject       Popup_Excption_Prefab;
    public GameObject       Popup_Exit_Prefab;

    /// <summary>
    /// While one of these popup references is non-null, that popup is open; Update polls its
    /// Popup_Global.Delete flag and destroys it and nulls the field once it is set.
    /// </summary>
    GameObject m_DelPopupOBJ;
    GameObject m_EmptySlotPopupOBJ;
    GameObject InputErrorPopup;

    GameObject InputPopup;
    GameObject ConnectPopup;
    GameObject NetErrorPopup;
    GameObject MessagePopup;
    GameObject ExitPopup;
    GameObject HackingPopup;
    GameObject ExcptionPopup;

    /// <summary>
    /// Last ID typed into the input popup, kept so the popup can be reopened with the same text
    /// after a validation error.
    /// </summary>
    string     Inputstring;

    /// <summary>
    /// Both hold a 1-based slot number while a delete or empty-slot confirmation is pending, and -1
    /// otherwise.
    /// </summary>
    int m_iDelSlot;
    int m_iSelSlot;
    /// <summary>
    /// True while the tip, setting, data or about frame is in front; it keeps the backdrop up in
    /// Update and makes the back action return to the slot frame instead of leaving the scene.
    /// </summary>
    bool Option;

    /// <summary>
    /// Debug cheat buttons; they are hidden unless Settings.Cheat is on.
    /// </summary>
    public GameObject Gold;
    public GameObject Enchant;
    public GameObject Level;
    public GameObject Clear;
    public GameObject Oneshot;
    public GameObject Unheatable;
    GameObject NetworkExitPopup;
    /// <summary>
    /// Set by ErrorDone and read by the next Update, so the connect popup is removed and the exit
    /// popup is built on the frame loop.
    /// </summary>
    bool isNetworkExit = false;


    // Use this for initialization
	void Start ()
    {
        // The device check runs only on a real device and only while the "PhoneNumber" pref is 0
        // or missing. The pref is set before the comparison, so later launches skip the check even
        // when it failed.
        if(Settings.instance._emulater == false)
        {
            if(PlayerPrefs.GetInt("PhoneNumber") <= 0)
            {
                PlayerPrefs.SetInt("PhoneNumber",1);
                
                if(MyInfo.instance.UUID != RalratiaADBinding.getAndroidID())
                {
                    // On a mismatch the rest of Start is skipped; Update then does nothing but
                    // wait for this popup.
                    CreateHackingPopup();
                    return;
                }
            
            }
        }
        // Locked until the startup job finishes; the idle branch of Update or a network callback
        // unlocks it.
        InputManager.instance.Locked = true;
        m_iDelSlot = -1;
        m_iSelSlot = -1;
        Option = false;

        int iMax = m_SlotList.Length;
        MyInfo.instance.SlotNum = 0;

        // Slot numbers start at 1 because the save API and slot labels use them; the label arrays
        // are indexed with i-1.
        int	i = 1;
        foreach (GameObject obj in m_SlotList)
        {

            // GetComponentsInChildren returns the root transform first, so index 0 is the slot
            // button itself; index 3 depends on the child order in the slot's hierarchy.
            Transform[] tfChild = obj.GetComponentsInChildren<Transform>();
            tfChild[0].GetComponent<UIButton>().AddInputDelegate(SlotButtonEvent);
            tfChild[3].GetComponent<UIButton>().AddInputDelegate(DeleteButtonEvent);
            
            // A slot with no save file shows "SLOT.n" in white, "EMPTY" in red, and has its delete
            // button hidden.
            if (!MyInfo.instance.IsFileExist((byte)i))
            {
                string name = "SLOT."+i;
                m_ModeText[i-1].Color = Color.white;
                m_ModeText[i-1].Text = name;
                m_InfoText[i-1].Color = Color.red;
                m_InfoText[i-1].Text = "EMPTY";

                m_DeleteButton[i - 1].gameObject.SetActiveRecursively(false);
            }
            else
            {
                uint playtime = MyInfo.instance.GetPlayTime((byte)i);

                // Only a stored value in the range 1 to 837400 causes today's packed date to be
                // written to ALVIVEXPlayerPrefs entry 2+i-1 (slot 1 uses entry 2) and saved.
                if (playtime > 0 && playtime <= 837400)
                {
                    System.DateTime TimeNow =  System.DateTime.Now;
                    
                    // Packs a date as year*416 + month*32 + day. For example, year 10, month 3,
                    // day 7 gives 4160 + 96 + 7 = 4263.
                    uint iYear = System.Convert.ToUInt32(TimeNow.ToString("yyyy")) * 416;
                    uint iMonth = System.Convert.ToUInt32(TimeNow.ToString("MM")) * 32;
                    uint iDay = System.Convert.ToUInt32(TimeNow.ToString("dd"));

                    iDay = iDay + iYear + iMonth;
                    ALVIVEXPlayerPrefs.instance.SetInt32(0, 2 + i - 1, iDay);
                    ALVIVEXPlayerPrefs.instance.Save(0);
                }



                // A mode of 0 or less shows "Normal" and leaves the text color unset here; any
                // positive mode shows a red "Hard".
                if (MyInfo.instance.GetPlayMode((byte)i) <= 0)
                    m_ModeText[i-1].Text = "Normal";
                else
                {
                    m_ModeText[i-1].Color = Color.red;
                    m_ModeText[i-1].Text = "Hard";
                }



                // Reverses the packing on the stored value: 4263 / 416 = 10 leaves 103, 103 / 32 =
                // 3 leaves 7, and 7 % 32 = 7, giving year 10, month 3, day 7.
                uint iYear1 = playtime / 416;
                playtime -= iYear1 * 416;

                uint iMonth1 = playtime / 32; 
                playtime -= iMonth1 * 32;

                uint iDay1 = playtime % 32; 

                
                string Date;
                // English shows month/day/year; every other language shows year/month/day.
                if(Settings.instance._lenguage == Ralratia.Lengauge.ENG)
                    Date = iMonth1 + "/" + iDay1 + "/" + iYear1;
                else
                    Date = iYear1 + "/" + iMonth1 + "/" + iDay1;


                 m_InfoText[i-1].Color = Color.black;
                 m_InfoText[i-1].Text = Date;

            }
            i++;

        }

        // Only the first matching startup job runs, in this order: first-run user info, pending
        // purchase, missing user ID, then messages. If none match, the menu is unlocked at once.
        if(PlayerPrefs.GetInt("GetUserInfo") <= 0)
        {
            PlayerPrefs.SetInt("GetUserInfo",1);

            Button_Back.SetActiveRecursively(false);
            // The object array gives the process to run first, followed by its arguments; the two
            // delegates are the success and failure callbacks.
            NetworkManager.instance.CreateConnect(RecieveDone, ErrorDone, new object[] {NetworkProcess.InitUserInfo});
            CreateConnectPopup(StringManager.instance.GetString(StringNum.Request_UserInfo));
        }
        else if(ALVIVEXPlayerPrefs.instance._iapSave._send_buy_seq > 0)
        {
            // The Android vendor sends BuyItemGB with only the sequence number; every other vendor
            // sends RegBuyItemAndroid with the stored result and error codes.
            if(Settings.instance._vendor == Vendor.Android)
            {
                Button_Back.SetActiveRecursively(false);
                NetworkManager.instance.CreateConnect(RecieveDone, ErrorDone, new object[] {NetworkProcess.BuyItemGB, (int)ALVIVEXPlayerPrefs.instance._iapSave._send_buy_seq});
            }
            else
            {
                Button_Back.SetActiveRecursively(false);
                NetworkManager.instance.CreateConnect(RecieveDone, ErrorDone, new object[] {NetworkProcess.RegBuyItemAndroid, (int)ALVIVEXPlayerPrefs.instance._iapSave._send_buy_seq, ALVIVEXPlayerPrefs.instance._iapSave._send_buy_result, (int)ALVIVEXPlayerPrefs.instance._iapSave._send_error_code, (int)ALVIVEXPlayerPrefs.instance._iapSave._send_sub_error_code});
            }
            CreateConnectPopup(StringManager.instance.GetString(StringNum.Success_ItemBuy));
        }
        else if(MyInfo.instance.UserID == null || MyInfo.instance.UserID == string.Empty)
        {
            // No ID is stored yet, so the ID input popup opens; Update validates what is typed
            // once it closes.
            InputPopup = Instantiate(Popup_Input_Prefab) as GameObject; 
            InputPopup.GetComponentInChildren<Popup_Global>().SetPopup(StringManager.instance.GetString(StringNum.Head_Input_ID),StringManager.instance.GetString(StringNum.Input_ID),Popup_Type.Yes);
            SetPopupTransform(InputPopup);
        }
        else if(PlayerPrefs.GetInt("GetMessage") <= 0)
        {
            PlayerPrefs.GetInt("SetMessage",1);
            // Requests server messages behind a connect popup with a blank body.
            NetworkManager.instance.CreateConnect(RecieveDone, ErrorDone, new object[] {NetworkProcess.Message});
            CreateConnectPopup(" ");
        }
        else
        {
            // No startup job is needed, so the backdrop is hidden and input is unlocked.
            m_BGPopup.active = false;
            InputManager.instance.Locked = false;
        }

        // With cheats on, each toggle shows state 0 when its CheatData flag is true and state 1
        // when it is false.
        if(Settings.instance.Cheat == false)
        {
            Gold.SetActiveRecursively(false);
            Enchant.SetActiveRecursively(false);
            Level.SetActiveRecursively(false);
            Clear.SetActiveRecursively(false);
            Oneshot.SetActiveRecursively(false);
            Unheatable.SetActiveRecursively(false);

        }
        else
        {
            Enchant.GetComponent<UIStateToggleBtn>().SetState((Settings.instance.CheatData.Enchant == false) ? 1 : 0);
            Level.GetComponent<UIStateToggleBtn>().SetState((Settings.instance.CheatData.Level == false) ? 1 : 0);
            Clear.GetComponent<UIStateToggleBtn>().SetState((Settings.instance.CheatData.Clear == false) ? 1 : 0);
            Oneshot.GetComponent<UIStateToggleBtn>().SetState((Settings.instance.CheatData.Oneshot == false) ? 1 : 0);
            Unheatable.GetComponent<UIStateToggleBtn>().SetState((Settings.instance.CheatData.UnHeatable == false) ? 1 : 0);
        }

        // The same banner id is hidden in OnDestroy.
        RalratiaADBinding.showNewsBanner(1756);
        BGMManager.instance.Play((int)BGMList.BGM_Menu,true);
	}

    /// <summary>
    /// Hides the banner shown in Start when this menu object is destroyed.
    /// </summary>
    void OnDestroy()
    {
        RalratiaADBinding.hideNewsBanner(1756);    
    }
	
	// Update is called once per frame
	void Update ()
    {

        // The hacking popup blocks every other step. Once it is dismissed the game exits, so this
        // popup is never destroyed here.
        if(HackingPopup != null)
        {
            if(HackingPopup.GetComponentInChildren<Popup_Global>().Delete)
            {
                RalratiaADBinding.GameExit();
            }
            return;
        }

        // Runs the iOS InitUserInfo failure deferred by ErrorDone: it removes the connect popup
        // and, when _ack is -1, shows the network exit popup.
        if(isNetworkExit)
        {
            isNetworkExit = false;
            Destroy(ConnectPopup);
            Button_Back.SetActiveRecursively(true);
            ConnectPopup = null;
            m_BGPopup.active = false;

            if(NetworkManager.instance._ack == -1)
            {
                CreateNetworkExitPopup();
            }

            return;
        }


        // A request is in flight; nothing else runs until RecieveDone or ErrorDone removes the
        // connect popup.
        if(ConnectPopup != null)
            return;


        // A purchase stored while idle is credited to Gold at once and then reported. If the
        // report fails with a nonzero stored result, ErrorDone subtracts the gold again.
        if(ALVIVEXPlayerPrefs.instance._iapSave._send_buy_seq > 0)
        {
            MyInfo.instance.Gold += ALVIVEXPlayerPrefs.instance._iapSave._gold;
            Button_Back.SetActiveRecursively(false);
            NetworkManager.instance.CreateConnect(RecieveDone, ErrorDone, new object[] {NetworkProcess.RegBuyItemAndroid, (int)ALVIVEXPlayerPrefs.instance._iapSave._send_buy_seq, ALVIVEXPlayerPrefs.instance._iapSave._send_buy_result, (int)ALVIVEXPlayerPrefs.instance._iapSave._send_error_code, (int)ALVIVEXPlayerPrefs.instance._iapSave._send_sub_error_code});
            CreateConnectPopup(StringManager.instance.GetString(StringNum.Success_ItemBuy));
            return;
        }


        // A Result of 0 means the player confirmed the exit; any other answer unlocks input.
        // Either way the popup is then destroyed.
        if(ExitPopup != null)
        {
            if(ExitPopup.GetComponentInChildren<Popup_Global>().Delete)
            {

                if(ExitPopup.GetComponentInChildren<Popup_Global>().Result == 0)
                {
                    RalratiaADBinding.GameExit();
                }
                else
                    InputManager.instance.Locked = false;


                Destroy(ExitPopup);
                ExitPopup = null;
            }

            return;
        }



        // The Android back key acts only while the back button is active and no delete or
        // empty-slot confirmation is open, and it is ignored while the settings frame shows its
        // own popup.
        if( 
            Settings.instance._vendor == Vendor.Android && 
            Button_Back.active == true &&
            m_DelPopupOBJ == null &&
            m_EmptySlotPopupOBJ == null && 
            Input.GetKeyUp(KeyCode.Escape))
        {
            if(!GetComponentInChildren<SettingUI>().IsPopup)
                MenuButtonEvent();

            return;
        }


        // If every input, connect, error and exception popup is closed and the ID is still empty,
        // the ID prompt reopens.
        if(InputPopup == null && ConnectPopup == null && InputErrorPopup == null && NetErrorPopup == null && ExcptionPopup == null)
        {
            if(MyInfo.instance.UserID == null || MyInfo.instance.UserID == string.Empty)
            {
                m_BGPopup.active = true;
                InputManager.instance.Locked = true;
                InputPopup = Instantiate(Popup_Input_Prefab) as GameObject; 
                InputPopup.GetComponentInChildren<Popup_Global>().SetPopup(StringManager.instance.GetString(StringNum.Head_Input_ID),StringManager.instance.GetString(StringNum.Input_ID),Popup_Type.Yes);
                SetPopupTransform(InputPopup);
                return;
            }
        }

        if(InputErrorPopup != null)
        {
            if(InputErrorPopup.GetComponentInChildren<Popup_Global>().Delete)
            {

                // The text is copied before the input popup is replaced, then written to both the
                // label and the text field of the new popup.
                string temp = Inputstring;

                if(InputPopup != null)
                {
                    Destroy(InputPopup);
                    InputPopup = null;
                }

                InputPopup = Instantiate(Popup_Input_Prefab) as GameObject; 
                InputPopup.GetComponentInChildren<Popup_Global>().SetPopup(StringManager.instance.GetString(StringNum.Head_Input_ID),StringManager.instance.GetString(StringNum.Input_ID),Popup_Type.Yes);
                InputPopup.GetComponentInChildren<Popup_Input>().InputText.Text = temp;
                InputPopup.GetComponentInChildren<Popup_Input>().TextField.Text = temp;
                SetPopupTransform(InputPopup);

                
                Destroy(InputErrorPopup);
                InputErrorPopup = null;
            }

            return;
        }


        if(InputPopup != null)
        {
            if(InputPopup.GetComponentInChildren<Popup_Global>().Delete)
            {
                // Checks run in order: banned words, then spaces, then a length over 12. For
                // example, "ab cd" fails the space check, and a 13-character ID fails the length
                // check. Only input that passes all three is sent as CreateUserID.
                Inputstring = InputPopup.GetComponentInChildren<Popup_Input>().InputText.Text;

                // This branch returns before the input popup is destroyed, so the error-popup
                // branch on a later frame destroys and rebuilds it.
                if(InputPopup.GetComponentInChildren<Popup_Input>().IsContainWrongWord(Inputstring))
                {
                    InputErrorPopup = Instantiate(Popup_Global_Prefab) as GameObject;
                    InputErrorPopup.GetComponentInChildren<Popup_Global>().SetPopup(StringManager.instance.GetString(StringNum.Head_Input_Error),StringManager.instance.GetString(StringNum.Input_Error),Popup_Type.Yes);


                    //Popup Create Begin.
                    InputErrorPopup.transform.parent = transform;
                    InputErrorPopup.transform.localScale = Vector3.one;
                    InputErrorPopup.transform.localPosition = new Vector3(0,0,-60);
                    //Popup Create End.

                    m_BGPopup.active = true;
                    return;
                }
                else if(Inputstring.Contains(" "))
                {
                    InputErrorPopup = Instantiate(Popup_Global_Prefab) as GameObject;
                    InputErrorPopup.GetComponentInChildren<Popup_Global>().SetPopup(StringManager.instance.GetString(StringNum.Head_Input_Error),StringManager.instance.GetString(StringNum.Input_Error),Popup_Type.Yes);
                    SetPopupTransform(InputErrorPopup);
                }
                else if(Inputstring.Length > 12)
                {
                    InputErrorPopup = Instantiate(Popup_Global_Prefab) as GameObject;
                    InputErrorPopup.GetComponentInChildren<Popup_Global>().SetPopup(StringManager.instance.GetString(StringNum.Head_Input_Error),StringManager.instance.GetString(StringNum.ID_Length_Over),Popup_Type.Yes);
                    SetPopupTransform(InputErrorPopup);
                }
                else
                {
                    Button_Back.SetActiveRecursively(false);
                    NetworkManager.instance.CreateConnect(RecieveDone, ErrorDone, new object[] {NetworkProcess.CreateUserID,Inputstring});
                    CreateConnectPopup(" ");
                }
                Destroy(InputPopup);
                InputPopup = null;
            }

            return;
        }

        if(NetErrorPopup != null)
        {
            if(NetErrorPopup.GetComponentInChildren<Popup_Global>().Delete)
            {
                // If an ID-creation request failed, the stored ID is cleared and the prompt
                // reopens so the player can try another ID.
                if(NetworkManager.instance._lastProcess == NetworkProcess.CreateUserID || 
                    NetworkManager.instance._lastProcess == NetworkProcess.FailCreateUserID || 
                    NetworkManager.instance._lastProcess == NetworkProcess.RequsetCreateUserID)
                {
                    MyInfo.instance.UserID = string.Empty;

                    InputPopup = Instantiate(Popup_Input_Prefab) as GameObject; 
                    InputPopup.GetComponentInChildren<Popup_Global>().SetPopup(StringManager.instance.GetString(StringNum.Head_Input_ID),StringManager.instance.GetString(StringNum.Input_ID),Popup_Type.Yes);
                    SetPopupTransform(InputPopup);
                }

                Destroy(NetErrorPopup);
                NetErrorPopup = null;
            }

            return;
        }

        // Exception popups only need to be removed here; the exit flag given to Popup_Exception
        // decides anything further.
        if(ExcptionPopup != null)
        {
            if(ExcptionPopup.GetComponentInChildren<Popup_Global>().Delete)
            {                    
                Destroy(ExcptionPopup);
                ExcptionPopup = null;
            }

            return;
        }

        // Closing the server message is the step that unlocks the menu after a message fetch.
        if(MessagePopup != null)
        {
            if(MessagePopup.GetComponentInChildren<Popup_Global>().Delete)
            {
                Destroy(MessagePopup);
                MessagePopup = null;
                InputManager.instance.Locked = false;
                m_BGPopup.active = false;
            }

            return;
        }

        // The pref is set first so messages are fetched at most once. The request is sent only
        // when the connect info reports a positive message count.
        if(PlayerPrefs.GetInt("GetMessage") <= 0)
        {
            PlayerPrefs.SetInt("GetMessage",1);
            if (NetworkManager.instance._connectInfo._message > 0)
            {
                InputManager.instance.Locked = true;
                NetworkManager.instance.CreateConnect(RecieveDone, ErrorDone, new object[] {NetworkProcess.Message});
                CreateConnectPopup(" ");
            }

            return;
        }


        if(m_DelPopupOBJ != null)
        {
            // Result 0 confirms the delete; either answer restores the back button and backdrop.
            if(m_DelPopupOBJ.GetComponentInChildren<Popup_Global>().Delete)
            {
                if(m_DelPopupOBJ.GetComponentInChildren<Popup_Global>().Result == 0)
                {
                    DeleteSlot();
                }
                Button_Back.SetActiveRecursively(true);
                m_BGPopup.active = false;
                Destroy(m_DelPopupOBJ);
                m_DelPopupOBJ = null;
            }

            return;
        }

        if(m_EmptySlotPopupOBJ != null)
        {
            if(m_EmptySlotPopupOBJ.GetComponentInChildren<Popup_Global>().Delete)
            {
                // Confirming opens the empty slot as a new game; cancelling clears the selection
                // and restores the back button.
                if(m_EmptySlotPopupOBJ.GetComponentInChildren<Popup_Global>().Result == 0)
                {
                    SelectEmptySlot();
                }
                else
                {
                    Button_Back.SetActiveRecursively(true);
                    m_iSelSlot = -1;
                }
                m_BGPopup.active = false;
                Destroy(m_EmptySlotPopupOBJ);
                m_EmptySlotPopupOBJ = null;
            }
            return;
        }
        


        // Idle state once every popup is closed: the backdrop hides unless an option frame is in
        // front, the back button returns, and input unlocks. This runs on every idle frame.
        if(!Option)
        {
            if(m_BGPopup.active)
                m_BGPopup.active = false;
        }


        if(Button_Back.active == false)
        {
            Button_Back.SetActiveRecursively(true);
        }

        if(InputManager.instance.Locked)
        {
            InputManager.instance.Locked = false;
        }


	}

    /// <summary>
    /// Resets the labels of slots that have no save file and leaves filled slots unchanged. It is
    /// called when returning to the slot frame.
    /// </summary>
    void InitSlot()
    {
        int	i = 1;
        foreach (GameObject obj in m_SlotList)
        {
            if (!MyInfo.instance.IsFileExist((byte)i))
            {
                string name = "SLOT."+i;
                m_ModeText[i-1].Color = Color.white;
                m_ModeText[i-1].Text = name;
                m_InfoText[i-1].Color = Color.red;
                m_InfoText[i-1].Text = "EMPTY";

                m_DeleteButton[i - 1].gameObject.SetActiveRecursively(false);
            }


            i++;

        }

    }

    /// <summary>
    /// Places the popup itself at z -50 without showing the backdrop; Update handles the answer and
    /// unlocks input.
    /// </summary>
    public void CreateExitPopup()
    {
        SFXManager.instance.PlaySound((int)SFXList.SFX_Cancel);
        ExitPopup = Instantiate(Popup_Exit_Prefab) as GameObject; 
        ExitPopup.GetComponentInChildren<Popup_Global>().SetPopup(StringManager.instance.GetString(StringNum.Head_Notice),StringManager.instance.GetString(StringNum.Select_Exit),Popup_Type.SELECT);

        //Popup Create Begin.
        ExitPopup.transform.parent = transform;
        ExitPopup.transform.localScale = new Vector3(1,1,1);
        ExitPopup.transform.localPosition = new Vector3(0,0,-50);
        //Popup Create End.

        InputManager.instance.Locked = true;
    }

    /// <summary>
    /// While ConnectPopup is non-null, Update stops at its early return, so this must be paired
    /// with a CreateConnect whose callback removes the popup.
    /// </summary>
    void CreateConnectPopup(string body)
    {
        Button_Back.SetActiveRecursively(false);
        ConnectPopup = Instantiate(Popup_Connect_Prefab) as GameObject;
        ConnectPopup.GetComponentInChildren<Popup_Connect>().SetPopup(body);
        SetPopupTransform(ConnectPopup);
    }

    /// <summary>
    /// Built from the exception prefab but read through Popup_Global by Update, which exits the
    /// game once it is dismissed.
    /// </summary>
    void CreateHackingPopup()
    {
        HackingPopup = Instantiate(Popup_Excption_Prefab) as GameObject; 
        HackingPopup.GetComponentInChildren<Popup_Global>().SetPopup(StringManager.instance.GetString(StringNum.Head_Notice),StringManager.instance.GetString(StringNum.Hacking_User),Popup_Type.Yes);
        SetPopupTransform(HackingPopup);
    }

    /// <summary>
    /// Update clears it, and reopens the ID prompt when the failed process was ID creation.
    /// </summary>
    void CreateNetErrortPopup(string errormassage)
    {
        NetErrorPopup = Instantiate(Popup_Global_Prefab) as GameObject; 
        NetErrorPopup.GetComponentInChildren<Popup_Global>().SetPopup(StringManager.instance.GetString(StringNum.Head_NetError),errormassage,Popup_Type.Yes);
        SetPopupTransform(NetErrorPopup);
    }

    /// <summary>
    /// The exit flag is passed through to Popup_Exception with the message.
    /// </summary>
    void CreateExceptiionPopup(string errormassage, bool exit)
    {
        ExcptionPopup = Instantiate(Popup_Excption_Prefab) as GameObject; 
        ExcptionPopup.GetComponentInChildren<Popup_Exception>().SetPopup(StringManager.instance.GetString(StringNum.Head_NetError),errormassage,Popup_Type.Yes,exit);
        SetPopupTransform(ExcptionPopup);
    }

    void CreateMessagePopup(string massage)
    {
        MessagePopup = Instantiate(Popup_Global_Prefab) as GameObject; 
        MessagePopup.GetComponentInChildren<Popup_Global>().SetPopup(StringManager.instance.GetString(StringNum.Head_Noty),massage,Popup_Type.Yes);
        SetPopupTransform(MessagePopup);
    }

    /// <summary>
    /// Built only when no network exit popup exists yet, so calling it repeatedly makes at most one
    /// popup.
    /// </summary>
    void CreateNetworkExitPopup()
    {
        if(NetworkExitPopup == null)
        {
            NetworkExitPopup = Instantiate(Popup_Global_Prefab) as GameObject; 
            string TempHead = StringManager.instance.GetString(StringNum.Network_Exit_Head); 
            string TempBody = StringManager.instance.GetString(StringNum.Network_Exit_Body);
            Debug.Log("strHead : " + TempHead);
            Debug.Log("strBody : " + TempBody);
            NetworkExitPopup.GetComponentInChildren<Popup_Global>().SetPopup(TempHead,TempBody,Popup_Type.Yes);
            NetworkExitPopup.GetComponentInChildren<Popup_Global>().SetPopup( StringManager.instance.GetString(StringNum.Network_Exit_Head),
                                                                            StringManager.instance.GetString(StringNum.Network_Exit_Body),
                                                                            Popup_Type.Yes);
            Button_Back.SetActiveRecursively(false);
            SetPopupTransform(NetworkExitPopup);
        }
    }

    /// <summary>
    /// Parents the popup to this menu at unit scale and z -50, and shows the backdrop behind it.
    /// </summary>
    void SetPopupTransform(GameObject popup)
    {
        m_BGPopup.active = true;
        popup.transform.parent = transform;
        popup.transform.localScale = new Vector3(1, 1, 1);
        popup.transform.localPosition = new Vector3(0, 0, -50);
    }

    /// <summary>
    /// The slot number comes from the first two characters of the tapped object's name, so "03Slot"
    /// gives 3. A name that does not start with two digits makes int.Parse throw.
    /// </summary>
    void SlotButtonEvent( ref POINTER_INFO ptr )
    {
        if(ptr.evt == POINTER_INFO.INPUT_EVENT.TAP)
        {

            
            SFXManager.instance.PlaySound((int)SFXList.SFX_Select);
            m_iSelSlot = int.Parse( ptr.targetObj.name.Substring(0,2) );

            // An empty slot asks for confirmation first, which Update handles. A filled slot
            // stores "SelectSlot" and loads the Main scene right away.
            if(MyInfo.instance.IsFileExist((byte)m_iSelSlot) == false)
            {
                string strMessage = StringManager.instance.GetString(StringNum.Slot_Select);
                
                m_EmptySlotPopupOBJ = Instantiate(Popup_Global_Prefab) as GameObject; 
                m_EmptySlotPopupOBJ.GetComponentInChildren<Popup_Global>().SetPopup(StringManager.instance.GetString(StringNum.Head_Notice),strMessage,Popup_Type.SELECT);
                SetPopupTransform(m_EmptySlotPopupOBJ);
                Button_Back.SetActiveRecursively(false);
            }
            else
            {
                PlayerPrefs.SetInt("SelectSlot",m_iSelSlot);
                Button_Back.SetActiveRecursively(false);
                Ralratia.Utils.LoadLevelAsync("Main");
            }
        }
    }

    /// <summary>
    /// Reads the slot number from characters 15 and 16 of the button's name, so the name must be at
    /// least 17 characters long. The delete then waits for confirmation in Update.
    /// </summary>
    void DeleteButtonEvent( ref POINTER_INFO ptr )
    {
        if(ptr.evt == POINTER_INFO.INPUT_EVENT.TAP)
        {
            m_iDelSlot = int.Parse( ptr.targetObj.name.Substring(15,2) );

            string Delete = StringManager.instance.GetString(StringNum.GameDel_Info);
            m_DelPopupOBJ = Instantiate(Popup_Global_Prefab) as GameObject; 
            m_DelPopupOBJ.GetComponentInChildren<Popup_Global>().SetPopup(StringManager.instance.GetString(StringNum.GameDel_Title),Delete,Popup_Type.SELECT);
            SetPopupTransform(m_DelPopupOBJ);
            Button_Back.SetActiveRecursively(false);
        
            SFXManager.instance.PlaySound((int)SFXList.SFX_Move);
        }
    }

    /// <summary>
    /// Clears the save through MyInfo.InitSlot and resets that slot's labels. m_iDelSlot must lie
    /// between 1 and the slot count, and is reset to -1 afterwards.
    /// </summary>
    void DeleteSlot()
    {
        MyInfo.instance.InitSlot((byte)m_iDelSlot);
        string name = "SLOT." + m_iDelSlot;
        m_ModeText[m_iDelSlot - 1].Color = Color.white;
        m_ModeText[m_iDelSlot - 1].Text = name;
        m_InfoText[m_iDelSlot - 1].Color = Color.red;
        m_InfoText[m_iDelSlot - 1].Text = "EMPTY";

        m_DeleteButton[m_iDelSlot - 1].gameObject.SetActiveRecursively(false);
        m_iDelSlot = -1;
    }

    /// <summary>
    /// Stores the chosen empty slot as "SelectSlot" for the Main scene and starts loading it.
    /// </summary>
    void SelectEmptySlot()
    {
        PlayerPrefs.SetInt("SelectSlot",m_iSelSlot);
        Button_Back.SetActiveRecursively(false);
        Ralratia.Utils.LoadLevelAsync("Main");
    }

    /// <summary>
    /// Brings the tip frame to z 0, pushes the other frames to 500, and sets the header to state 1.
    /// </summary>
    void TipButtonEvent()
    {
        Vector3 newVec = m_SelectSlotFrame.transform.localPosition;
        newVec.z = 500.0f;
        m_SelectSlotFrame.transform.localPosition = newVec;
        newVec = m_SettingFrame.transform.localPosition;
        newVec.z = 500.0f;
        m_SettingFrame.transform.localPosition = newVec;
        newVec = m_TipFrame.transform.localPosition;
        newVec.z = 0.0f;
        m_TipFrame.transform.localPosition = newVec;
        newVec = m_DataFrame.transform.localPosition;
        newVec.z = 500.0f;
        m_DataFrame.transform.localPosition = newVec;
        newVec = m_AboutFrame.transform.localPosition;
        newVec.z = 500.0f;
        m_AboutFrame.transform.localPosition = newVec;
        
        m_Title.animation.Play("TitleChange");
        m_Title.SetState(1);
        Option = true;
        SFXManager.instance.PlaySound((int)SFXList.SFX_Move);
    }

    /// <summary>
    /// Same frame switch as the tip button, with the about frame in front and header state 3.
    /// </summary>
    void AboutButtonEvent()
    {
        Vector3 newVec = m_SelectSlotFrame.transform.localPosition;
        newVec.z = 500.0f;
        m_SelectSlotFrame.transform.localPosition = newVec;
        newVec = m_SettingFrame.transform.localPosition;
        newVec.z = 500.0f;
        m_SettingFrame.transform.localPosition = newVec;
        newVec = m_TipFrame.transform.localPosition;
        newVec.z = 500.0f;
        m_TipFrame.transform.localPosition = newVec;
        newVec = m_DataFrame.transform.localPosition;
        newVec.z = 500.0f;
        m_DataFrame.transform.localPosition = newVec;
        newVec = m_AboutFrame.transform.localPosition;
        newVec.z = 0.0f;
        m_AboutFrame.transform.localPosition = newVec;
        
        m_Title.animation.Play("TitleChange");
        m_Title.SetState(3);
        Option = true;
        SFXManager.instance.PlaySound((int)SFXList.SFX_Move);
    }

    /// <summary>
    /// Same frame switch with the settings frame in front and header state 2. It also pauses the
    /// menu music, which MenuButtonEvent resumes.
    /// </summary>
    void SettingButtonEvent()
    {
        Vector3 newVec = m_SelectSlotFrame.transform.localPosition;
        newVec.z = 500.0f;
        m_SelectSlotFrame.transform.localPosition = newVec;
        newVec = m_TipFrame.transform.localPosition;
        newVec.z = 500.0f;
        m_TipFrame.transform.localPosition = newVec;
        newVec = m_SettingFrame.transform.localPosition;
        newVec.z = 0.0f;
        m_SettingFrame.transform.localPosition = newVec;
        newVec = m_DataFrame.transform.localPosition;
        newVec.z = 500.0f;
        m_DataFrame.transform.localPosition = newVec;
        newVec = m_AboutFrame.transform.localPosition;
        newVec.z = 500.0f;
        m_AboutFrame.transform.localPosition = newVec;
        
        m_Title.animation.Play("TitleChange");
        m_Title.SetState(2);
        Option = true;
        SFXManager.instance.PlaySound((int)SFXList.SFX_Move);
        BGMManager.instance.Pause();
    }


    /// <summary>
    /// On the slot frame this leaves for the Title scene. From any option frame it brings the slot
    /// frame back, refreshes empty slots, and resumes the music paused by the settings frame.
    /// </summary>
    void MenuButtonEvent()
    {
        if(!Option)
        {
            SFXManager.instance.PlaySound((int)SFXList.SFX_Move);
            BGMManager.instance.Stop();
            Ralratia.Utils.LoadLevelAsync("Title");
        }
        else
        {
            Vector3 newVec = m_SelectSlotFrame.transform.localPosition;
            newVec.z = 0.0f;
            m_SelectSlotFrame.transform.localPosition = newVec;
            newVec = m_SettingFrame.transform.localPosition;
            newVec.z = 500.0f;
            m_SettingFrame.transform.localPosition = newVec;
            newVec = m_TipFrame.transform.localPosition;
            newVec.z = 500.0f;
            m_TipFrame.transform.localPosition = newVec;
            newVec = m_DataFrame.transform.localPosition;
            newVec.z = 500.0f;
            m_DataFrame.transform.localPosition = newVec;
            newVec = m_AboutFrame.transform.localPosition;
            newVec.z = 500.0f;
            m_AboutFrame.transform.localPosition = newVec;     
            
            m_Title.animation.Play("TitleChange");
            m_Title.SetState(0);         
            Option = false;
            InitSlot();
            BGMManager.instance.Stop();
            SFXManager.instance.PlaySound((int)SFXList.SFX_Move);
            BGMManager.instance.Continue();
        }
    }

    /// <summary>
    /// Same frame switch with the data frame in front and header state 4; unlike the other buttons,
    /// no sound plays.
    /// </summary>
    void DataBackupButtonEvent()
    {

        Vector3 newVec = m_SelectSlotFrame.transform.localPosition;
        newVec.z = 500.0f;
        m_SelectSlotFrame.transform.localPosition = newVec;
        newVec = m_SettingFrame.transform.localPosition;
        newVec.z = 500.0f;
        m_SettingFrame.transform.localPosition = newVec;
        newVec = m_TipFrame.transform.localPosition;
        newVec.z = 500.0f;
        m_TipFrame.transform.localPosition = newVec;
        newVec = m_DataFrame.transform.localPosition;
        newVec.z = 0.0f;
        m_DataFrame.transform.localPosition = newVec;
        newVec = m_AboutFrame.transform.localPosition;
        newVec.z = 500.0f;
        m_AboutFrame.transform.localPosition = newVec;  
        
        m_Title.animation.Play("TitleChange");
        m_Title.SetState(4);
        Option = true;
    }

    void PlayInfoUpdateButtonEvent()
    {

    }

	/// <summary>
	/// Success callback for every CreateConnect made here. It branches on _lastProcess, then always
	/// unlocks input, removes the connect popup and restores the back button.
	/// </summary>
	public void RecieveDone ()
	{
		

        if(NetworkManager.instance._lastProcess == NetworkProcess.InitUserInfo)
        {
            Button_Back.SetActiveRecursively(true);

            // Cash is stored in integer entry 1 and the user ID in string entry 0, then both are
            // saved together.
            MyInfo.instance._cash = (uint)NetworkManager.instance._connectInfo._cash;
            ALVIVEXPlayerPrefs.instance.SetInt32(0, 1, MyInfo.instance._cash);
            
            MyInfo.instance._userID = NetworkManager.instance._connectInfo._userID;
            ALVIVEXPlayerPrefs.instance.SetString(0, 0, MyInfo.instance._userID);
                    
            ALVIVEXPlayerPrefs.instance.Save(0);
            m_BGPopup.active = false;
        }
        else if(NetworkManager.instance._lastProcess == NetworkProcess.RegBuyItemAndroid)
        {
            // Only a nonzero purchase result is recorded as the last sequence, in integer entry 6.
            if(ALVIVEXPlayerPrefs.instance._iapSave._send_buy_result != 0)
            {
                MyInfo.instance._last_buy_seq = ALVIVEXPlayerPrefs.instance._iapSave._send_buy_seq;
                ALVIVEXPlayerPrefs.instance.SetInt32(0, 6, MyInfo.instance._last_buy_seq);
            }

            // The gold amount is read before the pending record is cleared, so that temp still
            // decides which branch follows.
            int temp = (int)ALVIVEXPlayerPrefs.instance._iapSave._gold;

            // Clearing the sequence and saving stops Update from sending the same purchase again.
            ALVIVEXPlayerPrefs.instance._iapSave._send_buy_seq = 0;
            ALVIVEXPlayerPrefs.instance._iapSave._gold = 0;
            ALVIVEXPlayerPrefs.instance.IapSave();

            Debug.Log(temp);

            // A positive stored gold amount counts as a gold purchase; otherwise the cash balance
            // is taken from the server and counted as a cash purchase.
            if(temp > 0)
            {
                
                MyInfo.instance.Gold += ALVIVEXPlayerPrefs.instance._iapSave._gold;
                StatisticsInfo.instance.Get_Gold_Buy((int)ALVIVEXPlayerPrefs.instance._iapSave._gold);
            }
            else
            {
                MyInfo.instance.Cash = (uint)NetworkManager.instance._cashInfo;
                StatisticsInfo.instance.Get_Cash_Buy(NetworkManager.instance._useCashVal);
            }
        }
        else if(NetworkManager.instance._lastProcess == NetworkProcess.CreateUserID ||
                NetworkManager.instance._lastProcess == NetworkProcess.RequsetCreateUserID)
        {
            Button_Back.SetActiveRecursively(true);
            MyInfo.instance.UserID = NetworkManager.instance._userID;
            m_BGPopup.active = false;
        }
        else if(NetworkManager.instance._lastProcess == NetworkProcess.Message)
        {
            // The message popup stays open after the connect popup closes; Update closes it and
            // then unlocks the menu.
            CreateMessagePopup(NetworkManager.instance._message);
        }


		InputManager.instance.Locked = false;
		Destroy(ConnectPopup);
		ConnectPopup = null;

		Button_Back.SetActiveRecursively(true);
	}

	/// <summary>
	/// Failure callback; the first matching case returns early, and the other processes fall
	/// through to the popups at the end.
	/// </summary>
	public void ErrorDone ()
	{
        if(NetworkManager.instance._lastProcess == NetworkProcess.RegBuyItemAndroid)
        {
            // With a nonzero result, the gold credited by Update is subtracted and the stored
            // amount and result are cleared. _send_buy_seq stays set, so the next idle Update
            // sends the report again.
            if(ALVIVEXPlayerPrefs.instance._iapSave._send_buy_result != 0)
            {
                MyInfo.instance.Gold -= ALVIVEXPlayerPrefs.instance._iapSave._gold;
                ALVIVEXPlayerPrefs.instance._iapSave._gold = 0;
                ALVIVEXPlayerPrefs.instance._iapSave._send_buy_result = 0;
                ALVIVEXPlayerPrefs.instance.IapSave();
            }

            Destroy(ConnectPopup);
            ConnectPopup = null;
            Button_Back.SetActiveRecursively(true);
            m_BGPopup.active = false;

            return;
        }

        //------------------------ 초기 ID 발급이 실패 됬을 경우 처리 ------------------------
        if(NetworkManager.instance._lastProcess == NetworkProcess.InitUserInfo)
        {
            // On iOS the failure is handled on the next Update through isNetworkExit; every other
            // vendor just closes the connect popup.
            if(Settings.instance._vendor == Vendor.iOS)
            {
                Debug.Log("************* [Unity] Error : NetworkProcess.InitUserInfo ");
                isNetworkExit = true;
            }
            else
            {
                Destroy(ConnectPopup);
                Button_Back.SetActiveRecursively(true);
                ConnectPopup = null;
                m_BGPopup.active = false;
            }

            return;
        }


        if(NetworkManager.instance._lastProcess == NetworkProcess.CreateUserID ||
            NetworkManager.instance._lastProcess == NetworkProcess.RequsetCreateUserID)
        {
            Debug.Log(" Error : ");
            // An ID-creation error with an ID already stored closes quietly. With no ID, the code
            // falls through to the network error popup, whose dismissal reopens the prompt.
            if(MyInfo.instance.UserID != null && MyInfo.instance.UserID != string.Empty)
            {                
                Destroy(ConnectPopup);
                ConnectPopup = null;
                Button_Back.SetActiveRecursively(true);
                m_BGPopup.active = false;
                return;
            }
        }


        if(NetworkManager.instance._lastProcess == NetworkProcess.ExceptionMessage)
        {
            
            CreateExceptiionPopup(NetworkManager.instance.retMessage, NetworkManager.instance._exceptionExit);
        }
        else if(NetworkManager.instance._lastProcess == NetworkProcess.Message)
        {
            // A failed message fetch only hides the backdrop, without any popup.
            m_BGPopup.active = false;
        }
        else
        {
            CreateNetErrortPopup(NetworkManager.instance.retMessage);
        }

        Destroy(ConnectPopup);
        ConnectPopup = null;
	}

    /// <summary>
    /// Sets the time scale to 0 while the app is paused and, on resume, restores
    /// MyInfo.CurTimeScale and pauses the music.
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

    /// <summary>
    /// Adds 1,000,000 gold, but only when cheats are enabled.
    /// </summary>
    void Cheat_Gold()
    {
        if(Settings.instance.Cheat)
        {

            MyInfo.instance.Gold += 1000000;
        }
    }

    /// <summary>
    /// The toggle is switched once. With cheats on it is switched again, and the flag becomes true
    /// when that second call returns 0. Cheat_Level, Cheat_Clear, Cheat_Oneshot and
    /// Cheat_UnHeatable below follow the same pattern.
    /// </summary>
    void Cheat_Enchant()
    {
        Enchant.GetComponent<UIStateToggleBtn>().ToggleState();
        if(Settings.instance.Cheat)
        {
            Settings.instance.CheatData.Enchant = (Enchant.GetComponent<UIStateToggleBtn>().ToggleState() == 0) ? true:false;
        }
    }

    void Cheat_Level()
    {
        Level.GetComponent<UIStateToggleBtn>().ToggleState();
        if(Settings.instance.Cheat)
        {
            Settings.instance.CheatData.Level = (Level.GetComponent<UIStateToggleBtn>().ToggleState() == 0) ? true:false;
        }
    }

    void Cheat_Clear()
    {
        Clear.GetComponent<UIStateToggleBtn>().ToggleState();
        if(Settings.instance.Cheat)
        {
            Settings.instance.CheatData.Clear = (Clear.GetComponent<UIStateToggleBtn>().ToggleState() == 0) ? true:false;
        }
    }

    void Cheat_Oneshot()
    {
        Oneshot.GetComponent<UIStateToggleBtn>().ToggleState();
        if(Settings.instance.Cheat)
        {
            Settings.instance.CheatData.Oneshot = (Oneshot.GetComponent<UIStateToggleBtn>().ToggleState() == 0) ? true:false;
        }
    }

    void Cheat_UnHeatable()
    {
        Unheatable.GetComponent<UIStateToggleBtn>().ToggleState();
        if(Settings.instance.Cheat)
        {
            Settings.instance.CheatData.UnHeatable = (Unheatable.GetComponent<UIStateToggleBtn>().ToggleState() == 0) ? true:false;
        }
    }
}
