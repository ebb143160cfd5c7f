/*
 * Shows a popup for enchanting one party skill, with its name, current enchant bonus and the gold
 * and cash price of the next level. Gold enchants are paid and applied locally in GoldButton; cash
 * enchants go through NetworkManager, whose ReceiveDone or ErrorDone callback finishes or reports
 * the request. Either success path raises EnchantLv, saves, and starts the effect, and Enchant_End
 * then redraws the display and clears IsEffect, which blocks Yes and No in the meantime. Update
 * polls child popups each frame and tears each down once its Delete flag is set, sending DarkPopup
 * back to its resting depth.
 */
using UnityEngine;
using System.Collections.Generic;

public class Popup_PartySkill_Enchant : Popup_Global 
{
    public GameObject IconSlot = null;
	public GameObject Popup_Global_Prefab = null ;
	public GameObject Popup_Connect_Prefab = null ;
	public GameObject Popup_Excption_Prefab = null ;
    public GameObject DarkPopup = null;

    public GameObject Button_Cash;
    public GameObject Button_Gold;

    /// <summary>
    /// Skill icon created in SetPopup and destroyed in OnDestroy; it stays null until SetPopup
    /// runs.
    /// </summary>
    GameObject Icon = null;

    public SpriteText Name;
    public SpriteText Info;//강화 정보
    public SpriteNumber Cash_Number = null; // 버튼 캐쉬 가격
    public SpriteNumber Gold_Number = null; // 버튼 골드 가격

    public GameObject Effect = null ;
    public int SelType = 0;

    private GoldCash _GoldCash = null ;
	private GameObject	CashBuySelectPopup = null ;
	private GameObject	GoldBuySelectPopup = null ;
	private GameObject	ConnectPopup = null ;
	private GameObject	NetErrorPopup = null ;
	private GameObject	ExcptionPopup = null ;

	/// <summary>
	/// Skill being enchanted, stored by SetPopup; GoldButton and ReceiveDone raise its EnchantLv
	/// before saving.
	/// </summary>
	Ralratia.PartySkillInfo	Skillinfo;

    /// <summary>
    /// Set when an enchant succeeds and cleared only in Enchant_End; YesButton and NoButton ignore
    /// presses while it is true.
    /// </summary>
    private bool IsEffect = false ;

    public override void Awake()
    {
        base.Awake();
        // An object at this path with a GoldCash component must exist when Awake runs, since
        // Refresh and CreateIAPPopup are called through it later.
        _GoldCash = GameObject.Find("Gold&Cash/Gold&Cash").GetComponent<GoldCash>();

        Effect.SetActiveRecursively(false);
        IsEffect = false;
    }
    public override void Start()
    {
        base.Start();
        DarkPopup.transform.localScale = new Vector3(1.0f, 1.2f, 1.0f);
    }

    void OnDestroy()
    {
        Destroy(Icon);
        Icon = null ;
    }
	// Update is called once per frame
	void Update () 
	{
		// While a connect popup exists a request is pending, so nothing else is checked until
		// ReceiveDone or ErrorDone destroys it.
		if ( ConnectPopup != null )
		{
			return ;
		}

		// The error and exception popups each return early, so the buy prompts below are not
		// checked while either one is open.
		if ( NetErrorPopup != null )
		{
			if ( NetErrorPopup.GetComponentInChildren<Popup_Global>().Delete == true )
			{
				// z 5 is the backdrop's resting depth; SetPopupTransform moves it to -10 while a
				// child popup is shown.
				DarkPopup.transform.localPosition = new Vector3(0,0,5);
				Destroy( NetErrorPopup );
				NetErrorPopup = null ;
			}
			return ;
		}

		if ( ExcptionPopup != null )
		{
			if ( ExcptionPopup.GetComponentInChildren<Popup_Global>().Delete == true )
			{
				DarkPopup.transform.localPosition = new Vector3(0,0,5);
				Destroy( ExcptionPopup );
				ExcptionPopup = null ;
			}
			return ;
		}

        if ( GoldBuySelectPopup != null )
        {
            if (GoldBuySelectPopup.GetComponentInChildren<Popup_Global>().Delete == true)
            {
                // Only a YES answer opens the gold purchase popup; on any answer the prompt is
                // destroyed and input is unlocked.
                if ( GoldBuySelectPopup.GetComponentInChildren<Popup_Global>().Result == Ralratia.Popup_Result.YES )
                    _GoldCash.CreateIAPPopup(Ralratia.BuyPriceType.Gold);

                DarkPopup.transform.localPosition = new Vector3(0, 0, 5);
                Destroy(GoldBuySelectPopup);
                GoldBuySelectPopup = null;

                InputManager.instance.Locked = false;
            }
        }

        // Unlike the popups above, the gold and cash prompts do not return early, so both can be
        // resolved in the same frame.
        if (CashBuySelectPopup != null)
        {
            if (CashBuySelectPopup.GetComponentInChildren<Popup_Global>().Delete == true)
            {
                if ( CashBuySelectPopup.GetComponentInChildren<Popup_Global>().Result == Ralratia.Popup_Result.YES )
                    _GoldCash.CreateIAPPopup(Ralratia.BuyPriceType.Cash);

                DarkPopup.transform.localPosition = new Vector3(0, 0, 5);
                Destroy(CashBuySelectPopup);
                CashBuySelectPopup = null;

                InputManager.instance.Locked = false;
            }
        }
	}

