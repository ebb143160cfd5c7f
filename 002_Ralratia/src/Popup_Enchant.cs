/*
 * Runs an enchant popup that raises the enchant level of one equipment item or one skill, paid
 * with gold or, through a server request, with cash. A caller first runs SetItemEnchant or
 * SetSkillEnchant. The first Update then runs InitPopup, which fills the texts and prices through
 * UpdateItem or UpdateSkill and UpdateScrollInfo. Releasing the dragged enchant slot at x 0 or
 * more, or tapping Button_Enchant, calls SetEnchant; UpdateMoveEnchant then slides the slot to
 * EnchantPos_End and plays Box_Open_Effect, and the public Enchant_End charges gold, uses any
 * reserved scrolls, rolls the result, saves and resets the slot. Every prompt or result window is
 * a child popup held in a field, and UpdatePopup polls those fields each frame, holding all slot
 * animation until the open one reports Delete.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Ralratia;

/// <summary>
/// 인첸트 팝업
/// </summary>
public class Popup_Enchant : Popup_Global
{
    //캐릭터
    Character _Character;        
    
    //슬롯 오브젝트
    public GameObject Slot_Enchant;
        
    //버튼들 오브젝트
    public GameObject Button_Enchant;    
    /// <summary>
    /// Toggles scroll use through ScrollButton. Its UIButton is disabled by SetEnchant and enabled
    /// again when a child popup closes or an enchant succeeds, so scroll use cannot change while an
    /// enchant is under way.
    /// </summary>
    public GameObject Button_Scroll;

    //버튼 캐쉬 
    public GameObject Button_Cash;
    /// <summary>
    /// Language variants of the cash button image. Start turns on exactly one of them from
    /// Settings.instance._lenguage, with the English one as the fallback for any other language.
    /// </summary>
    public GameObject Button_Cash_En;
    public GameObject Button_Cash_Ja;
    public GameObject Button_Cash_Ko;
    public GameObject Button_Cash_Cn;
    public GameObject Button_Cash_Tw;
    
    /// <summary>
    /// This slot slides on y between ScrollPos_Start and ScrollPos_End in UpdateMoveScroll, to show
    /// whether scrolls are reserved for the next enchant.
    /// </summary>
    public GameObject Slot_Scroll_Use;
    /// <summary>
    /// Highlight that is shown while the enchant slot is picked for dragging (SelEnchantSlot) and
    /// hidden on a tap anywhere else.
    /// </summary>
    public GameObject SelectEnchant;
    public GameObject Capacity;
    public GameObject Price;
    public GameObject Scroll;
    /// <summary>
    /// Turned off in Start and at the top of Enchant_End, and turned on with Box_Open_Effect.Play
    /// when the slot reaches EnchantPos_End.
    /// </summary>
    public GameObject Effect;
    
    //골드 & 캐쉬
    public GameObject Popup_Scroll_Buy_Prefab;
    /// <summary>
    /// Looked up by scene path in Awake. Refresh redraws gold and cash after they change,
    /// CreateIAPPopup opens the purchase window, and a non-null IAPPopup blocks the enchant button.
    /// </summary>
    GoldCash _GoldCash;

    //아이템 리스트 팝업(구입)
    public GameObject ItemListBuyPopup;

    //팝업 프리팹
    public GameObject Popup_Global_Prefab;
    /// <summary>
    /// Prefabs for the server-wait window, the exception window and the cash confirm window; most
    /// other prompts are built from Popup_Global_Prefab.
    /// </summary>
    public GameObject Popup_Connect_Prefab;
    public GameObject Popup_Excption_Prefab;
    public GameObject Popup_Select_Buy_Sell_Prefab;
    
    /// <summary>
    /// Open child popups. A non-null field means that window is showing; UpdatePopup handles only
    /// the first non-null one per frame in a fixed order and clears the field when the window
    /// reports Delete.
    /// </summary>
    GameObject Enchant_Max_Popup;
    GameObject Enchant_Fail_Popup;
    GameObject Destroy_Popup;
    GameObject GoldBuySelectPopup;
    GameObject CashBuySelectPopup;
    GameObject SelecCashPopup;
    GameObject ConnectPopup;
    GameObject NetErrorPopup;
    GameObject ExcptionPopup;
    
    /// <summary>
    /// Children found by name in Start: the capacity background and DMG/DR rows under Capacity, and
    /// the Add/Del images under Button_Scroll.
    /// </summary>
    GameObject Item_Back;
    GameObject Item_DMG;
    GameObject Item_DR;
    GameObject Scroll_Add;
    GameObject Scroll_Del;

    public SpriteText Info;

    /// <summary>
    /// Digit displays. After each Number assignment Refresh is called so the new value is drawn.
    /// </summary>
    SpriteNumber Item_DMG_Number;
    SpriteNumber Item_DR_Number;
    SpriteNumber Price_Number;

    SpriteNumber Scroll_Own_Number;
    SpriteNumber Scroll_Use_Number;

    /// <summary>
    /// Unlike the other displays, this one is looked up in SetItemEnchant or SetSkillEnchant. One
    /// of them must run before the first Update, because InitPopup goes on to UpdateItem or
    /// UpdateSkill, which write to it.
    /// </summary>
    SpriteNumber Price_Cash;

    //위치 등 위한 데이터
    public int EnchantPos_Start;
    /// <summary>
    /// Slot x limits: Start is the resting position and End the fully inserted one. TouchMove
    /// clamps drags to this range, and TouchUp commits the enchant only when x is at least 0, so 0
    /// has to fall inside the range for a drag to trigger anything.
    /// </summary>
    public int EnchantPos_End;
    
    /// <summary>
    /// Scroll slot y limits: Start is hidden and End is shown with scrolls reserved.
    /// </summary>
    public int ScrollPos_Start;
    public int ScrollPos_End;
    
    //아이템
    GameObject ItemObj;
    /// <summary>
    /// Item being enchanted. _EquipItem and _itemSlotNum choose whether a result is saved as
    /// equipped-slot data or as backpack data.
    /// </summary>
    EquipItem _Item;
    bool _EquipItem;
    int _itemSlotNum;
        
    //스크롤
    Item _Scroll;

    //스킬
    SkillGetInfo SkillInfo;
    /// <summary>
    /// Instantiated skill icon. Its name also serves as the skill name shown in Body by
    /// UpdateSkill.
    /// </summary>
    GameObject SkillIcon;

    //인첸트 타입
    Popup_Enchant_Type Type;
    
    //타이머 & 마우스
    Timer MoveTimer;
    /// <summary>
    /// Last touch position. TouchMove moves the slot by the x difference from it and then
    /// overwrites it.
    /// </summary>
    Vector3 PrevTouchPos;
    
    //조작
    bool SelEnchantSlot;
    /// <summary>
    /// TrayEnchant is set by SetEnchant and cleared only in Enchant_End, and it blocks all touch
    /// input in between. UseScroll means scrolls are reserved for the next roll. EnchantMove and
    /// ScrollMove tell Update to run the two slide animations.
    /// </summary>
    bool TrayEnchant;
    bool UseScroll;
    bool EnchantMove;
    bool ScrollMove;
    /// <summary>
    /// Set by an accepted TouchDown, so TouchUp and TouchMove ignore touches that began while input
    /// was blocked.
    /// </summary>
    bool _TouchDown;

    //골드 & 캐쉬 검사
    int _ScrollOwnCnt;
    /// <summary>
    /// _ScrollOwnCnt is the displayed owned count. ScrollButton lowers it by _ScrollUseCnt while
    /// scrolls are reserved, so it is not always the inventory count.
    /// </summary>
    int _ScrollUseCnt;
    /// <summary>
    /// Gold price of the current level, set by UpdateItem or UpdateSkill and taken from
    /// MyInfo.instance.Gold in Enchant_End.
    /// </summary>
    int _EnchantCoast;
        
    //초기화 체크
    bool Init;
    
    //나 자신으로 설정
    public override void Awake()
    {
        // The same four handlers are removed in OnDestroy, so a destroyed popup keeps no
        // subscription on the InputManager singleton.
        InputManager.instance.touchDown += TouchDown;
        InputManager.instance.touchMove += TouchMove;
        InputManager.instance.touchUp += TouchUp;
        InputManager.instance.touchCancel += TouchCancel;

        base.Awake();

        // The object name must match this path. If it is missing, Find returns null and the
        // GetComponent call throws.
        _GoldCash = GameObject.Find("Gold&Cash/Gold&Cash").GetComponent<GoldCash>();

        // A false value makes the first Update call InitPopup.
        Init = false;
    }
    
    //초기화
    public override void Start()
    {
        // Each FindChild name must exist under its parent. A null result would throw on
        // .gameObject here.
        Item_Back = Capacity.transform.FindChild("Back").gameObject;

        Item_DMG = Capacity.transform.FindChild("DMG").gameObject;
        Item_DMG_Number = Item_DMG.transform.FindChild("Number").gameObject.GetComponent<SpriteNumber>();

        Item_DR = Capacity.transform.FindChild("DR").gameObject;
        Item_DR_Number = Item_DR.transform.FindChild("Number").gameObject.GetComponent<SpriteNumber>();

        Price_Number = Price.transform.FindChild("Number").gameObject.GetComponent<SpriteNumber>();

        Scroll_Own_Number = Scroll.transform.FindChild("OwnNumber").gameObject.GetComponent<SpriteNumber>();
        Scroll_Use_Number = Scroll.transform.FindChild("UseNumber").gameObject.GetComponent<SpriteNumber>();
        
        Scroll_Add = Button_Scroll.transform.FindChild("Add").gameObject;
        Scroll_Del = Button_Scroll.transform.FindChild("Del").gameObject;
        
        // One timer is shared by both slide animations, so starting one restarts the time the
        // other is using.
        MoveTimer = new Timer();
        
        //이펙트 끔
        Effect.SetActiveRecursively(false);

        //캐쉬 이미지 언어로 설정
        if (Settings.instance._lenguage == Lengauge.JAP)
        {
            // Japanese setting: only the Japanese cash image stays on.
            Button_Cash_En.SetActiveRecursively(false);
            Button_Cash_Ja.SetActiveRecursively(true);
            Button_Cash_Ko.SetActiveRecursively(false);
            Button_Cash_Cn.SetActiveRecursively(false);
            Button_Cash_Tw.SetActiveRecursively(false);
        }
        else if (Settings.instance._lenguage == Lengauge.KOR)
        {
            // Korean setting: only the Korean cash image stays on.
            Button_Cash_En.SetActiveRecursively(false);
            Button_Cash_Ja.SetActiveRecursively(false);
            Button_Cash_Ko.SetActiveRecursively(true);
            Button_Cash_Cn.SetActiveRecursively(false);
            Button_Cash_Tw.SetActiveRecursively(false);
        }
        else if (Settings.instance._lenguage == Lengauge.CHN)
        {
            // Chinese setting: only the Chinese cash image stays on.
            Button_Cash_En.SetActiveRecursively(false);
            Button_Cash_Ja.SetActiveRecursively(false);
            Button_Cash_Ko.SetActiveRecursively(false);
            Button_Cash_Cn.SetActiveRecursively(true);
            Button_Cash_Tw.SetActiveRecursively(false);
        }
        else if (Settings.instance._lenguage == Lengauge.TWN)
        {
            // Taiwan setting: only the Taiwan cash image stays on.
            Button_Cash_En.SetActiveRecursively(false);
            Button_Cash_Ja.SetActiveRecursively(false);
            Button_Cash_Ko.SetActiveRecursively(false);
            Button_Cash_Cn.SetActiveRecursively(false);
            Button_Cash_Tw.SetActiveRecursively(true);
        }
        else
        {
            // Any other language falls back to the English image.
            Button_Cash_En.SetActiveRecursively(true);
            Button_Cash_Ja.SetActiveRecursively(false);
            Button_Cash_Ko.SetActiveRecursively(false);
            Button_Cash_Cn.SetActiveRecursively(false);
            Button_Cash_Tw.SetActiveRecursively(false);
        }
        
        // Plays the enchant button's animation from the start and stops any other clip on it.
        Button_Enchant.animation.Play(PlayMode.StopAll);
        Info.Color = Color.black;
        // With no scroll reserved yet, only the Add image should show on the scroll button.
        Scroll_Del.active = false;
        SelectEnchant.active = false;

        //조작 계산식 유무
        SelEnchantSlot = false;
        // All interaction flags start cleared, so the first touch is accepted and no slide runs.
        EnchantMove = false;
        TrayEnchant = false;
        ScrollMove = false;
        UseScroll = false;
        _TouchDown = false;

        // The base Start runs only after the children above are cached.
        base.Start();
    }
    
    /// <summary>
    /// Unsubscribes the touch handlers and destroys the icon created by SetItemEnchant or
    /// SetSkillEnchant, chosen by Type.
    /// </summary>
    void OnDestroy()
    {
        InputManager.instance.touchDown -= TouchDown;        
        InputManager.instance.touchMove -= TouchMove;        
        InputManager.instance.touchUp -= TouchUp;        
        InputManager.instance.touchCancel -= TouchCancel;

        // Skill mode owns SkillIcon and item mode owns ItemObj; only the one that was created is
        // destroyed.
        if(Type == Popup_Enchant_Type.Skill)
        {
            Destroy(SkillIcon);
            SkillIcon = null;
        }
        else
        {
            Destroy(ItemObj);
            ItemObj = null;
        }
    }
    
    //팝업 초기화는 2가지 1/ 아이템 , 2/ 스킬
    void InitPopup()
    {
        // Set first so the next Update skips this method even though it is called from there.
        Init = true;
        
        // Item mode hides the skill scroll images, sets the title and info text, and fills item
        // data.
        if(Type == Popup_Enchant_Type.Item)
        {
            //스킬 인첸트용 오브젝트 삭제
            Button_Scroll.transform.FindChild("Scroll_Skill").gameObject.SetActiveRecursively(false);
            // The Scroll_Skill child must exist under both parents, or FindChild returns null and
            // this line throws.
            Slot_Scroll_Use.transform.FindChild("Scroll_Skill").gameObject.SetActiveRecursively(false);
            
            //타이틀
            this.Head.Text = StringManager.instance.GetString(StringNum.Head_Enchant_Item);
            
            //아이템 정보
            string InfoStr = string.Format(StringManager.instance.GetString(StringNum.Enchant_Info), StringManager.instance.GetString(StringNum.Item), StringManager.instance.GetString(StringNum.Item_Enchant_Scroll));
            // The destroy warning is added only in item mode, because only the item roll in
            // Enchant_End has a destroy outcome.
            InfoStr += StringManager.instance.GetString(StringNum.MaybeDestroy);
            Info.Text = InfoStr;
            
            // Needs _Item, _Scroll and Price_Cash from SetItemEnchant.
            UpdateItem();
        }
        else if(Type == Popup_Enchant_Type.Skill)
        {
            //아이템 인첸트용 오브젝트 삭제
            Button_Scroll.transform.FindChild("Scroll_Item").gameObject.SetActiveRecursively(false);
            // Skill mode hides the item scroll images and the DMG/DR rows, which do not apply to
            // skills.
            Slot_Scroll_Use.transform.FindChild("Scroll_Item").gameObject.SetActiveRecursively(false);

            //아이템에 사용하는 용량 변수 보이짐 삭제
            Item_DMG.SetActiveRecursively(false);
            Item_DR.SetActiveRecursively(false);
            
            //타이틀
            this.Head.Text = StringManager.instance.GetString(StringNum.Head_Enchant_Skill);
            
            //스킬 정보
            string InfoStr = string.Format(StringManager.instance.GetString(StringNum.Enchant_Info), StringManager.instance.GetString(StringNum.Skill), StringManager.instance.GetString(StringNum.Skill_Enchant_Scroll));
            // The skill text has no destroy warning.
            Info.Text = InfoStr;       
            
            // Needs SkillInfo, SkillIcon, _Scroll and Price_Cash from SetSkillEnchant.
            UpdateSkill();
        }
        
        //인첸트 팝업은 재설정용으로 만들어짐, 모든 팝업에 InputManager.instance.Locked = false를 해줄 필요가 없다
        InputManager.instance.Locked = false;
    }
    
    #region 팝업 제어들(업데이트, 터치, 체크 등등)

    //업뎃
    void Update()
    {
        //팝업이 초기화 되기전에(슬롯용 아이템이 설정되기 전에)도 불러와지기 때문에
        //Start 대신 이녀석으로 초기화
        if(!Init)
            InitPopup();

        // While any child popup is open, neither slide animation advances, so the slot stays where
        // it was when the popup opened.
        if(UpdatePopup())
            return;
        
        //인첸트 하는 녀석들이 선 택일이기 때문에 2개를 같이 사용할 수 없다.
        //현재는 장비번에만 사용이 되지만 필요하다면
        //후에 스킬슬롯에만 적용하는 방법으로 응용
        if(EnchantMove)
            UpdateMoveEnchant();

        // This is not an else branch, so both slides can run in the same frame on the shared
        // MoveTimer.
        if(ScrollMove)
            UpdateMoveScroll();        
    }
    
    //팝업별 업데이트 종류
    bool UpdatePopup()
    {
        // Waiting for the server. Only ReceiveDone or ErrorDone clears this field, so everything
        // else stays frozen until an answer arrives.
        if(ConnectPopup != null)
            return true;

        //캐쉬 아이템 구입 선택 팝업이 있을 경우
        if(CashBuySelectPopup != null)
        {
            // A child popup sets Delete when the player closes it. Until then this branch returns
            // true each frame; afterwards its Result is read, the popup is destroyed and input is
            // unlocked.
            if(CashBuySelectPopup.GetComponentInChildren<Popup_Global>().Delete)
            {
                //결과가 YES 일경우
                if(CashBuySelectPopup.GetComponentInChildren<Popup_Global>().Result == Popup_Result.YES)
                {
                    // YES opens the cash purchase window owned by GoldCash; NO just closes.
                    _GoldCash.CreateIAPPopup(BuyPriceType.Cash);
                }
                
                // Restores the z depth that the Create methods moved to 25 when the child popup
                // opened.
                this.transform.localPosition = new Vector3(0, 0, 0);
                
                Destroy(CashBuySelectPopup);
                CashBuySelectPopup = null;
                InputManager.instance.Locked = false;
                //캐쉬 구입창을 닫았을 경우 충전 버튼을 누를 수 있게 바꿈
                Button_Scroll.GetComponentInChildren<UIButton>().controlIsEnabled = true;
            }
            return true;
        }

        //골드 아이템 구입 선택 팝업이 있을 경우
        if(GoldBuySelectPopup != null)
        {
            // Gold prompt from CheckGold, handled the same way as the cash prompt with
            // BuyPriceType.Gold.
            if(GoldBuySelectPopup.GetComponentInChildren<Popup_Global>().Delete)
            {
                //결과가 YES 일경우
                if(GoldBuySelectPopup.GetComponentInChildren<Popup_Global>().Result == Popup_Result.YES)
                {
                    _GoldCash.CreateIAPPopup(BuyPriceType.Gold);
                }
                
                this.transform.localPosition = new Vector3(0, 0, 0);
                
                Destroy(GoldBuySelectPopup);
                GoldBuySelectPopup = null;
                InputManager.instance.Locked = false;
                //골드 구입창을 닫았을 경우 충전 버튼을 누를 수 있게 바꿈
                Button_Scroll.GetComponentInChildren<UIButton>().controlIsEnabled = true;
            }
            return true;
        }

        //아이템 리스트 구입 팝업이 있을 경우
        if(ItemListBuyPopup != null)
        {
            // The scroll buy list has no YES/NO result check. Closing it always ends here.
            if(ItemListBuyPopup.GetComponentInChildren<Popup_Global>().Delete)
            {
                this.transform.localPosition = new Vector3(0, 0, 0);

                Destroy(ItemListBuyPopup);
                ItemListBuyPopup = null;
                
                // Recounts owned scrolls, since some may have been bought in the list.
                UpdateScrollInfo();
                
                InputManager.instance.Locked = false;
                //아이템 리스트 구입창을 닫았을 경우 충전 버튼을 누를 수 있게 바꿈
                Button_Scroll.GetComponentInChildren<UIButton>().controlIsEnabled = true;
            }
            return true;
        }
        
        //캐쉬로 구입 여부 팝업이 있을 경우
        if(SelecCashPopup != null)
        {
            // YES sends the cash enchant to the server, and NO restores the popup. The select
            // window is destroyed in both cases.
            if(SelecCashPopup.GetComponentInChildren<Popup_Global>().Delete)
            {
                //결과가 YES 일경우
                if(SelecCashPopup.GetComponentInChildren<Popup_Global>().Result == Popup_Result.YES)
                {
                    // The cash product index comes from the current level's data:
                    // ItemEnchantDatas[EnchantLV] for items, or GetSkillEnchantData at the skill
                    // level.
                    if(Type == Popup_Enchant_Type.Item)
                    {
                        NetworkManager.instance.CreateConnect(ReceiveDone, ErrorDone,
                                                              NetworkProcess.CashIndex,
                                                              Ralratia.UseCashType.Use_EnchantItem,
                                                              _Item.ItemEnchantDatas[_Item.EnchantLV].CashIndex);
                    }
                    else                        
                    {
                        NetworkManager.instance.CreateConnect(ReceiveDone, ErrorDone,
                                                              NetworkProcess.CashIndex,
                                                              Ralratia.UseCashType.Use_EnchantSkill,
                                                              CharacterSkillManager.instance.GetSkillEnchantData(SkillInfo.SkillEnchant).CashIndex);
                    }

                    // The wait popup takes over straight away. SetPopupTransform keeps input
                    // locked, and z stays at 25 until ReceiveDone or a later child popup resets
                    // it.
                    CreateConnectPopup(StringManager.instance.GetString(StringNum.Request_Buy_Item));
                }
                else
                {
                    // NO: no request is sent, so the popup returns to z 0 and input and the scroll
                    // button are enabled again.
                    this.transform.localPosition = new Vector3(0, 0, 0);
                    InputManager.instance.Locked = false;
                    //캐쉬로 구입 여부 팝업창을 닫지 않았으니까 충전 버튼을 눌럿던것 처럼 바갬
                    Button_Scroll.GetComponentInChildren<UIButton>().controlIsEnabled = true;
                }
                
                Destroy(SelecCashPopup);
                SelecCashPopup = null;                
            }
            return true;
        }
        
        //인첸트 맥스!
        if(Enchant_Max_Popup != null)
        {
            // Once the max-level notice is closed, this popup sets its own Delete and nothing more
            // can be enchanted here. Input stays locked.
            if(Enchant_Max_Popup.GetComponentInChildren<Popup_Global>().Delete)
            {
                this.transform.localPosition = new Vector3(0, 0, 0);
                
                Destroy(Enchant_Max_Popup);
                Enchant_Max_Popup = null;
                
                //인첸트가 맥스가 되면 팝업을 닫는다
                Delete = true;
            }
            return true;
        }    
        
        //인첸트 실패(장비 하락)
        if(Enchant_Fail_Popup != null)
        {
            // Level-down or protected-fail notice from Enchant_End: closing it returns control to
            // the player.
            if(Enchant_Fail_Popup.GetComponentInChildren<Popup_Global>().Delete)
            {
                this.transform.localPosition = new Vector3(0, 0, 0);

                Destroy(Enchant_Fail_Popup);
                Enchant_Fail_Popup = null;
                InputManager.instance.Locked = false;
                //실패창을 닫았을 경우 충전 버튼을 누를 수 있게 바꿈
                Button_Scroll.GetComponentInChildren<UIButton>().controlIsEnabled = true;
            }
            return true;
        }        

        //인첸트 실패(장비 파괴)
        if(Destroy_Popup != null)
        {
            // Destroy or protected-destroy notice. Closing it also closes this popup, even when a
            // scroll protected the item.
            if(Destroy_Popup.GetComponentInChildren<Popup_Global>().Delete)
            {
                this.transform.localPosition = new Vector3(0, 0, 0);
                
                Destroy(Destroy_Popup);
                Destroy_Popup = null;
                
                //장비가 파괴가되 버리면 팝업을 닫는다
                Delete = true;
                InputManager.instance.Locked = false;
                //실패창을 닫았을 경우 충전 버튼을 누를 수 있게 바꿈
                Button_Scroll.GetComponentInChildren<UIButton>().controlIsEnabled = true;
            }
            return true;
        }
        
        //네트워크 에러 팝업(일반적인 에러와 다는 경우 인첸트가 소비되지 않은것으로 간주해서 장비를 파괴나 감소를 가하지 않고 종료시킴)
        if(NetErrorPopup != null)
        {
            // Network error windows only unlock. No enchant result is applied, so nothing else is
            // undone.
            if(NetErrorPopup.GetComponentInChildren<Popup_Global>().Delete)
            {
                this.transform.localPosition = new Vector3(0, 0, 0);

                Destroy(NetErrorPopup);
                NetErrorPopup = null;
                InputManager.instance.Locked = false;
                //실패창을 닫았을 경우 충전 버튼을 누를 수 있게 바꿈
                Button_Scroll.GetComponentInChildren<UIButton>().controlIsEnabled = true;
            }
            return true;
        }

        //익셉션 에러 팝업(에러 종류에 맞게 게임이 종료되게 함)
        if(ExcptionPopup != null)
        {
            // The exception popup receives an exit flag when it is created, and any exit is
            // handled inside Popup_Exception. Here it is only removed and input unlocked.
            if(ExcptionPopup.GetComponentInChildren<Popup_Global>().Delete)
            {
                this.transform.localPosition = new Vector3(0, 0, 0);

                Destroy(ExcptionPopup);
                ExcptionPopup = null;
                
                InputManager.instance.Locked = false;
                //익셉션 에러창을 닫았을 경우 충전 버튼을 누를 수 있게 바꿈
                Button_Scroll.GetComponentInChildren<UIButton>().controlIsEnabled = true;
            }
            return true;
        }        

        // No child popup is open, so Update may run the slides.
        return false;
    }
            
    //슬롯 움직임1 연출(안으로 넣기)
    void UpdateMoveEnchant()
    {
        // Eased slide of the enchant slot on x. Each frame it moves by the remaining distance
        // times MoveTimer.CurrentTime, with at least 1 unit per frame in the chosen direction.
        Vector3 _Position;
        float _Target;
        float _Vel;
        
        _Position = Slot_Enchant.transform.localPosition;

        //돌아가는 중이면
        if(!TrayEnchant)
        {
            //움직임이 끈났으면(목표값에 도달했으면) 조작 가능하게
            if(_Position.x <= EnchantPos_Start)
            {
                // Back at rest: the slot snaps exactly to Start and EnchantMove is cleared, so
                // touch input is accepted again.
                MoveTimer.Stop();
                
                _Position.x = EnchantPos_Start;
                Slot_Enchant.transform.localPosition = _Position;
                EnchantMove = false;               
                return;
            }
            // Worked example: Start -100, x 0, CurrentTime 0.2 gives target -100 and step Min(-20,
            // -1) = -20, so x becomes -20. The -1 cap keeps the step from shrinking to nothing
            // near the end.
            _Target = EnchantPos_Start - _Position.x; 
            _Vel = Math.Min(_Target*MoveTimer.CurrentTime, -1);
        }
        else
        {
            //움질임이 끝나면(목표값에 도달하면) 이펙트 발생 후 목표 종료
            if(_Position.x >= EnchantPos_End)
            {
                // Fully inserted: the effect is started, and EnchantMove and the position stay as
                // they are. After Enchant_End moves x back to Start, the next frame takes the
                // return branch above and clears EnchantMove.
                MoveTimer.Stop();
                Effect.SetActiveRecursively(true);
                Effect.GetComponent<Box_Open_Effect>().Play();
                return;
            }
            // Worked example: End 100, x 40, CurrentTime 0.5 gives target 60 and step Max(30, 1) =
            // 30, so x becomes 70.
            _Target = EnchantPos_End - _Position.x;
            _Vel = Math.Max(_Target*MoveTimer.CurrentTime, 1);
        }
        
        _Position.x += _Vel;
        
        Slot_Enchant.transform.localPosition = _Position;
    }
    
    //스크롤 움직임
    void UpdateMoveScroll()
    {
        // Same easing on y for the scroll slot, but with a minimum step of 20 units per frame.
        // UseScroll chooses between End (shown) and Start (hidden).
        Vector3 _Position;
        float _Target;
        float _Vel;
        
        _Position = Slot_Scroll_Use.transform.localPosition;

        if(UseScroll)
        {
            if(_Position.y >= ScrollPos_End)
            {
                MoveTimer.Stop();
                
                _Position.y = ScrollPos_End;
                Slot_Scroll_Use.transform.localPosition = _Position;
                ScrollMove = false;               
                return;
            }
            
            // Example: End 200, y 100, CurrentTime 0.1 gives target 100 and step Max(10, 20) = 20,
            // so the minimum wins and y becomes 120.
            _Target = ScrollPos_End - _Position.y; 
            _Vel = Math.Max(_Target*MoveTimer.CurrentTime, 20);
        }
        else
        {
            if(_Position.y <= ScrollPos_Start)
            {
                MoveTimer.Stop();
                
                _Position.y = ScrollPos_Start;
                Slot_Scroll_Use.transform.localPosition = _Position;
                ScrollMove = false;               
                return;
            }
            _Target = ScrollPos_Start - _Position.y; 
            _Vel = Math.Min(_Target*MoveTimer.CurrentTime, -20);
        }

        _Position.y += _Vel;
        
        Slot_Scroll_Use.transform.localPosition = _Position;
    }
    
    //터치
    void TouchDown(int fingerId, InputManager.TouchInfo touch)
    {
        // Touch start. The enchant button is tested first, then the slot, and a touch on neither
        // clears the slot selection.
        Ray ray;

        // No new interaction starts during a slide, an enchant in progress, or while the scroll
        // buy list is open.
        if(EnchantMove || TrayEnchant || ScrollMove || ItemListBuyPopup != null)
            return;
        
        _TouchDown = true;
        
        PrevTouchPos = touch._position;

        // The ray for this finger is tested against each collider with RayCast.
        ray = InputManager.instance.GetRay(fingerId);

        //돌아가기 버튼
        if(RayCast(Button_Enchant.collider, ray))
        {
            // A gold prompt or purchase window that is already open makes the button do nothing.
            if(GoldBuySelectPopup != null || _GoldCash.IAPPopup != null)
            {
                return;
            }

            SFXManager.instance.PlaySound((int)SFXList.SFX_Move);

            //골드 유무 체크
            if(CheckGold())
            {
                return;
            }
            
            // The button skips dragging. SetEnchant sets TrayEnchant, so this slide goes straight
            // to EnchantPos_End.
            SetEnchant();
            EnchantMove = true;
            MoveTimer.Start();
            
            return;
        }
        
        //인첸트 슬롯
        if( RayCast(Slot_Enchant.collider, ray))
        {
            // On the slot's first touch the gold check runs and the highlight appears. Later
            // touches only reset the drag origin.
            SFXManager.instance.PlaySound((int)SFXList.SFX_Move);

            //슬롯을 First Touch 할 경우 아이콘의 움직임을 미리 선언한다.
            //골드 유무 체크
            if(!SelEnchantSlot)
            {
                if(CheckGold())
                {
                    return;
                }

                // Selection stays set after release only until TouchUp clears it; a tap on empty
                // space clears it here.
                SelEnchantSlot = true;
                SelectEnchant.SetActiveRecursively(SelEnchantSlot);
                SelectEnchant.animation.Play(PlayMode.StopAll);

                SFXManager.instance.PlaySound((int)SFXList.SFX_Move);
            }
            PrevTouchPos = touch._position;
            return;
        }
        
        // A touch on neither the button nor the slot cancels the selection and hides the
        // highlight.
        SelEnchantSlot = false;
        SelectEnchant.SetActiveRecursively(SelEnchantSlot);
    }
    
    //터치 업
    void TouchUp(int fingerId, InputManager.TouchInfo touch)
    {
        // Also ignored unless TouchDown accepted the touch.
        if(EnchantMove || TrayEnchant || ScrollMove || !_TouchDown)
            return;

        _TouchDown = false;
        
        //끌고 있을 경우 업
        if(SelEnchantSlot)
        {
            //인첸트 슬롯이 들어가 버릴 경우
            if(Slot_Enchant.transform.localPosition.x >= 0)
                SetEnchant();
            
            // On release the slot always slides. If SetEnchant ran because x was at least 0, it
            // slides in and enchants; otherwise TrayEnchant is still false and it slides back to
            // Start.
            EnchantMove = true;
            MoveTimer.Start();
            
            SelEnchantSlot = false;
            return;
        }
    }
    
    //터치 이동
    void TouchMove(int fingerId, InputManager.TouchInfo touch)
    {
        // Drags move only the selected enchant slot, and only horizontally.
        if(EnchantMove || TrayEnchant || ScrollMove || !_TouchDown || ItemListBuyPopup != null)
            return;

        //끌고 있는 것이 인첸트 슬롯일 경우
        if(SelEnchantSlot)
        {
            // Slot x follows the finger's x delta, clamped to the range. Example: Start -100, End
            // 100, x 80, delta +30 gives 110, which is at least 100, so x becomes 100.
            Vector3 _Position = Slot_Enchant.transform.localPosition; 

            //인첸트 슬롯이 일정 부분 이상 나왔다면 리미터 설정
            if(_Position.x + (touch._position.x - PrevTouchPos.x) >= EnchantPos_End)
                _Position.x = EnchantPos_End;
            else if(_Position.x + (touch._position.x - PrevTouchPos.x) <= EnchantPos_Start)
                _Position.x = EnchantPos_Start;
            else
                _Position.x += (touch._position.x - PrevTouchPos.x);

            // The origin is updated on every move, so each call applies only the newest delta.
            PrevTouchPos = touch._position;
            
            Slot_Enchant.transform.localPosition = _Position;
            return;
        }
    }
    
    //터치 취소
    void TouchCancel(int fingerId, InputManager.TouchInfo touch)
    {
        
    }
    
    //레이 캐스트
    bool RayCast(Collider collider, Ray ray)
    {
        // Tests the ray against this collider alone, up to 2000 units, so other colliders in front
        // do not block the hit.
        RaycastHit hit;
        
        if (collider.Raycast(ray, out hit, 2000.0F))
        {
            return true;
        }
        return false;        
    }

    #endregion    
    
    #region 팝업 조작 관련

    //타입에 따라 아이템 슬롯 설정
    public void SetItemEnchant(Character character, EquipItem item, int slotnum, bool equip)
    {
        //초기화
        InitButton(Popup_Type.No);
        
        // Called by the opener before the first Update. It stores the target and how to save it,
        // and fixes Type as Item.
        _Character = character;
        _itemSlotNum = slotnum;
        
        Type = Popup_Enchant_Type.Item;
        _Item = item;
        _EquipItem = equip;
        
        // The icon prefab is loaded from Resources by the item's Icon name and placed inside the
        // slot. Its z of -3 draws it in front of the slot, and it moves with the slot.
        ItemObj = Instantiate(Resources.Load("Item Icons/" + item.Icon)) as GameObject;
        ItemObj.transform.parent = Slot_Enchant.transform;
        ItemObj.transform.localScale = new Vector3(1, 1, 1);
        ItemObj.transform.localPosition = new Vector3(0, 0, -3);
        
        // The first item-target scroll's Band chooses the scroll record. An empty list would throw
        // here.
        List<Item> ScrollList = ItemManager.instance.GetEnchantScroll(EnchantScroll.TargetType.Item);
        _Scroll = ItemManager.instance.GetItem(ScrollList[0].Band);
                    
        // Needed by UpdateItem, which runs later from InitPopup.
        Price_Cash = Button_Cash.transform.FindChild("Number").GetComponent<SpriteNumber>();
    }
    
    //아이템 설정
    void UpdateItem()
    {
        // Builds the display name from the grade color and the name, adds a grade string when the
        // grade is above Normal, and adds a colored "+N" when enchanted. Example: grade 1 adds
        // string Item_Grade_Magic, and level 3 adds EnchantColors[2] followed by " +3".
        string NameStr;
        
        //이름
        if (_Item.EnchantLV > 0)
            NameStr = string.Format(Settings.instance.GradeColors[(int)_Item.ItemGrade] + _Item.Name);
        else            
            NameStr = string.Format(Settings.instance.GradeColors[(int)_Item.ItemGrade] + _Item.Name);
            
        //등급 포함
        if (_Item.ItemGrade > ItemGradeType.Normal) 
            NameStr += " " + StringManager.instance.GetString(StringNum.Item_Grade_Magic+(byte)_Item.ItemGrade -1); 
            
        //인첸트 포함
        if(_Item.EnchantLV > 0)
            NameStr += Settings.instance.EnchantColors[_Item.EnchantLV - 1] + " +" + _Item.EnchantLV;

        Body.Text = NameStr;
        
        // Only one stat row is shown, DR first. A row is hidden by scaling it to zero rather than
        // deactivating it. With both stats at 0 neither scale is changed.
        if(_Item.DR > 0)
        {
            //DR만 
            Item_DR.transform.localScale = new Vector3(1, 1, 1);
            Item_DMG.transform.localScale = new Vector3(0, 0, 1);
            
            Item_DR_Number.Number = _Item.DR;
            Item_DR_Number.Refresh();
        }
        else if(_Item.DMG > 0)
        {
            Item_DMG.transform.localScale = new Vector3(1, 1, 1);
            Item_DR.transform.localScale = new Vector3(0, 0, 1);
            
            Item_DMG_Number.Number = _Item.DMG;
            Item_DMG_Number.Refresh();
        }

        //인첸트 스크롤 갯수 확인
        //스크롤은 같은 Band의 스크롤을 모두 사용한다.
        _ScrollOwnCnt = MyInfo.instance.GetBundleCount(_Scroll.BundleCount);
        //인첸트로 감소됨
        _EnchantCoast = _Item.ItemEnchantDatas[_Item.EnchantLV].GoldPrice;
        
        // The gold and cash prices both come from the data entry at the current level, so each
        // level-up shows the next level's prices.
        Price_Number.Number = _EnchantCoast;
        Price_Number.Refresh();
        
        Price_Cash.Number = _Item.ItemEnchantDatas[_Item.EnchantLV].CashPrice;
        Price_Cash.Refresh();
                    
        // Recomputes _ScrollOwnCnt from the inventory, replacing the value set just above, and
        // sets _ScrollUseCnt.
        UpdateScrollInfo();        
    }
    
    //스킬 설정
    public void SetSkillEnchant(Character character, SkillGetInfo skillinfo, string name, string icon)
    {
        //초기화
        InitButton(Popup_Type.No);

        // Skill counterpart of SetItemEnchant. It must also run before the first Update.
        _Character = character;
        
        Type = Popup_Enchant_Type.Skill;        
        
        //스킬 정보
        this.SkillInfo = skillinfo;
        
        //스킬 Icon
        SkillIcon = Instantiate(Resources.Load(icon)) as GameObject;
        // The passed name is stored on the icon, and UpdateSkill reads it back as the display
        // name.
        SkillIcon.name = name;
        
        // Placed in the slot like the item icon, so it travels with the drag and slide.
        SkillIcon.transform.parent = Slot_Enchant.transform;
        SkillIcon.transform.localScale = new Vector3(1, 1, 1);
        SkillIcon.transform.localPosition = new Vector3(0, 0, -3);
        
        //캐퍼시티 삭제
        Capacity.SetActiveRecursively(false);        
        
        // The scroll record comes from the first skill-target scroll's Band. An empty list would
        // throw.
        List<Item> ScrollList = ItemManager.instance.GetEnchantScroll(EnchantScroll.TargetType.Skill);
        _Scroll = ItemManager.instance.GetItem(ScrollList[0].Band);
        
        Price_Cash = Button_Cash.transform.FindChild("Number").GetComponent<SpriteNumber>();
    }
    
    //스킬 설정
    void UpdateSkill()
    {
        // The name is prefixed with Color.black's string form, and "+N" is added in
        // EnchantColors[N-1] when the level is above 0. Example: level 2 adds EnchantColors[1] and
        // " +2".
        string NameStr;
        
        //이름
        if (this.SkillInfo.SkillEnchant > 0)
        {
            NameStr = string.Format(Color.black + SkillIcon.name);
            NameStr += " " + Settings.instance.EnchantColors[this.SkillInfo.SkillEnchant - 1] + " +" + this.SkillInfo.SkillEnchant;
        }
        else            
            NameStr = string.Format(Color.black + SkillIcon.name);
        
        Body.Text = NameStr;

        //인첸트 스크롤 갯수 확인
        //스크롤은 같은 Band의 스크롤을 모두 사용한다.
        _EnchantCoast = CharacterSkillManager.instance.GetSkillEnchantData(this.SkillInfo.SkillEnchant).GoldPrice;
        
        // Gold and cash prices come from GetSkillEnchantData for the current skill level.
        Price_Number.Number = _EnchantCoast;
        Price_Number.Refresh();

        Price_Cash.Number = CharacterSkillManager.instance.GetSkillEnchantData(this.SkillInfo.SkillEnchant).CashPrice;
        Price_Cash.Refresh();
        
        UpdateScrollInfo();        
    }
    
    //스크롤 정보 갱신
    void UpdateScrollInfo()
    {
        //스크롤 갯수 확인
        Item _MyScroll = MyInfo.instance.GetItem(_Scroll.Band);
        
        // Owned scrolls are counted from the inventory entry matching the scroll's Band. No entry
        // means 0.
        if(_MyScroll != null)
        {
            _ScrollOwnCnt = MyInfo.instance.GetBundleCount(_MyScroll.ItemID);
        }
        else
        {
            _ScrollOwnCnt = 0;
        }

        // This resets the shown count to the full owned amount and drops any reduction that
        // ScrollButton made.
        Scroll_Own_Number.Number = (_ScrollOwnCnt);
        Scroll_Own_Number.Refresh();
        
        if(Type == Popup_Enchant_Type.Item)
            _ScrollUseCnt = _Item.ItemEnchantDatas[_Item.EnchantLV].UseScrollCount;
        else                  
            _ScrollUseCnt = CharacterSkillManager.instance.GetSkillEnchantData(this.SkillInfo.SkillEnchant).UseScrollCount;
    
        // The required count comes from the current level's data, so it changes after every level
        // change.
        Scroll_Use_Number.Number = (_ScrollUseCnt);
        Scroll_Use_Number.Refresh();
    }
    #endregion
    
    #region 팝업 시작 연출
    
    //인첸트 슬롯 움직임 시작 연출
    public void SetEnchant()
    {
        // Commits an enchant. Input is locked and TrayEnchant blocks touches until Enchant_End.
        // Clearing ScrollMove stops a scroll slide where it is.
        InputManager.instance.Locked = true;
        TrayEnchant = true;
        ScrollMove = false;
        
        //스크롤로 구입 유도창이 있을 경우 켜지지 않기 때문에
        //인첸트 슬롯을 움직일 경우 충전 버튼을 누를 수 없게 바꾼다
        Button_Scroll.GetComponentInChildren<UIButton>().controlIsEnabled = false;
    }
    
    //골드 체크(인첸트가 골드가 부족했을 경우 체크, Return이 true일 경우 골드 부족)
    bool CheckGold()
    {
        //아이템의 골드 체크
        if(Type == Popup_Enchant_Type.Item)
        {
            // Returns true and opens the gold prompt when gold is below the current level's
            // GoldPrice. Example: 500 gold with a price of 800 opens the prompt; exactly 800
            // passes.
            ulong _Gold = MyInfo.instance.Gold;
            ItemEnchantData _Enchant = _Item.ItemEnchantDatas[_Item.EnchantLV];
            
            //골드가 없을 경우 골드 구입 유도창을 켜낸다
            if(_Gold < (ulong)_Enchant.GoldPrice)
            {
                CreateBuyGoldPopup();
                return true;
            }
        }
        else if(Type == Popup_Enchant_Type.Skill)
        {
            ulong _Gold = MyInfo.instance.Gold;
            SkillEnchantData _SkillEnchant = CharacterSkillManager.instance.GetSkillEnchantData(this.SkillInfo.SkillEnchant);
            
            //골드가 없을 경우 골드 구입 유도창을 켜낸다
            if(_Gold < (ulong)_SkillEnchant.GoldPrice)
            {
                CreateBuyGoldPopup();
                return true;
            }            
        }
        
        // Any other Type skips the checks and counts as enough gold.
        return false;
    }

    /// <summary>
    /// Gold shortage prompt. Its title and a shortage-plus-buy message are built from string
    /// templates with "Gold" filled in, and UpdatePopup reads the YES/NO answer.
    /// </summary>
    void CreateBuyGoldPopup()
    {
        string str;

        // Every Create method pushes this popup to z 25, and the child is placed at z -45 under
        // it. Each UpdatePopup close branch sets z back to 0.
        this.transform.localPosition = new Vector3(0, 0, 25);
        
        str = string.Format(StringManager.instance.GetString(StringNum.Deficit), StringManager.instance.GetString(StringNum.Gold));
        string str1 = string.Format(StringManager.instance.GetString(StringNum.Select_Buy), StringManager.instance.GetString(StringNum.Gold));
        str = str + " " + str1;
        
        GoldBuySelectPopup = Instantiate(Popup_Global_Prefab) as GameObject;
        GoldBuySelectPopup.GetComponentInChildren<Popup_Global>().SetPopup(StringManager.instance.GetString(StringNum.Head_Gold_Buy),str, Popup_Type.SELECT);

        SetPopupTransform(GoldBuySelectPopup);        
    }
    
    /// <summary>
    /// Cash shortage prompt, opened by ErrorDone when the server reports ack -22.
    /// </summary>
    void CreateBuyCashPopup()
    {
        string str;
        
        this.transform.localPosition = new Vector3(0, 0, 25);
        
        str = string.Format(StringManager.instance.GetString(StringNum.Deficit), StringManager.instance.GetString(StringNum.Cash));
        string str1 = string.Format(StringManager.instance.GetString(StringNum.Select_Buy), StringManager.instance.GetString(StringNum.Cash));
        str = str + " " + str1;
        
        CashBuySelectPopup = Instantiate(Popup_Global_Prefab) as GameObject;
        CashBuySelectPopup.GetComponentInChildren<Popup_Global>().SetPopup(StringManager.instance.GetString(StringNum.Head_Cash_Buy), str, Popup_Type.SELECT);
        
        SetPopupTransform(CashBuySelectPopup);        
    }
    
    /// <summary>
    /// Opens the scroll shop list for the matching scroll target, passing how many scrolls are
    /// missing.
    /// </summary>
    void CreateItemBuyListPopup()
    {
        //스크롤 부족분
        int _Deficit;
        string str;
        
        // Example: 3 needed and 1 owned gives a deficit of 2, which is passed to SetItemList.
        _Deficit = _ScrollUseCnt - _ScrollOwnCnt;        
        str = string.Format(StringManager.instance.GetString(StringNum.Deficit), _Scroll.Name);
        
        this.transform.localPosition = new Vector3(0, 0, 25);
        
        // While this field is set, TouchDown, TouchMove and CashButton ignore input, even before
        // UpdatePopup sees it.
        ItemListBuyPopup = Instantiate(Popup_Scroll_Buy_Prefab) as GameObject;
        if(Type == Popup_Enchant_Type.Item)
        {
            ItemListBuyPopup.GetComponentInChildren<Popup_Global>().SetPopup(StringManager.instance.GetString(StringNum.Head_Item_Buy), str, Popup_Type.SELECT);
            ItemListBuyPopup.GetComponentInChildren<Popup_Scroll_Buy>().SetItemList(ItemManager.instance.GetEnchantScroll(EnchantScroll.TargetType.Item), Popup_Kind.BuyItemScroll, _Deficit);
        }
        else
        {
            ItemListBuyPopup.GetComponentInChildren<Popup_Global>().SetPopup(StringManager.instance.GetString(StringNum.Head_Item_Buy), str, Popup_Type.SELECT);
            ItemListBuyPopup.GetComponentInChildren<Popup_Scroll_Buy>().SetItemList(ItemManager.instance.GetEnchantScroll(EnchantScroll.TargetType.Skill), Popup_Kind.BuySkillSctoll, _Deficit);
        }
        
        SetPopupTransform(ItemListBuyPopup);
    }
    
    //인첸트 실패 창
    void CreateEnchantFailPopup()
    {
        // Fail notice. With a scroll reserved it reports protection using the scroll name;
        // otherwise it reports a level drop.
        string str;
        
        this.transform.localPosition = new Vector3(0, 0, 25);

        if(Type == Popup_Enchant_Type.Item)
        {
            if(UseScroll)
                str = string.Format(StringManager.instance.GetString(StringNum.Item_Protect), _Scroll.Name, StringManager.instance.GetString(StringNum.Item));
            else
                str = StringManager.instance.GetString(StringNum.Enchant_Down);
        }   
        else
        {
            if(UseScroll)
                str = string.Format(StringManager.instance.GetString(StringNum.Item_Protect), _Scroll.Name, StringManager.instance.GetString(StringNum.Skill));
            else
                str = StringManager.instance.GetString(StringNum.Enchant_Down);
        }
        // A Yes-only window. UpdatePopup unlocks input when it is closed.
        Enchant_Fail_Popup = Instantiate(Popup_Global_Prefab) as GameObject;
        Enchant_Fail_Popup.GetComponentInChildren<Popup_Global>().SetPopup(StringManager.instance.GetString(StringNum.Head_Enchant_Fail), str, Popup_Type.Yes);
        
        SetPopupTransform(Enchant_Fail_Popup);
    }

    /// <summary>
    /// Destroy notice for items. With a scroll it reports protection; otherwise it names the lost
    /// DMG or DR type.
    /// </summary>
    void CreateDestroyPopup()
    {
        string str;
        
        this.transform.localPosition = new Vector3(0, 0, 25);
        if(UseScroll)
        {
            str = string.Format(StringManager.instance.GetString(StringNum.Item_Protect), _Scroll.Name, StringManager.instance.GetString(StringNum.Item));
        }
        else
        {
            string type;

            // The stat type is chosen the same way as in UpdateItem's display: DMG when DMG is
            // above 0, else DR.
            if(_Item.DMG > 0)
                type = Color.black + StringManager.instance.GetString(StringNum.DMG);
            else
                type = Color.black + StringManager.instance.GetString(StringNum.DR);

            str = String.Format(StringManager.instance.GetString(StringNum.Item_Destroy), type);
        }
        
        Destroy_Popup = Instantiate(Popup_Global_Prefab) as GameObject;
        Destroy_Popup.GetComponentInChildren<Popup_Global>().SetPopup(StringManager.instance.GetString(StringNum.Head_Enchant_Fail), str, Popup_Type.Yes);
        
        SetPopupTransform(Destroy_Popup);
    }

    /// <summary>
    /// Max-level notice. Closing it makes UpdatePopup set this popup's Delete.
    /// </summary>
    void CreateEnchantMaxPopup()
    {
        this.transform.localPosition = new Vector3(0,0,25);
        
        Enchant_Max_Popup = Instantiate(Popup_Global_Prefab) as GameObject;
        Enchant_Max_Popup.GetComponentInChildren<Popup_Global>().SetPopup(StringManager.instance.GetString(StringNum.Head_Enchant_Success), StringManager.instance.GetString(StringNum.Item_Enchant_Max), Popup_Type.Yes);
        
        SetPopupTransform(Enchant_Max_Popup);
    }

    /// <summary>
    /// Cash confirmation window showing the given price. A YES answer sends the server request in
    /// UpdatePopup.
    /// </summary>
    void CreateEnchantCashPopup(int price)
    {
        this.transform.localPosition = new Vector3(0,0,25);
        
        SelecCashPopup = Instantiate(Popup_Select_Buy_Sell_Prefab) as GameObject;
        
        SelecCashPopup.GetComponentInChildren<Popup_Select_Buy_Sell>().SetPopup(StringManager.instance.GetString(StringNum.Head_Item_Buy), StringManager.instance.GetString(StringNum.Select_Enchant_Cash)
, Popup_Type.SELECT, Popup_Kind.itemBuy, BuyPriceType.Cash, price);

        SetPopupTransform(SelecCashPopup);
    }
    
    //연결 중
    void CreateConnectPopup(string body)
    {
        // Wait window shown during a server request. ReceiveDone or ErrorDone destroys it.
        this.transform.localPosition = new Vector3(0,0,25);
        ConnectPopup = Instantiate(Popup_Connect_Prefab) as GameObject;
        ConnectPopup.GetComponentInChildren<Popup_Connect>().SetPopup(body);

        SetPopupTransform(ConnectPopup);
    }
    
    //네트워크 에러창(스크롤 충전 실패인 경우(인첸트 결과가 나오기전일 경우), 실패를 해도 인첸트 실패창을 띄우지 않고 돌아감)
    void CreateNetErrortPopup(string errormassage)
    {
        // Unlike the other Create methods, this does not move this popup to z 25.
        NetErrorPopup = Instantiate(Popup_Global_Prefab) as GameObject;
        NetErrorPopup.GetComponentInChildren<Popup_Global>().SetPopup(StringManager.instance.GetString(StringNum.Head_NetError),errormassage,Popup_Type.Yes);
        
        SetPopupTransform(NetErrorPopup);        
    }

    //익셉션 에러창
    void CreateExceptiionPopup(string errormassage, bool exit)
    {
        // The exit flag from NetworkManager is passed through to Popup_Exception. Here too the z
        // depth is left as it is.
        ExcptionPopup = Instantiate(Popup_Excption_Prefab) as GameObject;
        ExcptionPopup.GetComponentInChildren<Popup_Exception>().SetPopup(StringManager.instance.GetString(StringNum.Head_NetError),errormassage,Popup_Type.Yes , exit);
        
        SetPopupTransform(ExcptionPopup);        
    }
                
    //팝업은 트리거를 끄고 팝업 자신을 부모로 사용한다
    void SetPopupTransform(GameObject popup)
    {
        // Every child popup locks input and becomes a child of this popup at unit scale, placed in
        // front at z -45.
        InputManager.instance.Locked = true;
        
        popup.transform.parent = this.transform;        
        popup.transform.localScale = new Vector3(1,1,1);
        popup.transform.localPosition = new Vector3(0,0,-45);
    }
    #endregion
    
    #region 팝업 버튼 콜백 함수들
    
    //스크롤 버튼 콜백(이녀석 자체는 스크롤을 버튼을 켜는 역할로 +-로 변경되고 
    //인첸트 슬롯에서 돌아갈 때 보이지 않은 스크롤 슬롯을 노출시키게 됨. 따라서 
    //인첸트 슬롯이 돌아갈 때 스크롤도 계산식이 돌아가서 보게 만들어야 함)
    public void ScrollButton()
    {
        // Toggles scroll reservation. It checks no animation flags, so it relies on SetEnchant
        // disabling the button during an enchant.
        SFXManager.instance.PlaySound((int)SFXList.SFX_Move);
        
        //스크롤을 쓰지 않은 상태일 경우
        if(!UseScroll)
        {
            //스크롤이 부족할 경우
            if(_ScrollOwnCnt < _ScrollUseCnt)
            {
                // Too few scrolls opens the shop list instead of reserving.
                CreateItemBuyListPopup();
                return;
            }
            //스크롤이 부족하지 않았다면 켜준다
            UseScroll = true;
            // Reserving shows the remainder. Example: 5 owned and 2 needed shows 3. Inventory is
            // only charged in Enchant_End.
            _ScrollOwnCnt -= _ScrollUseCnt;
        }
        else
        {
            UseScroll = false;
            // Unreserving adds the amount back, so the display returns to the owned count.
            _ScrollOwnCnt += _ScrollUseCnt;
        }
        Scroll_Own_Number.Number = (_ScrollOwnCnt);
        Scroll_Own_Number.Refresh();
                
        // The Add and Del images show the action the next press will take.
        Scroll_Add.active = !UseScroll;
        Scroll_Del.active = UseScroll;
        
        // Slides the scroll slot toward the new state; UseScroll chooses the target.
        ScrollMove = true;
        MoveTimer.Start();
    }
    
    //캐쉬 버튼 콜백
    public void CashButton()
    {
        // Same block as TouchDown: no cash purchase during slides, an enchant, or the scroll shop
        // list.
        if(EnchantMove || TrayEnchant || ScrollMove || ItemListBuyPopup != null)
            return;
        
        SFXManager.instance.PlaySound((int)SFXList.SFX_Move);
        //스크롤 버튼과는 다르게 
        if(Type == Popup_Enchant_Type.Item)
        {
            // The price comes from the current level's data; the server request is only sent if
            // the confirm window returns YES.
            ItemEnchantData _Enchant = _Item.ItemEnchantDatas[_Item.EnchantLV];
            
            CreateEnchantCashPopup(_Enchant.CashPrice);
        }
        else                        
        {
            SkillEnchantData _SkillEnchant = CharacterSkillManager.instance.GetSkillEnchantData(this.SkillInfo.SkillEnchant);
            
            CreateEnchantCashPopup(_SkillEnchant.CashPrice);
        }
    }
    
    //인첸트 돌아간 후 처리
    public void Enchant_End()
    {
        // Runs after the insert animation. It charges gold, uses reserved scrolls, rolls and
        // applies the result, records statistics, saves, resets both slots, then refreshes or
        // shows the max notice.
        Vector3 _Position;

        //이펙트 끔
        Effect.SetActiveRecursively(false);
        
        //돈 처리
        MyInfo.instance.Gold -= (uint)_EnchantCoast;
        // Gold was checked by CheckGold before SetEnchant, and it is now reduced by _EnchantCoast.
        _GoldCash.Refresh();
        //스크롤 사용했다면 처리
        if(UseScroll)
        {
            // The inventory entry is found by the scroll's ItemID. If none is found, protection is
            // dropped for this roll by clearing UseScroll.
            Item _InvenScroll = MyInfo.instance.GetItem(_Scroll.ItemID);
            
            //스크롤이 있는지 확인
            if(_InvenScroll != null)
            {
                // When UseItem returns true after taking _ScrollUseCnt, the entry is also removed
                // from the inventory.
                if(MyInfo.instance.UseItem(_InvenScroll.ItemID, _ScrollUseCnt))
                {
                   MyInfo.instance.RemoveItem(_InvenScroll);
                }
            }
            else
                UseScroll = false;
        }
        
        // Result code for statistics: 1 success, 0 level-down or skill fail, 2 destroy. The code
        // is recorded even when a scroll prevented the loss.
        byte Result;
        
        //아이템일 경우의 확률 처리
        if(Type == Popup_Enchant_Type.Item)
        {
            StatisticsInfo.instance.Use_Gold_Item_Enchant(_EnchantCoast);

            // The integer Range excludes its upper bound, so ran is 1 to 99. Example: DestroyRate
            // 5 and FailRate 20 give destroy for 1-5, level-down for 6-25 and success for 26-99.
            int ran = UnityEngine.Random.Range(1, 100);
            
            //파괴(스크롤이 없을 경우)
            if(ran <= ItemManager.instance.GetItemEnchantRate(_Item.EnchantLV).DestroyRate)
            {
                Result = 2;
                if(UseScroll == false)
                {
                    // Without a scroll the item is marked destroyed. It is saved only when a
                    // character is set, to the equip slot or the backpack depending on _EquipItem.
                    _Item.Destroy = true;
                    
                    //껴져 있는 경우의 처리'
                    if(_Character != null)
                    {
                        if(_EquipItem == true)
                        {
                            MyInfo.instance.SaveEquipItemData(_Character, (ItemSlotType)_itemSlotNum, _Item);
                        }
                        else
                        {
						MyInfo.instance.SaveInvenData(MyInfo.instance.GetBackpackType(_Item));
                        }
                    }
                }
                
                // The notice is shown even with a scroll, in which case CreateDestroyPopup shows
                // the protection message.
                SFXManager.instance.Play(12);
                CreateDestroyPopup();
            }
            //감소(스크롤이 없을 경우)
            else if(ran <= ItemManager.instance.GetItemEnchantRate(_Item.EnchantLV).DestroyRate + ItemManager.instance.GetItemEnchantRate(_Item.EnchantLV).FailRate)
            {
                Result = 0;
                if(UseScroll == false)
                {
                    // Without a scroll the level drops by one and is saved, through equip data
                    // when a character is set and backpack data otherwise.
                    _Item.EnchantLV--;
                    
                    //껴져 있는 경우의 처리'
                    if(_Character != null)
                    {
                        MyInfo.instance.SaveEquipItemData(_Character, (ItemSlotType)_itemSlotNum, _Item);
                    }
                    else
                    {
						MyInfo.instance.SaveInvenData(MyInfo.instance.GetBackpackType(_Item));
                    }
                }
                
                // Input stays locked until this notice is closed.
                CreateEnchantFailPopup();
                SFXManager.instance.Play(11);
            }
            //정상(처리)
            else
            {
                Result = 1;
                // Success always raises the level by one, with or without a scroll.
                _Item.EnchantLV++;

                //치트
                if(Settings.instance.Cheat && Settings.instance.CheatData.Enchant)
                {
                    // With the cheat setting and its enchant flag both on, the level is forced to
                    // 10.
                    _Item.EnchantLV = 10;
                }
                
                //껴져 있는 경우의 처리'
                if(_Character != null)
                {
                    MyInfo.instance.SaveEquipItemData(_Character, (ItemSlotType)_itemSlotNum, _Item);
                }
                else
                {
						MyInfo.instance.SaveInvenData(MyInfo.instance.GetBackpackType(_Item));
                }
                
                // Success opens no result window, so input and the scroll button are enabled here.
                InputManager.instance.Locked = false;
                //정상 처리창을 닫았을 경우 충전 버튼을 누를 수 있게 바꿈
                Button_Scroll.GetComponentInChildren<UIButton>().controlIsEnabled = true;
                
                // Level 5 and above plays sound 8; lower levels play 9.
                if(_Item.EnchantLV >= 5)
                    SFXManager.instance.Play(8);
                else
                    SFXManager.instance.Play(9);
            }
            
            // Statistics count scrolls only when they were actually used.
            if(UseScroll == false)
            {
                _ScrollUseCnt = 0;
            }

            // Statistics are keyed by the character ID, or by the item's EquipClass when no
            // character is set.
            if(_Character != null)
            {
                StatisticsInfo.instance.AddItemEncantCnt(_Character.ID,_Item,_ScrollUseCnt,_EnchantCoast,Result);
            }
            else
            {
                StatisticsInfo.instance.AddItemEncantCnt(_Item.EquipClass,_Item,_ScrollUseCnt,_EnchantCoast,Result);
            }
        }
        else
        {
            //스킬인 경우
            StatisticsInfo.instance.Use_Gold_Skill_Enchant(_EnchantCoast);

            // Skills have no destroy outcome. The roll succeeds when ran is below SucessRate.
            // Example: a rate of 30 succeeds on 1-29, which is 29 of the 99 values.
            SkillEnchantData _SkillEnchant = CharacterSkillManager.instance.GetSkillEnchantData(this.SkillInfo.SkillEnchant);

            int ran = UnityEngine.Random.Range(1, 100);

            //성공일 경우 처리
            if(ran < _SkillEnchant.SucessRate)
            {
                Result = 1;
                // Skill data is saved only when a character is set.
                SkillInfo.SkillEnchant++;
                
                //치트
                if(Settings.instance.Cheat && Settings.instance.CheatData.Enchant)
                {
                    this.SkillInfo.SkillEnchant = 10;
                }
                
                //껴져 있는 경우의 처리'
                if(_Character != null)
                {
                    MyInfo.instance.SaveSkillData(_Character);
                }
                // As with item success, no window follows, so control returns here.
                InputManager.instance.Locked = false;
                //성공창을 닫았을 경우 충전 버튼을 누를 수 있게 바꿈
                Button_Scroll.GetComponentInChildren<UIButton>().controlIsEnabled = true;

                if(this.SkillInfo.SkillEnchant >= 5)
                    SFXManager.instance.Play(8);
                else
                    SFXManager.instance.Play(9);
            }
            //실패일 경우 처리
            else
            {
                // A reserved scroll only prevents the level drop. Gold and scrolls are still
                // spent.
                Result = 0;
                //스크롤을 쓰면 감소시키지 않는다.
                if(UseScroll == false)
                {
                    SkillInfo.SkillEnchant--;
                    
                    //껴져 있는 경우의 처리'
                    if(_Character != null)
                    {
                        MyInfo.instance.SaveSkillData(_Character);
                    }
                }

                CreateEnchantFailPopup();
                SFXManager.instance.Play(11);
            }
                        
            if(_Character != null)
            {
                // Scroll count is sent only when a scroll was used. The level sent is the level
                // after the change.
                StatisticsInfo.instance.AddSkillEncantCnt(_Character.ID,SkillInfo.SkillNum,(byte)SkillInfo.SkillEnchant,(UseScroll == true) ? _ScrollUseCnt : 0,_EnchantCoast,Result);
            }
        }
        
        // Persists gold, inventory and levels for the current save slot.
        ALVIVEXPlayerPrefs.instance.Save(MyInfo.instance.SlotNum);
        
        //인첸트 슬롯 원상 복귀
        _Position = Slot_Enchant.transform.localPosition;
        // Snapping x to Start while TrayEnchant is cleared lets the next UpdateMoveEnchant frame
        // clear EnchantMove and stop the timer.
        _Position.x = EnchantPos_Start;
        Slot_Enchant.transform.localPosition = _Position;

        //스크롤 슬롯 원상 복귀
        _Position = Slot_Scroll_Use.transform.localPosition;
        _Position.y = ScrollPos_Start;
        // The scroll slot is hidden again, matching the UseScroll reset below.
        Slot_Scroll_Use.transform.localPosition = _Position;     

        //백그라운드 애니 실행
        Item_Back.animation.Play(PlayMode.StopAll);

        //트레이로 들어간게 들어가거 나옴
        TrayEnchant = false;
        //스크롤 사용한 것을 끈다
        UseScroll = false;
        
        //인첸트 설정
        if(Type == Popup_Enchant_Type.Item)
        {
            //인첸트 가 맥스가 되었으면 맥스 팝업을 띄운다
            if(_Item.EnchantLV >= ItemManager.instance.GetItemEnchantMax())
            {
                // At the max level the notice opens, and closing it ends this popup.
                CreateEnchantMaxPopup();
            }
            else
            {
                // Otherwise the labels, prices and scroll counts move to the next level's data.
                UpdateItem();
            }
        }
        //인첸트가 맥스가 되면 팝업을 닫는다           
        else
        {
            if(this.SkillInfo.SkillEnchant >= CharacterSkillManager.instance.GetSkillEnchantMax())
            {
                CreateEnchantMaxPopup();
            }
            else
            {
                UpdateSkill();
            }
        }
    }
    
    /// <summary>
    /// Server success callback. Only a CashIndex reply applies an enchant, and the wait popup is
    /// destroyed in every case.
    /// </summary>
    public void ReceiveDone()
    {
        if(NetworkManager.instance._lastProcess == NetworkProcess.CashIndex)
        {
            SFXManager.instance.Play(4);
            // The cash balance is taken from the server's value rather than computed here.
            MyInfo.instance.Cash = (uint)NetworkManager.instance._cashInfo;

            //캐쉬 갱신
            _GoldCash.Refresh();
            
            if(NetworkManager.instance._use_cash_type == UseCashType.Use_EnchantItem)
            {
                // A cash enchant has no roll: the level always rises by one and is saved the same
                // way as a gold success.
                _Item.EnchantLV++;

                //치트
                if(Settings.instance.Cheat && Settings.instance.CheatData.Enchant)
                {
                    _Item.EnchantLV = 10;
                }
                
                //껴져 있는 경우의 처리'
                if(_Character != null)
                {
                    MyInfo.instance.SaveEquipItemData(_Character, (ItemSlotType)_itemSlotNum, _Item);
                }
                else
                {
						MyInfo.instance.SaveInvenData(MyInfo.instance.GetBackpackType(_Item));
                }
                
                //충전 버튼을 누를 수 있게 바꿈
                Button_Scroll.GetComponentInChildren<UIButton>().controlIsEnabled = true;
                
                if(_Item.EnchantLV >= 5)
                    SFXManager.instance.Play(8);
                else
                    SFXManager.instance.Play(9);
                
                //인첸트 가 맥스가 되었으면 맥스 팝업을 띄운다
                if(_Item.EnchantLV >= ItemManager.instance.GetItemEnchantMax())
                {
                    // A max-level notice keeps z at 25 until it is closed.
                    CreateEnchantMaxPopup();
                }
                else
                {
                    UpdateItem();
                    // No child window follows, so the z depth is restored here.
                    this.transform.localPosition = new Vector3(0, 0, 0);
                }
            }
            else if(NetworkManager.instance._use_cash_type == UseCashType.Use_EnchantSkill)
            {
                SkillInfo.SkillEnchant++;

                //치트
                if(Settings.instance.Cheat && Settings.instance.CheatData.Enchant)
                {
                    this.SkillInfo.SkillEnchant = 10;
                }
                
                //껴져 있는 경우의 처리'
                if(_Character != null)
                {
                    MyInfo.instance.SaveSkillData(_Character);
                }
                
                //충전 버튼을 누를 수 있게 바꿈
                Button_Scroll.GetComponentInChildren<UIButton>().controlIsEnabled = true;
                
                if(this.SkillInfo.SkillEnchant >= 5)
                    SFXManager.instance.Play(8);
                else
                    SFXManager.instance.Play(9);
                
                //인첸트 가 맥스가 되었으면 맥스 팝업을 띄운다
                if(this.SkillInfo.SkillEnchant >= CharacterSkillManager.instance.GetSkillEnchantMax())
                {
                    CreateEnchantMaxPopup();
                }
                else
                {
                    UpdateSkill();
                    this.transform.localPosition = new Vector3(0, 0, 0);
                }
            }
            
            // Saves the slot and records the cash spent as reported by NetworkManager.
            ALVIVEXPlayerPrefs.instance.Save(MyInfo.instance.SlotNum);
            StatisticsInfo.instance.Use_Cash_Etc(NetworkManager.instance._useCashVal);

            // Unlocks input even if a max notice was just opened; that notice still holds all
            // interaction through UpdatePopup.
            InputManager.instance.Locked = false;
        }
        
        Destroy(ConnectPopup);
        ConnectPopup = null;
    }
    
    //실패의 경우 인첸트가 소비되지 않은것으로 간주해서 장비를 파괴나 감소를 가하지 않고 캐쉬를 회수하지도 않는다
    public void ErrorDone()
    {
        // Server error callback. Nothing was applied, so no level or item state changes. Ack -22
        // on a cash request means not enough cash and opens the cash prompt.
        if(NetworkManager.instance._lastProcess == NetworkProcess.CashIndex &&
           NetworkManager.instance._ack == -22)
        {
        //캐쉬가 부족할 경우
        //캐쉬로 구입 창을 띄운다
            CreateBuyCashPopup();
        }
        //일부 서버 에러의 경우(인첸트 후 서버에 기록할 때 발생하는 종류일 수 있다)
        else if(NetworkManager.instance._ack <= -50)
        {
            // Acks of -50 or lower open the exception window with the server message and
            // NetworkManager's exit flag.
            CreateExceptiionPopup(NetworkManager.instance.retMessage, NetworkManager.instance._exceptionExit);
        }
        else
        {
            // Any other error shows the server message in a plain error window.
            CreateNetErrortPopup(NetworkManager.instance.retMessage);
        }
        
        // The wait popup is always removed, so UpdatePopup moves on to the new error window.
        Destroy(ConnectPopup);
        ConnectPopup = null;
    }
    
    #endregion
}
