/*
 * Runs the post-battle result screen. Surviving characters walk into slots, their XP is counted
 * into a gauge, gold is credited, and an optional reward box can be opened with a key or with cash
 * through a network request before the Next and Menu buttons appear. Callers must call SetGetItem,
 * SetBonusItem, SetEXP and AddAliveCharacter, and set CurArea and CurStage, before the object is
 * activated, because OnEnable lays out the characters, applies gold bonuses and runs SetItem.
 * After that, Update lets any open popup handle input first, and otherwise UpdateState advances
 * the Result_State machine one step per frame. SetState runs the entry actions for each state, and
 * ReceiveDone and ErrorDone resolve network requests. GetIn and BonusIn do nothing per frame; only
 * an outside SetState call moves on from them.
 */
using System;
using System.Collections.Generic;
using Ralratia;
using UnityEngine;

/// <summary>
/// Awake deactivates the whole hierarchy at creation, so OnEnable (and Start on first activation)
/// run only when something activates the screen after it has been given its data.
/// </summary>
public class Result : MonoBehaviour
{    
   
    /// <summary>
    /// AddAliveCharacter picks a slot by the current character count, so there can be at most
    /// CharacterSlots.Length characters. Each slot needs the children "Level gauge frame/Gauge",
    /// "LV/LV_Number", "XP/XP_Number" and "LevelUP_effect".
    /// </summary>
    public GameObject[]      CharacterSlots;    
    public GameObject        Button_Next;
    public GameObject        Button_Menu;   

	public GameObject Item_Base_Get;
	public GameObject Item_Base_Bonus;
	/// <summary>
	/// Slot i shows entry i of List_Item_Get, so that list can hold at most three entries. SetItem
	/// places and hides these three positions depending on gold and item counts.
	/// </summary>
	public	GameObject[] Item_Get_Slots = new GameObject[3];
	/// <summary>
	/// Icon objects instantiated into the get slots; OnDestroy destroys whatever is still
	/// referenced here.
	/// </summary>
	public	GameObject[] Item_Get		= new GameObject[3];
	/// <summary>
	/// Bonus-side counterpart of Item_Get_Slots. Slot 0 is also reused for the PvP reward in
	/// ReceiveDone.
	/// </summary>
	public	GameObject[] Item_Bonus_Slots	= new GameObject[3];
	public	GameObject[] Item_Bonus		= new GameObject[3];
	
	public SpriteNumber Gold_Bonus_Num;
	public SpriteNumber Gold_Get_Num;
	
	/// <summary>
	/// Horizontal spacing between character slots; OnEnable centres the row using this value.
	/// </summary>
	int	CharacterPosGab = 200;
    List<CharProperty> _aliveCharacter = new List<CharProperty>();
    public class CharProperty
    {
        public Character character;
        public Unit unit;
        public GameObject slot;
        public GameObject gauge;
        public SpriteNumber level;
        public SpriteNumber XP;
        /// <summary>
        /// Amount moved from the XP counter into the character on each XPAdd tick; it is set in the
        /// Move state from the size of the counter.
        /// </summary>
        public int AddEXP = 0;
        public Effect levelUpEffect;
        /// <summary>
        /// Gauge fill, computed as Exp / CurrentExpInfo and applied as the gauge's x scale.
        /// </summary>
        public float curGauge = 0;
    }
	
	/// <summary>
	/// Stored by reference. SetItem replaces entries whose backpack is full with null without
	/// changing Count, and later loops skip those nulls.
	/// </summary>
	List<GetItem>		List_Item_Get;
	List<Item>			List_Item_Bonus;
	/// <summary>
	/// Gold_Get and Gold_Bonus are shown as counters, then added to MyInfo.Gold in one step and set
	/// to 0 by GetGoldAdd and BonusGoldAdd.
	/// </summary>
	int	Gold_Get;
	int	Gold_Bonus;
	
	/// <summary>
	/// Usual single-player path: Move, XPIn, XPAdd, XPOut, then GetIn/GetGoldAdd and/or
	/// BonusIn/BonusGoldAdd, then BoxMove, BoxOpen and ItemMove when a box was found, and finally
	/// End. Dungeon and PvP jump from Move straight to XPOut.
	/// </summary>
	public enum Result_State
	{
		Move = 0,
		XPIn,       //1
		XPAdd,      //2
		XPOut,      //3
		GetIn,		//4
        GetGoldAdd,	//5
		BonusIn,	//6
        BonusGoldAdd,//7
		BoxMove,	//8
		BoxOpen,	//9
		ItemMove,	//10
        ResultConnect,  //11
		End,        //12
        Max,        //13
		
	}
	
	Result_State		State;
	public GameObject	BGDark;
	int					AddGold;
    /// <summary>
    /// Base XP from SetEXP. Each character's shown XP is this value plus a random extra and its
    /// EXPBonus.
    /// </summary>
    int                 Exp;
	
	/// <summary>
	/// Target local position that BoxMove eases the box slot toward before the open popup is shown.
	/// </summary>
	public Vector3 BoxMovePos;
	/// <summary>
	/// The box item that SetItem added to the inventory. It is later removed and replaced by
	/// ChangeItem, the reward from GetRewardItem.
	/// </summary>
	Item				BoxItem;
	Item				KeyItem;
	Item				ChangeItem;
	/// <summary>
	/// Slot object showing the key item, kept so its icon or bundle counter can be updated after a
	/// key is spent.
	/// </summary>
	GameObject			KeySlotObject;
	
	/// <summary>
	/// GetBox is set only by SetItem when a box drop is found, and decides whether the gold states
	/// end in End or in BoxMove.
	/// </summary>
	bool				GetBox;
	int					BoxSlotNum;
	int					KeySlotNum;
	/// <summary>
	/// Position of the box slot saved on entering BoxMove, so ItemMove can return the box to it.
	/// </summary>
	Vector3				BoxOrgPos;
	
	public GameObject Popup_Select_BoxOpen_Prefab;
	public GameObject Popup_Item_Get_Prefab;
	public GameObject Popup_Select_Buy_Prefab;
	public GameObject Popup_Connect_Prefab;
	public GameObject Popup_Global_Prefab;
	public GameObject Popup_Excption_Prefab;
	
	/// <summary>
	/// Update checks the popup fields in a fixed order. While any of them is non-null it handles
	/// only that popup and UpdateState does not run.
	/// </summary>
	GameObject CashBuySelectPopup;
	GameObject ItemGetPopup;
	GameObject BoxOpenPopup;
	GameObject BuyInevenPopup;
	GameObject ConnectPopup;
	GameObject NetErrorPopup;
	GameObject ExcptionPopup;
	
	GameObject FullBagPopup;
	GameObject RewardCashPopup;
	
	MyInfo.InventoryType BuyInven;
	
	int CashIndex;
	
	public GameObject BoxOpen_Effect;
	/// <summary>
	/// Set on the first level-up that lands on a level divisible by 5; NextButton then loads
	/// SkillTree instead of Shop.
	/// </summary>
	bool SkillLevelUp;
	/// <summary>
	/// Set after the player agrees to buy cash. The next Update that is not blocked by the IAP
	/// popup sends the box-open cash request again.
	/// </summary>
	bool bBuyCash = false;
	
	public GoldCash _GoldCash;
	
    /// <summary>
    /// One timer shared by every timed state; SetState and UpdateState restart it on each
    /// transition that needs a fresh delay.
    /// </summary>
    private Timer timer = new Timer();
    