	/// <summary>
	/// Must run before any button handler or UpdateSkillInfo, because they read Skillinfo. The icon
	/// prefab is loaded from Resources under Skill Icons by the skill's Icon name and placed under
	/// IconSlot at z -1.
	/// </summary>
	public void SetPopup(string head , string body , Ralratia.Popup_Type type ,Ralratia.PartySkillInfo skillinfo)
	{
        InitButton(type);
        Skillinfo = skillinfo;

        Head.Text = head;
        Body.Text = body;

        UpdateSkillInfo();

        string path = "Skill Icons/" + skillinfo.Icon;
        Icon = Instantiate(Resources.Load(path)) as GameObject;

        // Uses this popup object's own name, not the skill's name.
        Icon.name = name;
        Icon.transform.parent = IconSlot.transform;
        Icon.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
        Icon.transform.localPosition = new Vector3(0, 0, -1);
    }

    private void UpdateSkillInfo()
    {
        string enchantstr;
        string enchantvalstr;

        // EnchantLv is one-based for both lists: at level 3, EnchantColors[2] and EnchantDats[2]
        // are read, giving the colour string followed by " +3" and the bonus in brackets, with a
        // percent sign only for percentage skills.
        if (Skillinfo.EnchantLv > 0)    // 0 < 인경우만
        {
            enchantstr = string.Format(Settings.instance.EnchantColors[Skillinfo.EnchantLv - 1] + " +" + Skillinfo.EnchantLv);

            if (Skillinfo.ValueType == Ralratia.PartySkillValueType.Percentage)
                enchantvalstr = "(+" + Skillinfo.EnchantDats[Skillinfo.EnchantLv - 1].Value + "%)";
            else
                enchantvalstr = "(+" + Skillinfo.EnchantDats[Skillinfo.EnchantLv - 1].Value + ")";
        }
        else
        {
            enchantstr = string.Empty;
            enchantvalstr = string.Empty;
        }

        Name.Text = Color.black + Skillinfo.Name + " " + enchantstr + enchantvalstr;
        Info.Text = Skillinfo.Script;


        // Level 9 is treated as the cap: the body shows the max message and both price buttons are
        // hidden. Below it, the price is read at index EnchantLv, the entry for the next level, so
        // level 0 shows data[0].Cash and data[0].Gold.
        if (Skillinfo.EnchantLv >= 9)
        {
            // 강화 불가능 표시
            Body.Text = StringManager.instance.GetString(Ralratia.StringNum.Item_Enchant_Max);
            Button_Cash.SetActiveRecursively(false);
            Button_Gold.SetActiveRecursively(false);
        }
        else            //  강화 가능 , 비용 갱신
        {
            List<Ralratia.PartySkillEnchantData> data = CharacterSkillManager.instance.GetPartySkillEnchantData(Skillinfo.SkillType);
            Cash_Number.Number = data[Skillinfo.EnchantLv].Cash;
            Cash_Number.Refresh();
            Gold_Number.Number = data[Skillinfo.EnchantLv].Gold;
            Gold_Number.Refresh();
        }
    }

	private void CreateBuyCashPopup()
	{
		// Built from ErrorDone when a cash request fails with the matching ack; it joins the
		// deficit and buy-offer strings into one body and shows a SELECT popup that Update
		// resolves.
		SFXManager.instance.PlaySound((int)SFXList.SFX_Impossible);

		string body1 = string.Format( StringManager.instance.GetString(Ralratia.StringNum.Deficit) , StringManager.instance.GetString(Ralratia.StringNum.Cash ));
		string body2 = string.Format( StringManager.instance.GetString(Ralratia.StringNum.Select_Buy) , StringManager.instance.GetString(Ralratia.StringNum.Cash ));

		body1 = body1 + " " + body2 ;

		CashBuySelectPopup =  Instantiate( Popup_Global_Prefab ) as GameObject ;
		CashBuySelectPopup.GetComponentInChildren<Popup_Global>().SetPopup(StringManager.instance.GetString(Ralratia.StringNum.Head_Cash_Buy),body1, Ralratia.Popup_Type.SELECT);
		SetPopupTransform( CashBuySelectPopup );
	}

	private void CreateBuyGoldPopup()
	{
		SFXManager.instance.PlaySound((int)SFXList.SFX_Impossible);

		string body1 = string.Format( StringManager.instance.GetString(Ralratia.StringNum.Deficit) , StringManager.instance.GetString(Ralratia.StringNum.Gold ));
		string body2 = string.Format( StringManager.instance.GetString(Ralratia.StringNum.Select_Buy) , StringManager.instance.GetString(Ralratia.StringNum.Gold ));
		body1 = body1 + " " + body2 ;

		GoldBuySelectPopup =  Instantiate( Popup_Global_Prefab ) as GameObject ;
		GoldBuySelectPopup.GetComponentInChildren<Popup_Global>().SetPopup(StringManager.instance.GetString(Ralratia.StringNum.Head_Gold_Buy),body1, Ralratia.Popup_Type.SELECT);
		SetPopupTransform( GoldBuySelectPopup );
	}

	/// <summary>
	/// While this popup exists, Update skips every other check; both network callbacks destroy it.
	/// </summary>
	private void CreateConnectPopup( string body )
	{
		ConnectPopup = Instantiate( Popup_Connect_Prefab ) as GameObject ;
		ConnectPopup.GetComponentInChildren<Popup_Connect>().SetPopup( body );
		SetPopupTransform( ConnectPopup );
	}

	private void CreateNetErrortPopup( string errormassage )
	{
		NetErrorPopup = Instantiate( Popup_Global_Prefab ) as GameObject ;
		NetErrorPopup.GetComponentInChildren<Popup_Global>().SetPopup(StringManager.instance.GetString(Ralratia.StringNum.Head_NetError),errormassage, Ralratia.Popup_Type.Yes);
		SetPopupTransform( NetErrorPopup );
	}

	/// <summary>
	/// exit is passed unchanged to Popup_Exception along with the server message.
	/// </summary>
	private void CreateExceptiionPopup( string errormassage , bool exit)
	{
		ExcptionPopup = Instantiate( Popup_Excption_Prefab ) as GameObject ;
		ExcptionPopup.GetComponentInChildren<Popup_Exception>().SetPopup(StringManager.instance.GetString(Ralratia.StringNum.Head_NetError),errormassage, Ralratia.Popup_Type.Yes , exit );
		SetPopupTransform( ExcptionPopup );
	}

	/// <summary>
	/// Brings the dark backdrop forward to z -10 and places the child popup under this one at z
	/// -45, in front of the backdrop.
	/// </summary>
	private void SetPopupTransform( GameObject popup )
    {
        DarkPopup.transform.localPosition = new Vector3(0, 0, -10);
        popup.transform.parent = transform;
		popup.transform.localScale = new Vector3(1.0f,1.0f,1.0f);
		popup.transform.localPosition = new Vector3(0,0,-45);
	}
    /// <summary>
    /// Ignored while IsEffect is set; otherwise defers to the base handler.
    /// </summary>
    public override void YesButton()
	{
        if (IsEffect)
            return;
        base.YesButton();
	}

    public override void NoButton()
    {
        if (IsEffect)
            return;
        base.NoButton();
    }

    /// <summary>
    /// No local cash check is made: the Index of the next level's data entry, data[EnchantLv], is
    /// sent, and the server's reply decides the outcome. The connect popup stays up until
    /// ReceiveDone or ErrorDone runs.
    /// </summary>
    public void CashButton()
    {
        List<Ralratia.PartySkillEnchantData> data = CharacterSkillManager.instance.GetPartySkillEnchantData(Skillinfo.SkillType);
        SFXManager.instance.PlaySound((int)SFXList.SFX_Move);
        NetworkManager.instance.CreateConnect(new NetworkManager.DoneDele(ReceiveDone), new NetworkManager.ErrorDele(ErrorDone),
            Ralratia.NetworkProcess.CashIndex,
            Ralratia.UseCashType.Use_EnchantPartySkill,
            data[Skillinfo.EnchantLv].Index);

        CreateConnectPopup(StringManager.instance.GetString(Ralratia.StringNum.Request_Buy_Item));
    }