    /// <summary>
    /// Scale of the character slots, from 0 to 1. It changes by 0.1 per frame, so growing or
    /// shrinking takes 10 frames.
    /// </summary>
    private float   SlotScale = 0;
    
    /// <summary>
    /// CurArea and CurStage index AreaManager in SetCashIndex and in the reward text, where the
    /// stage is shown 1-based.
    /// </summary>
    public int CurArea = 0;
    public int CurStage = 0;
	
	void Awake()
	{
		gameObject.SetActiveRecursively(false);
    }
    
    // Use this for initialization
    void Start()
    {
		// Start runs after the first OnEnable, so it sets again the state values that OnEnable has
		// already reset.
		State = Result_State.Move;
        SlotScale = 0;
        BGMManager.instance.Play((int)BGMList.BGM_Win, false);
        InputManager.instance.Locked = false;
    }

    void OnDestroy()
    {
		GameObject slot;
		// Frees the icons created by SetItem, BoxOpen and ReceiveDone; empty entries are skipped.
		for(int i = Item_Get.Length - 1; i >= 0; --i)
		{
			slot = Item_Get[i];
			if(slot != null)
			{
				Destroy(slot);
				slot = null;
			}
		}
		for(int i = Item_Bonus.Length - 1; i >= 0; --i)
		{
			slot = Item_Bonus[i];
			if(slot != null)
			{
				Destroy(slot);
				slot = null;
			}
		}
    }
    
    void OnEnable()
    {
        // Centres the row on x = 0. With 3 characters StartPos = -(200 * 2) * 0.5 = -200, giving
        // slots at -200, 0 and 200; with 1 character the slot is at 0.
        float StartPos = -(CharacterPosGab * (_aliveCharacter.Count - 1)) * 0.5f;
        float totalGoldBonus = 0;

        foreach (CharProperty cp in _aliveCharacter)
        {
            cp.slot.transform.localPosition = new Vector3(StartPos, cp.slot.transform.localPosition.y, cp.slot.transform.localPosition.z);

            // The unit walks to 30 units above its slot. The Move state waits until every unit is
            // Idle again.
            cp.unit.SetMoveVal(StartPos, cp.slot.transform.localPosition.y + 30);

            cp.unit.StateTransition(StateMachine.USType.Clear, Unit.TransitionType.ClearChange);
            // Characters' GoldBonus values are added up as fractions and applied once below.
            totalGoldBonus += cp.character.GoldBonus;
            StartPos += CharacterPosGab;
        }
        // Rounds to nearest. Gold_Bonus 100 with total bonus 0.15 gives 100 + (int)(15 + 0.5) =
        // 115.
        Gold_Bonus += (int)((float)Gold_Bonus * totalGoldBonus + 0.5f);

        for (int i = 0; i < CharacterSlots.Length; i++)
        {
            // Slots start at zero scale so that the Move and XPIn states can grow them.
            CharacterSlots[i].transform.localScale = new Vector3(0, 0, 1);
        }
		
		// SetItem reads List_Item_Get, List_Item_Bonus, Gold_Get and Gold_Bonus, so the two
		// setters must be called before activation.
		SetItem();
		SetCashIndex();
		
		// Outside PvP, party skill 0 adds to the bonus. ValueType 0 means a fraction: 115 with 0.1
		// gives 115 + 11 = 126, truncated. Any other ValueType adds Value as a flat amount.
		if(GameManager.instance._GameType != GameType.Game_Type_PvP)
		{
			if(MyInfo.instance.GetPartySkill(0).ValueType == 0)
			{
				Gold_Bonus += (int)((float)Gold_Bonus * MyInfo.instance.GetPartySkill(0).Value);
			}
			else
				Gold_Bonus += (int)(MyInfo.instance.GetPartySkill(0).Value);
		}

        // The buttons stay hidden until End, or until the reward-cash popup is closed.
        if (Button_Next != null)
        {
            Button_Next.SetActiveRecursively(false);
        }

        if (Button_Menu != null)
        {
            Button_Menu.SetActiveRecursively(false);
        }
        
        BoxOpen_Effect.SetActiveRecursively(false);
        
        State = Result_State.Move;
        SlotScale = 0;
        bBuyCash = false;
        
        InputManager.instance.Locked = false;
    }
	
	/// <summary>
	/// Must be called before activation; SetItem writes null into this list when a backpack is
	/// full.
	/// </summary>
	public void SetGetItem(List<GetItem> listgetitems, int getgold)
	{
		List_Item_Get = listgetitems;
		Gold_Get = getgold;
	}
	
	public void SetBonusItem(List<Item> listbonusitems, int bonusgold)
	{
		List_Item_Bonus = listbonusitems;
		Gold_Bonus = bonusgold;
    }

    public void SetEXP(int val)
    {
        Exp = val;
    }
    
    /// <summary>
    /// A negative area or stage gives -1; otherwise the index comes from that stage's
    /// CashRewardIndex.
    /// </summary>
    public void SetCashIndex()
    {
    	if(CurArea >= 0 && CurStage >= 0)
		{
			CashIndex = AreaManager.instance[CurArea][CurStage].CashRewardIndex;
		}
    	else
			CashIndex = -1;
    }
    
    /// <summary>
    /// Call once per survivor before activation. Slot order follows call order, and the gauge
    /// starts at curGauge 0 until the Move state sets the real value.
    /// </summary>
    public void AddAliveCharacter(Character character, Unit unit)
    {
        CharProperty cp = new Result.CharProperty();
        cp.character = character;
        cp.unit = unit;

        cp.slot = CharacterSlots[_aliveCharacter.Count];
        cp.gauge = cp.slot.transform.FindChild("Level gauge frame/Gauge").gameObject;
        cp.gauge.transform.localScale = new Vector3(cp.curGauge, 1, 1);

        cp.level = cp.slot.transform.FindChild("LV/LV_Number").GetComponent<SpriteNumber>();
        cp.XP = cp.slot.transform.FindChild("XP/XP_Number").GetComponent<SpriteNumber>();
        cp.levelUpEffect = cp.slot.transform.FindChild( "LevelUP_effect" ).GetComponent< Effect >();

        _aliveCharacter.Add(cp);
    }
    
    // Update is called once per frame
    void Update()
    {
    	// While a network request is outstanding, every input is ignored, Escape included, until
    	// ReceiveDone or ErrorDone destroys ConnectPopup.
    	if(ConnectPopup != null)
			return;
    	// Escape is always consumed. It cancels the IAP popup only when one is open and no socket
    	// exists.
    	if(Input.GetKeyUp(KeyCode.Escape))
		{
			if(_GoldCash.IAPPopup != null && NetworkManager.instance._sock == null)
			{
				_GoldCash.IAPPopup.GetComponentInChildren<Popup_IAP>().CancelButton();
				return;
			}
			return;
		}
		if(_GoldCash.IAPPopup != null)
			return;

    	// This is reached only once the IAP popup is gone, because of the return above. The cash
    	// request is then sent again for the same box's key.
    	if(bBuyCash)
		{
			bBuyCash = false;
			RewardBox reward = (RewardBox)BoxItem;
			Item key = ItemManager.instance.GetItem(reward.KeyID);
			
			NetworkManager.instance.CreateConnect(new NetworkManager.DoneDele(ReceiveDone), new NetworkManager.ErrorDele(ErrorDone), new object[]{NetworkProcess.CashIndex, UseCashType.Use_BoxOpen, key.CashIndex});
			CreateConnectPopup(StringManager.instance.GetString(StringNum.Request_Buy_Item));
		}
		if(FullBagPopup != null)
		{
			if(FullBagPopup.GetComponentInChildren<Popup_Global>().Delete)
			{
				Destroy(FullBagPopup);
				FullBagPopup = null;
				SetState(Result_State.ItemMove);
			}
			return;
		}
        else if (NetErrorPopup != null)
        {
            // NetErrorPopup and ExcptionPopup return the box to its slot only if the error came
            // during BoxOpen.
            if (NetErrorPopup.GetComponentInChildren<Popup_Global>().Delete)
            {
                Destroy(NetErrorPopup);
                NetErrorPopup = null;
                if (State == Result_State.BoxOpen)
                {
                    SetState(Result_State.ItemMove);
                }
            }
            return;
        }
        else if (ExcptionPopup != null)
        {
            if (ExcptionPopup.GetComponentInChildren<Popup_Global>().Delete)
            {
                Destroy(ExcptionPopup);
                ExcptionPopup = null;
                if (State == Result_State.BoxOpen)
                {
                    SetState(Result_State.ItemMove);
                }
            }
            return;
        }
		else if(ItemGetPopup != null)
		{
			if(ItemGetPopup.GetComponentInChildren<Popup_Global>().Delete)
			{
				Destroy(ItemGetPopup);
				ItemGetPopup = null;
				SetState(Result_State.ItemMove);
			}
			return;
		}
		else if(RewardCashPopup != null)
		{
			// Closing the reward-cash popup reveals the buttons; the ResultConnect state opens
			// this popup.
			if(RewardCashPopup.GetComponentInChildren<Popup_Global>().Delete)
			{
				Destroy(RewardCashPopup);
				if(Button_Next != null)
				{
					Button_Next.SetActiveRecursively(true);
				}
				
				if(Button_Menu != null)
				{
					Button_Menu.SetActiveRecursively(true);
				}
			}
			return;
		}
		else if(CashBuySelectPopup != null)
		{
			// Delete is read as the popup having closed, and Result as the player's answer.
			if(CashBuySelectPopup.GetComponentInChildren<Popup_Global>().Delete)
			{
				// YES means the player chose to buy cash. Any other answer gives up on the box
				// and returns it to its slot.
				if(CashBuySelectPopup.GetComponentInChildren<Popup_Global>().Result == Popup_Result.YES)
				{
					_GoldCash.CreateIAPPopup(BuyPriceType.Cash);
					bBuyCash = true;
				}
				else
					SetState(Result_State.ItemMove);
				Destroy(CashBuySelectPopup);
				CashBuySelectPopup = null;
			}
			return;
		}
		else if(BoxOpenPopup != null)
		{
			// The popup's YES result is checked before Delete, so confirming is acted on
			// immediately, even before the popup reports that it closed.
			if(BoxOpenPopup.GetComponentInChildren<Popup_Global>().Result == Popup_Result.YES)
			{
				Destroy(BoxOpenPopup);
				BoxOpenPopup = null;
				// The box's KeyID decides which key is needed. A key count above 0 opens the box
				// locally; otherwise the cash request below is sent.
				RewardBox reward = (RewardBox)BoxItem;
				Item key = ItemManager.instance.GetItem(reward.KeyID);

				int count = MyInfo.instance.GetBundleCount(key.ItemID);
				if(count > 0)
				{
					// The box is swapped for its reward copy and the slot is saved before the key
					// is spent.
					MyInfo.instance.RemoveItem(BoxItem);
					ChangeItem = ItemManager.instance.GetRewardItem(BoxItem.ItemID).Copy();
					MyInfo.instance.AddItem(ChangeItem);
                    ALVIVEXPlayerPrefs.instance.Save(MyInfo.instance.SlotNum);
					
		            // When UseItem returns true, the key item is removed as well. If it is the key
		            // shown on this screen, its icon is destroyed and all sprites in its slot are
		            // hidden.
		            if(MyInfo.instance.UseItem(key.ItemID, 1))
					{
						MyInfo.instance.RemoveItem(key);
						
			            if(KeyItem != null && KeyItem.ItemID == key.ItemID)
						{
							Destroy(Item_Get[KeySlotNum]);
							Item_Get[KeySlotNum] = null;
			            	GameObject sprite;
							for(int i = 0; i < KeySlotObject.transform.GetChildCount(); ++i)
							{
								sprite = KeySlotObject.transform.GetChild(i).gameObject;
								sprite.SetActiveRecursively(false);
							}
						}
					}
					else if(KeyItem != null && KeyItem.Band == key.Band)
					{
						count = MyInfo.instance.GetBundleCount(KeyItem.ItemID);
		            	GameObject BundleObject = KeySlotObject.transform.FindChild("Bundle").gameObject;
		            	SpriteNumber number = BundleObject.transform.FindChild("Number").gameObject.GetComponent <SpriteNumber>();
						
						if(count <= 0)
						{
							BundleObject.SetActiveRecursively(false);
						}
						if(count < number.Number)
						{
							number.Number = count;
							number.Refresh();
						}
					}
					
					BoxOpen_Effect.gameObject.SetActiveRecursively(true);
					BoxOpen_Effect.GetComponent<Box_Open_Effect>().Play();
				}
				else
				{
					// Without a key the server is asked to spend cash. ReceiveDone completes the
					// opening; ErrorDone with ack -22 offers a cash purchase instead.
					NetworkManager.instance.CreateConnect(new NetworkManager.DoneDele(ReceiveDone), new NetworkManager.ErrorDele(ErrorDone), new object[]{NetworkProcess.CashIndex, UseCashType.Use_BoxOpen, key.CashIndex});
					CreateConnectPopup(StringManager.instance.GetString(StringNum.Request_Buy_Item));
				}
			}
			else if(BoxOpenPopup.GetComponentInChildren<Popup_Global>().Delete)
			{
				Destroy(BoxOpenPopup);
				BoxOpenPopup = null;
				SetState(Result_State.ItemMove);
			}
			return;
		} 
		
        UpdateState();

    }