    public void GoldButton()
    {
        // 금 부족
        if (MyInfo.instance.Gold < Gold_Number.Number)
        {
            SFXManager.instance.PlaySound((int)SFXList.SFX_Move);
            CreateBuyGoldPopup();
            return;
        }

        DarkPopup.transform.localPosition = new Vector3(0, 0, -10);

        //  금 적용
        List<Ralratia.PartySkillEnchantData> data = CharacterSkillManager.instance.GetPartySkillEnchantData(Skillinfo.SkillType);
        // Gold is deducted and recorded locally with no server round trip; the level is then
        // raised and saved to the current save slot.
        MyInfo.instance.Gold -= (uint)data[Skillinfo.EnchantLv].Gold;
        StatisticsInfo.instance.Use_Gold_Skill_Enchant(data[Skillinfo.EnchantLv].Gold);
        _GoldCash.Refresh();

        // 강화
        Skillinfo.EnchantLv += 1;
        MyInfo.instance.SavePartySkillData();
        ALVIVEXPlayerPrefs.instance.Save(MyInfo.instance.SlotNum);

        // IsEffect stays true and the backdrop stays forward until Enchant_End runs.
        Effect.SetActiveRecursively(true);
        Effect.GetComponent<Box_Open_Effect>().Play();
        IsEffect = true ;
    }

    // Effect Pool에서 호출
    public void Enchant_End()
    {
        // Redraws the name, bonus and prices for the new level, or the max-level state, then hides
        // the effect and returns the backdrop to z 5.
        _GoldCash.Refresh();
        InputManager.instance.Locked = false;

        UpdateSkillInfo();

        Effect.SetActiveRecursively(false);
        IsEffect = false ;
        DarkPopup.transform.localPosition = new Vector3(0, 0, 5);

        SFXManager.instance.Play(9, false);
    }

    public void ReceiveDone()
    {
        // Only a completed cash request of the enchant type raises the level; any other completed
        // process just returns the backdrop. The server's balance replaces MyInfo.Cash instead of
        // having the price subtracted locally.
        if (NetworkManager.instance._lastProcess == Ralratia.NetworkProcess.CashIndex)
        {
            SFXManager.instance.Play(4, false);

            MyInfo.instance.Cash = (uint)NetworkManager.instance._cashInfo;
            _GoldCash.Refresh();

            if (NetworkManager.instance._use_cash_type == Ralratia.UseCashType.Use_EnchantPartySkill)
            {
                DarkPopup.transform.localPosition = new Vector3(0, 0, -10);


                MyInfo.instance.Cash = (uint)NetworkManager.instance._cashInfo;
                StatisticsInfo.instance.Use_Cash_Etc(NetworkManager.instance._useCashVal);

                Skillinfo.EnchantLv += 1;
                MyInfo.instance.SavePartySkillData();
                ALVIVEXPlayerPrefs.instance.Save(MyInfo.instance.SlotNum);

                Effect.SetActiveRecursively(true);
                Effect.GetComponent<Box_Open_Effect>().Play();
                IsEffect = true;
            }
            else
            {
                DarkPopup.transform.localPosition = new Vector3(0, 0, 5);
            }
        }
        else
        {
            DarkPopup.transform.localPosition = new Vector3(0, 0, 5);
        }

        // The connect popup is removed on every path, so Update resumes checking the other popups
        // on the next frame.
        Destroy(ConnectPopup);
        ConnectPopup = null;
    }

    public void ErrorDone()
    {
        // Ack -22 on a cash request opens the buy-cash prompt, any other ack at or below -50 opens
        // the exception popup with the server message, and everything else shows a plain network
        // error; for example, ack -60 goes to the exception branch.
        if ( NetworkManager.instance._lastProcess == Ralratia.NetworkProcess.CashIndex && NetworkManager.instance._ack == -22 )
        {
            CreateBuyCashPopup();
        }
        else if ( NetworkManager.instance._ack <= -50)
        {
            CreateExceptiionPopup( NetworkManager.instance.retMessage , NetworkManager.instance._exceptionExit );
        }
        else
        {
            CreateNetErrortPopup( NetworkManager.instance.retMessage );
        }

		Destroy( ConnectPopup );
		ConnectPopup = null ;
	}
}