    /// <summary>
    /// Runs the entry actions for the new state, then stores it. An early return inside a case
    /// skips that final assignment.
    /// </summary>
    public void SetState(Result_State state)
    {
        switch (state)
        {
            case Result_State.GetGoldAdd:
                {                    
                    timer.Restart();
                }
                break;
            case Result_State.BonusGoldAdd:
                {                    
                    timer.Restart();
                }
                break;
            // Shows a reward notice with a fixed 10 cash; the buttons appear when it is closed.
            case Result_State.ResultConnect: 
                {
                    CreateRewardCashPopup(10);
                } 
                break;
            case Result_State.End:
                {
					// Gold statistics go by game type. Any type other than Single or Dungeon is
					// counted as PvP.
					int convGold = Gold_Bonus + Gold_Get;
					if(convGold > 0)
					{
						if(GameManager.instance._GameType == GameType.Game_Type_Single)
						{
							StatisticsInfo.instance.Get_Gold_Stage(convGold);
						}
						else if(GameManager.instance._GameType == GameType.Game_Type_Dungeon)
						{
							StatisticsInfo.instance.Get_Gold_Dungeon(convGold);
						}
						else
							StatisticsInfo.instance.Get_Gold_PvP(convGold);
					}
					if(GameManager.instance._GameType == GameType.Game_Type_Single)
					{
						StatisticsInfo.instance.AddStageClearCnt();
					}
					else if(GameManager.instance._GameType == GameType.Game_Type_Dungeon)
					{
						// Dungeon clears record the stage number read from the PlayerPrefs key
						// "DungeonStage".
						StatisticsInfo.instance.SetDungeonClear(PlayerPrefs.GetInt("DungeonStage"));
					}
                    
                    if(Button_Next != null)
                    {
                        Button_Next.SetActiveRecursively(true);
                    }

                    if(Button_Menu != null)
                    {
                        Button_Menu.SetActiveRecursively(true);
                    }
                    
                    timer.Restart();
                }
                break;
            case Result_State.BoxMove:
                {
                	// The box is skipped when any inventory type before Etc is full and
                	// its backpack index is 10 or more. UpdateState checks again before opening.
                	for(MyInfo.InventoryType invenType = MyInfo.InventoryType.Weapon; invenType < MyInfo.InventoryType.Etc; ++invenType)
					{
						if(MyInfo.instance.IsFullBackpack(invenType) && MyInfo.instance.GetBackpackIndex(invenType) >= 10)
						{
							// The nested SetState already set State to ItemMove. Returning here
							// keeps the outer call from overwriting it with BoxMove.
							SetState(Result_State.ItemMove);
							return;
						}
					}
			        
					// The original slot position is saved so that ItemMove can bring the box back
					// there.
					BoxOrgPos = Item_Get_Slots[BoxSlotNum].transform.localPosition;
			        
					// The dark overlay and the box slot are moved forward in z. ItemMove's entry
					// puts them back to 0 and -1.
					BGDark.transform.localPosition = new Vector3(0, 0, -150);
					Item_Get_Slots[BoxSlotNum].transform.localPosition = new Vector3(Item_Get_Slots[BoxSlotNum].transform.localPosition.x, Item_Get_Slots[BoxSlotNum].transform.localPosition.y, -160);
					timer.Restart();
				}
                break;
            case Result_State.BoxOpen:
                {
                	CreateBoxOpenPopup();
				}
                break;
            case Result_State.ItemMove:
                {
                	BGDark.transform.localPosition = new Vector3(0, 0, 0);
                	// The box slot is returned to z -1 and eased back to BoxOrgPos by UpdateState.
                	// ItemMove also runs when no box was found, using slot BoxSlotNum.
                	Item_Get_Slots[BoxSlotNum].transform.localPosition = new Vector3(Item_Get_Slots[BoxSlotNum].transform.localPosition.x, Item_Get_Slots[BoxSlotNum].transform.localPosition.y, -1);
					timer.Restart();
				}
                break;
            default:
                break;
        }

        State = state;
    }

    /// <summary>
    /// Called from Update once per frame, but only when no popup is open.
    /// </summary>
    private void UpdateState()
    {
        switch (State)
        {
            case Result_State.Move:
                {
                    // The state machine does not advance until every unit has finished walking and
                    // is Idle.
                    foreach (CharProperty cp in _aliveCharacter)
                    {
                        if (cp.unit.CurrentState != StateMachine.USType.Idle)
                        {
                            return;
                        }
                    }

                    // Dungeon and PvP skip XP counting entirely. SlotScale is still 0, so XPOut
                    // goes straight to the gold phase.
                    if (GameManager.instance._GameType == GameType.Game_Type_Dungeon || GameManager.instance._GameType == GameType.Game_Type_PvP)
					{
						
						State = Result_State.XPOut;
					}
					else
					{
						// The first growth step happens here, and XPIn continues it.
						SlotScale = Mathf.Min(1, SlotScale + 0.1f);
	                    for (int i = 0; i < _aliveCharacter.Count; i++)
	                    {
	                        CharacterSlots[i].transform.localScale = new Vector3(SlotScale, SlotScale, 1);
	                    }
	
	                    Vector3 position;
	                    int curXP;
	                    foreach (CharProperty cp in _aliveCharacter)
	                    {
	                        cp.level.Number = cp.character.CurrentLevel + 1;
	                        cp.level.Refresh();
	
	                        // Random.Range with ints excludes the upper bound. With Exp 50 the
	                        // extra is 0 to 9; if that gives 55 and EXPBonus is 0.2, curXP = 55 +
	                        // 11 = 66. An Exp below 5 gives Range(0, 0), which is 0.
	                        curXP = Exp + UnityEngine.Random.Range(0, Exp / 5);
	                        curXP += (int)((float)curXP * cp.character.EXPBonus);
	
	                        cp.XP.Number = curXP;
	                        cp.XP.Refresh();
	                        int tempExp = cp.XP.Number;
	                        // Step size: 2500 → 25 per tick, 450 → 45, 11 to 100 → 10, and 10 or
	                        // less → 1. The guard below keeps the step at least 1.
	                        if (tempExp > 1000)
	                        {
	                            cp.AddEXP = tempExp / 100;
	                        }
	                        else if (tempExp > 100)
	                        {
	                            cp.AddEXP = tempExp / 10;
	                        }
	                        else if (tempExp > 10)
	                        {
	                            cp.AddEXP = 10;
	                        }
	                        else
	                        {
	                            cp.AddEXP = 1;
	                        }
	                        if (cp.AddEXP < 1)
	                            cp.AddEXP = 1;
	
	                        position = cp.XP.transform.parent.transform.localPosition;
	                        // Moves the XP label's parent left by half the number's pixel width
	                        // plus 30, so the label sits beside the number.
	                        position.x = cp.XP.transform.localPosition.x - (cp.XP.NumberPixelSize / 2 + 30);
	                        cp.XP.transform.parent.transform.localPosition = position;
	
	                        cp.curGauge = (float)cp.character.Exp / cp.character.CurrentExpInfo;
							cp.gauge.transform.localScale = new Vector3(cp.curGauge, 1, 1);
						
	                        // This is set inside the loop, so with no alive characters State stays
	                        // Move here.
	                        State = Result_State.XPIn;
	                    }
					}
                    
                }
                break;
            case Result_State.XPIn:
                {                    
                    // 슬롯 등장 연출 
                    if (SlotScale < 1)
                    {
                        SlotScale = Mathf.Min(1, SlotScale + 0.1f);

                        for (int i = 0; i < _aliveCharacter.Count; i++)
                        {
                            CharacterSlots[i].transform.localScale = new Vector3(SlotScale, SlotScale, 1);
                        }
                        
                        // The delay timer starts only once the slots are full size; XPAdd begins
                        // after 0.5 s.
                        if (SlotScale >= 1)
                        {
                            timer.Start();
                        }
                    }
                    else if (timer.CurrentTime > 0.5f)
                    {
                        State = Result_State.XPAdd;
                        timer.Restart();
                    }
                }
                break;
            case Result_State.XPAdd:
                {
					bool done = true;
                    
                    // Each tick, at most once every 0.01 s, moves one step of XP from each counter
                    // into its character.
                    if (timer.CurrentTime > 0.01f)
                    {
                        timer.Restart();
                        
                        foreach (CharProperty cp in _aliveCharacter)
                        {
                            // Friend characters are skipped; their XP counter stays shown but is
                            // never added.
                            if (cp.character.Friend)
                            {
                                continue;
                            }

                            if (cp.XP.Number > 0)
                            {
								// done stays true only if no non-friend counter has XP left.
								if(done)
									done = false;
								
                                // The last step is clamped so the counter lands exactly on 0. With
                                // 66 and a step of 10 the counter goes 56, 46 … 6, then 6 → 0.
                                if (cp.XP.Number < cp.AddEXP)
                                    cp.AddEXP = cp.XP.Number;

                                cp.XP.Number -= cp.AddEXP;
                                // When AddExp returns true, the code treats it as a level-up: it
                                // plays the select animation, updates the level label and plays
                                // the effect and sound.
                                if (cp.character.AddExp(cp.AddEXP))
                                {
                                    if (!SkillLevelUp)
                                    {
                                        if (cp.character._currentLevel % 5 == 0)
                                        {
                                            SkillLevelUp = true;
                                        }
                                    }
                                    cp.unit.Animation_Model.animation.Play("ani_select");
                                    cp.unit.Animation_Model.animation.PlayQueued("ani_idle");

                                    cp.level.Number = cp.character.CurrentLevel + 1;
                                    cp.level.Refresh();
                                    cp.levelUpEffect.Play(null, Effect.RefPosType.NoTarget);

                                    SFXManager.instance.PlaySound((int)SFXList.SFX_LevelUp);
                                }
							
                                cp.curGauge = (float)cp.character.Exp / cp.character.CurrentExpInfo;
                                cp.gauge.transform.localScale = new Vector3(cp.curGauge, 1, 1);
                            }
                        }
						
						// Once all counters are empty, every character is saved, then the slot is
						// saved, and the slots shrink in XPOut.
						if(done)
						{
							foreach (CharProperty cp in _aliveCharacter)
							{
								MyInfo.instance.SaveCharacterData(cp.character);
							}
							ALVIVEXPlayerPrefs.instance.Save(MyInfo.instance.SlotNum);
                            State = Result_State.XPOut;
                            timer.Restart();
						}
                    }                    

                }
                break;
            case Result_State.XPOut:
                {
                    // 슬롯 사라짐 연출
                    if (timer.CurrentTime > 1)
                    {
                        if (SlotScale > 0)
                        {
                            SlotScale = Mathf.Max(0, SlotScale - 0.1f);

                            for (int i = 0; i < _aliveCharacter.Count; i++)
                            {
                                CharacterSlots[i].transform.localScale = new Vector3(SlotScale, SlotScale, 1);
                            }
                            
                            if (SlotScale <= 0)
                            {
                                timer.Restart();
                            }
                        }
                        else
                        {
							// List counts include entries nulled by SetItem. No gold and no get
							// entries skips to the bonus panel, or to End if that is empty too.
							if(Gold_Get <= 0 && List_Item_Get.Count == 0)
							{
								if(Gold_Bonus <= 0 && List_Item_Bonus.Count == 0)
								{
									SetState(Result_State.End);
								}
								else
								{
									State = Result_State.BonusIn;
									Vector3 newPos = Item_Base_Bonus.transform.localPosition;
									newPos.x = 0;
									Item_Base_Bonus.transform.localPosition = newPos;
									
									// Sample applies the animation's first frame at once, so the
									// panel does not show at its old pose for a frame.
									Item_Base_Bonus.animation.Play("Result_Bonus_Start");
									Item_Base_Bonus.animation.Sample();
									Gold_Bonus_Num.Number = Gold_Bonus;
									Gold_Bonus_Num.Refresh();
									
									int temp = Gold_Bonus;
									if(temp > 1000)
									{
										AddGold = 200;
									}
									else if(temp > 100)
									{
										AddGold = 20;
									}
									else
									{
										AddGold = 2;
									}
								}
							}
							else
							{
								State = Result_State.GetIn;
								Vector3 newPos = Item_Base_Get.transform.localPosition;
								newPos.x = 0;
								Item_Base_Get.transform.localPosition = newPos;
								
								Item_Base_Get.animation.Play("Result_Get_Start");
                                Item_Base_Get.animation.Sample();
                                Gold_Get_Num.Number = Gold_Get;
								Gold_Get_Num.Refresh();
							}
                        }
                    }
                }
                break;
			case Result_State.GetIn:
			{
			}
			break;
			case Result_State.GetGoldAdd:
			{
				// Gold is credited in one step. The timer is not restarted after crediting, so the
				// next frame already sees Gold_Get <= 0 and moves on.
				if(timer.CurrentTime > 1.0f)
				{
					if(Gold_Get <= 0)
					{
                        ALVIVEXPlayerPrefs.instance.Save(0);
						if(Gold_Bonus <= 0 && List_Item_Bonus.Count == 0)
						{
							// With nothing left on the bonus side, the box path runs only if
							// SetItem found a box.
							if(GetBox == false)
							{
                                SetState(Result_State.End);
							}
							else
							{
								SetState(Result_State.BoxMove);
							}
							timer.Restart();
						}
						else
						{
							State = Result_State.BonusIn;
							Vector3 newPos = Item_Base_Bonus.transform.localPosition;
							newPos.x = 0;
							Item_Base_Bonus.transform.localPosition = newPos;
								
							Item_Base_Bonus.animation.Play("Result_Bonus_Start");
							Item_Base_Bonus.animation.Sample();
							Gold_Bonus_Num.Number = Gold_Bonus;
							Gold_Bonus_Num.Refresh();
						}
					}
					else
					{
						MyInfo.instance.Gold += (uint)Gold_Get;
						Gold_Get = 0;
						_GoldCash.Refresh();
						_GoldCash.animation.Play("ani_effect_gold");
					}
				}
			}
			break;
			case Result_State.BonusIn:
			{
			}
			break;
			case Result_State.BonusGoldAdd:
			{
				// Works like GetGoldAdd: credit after 1 s, then one more frame decides between End
				// and the box path.
				if(Gold_Bonus <= 0)
				{
					if(timer.CurrentTime > 1.0f)
					{
                        ALVIVEXPlayerPrefs.instance.Save(0);
						if(GetBox == false)
						{
							SetState(Result_State.End);
						}
						else
						{
							SetState(Result_State.BoxMove);
						}
						timer.Restart();
					}
				}
				else
				{
					if(timer.CurrentTime > 1.0f)
					{
						MyInfo.instance.Gold += (uint)Gold_Bonus;
						Gold_Bonus = 0;
						_GoldCash.Refresh();
						_GoldCash.animation.Play("ani_effect_gold");
					}
				}
			}
			break;
			case Result_State.BoxMove:
			{
            	// BoxMove returns true once the box reaches BoxMovePos.
            	if(BoxMove())
				{
					// Second check before opening, this time over all types before RewardBox. Any full
					// backpack skips opening.
					for(MyInfo.InventoryType invenType = MyInfo.InventoryType.Weapon; invenType < MyInfo.InventoryType.RewardBox; ++invenType)
					{
						if(MyInfo.instance.IsFullBackpack(invenType))
						{
							SetState(Result_State.ItemMove);
							return;
						}
					}
					SetState(Result_State.BoxOpen);
				}
			}
			break;
			case Result_State.BoxOpen:
			{
			}
			break;
			case Result_State.ItemMove:
			{
				// When the box is back at BoxOrgPos, End shows the buttons.
				if(ItemMove())
				{
					SetState(Result_State.End);
				}
			}
			break;
			case Result_State.End:
			{
			}
			break;
        }
    }
    
    /// <summary>
    /// Eases a tenth of the remaining distance each frame. It snaps when the step is under 5 in x
    /// and under 2 in y, so the remaining distance is under 50 and 20. From 300 away the steps go
    /// 30, 27, 24.3 … until the snap.
    /// </summary>
    private bool BoxMove()
    {
		Vector3 CurPos = Item_Get_Slots[BoxSlotNum].transform.localPosition;
		
		float gabX = (BoxMovePos.x - CurPos.x) / 10;
		float gabY = (BoxMovePos.y - CurPos.y) / 10;
		
		
		if(Math.Abs(gabX) < 5 && Math.Abs(gabY) < 2)
		{
			CurPos.x = BoxMovePos.x;
			CurPos.y = BoxMovePos.y;
			Item_Get_Slots[BoxSlotNum].transform.localPosition = CurPos;
			return true;
		}
		
		CurPos.x += gabX;
		CurPos.y += gabY;
		Item_Get_Slots[BoxSlotNum].transform.localPosition = CurPos;
		return false;
    }
    
    /// <summary>
    /// Public. It needs ChangeItem already set, either by the key path in Update or by ReceiveDone.
    /// It swaps the box icon for the reward icon and then opens ItemGetPopup, whose closing returns
    /// the box slot.
    /// </summary>
    public void BoxOpen()
	{
		Destroy(Item_Get[BoxSlotNum]);
		GameObject Slot = Item_Get_Slots[BoxSlotNum].transform.FindChild("Slot").gameObject;
		GameObject ItemSprite = Instantiate(Resources.Load("Item Icons/" + ChangeItem.Icon)) as GameObject;
		ItemSprite.transform.parent = Slot.transform;
		ItemSprite.transform.localScale = new Vector3(1,1,1);
		ItemSprite.name = ChangeItem.Name;
		ItemSprite.transform.localPosition = new Vector3(0,0,-1);
		Item_Get[BoxSlotNum] = ItemSprite;
			
		CreateItemGetPopup();
    }
    
    /// <summary>
    /// Mirror of BoxMove, easing back to the position saved in BoxMove's entry, with the same snap
    /// thresholds.
    /// </summary>
    private bool ItemMove()
    {
		Vector3 CurPos = Item_Get_Slots[BoxSlotNum].transform.localPosition;
		
		float gabX = (BoxOrgPos.x - CurPos.x) / 10;
		float gabY = (BoxOrgPos.y - CurPos.y) / 10;
		
		if(Math.Abs(gabX) < 5 && Math.Abs(gabY) < 2)
		{
			CurPos.x = BoxOrgPos.x;
			CurPos.y = BoxOrgPos.y;
			Item_Get_Slots[BoxSlotNum].transform.localPosition = CurPos;
			return true;
		}
		
		CurPos.x += gabX;
		CurPos.y += gabY;
		Item_Get_Slots[BoxSlotNum].transform.localPosition = CurPos;
		return false;
    }
    
    /// <summary>
    /// Owning the key gives an OpenKey popup with price 0; otherwise an OpenCash popup shows the
    /// key's CashPrice. Update reads the answer.
    /// </summary>
    private void CreateBoxOpenPopup()
	{
    	RewardBox reward = (RewardBox)BoxItem;
		Item key = ItemManager.instance.GetItem(reward.KeyID);
		
		int count = MyInfo.instance.GetBundleCount(key.ItemID);
		
		string grade = Settings.instance.GradeColors[(int)BoxItem.ItemGrade] + BoxItem.Name + Color.black;
		string messagea = string.Format(StringManager.instance.GetString(StringNum.Select_Box_Open), grade);
		
		BoxOpenPopup = Instantiate(Popup_Select_BoxOpen_Prefab) as GameObject;
		if(count > 0)
			BoxOpenPopup.GetComponentInChildren<Popup_Select_Open_Box>().SetPopup(StringManager.instance.GetString(StringNum.Head_Box_Open), messagea, Popup_Type.SELECT, Popup_Kind.OpenKey, 0);
		else
			BoxOpenPopup.GetComponentInChildren<Popup_Select_Open_Box>().SetPopup(StringManager.instance.GetString(StringNum.Head_Box_Open), messagea, Popup_Type.SELECT, Popup_Kind.OpenCash, key.CashPrice);
		SetPopupTransform(BoxOpenPopup);
	}
    
    public void CreateItemGetPopup()
	{
		// Hides the opening effect before the reward popup is shown.
		BoxOpen_Effect.SetActiveRecursively(false);
		
		ItemGetPopup = Instantiate(Popup_Item_Get_Prefab) as GameObject;
			
		ItemGetPopup.GetComponentInChildren<Popup_Item>().SetPopup(StringManager.instance.GetString(StringNum.Head_Item_Get), StringManager.instance.GetString(StringNum.Item_Move_Inven), Popup_Type.Yes, Popup_Kind.ItemGet_Result, ChangeItem);
		SetPopupTransform(ItemGetPopup);
	}
	
	void CreateRewardCashPopup(int cash)
	{
		// The message shows the area name, the stage as CurStage + 1, and the cash amount.
		string notice = string.Format(StringManager.instance.GetString(StringNum.Cash_Reward), AreaManager.instance[CurArea].Name, CurStage+1, cash);
		RewardCashPopup = Instantiate(Popup_Global_Prefab) as GameObject;
		RewardCashPopup.GetComponentInChildren<Popup_Global>().SetPopup(StringManager.instance.GetString(StringNum.Head_Notice), notice, Popup_Type.Yes);
		SetPopupTransform(RewardCashPopup);
	}
	
	void CreateFullBagPopup()
	{
		FullBagPopup = Instantiate(Popup_Global_Prefab) as GameObject;
		FullBagPopup.GetComponentInChildren<Popup_Global>().SetPopup(StringManager.instance.GetString(StringNum.Head_Warning_Bag), StringManager.instance.GetString(StringNum.Full_Inven), Popup_Type.Yes);
		SetPopupTransform(FullBagPopup);
	}

	void CreateBuyInvenPopup(string strbody)
	{
		BuyInevenPopup = Instantiate(Popup_Select_Buy_Prefab) as GameObject;
		BuyInevenPopup.GetComponentInChildren<Popup_Select_Buy_Sell>().SetPopup(StringManager.instance.GetString(StringNum.Head_Buy_Inven), strbody, Popup_Type.SELECT, Popup_Kind.BuyInven, BuyPriceType.Cash, ItemManager.instance.CashValues[0].Price);
		SetPopupTransform(BuyInevenPopup);
	}
	
	void CreateBuyCashPopup()
	{
		string notice = string.Format(StringManager.instance.GetString(StringNum.Deficit), StringManager.instance.GetString(StringNum.Cash));
		string cashbuy = string.Format(StringManager.instance.GetString(StringNum.Select_Buy), StringManager.instance.GetString(StringNum.Cash));
		notice = notice + " " + cashbuy;
		CashBuySelectPopup = Instantiate(Popup_Global_Prefab) as GameObject;
		CashBuySelectPopup.GetComponentInChildren<Popup_Global>().SetPopup(StringManager.instance.GetString(StringNum.Head_Cash_Buy), notice, Popup_Type.SELECT);
		SetPopupTransform(CashBuySelectPopup);
	}
	
	/// <summary>
	/// ConnectPopup being non-null freezes Update until a network callback destroys it.
	/// </summary>
	void CreateConnectPopup(string strbody)
	{
		ConnectPopup = Instantiate(Popup_Connect_Prefab) as GameObject;
		ConnectPopup.GetComponentInChildren<Popup_Connect>().SetPopup(strbody);
		SetPopupTransform(ConnectPopup);
	}
	
	void CreateNetErrortPopup(string errormassage)
	{
		NetErrorPopup = Instantiate(Popup_Global_Prefab) as GameObject;
		NetErrorPopup.GetComponentInChildren<Popup_Global>().SetPopup(StringManager.instance.GetString(StringNum.Head_NetError), errormassage, Popup_Type.Yes);
		SetPopupTransform(NetErrorPopup);
	}
	
	void CreateExceptiionPopup(string errormassage, bool exit)
	{
		ExcptionPopup = Instantiate(Popup_Excption_Prefab) as GameObject;
		ExcptionPopup.GetComponentInChildren<Popup_Exception>().SetPopup(StringManager.instance.GetString(StringNum.Head_NetError), errormassage, Popup_Type.Yes, exit);
		SetPopupTransform(ExcptionPopup);
	}
	
	void SetPopupTransform(GameObject popup)
	{
		// Popups are children of this screen at unit scale and z -151, in front of the dark
		// overlay at -150.
		popup.transform.parent = gameObject.transform;
        popup.transform.localScale = new Vector3(1, 1, 1);
        popup.transform.localPosition = new Vector3(0, 0, -151);
	}
    
    void SetItem()
    {
		Item item;
		GetItem getitem;
		DropItemData dropitem;
		GameObject ItemSprite;
		GameObject Slot;
		
		// First pass: get entries whose backpack type is full become null. Count stays the same,
		// so the layout below still counts them.
		for(int i = 0; i < List_Item_Get.Count; ++i)
		{
			dropitem = ItemManager.instance.DropItems[List_Item_Get[i].GetItemID];
			item = ItemManager.instance.GetItem(Convert.ToInt32(dropitem.Type));

			if(MyInfo.instance.IsFullBackpack(MyInfo.instance.GetBackpackType(item)))
			{
				List_Item_Get[i] = null;
			}
		}
		
		// With no gold, slot 2 is always hidden. One item is centred in slot 0; two items use x
		// -100 and 110; no items drops the whole get panel to y -100.
		if(Gold_Get <= 0)
		{	
			if(Item_Base_Get != null)
			{
				if(List_Item_Get.Count == 0)
				{					
					Item_Base_Get.transform.localPosition = new Vector3(0, -100, -1);
				}
				else if(List_Item_Get.Count == 1)
				{
					Item_Get_Slots[0].transform.localPosition = new Vector3(0, -10, -1);
					Item_Get_Slots[1].SetActiveRecursively(false);
				}
				else if(List_Item_Get.Count == 2)
				{
					Item_Get_Slots[0].transform.localPosition = new Vector3(-100, -10, -1);
					Item_Get_Slots[1].transform.localPosition = new Vector3(110, -10, -1);
				}
				Item_Get_Slots[2].SetActiveRecursively(false);
			}
		}
		else
		{
			// With gold, slot 2 stays shown. With no items only slot 2 is kept, centred; one item
			// puts slot 0 at x -140 and slot 2 at x 80. Three entries keep the default layout.
			if(List_Item_Get.Count == 0)
			{
				Item_Get_Slots[0].SetActiveRecursively(false);
				Item_Get_Slots[1].SetActiveRecursively(false);
				Item_Get_Slots[2].transform.localPosition = new Vector3(0, -10, -1);
			}
			else if(List_Item_Get.Count == 1)
			{
				Item_Get_Slots[0].transform.localPosition = new Vector3(-140, -10, -1);
				Item_Get_Slots[1].SetActiveRecursively(false);
				Item_Get_Slots[2].transform.localPosition = new Vector3(80, -10, -1);
			}
		}
		
		
		for(int i = 0; i < List_Item_Bonus.Count; ++i)
		{
			item = List_Item_Bonus[i];

			if(MyInfo.instance.IsFullBackpack(MyInfo.instance.GetBackpackType(item)))
			{
				List_Item_Bonus[i] = null;
			}
		}
		
		// An empty get side moves the bonus panel down to y -100 so that it takes the get panel's
		// place.
		if(Gold_Get <= 0 && List_Item_Get.Count == 0)
		{	
			Vector3 newPos = Item_Base_Bonus.transform.localPosition;
			newPos.y = -100;
			Item_Base_Bonus.transform.localPosition = newPos;
		}
		
		// Second pass: adds each remaining get item to the inventory and puts its icon in slot i.
		// A Quantity of 1 or less hides the bundle counter.
		for(int i = 0; i < List_Item_Get.Count; ++i)
		{
			getitem = List_Item_Get[i];
			if(getitem == null)
				continue;
			dropitem = ItemManager.instance.DropItems[Convert.ToInt32(getitem.GetItemID)];
			item = ItemManager.instance.GetItem(Convert.ToInt32(dropitem.Type)).Copy();

			Slot = Item_Get_Slots[i].transform.FindChild("Slot").gameObject;
			if(getitem.Quantity <= 1)
			{
				Slot.transform.FindChild("Bundle").gameObject.SetActiveRecursively(false);
				
				MyInfo.instance.AddItem(item);
			}
			else
			{
				SpriteNumber number = Slot.transform.FindChild("Bundle/Number").gameObject.GetComponent<SpriteNumber>();
				
				number.Number = getitem.Quantity;
				number.Refresh();
				
				MyInfo.instance.AddItem(item, getitem.Quantity);
			}

			ItemSprite = Instantiate(Resources.Load("Item Icons/" + item.Icon)) as GameObject;
			ItemSprite.transform.parent = Slot.transform;
			ItemSprite.transform.localScale = new Vector3(1,1,1);
			ItemSprite.name = item.Name;
			ItemSprite.transform.localPosition = new Vector3(0,0,-1);
			Item_Get[i] = ItemSprite;
			

			// Drop IDs 4 through 8 mark the item as the reward box and 9 and up as the key. A
			// later match overwrites an earlier one.
			if(4 <= getitem.GetItemID && getitem.GetItemID <= 8)
			{
				BoxItem = item;
				GetBox = true;
				BoxSlotNum = i;
			}
			else if(getitem.GetItemID >= 9)
			{
				KeyItem = item;
				KeySlotObject = Slot;
			}
		}

		// Bonus panel layout follows the same rules as the get panel above.
		if(Gold_Bonus <= 0)
		{
			if(Item_Base_Bonus != null)
			{
				if(List_Item_Bonus.Count == 0)
				{					
					Item_Base_Bonus.transform.localPosition = new Vector3(0, -100, -1);
				}
				else if(List_Item_Bonus.Count == 1)
				{
					Item_Bonus_Slots[0].transform.localPosition = new Vector3(0, -10, -1);
					Item_Bonus_Slots[1].SetActiveRecursively(false);
				}
				else if(List_Item_Bonus.Count == 2)
				{
					Item_Bonus_Slots[0].transform.localPosition = new Vector3(-100, -10, -1);
					Item_Bonus_Slots[1].transform.localPosition = new Vector3(110, -10, -1);
				}
				Item_Bonus_Slots[2].SetActiveRecursively(false);
			}
		}
		else
		{
			if(List_Item_Bonus.Count == 0)
			{
				Item_Bonus_Slots[0].SetActiveRecursively(false);
				Item_Bonus_Slots[1].SetActiveRecursively(false);
				Item_Bonus_Slots[2].transform.localPosition = new Vector3(0, -10, -1);
			}
			else if(List_Item_Bonus.Count == 1)
			{
				Item_Bonus_Slots[0].transform.localPosition = new Vector3(-140, -10, -1);
				Item_Bonus_Slots[1].SetActiveRecursively(false);
				Item_Bonus_Slots[2].transform.localPosition = new Vector3(80, -10, -1);
			}
		}
		
		for(int i = 0; i < List_Item_Bonus.Count; ++i)
		{
			item = List_Item_Bonus[i];
			if(item == null)
				continue;

			if(MyInfo.instance.IsFullBackpack(MyInfo.instance.GetBackpackType(item)))
			{
				List_Item_Bonus[i] = null;
			}

			Slot = Item_Bonus_Slots[i].transform.FindChild("Slot").gameObject;
			// BundleCount above 1 is shown on the slot's bundle counter; otherwise the counter is
			// hidden.
			if(item.BundleCount <= 1)
			{
				Slot.transform.FindChild("Bundle").gameObject.SetActiveRecursively(false);
			}
			else
			{
				SpriteNumber number = Slot.transform.FindChild("Bundle/Number").gameObject.GetComponent<SpriteNumber>();

				number.Number = item.BundleCount;
				number.Refresh();
			}
			MyInfo.instance.AddItem(item);
			
			ItemSprite = Instantiate(Resources.Load("Item Icons/" + item.Icon)) as GameObject;
			ItemSprite.transform.parent = Slot.transform;
			ItemSprite.transform.localScale = new Vector3(1,1,1);
			ItemSprite.name = item.Name;
			ItemSprite.transform.localPosition = new Vector3(0,0,-1);
			Item_Bonus[i] = ItemSprite;
		}

        // One save covers every item added by both passes.
        ALVIVEXPlayerPrefs.instance.Save(MyInfo.instance.SlotNum);

		// Both panels are parked at x 10000. XPOut and GetGoldAdd bring a panel in by setting x
		// back to 0.
		if(Item_Base_Get != null)
		{
			Vector3 newPos = Item_Base_Get.transform.localPosition;
			newPos.x = 10000;
			Item_Base_Get.transform.localPosition = newPos;
		}

		Vector3 newPos2 = Item_Base_Bonus.transform.localPosition;
		newPos2.x = 10000;
		Item_Base_Bonus.transform.localPosition = newPos2;
    }

    void NextButton()
    {
        SFXManager.instance.PlaySound((int)SFXList.SFX_Move);
        // Input stays locked while the next scene loads.
        InputManager.instance.Locked = true;
        
        //Dungeon에서 온거면
        if(Loading.PreviousLevel.Contains("SelectDungeon"))
        {
			Utils.LoadLevelAsync("SelectDungeon");
        }
		else if(MyInfo.instance.HardMode == 0 && MyInfo.instance.HightestPlayArea == 0 && MyInfo.instance.HightestPlayStage == 2)
		{
			Utils.LoadLevelAsync("Party");
		}
		else if(MyInfo.instance.HardMode == 1 && MyInfo.instance.HightestPlayArea == 0 && MyInfo.instance.HightestPlayStage == 0 && MyInfo.instance.ShowEnding == 0)
		{
			Utils.LoadLevelAsync("Ending");
		}
		else if(MyInfo.instance.HardMode == 1 && MyInfo.instance.SelectArea == 4 && MyInfo.instance.SelectStage == 9 && MyInfo.instance.ShowEnding == 1)
		{
			Utils.LoadLevelAsync("Ending");
		}
		else if(SkillLevelUp)
		{
			Utils.LoadLevelAsync("SkillTree");
		}
		else
		{
			Utils.LoadLevelAsync("Shop");
		}
    }
    
    void MenuButton()
    {
        SFXManager.instance.PlaySound((int)SFXList.SFX_Cancel);
        InputManager.instance.Locked = true;
        GameManager.instance.MenuButton();
    }
    
    /// <summary>
    /// Handles a successful request. The branch depends first on the current state and then on the
    /// game type; ConnectPopup is always closed at the end.
    /// </summary>
    public void ReceiveDone()
	{
		if(State == Result_State.BoxOpen)
		{
			SFXManager.instance.Play((int)SFXList.SFX_Trade, false);
			// The cash value comes from the server reply; then the box is swapped for its reward
			// and the slot is saved, as on the key path.
			MyInfo.instance.Cash = (uint)NetworkManager.instance._cashInfo;
			_GoldCash.Refresh();

            MyInfo.instance.RemoveItem(BoxItem);
            ChangeItem = ItemManager.instance.GetRewardItem(BoxItem.ItemID).Copy();
            MyInfo.instance.AddItem(ChangeItem);
            ALVIVEXPlayerPrefs.instance.Save(MyInfo.instance.SlotNum);

            StatisticsInfo.instance.Use_Cash_Open_Box(BoxItem.ItemLV, NetworkManager.instance._useCashVal);
            BoxOpen_Effect.gameObject.SetActiveRecursively(true);
            BoxOpen_Effect.GetComponent<Box_Open_Effect>().Play();
		}
		else if(GameManager.instance._GameType == GameType.Game_Type_Dungeon)
		{
			SetState(Result_State.End);
		}
		else if(GameManager.instance._GameType == GameType.Game_Type_PvP)
		{
			// PvP lays out the get slots and then shows the server's item, if any, in bonus slot
			// 0.
			Item_Get_Slots[0].transform.localPosition = new Vector3(0, -10, -1);
			Item_Get_Slots[1].transform.localPosition = new Vector3(110, -10, -1);
			Item_Get_Slots[2].SetActiveRecursively(false);

			if(NetworkManager.instance._pvpItemID > 0)
			{
				Item item = ItemManager.instance.GetItem(NetworkManager.instance._pvpItemID).Copy();
				// A full backpack means the item is not added and the screen goes straight to End.
				// A _pvpItemID of 0 or less leaves the state unchanged.
				if(MyInfo.instance.IsFullBackpack(MyInfo.instance.GetBackpackType(item)) == false)
				{
					MyInfo.instance.AddItem(item);
					ALVIVEXPlayerPrefs.instance.Save(MyInfo.instance.SlotNum);
					GameObject Slot = Item_Bonus_Slots[0].transform.FindChild("Slot").gameObject;
					if(item.BundleCount <= 1)
					{
						Slot.transform.FindChild("Bundle").gameObject.SetActiveRecursively(false);
					}
					else
					{
						SpriteNumber number = Slot.transform.FindChild("Bundle/Number").gameObject.GetComponent<SpriteNumber>();
						
						number.Number = item.BundleCount;
						number.Refresh();
					}
					GameObject ItemSprite = Instantiate(Resources.Load("Item Icons/" + item.Icon)) as GameObject;
					ItemSprite.transform.parent = Slot.transform;
					ItemSprite.transform.localScale = new Vector3(1,1,1);
					ItemSprite.name = item.Name;
					ItemSprite.transform.localPosition = new Vector3(0,0,-1);
					Item_Bonus[0] = ItemSprite;
				
					SetState(Result_State.BonusIn);
				}
				else
				{
					SetState(Result_State.End);
				}
			}
		}
		
		Destroy(ConnectPopup);
		ConnectPopup = null;
	}
	
	public void ErrorDone()
	{
		// Ack -22 on the CashIndex request means too little cash, so a cash purchase is offered.
		// Ack -22 on any other request falls through to the plain network error popup.
		if(NetworkManager.instance._lastProcess == NetworkProcess.CashIndex && NetworkManager.instance._ack == -22)
		{
			CreateBuyCashPopup();
		}
        else if (NetworkManager.instance._ack <= -50)
        {
            // Acks of -50 or below open the exception popup, passing on the manager's exit flag.
            CreateExceptiionPopup(NetworkManager.instance.retMessage, NetworkManager.instance._exceptionExit);
        }
        else
		{
			CreateNetErrortPopup(NetworkManager.instance.retMessage);
		}
        // Closing ConnectPopup lets Update run again, and the new error popup is handled on the
        // next frame.
        Destroy(ConnectPopup);
        ConnectPopup = null;
	}
}
