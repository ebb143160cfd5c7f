/*
 * Shows the player's mailbox as a scrolling list and lets them pick a mail to claim its gold, cash
 * or item, or delete it, using NetworkManager for each server step. Start requests the list, and
 * ReceiveDone and ErrorDone receive every reply, branch on NetworkManager's last process, and then
 * build the list or remove a claimed or erased mail. Each popup is kept in a field, and Update
 * polls the open one for its Delete flag and result, handling at most one per frame before
 * returning. Selection is an index into three parallel lists: the mail data, the scroll items and
 * the MailOBJ button pairs.
 */
using UnityEngine;
using System.Collections.Generic;
using Ralratia;

public class NetworkMailUI : MonoBehaviour
{
	/// <summary>
	/// Added to the int value of a MyInfo.InventoryType to pick the StringNum that names that bag
	/// in the full-bag message.
	/// </summary>
	private const int _MyInven_Inven = 111;
	
	private UIScrollList m_MailScroll;
	/// <summary>
	/// Start stores this same list in NetworkManager.instance._mailInfos, and the code reads mail
	/// data through either name with one shared index, so both must keep referring to one list.
	/// </summary>
	public List<Ralratia.MailInfo> m_MailInfos = new List<Ralratia.MailInfo>();
	/// <summary>
	/// One entry per scroll item, in the same order as m_MailInfos; DeleteMail removes the same
	/// index from all three lists.
	/// </summary>
	private List<MailOBJ> m_MailList;
	private Vector3 m_vPos;
	private int        m_iCount;
	/// <summary>
	/// Index of the selected mail in all three lists; DeleteMail sets it to -1 once no mail is
	/// left.
	/// </summary>
	private int		   m_iCurIndex;
	/// <summary>
	/// Index of the item just tapped, parsed from its name; MoveScroll copies it into m_iCurIndex.
	/// </summary>
	private int		   m_iTouchIndex;
	/// <summary>
	/// Horizontal bounds in world units beyond which list items shrink; Start derives them from
	/// layout offsets divided by the resolution ratio.
	/// </summary>
	private float 	   m_fLeftStartPos;
	private float	   m_fLeftEndPos;
	private float	   m_fRightStartPos;
	private float	   m_fRightEndPos;
	private	float	   m_fOffset;
	private	float	   m_fScale;
	
	public GameObject	 m_BGPopup;
	public GoldCash		_GoldCash;
	public GameObject Popup_Connect_Prefab;
	public GameObject Popup_Global_Prefab;  
	public GameObject Popup_Excption_Prefab;
	public GameObject Popup_Exit_Prefab;
	public GameObject m_GetItemButton;
	
	/// <summary>
	/// Non-null while a server request is pending; Update then skips all work until ReceiveDone or
	/// ErrorDone destroys it.
	/// </summary>
	private GameObject ConnectPopup = null;
	private GameObject m_ErrorPopup = null;
	private GameObject ExcptionPopup = null;
	private GameObject NoMailPopup = null;    
	private GameObject SelectGetMailPopup = null;    
	private GameObject SelectDelMailPopup = null;
	private GameObject GetItemPopup = null;
	private GameObject DelMailPopup = null;
	private GameObject FullBagPopup = null;
	private GameObject ExitPopup = null;
	
	private MyInfo.InventoryType BuyInven;
	
	// Use this for initialization
	void Start ()
	{
		m_iCount = 0;
		m_iCurIndex = 0;
		m_iTouchIndex = 0;
		m_MailScroll = gameObject.GetComponentInChildren<UIScrollList>();
		
		// Shares m_MailInfos with NetworkManager, so the list it holds when the mail-list reply
		// arrives is the one this class indexes.
		NetworkManager.instance._mailInfos = m_MailInfos;
		
		// The bounds start as ±150 and ±250 and are divided by OrigRatioWidth; with a ratio of 2,
		// for example, the left start becomes -75 and the left end -125.
		m_fLeftStartPos = -150.0f;
		m_fRightStartPos = -m_fLeftStartPos;
		
		m_fLeftEndPos = m_fLeftStartPos - 100.0f;
		m_fRightEndPos = m_fRightStartPos + 100.0f;
		
		m_fLeftStartPos *= 1.0f/Ralratia.MultiResolution.instance.OrigRatioWidth;
		m_fRightStartPos *= 1.0f/Ralratia.MultiResolution.instance.OrigRatioWidth;
		
		m_fLeftEndPos *= 1.0f/Ralratia.MultiResolution.instance.OrigRatioWidth;
		m_fRightEndPos *= 1.0f/Ralratia.MultiResolution.instance.OrigRatioWidth;
		
		// The offset is 0.001 converted by the same ratio as the bounds.
		m_fOffset = 0.001f * (1.0f/Ralratia.MultiResolution.instance.OrigRatioWidth);
		
		// Asks for the mail list; the reply arrives in ReceiveDone or ErrorDone, and the connect
		// popup plus the input lock freeze the screen until then.
		NetworkManager.instance.CreateConnect(new NetworkManager.DoneDele(ReceiveDone), new NetworkManager.ErrorDele(ErrorDone), new object[]{NetworkProcess.GetMailList});
		CreateConnectPopup(StringManager.instance.GetString(StringNum.Request_MailList));
		InputManager.instance.Locked = true;
	}
	
	// Update is called once per frame
	void Update ()
	{
		// Popups are checked in a fixed order and each branch returns, so the first open popup
		// absorbs the whole frame and the list below is updated only when none is open.
		if(ConnectPopup != null)
			return;
		
		if(ExitPopup != null)
		{
			// A popup signals that it has closed through Delete; YES leaves for the Main scene,
			// and any other result unlocks input and stays in the mailbox.
			if(ExitPopup.GetComponentInChildren<Popup_Global>().Delete)
			{
				if(ExitPopup.GetComponentInChildren<Popup_Global>().Result == Popup_Result.YES)
				{
					Utils.LoadLevelAsync("Main");
				}
				else
					InputManager.instance.Locked = false;
				
				Destroy(ExitPopup);
				ExitPopup = null;
			}
			return;
		}
		
		// Escape while the purchase popup is open acts only if the socket is null, and then
		// CreateExitPopup cancels that purchase popup rather than opening an exit prompt. On
		// Android it leaves straight for Main, but only when no mailbox popup is open; other
		// vendors get the exit prompt.
		if(Input.GetKeyUp(KeyCode.Escape))
		{
			if(_GoldCash.IAPPopup != null)
			{
				if(NetworkManager.instance._sock == null)
					CreateExitPopup();
			}
			else if(Settings.instance._vendor == Ralratia.Vendor.Android)
			{
				if(_GoldCash.IAPPopup == null && SelectGetMailPopup == null && FullBagPopup == null && GetItemPopup == null && SelectDelMailPopup == null && 
					DelMailPopup == null && m_ErrorPopup == null && NoMailPopup == null)
				BackButtonEvent();
			}
			else
			{
				CreateExitPopup();
			}
			return;
		}	
		
		if(SelectGetMailPopup != null)
		{
			// Confirming the claim sends GetMailDesc with the selected mail's sequence; declining
			// resets the backdrop and unlocks input.
			if(SelectGetMailPopup.GetComponentInChildren<Popup_Global>().Delete)
			{
				if(SelectGetMailPopup.GetComponentInChildren<Popup_Global>().Result == Popup_Result.YES)
				{
					NetworkManager.instance.CreateConnect(new NetworkManager.DoneDele(ReceiveDone), new NetworkManager.ErrorDele(ErrorDone), new object[]{NetworkProcess.GetMailDesc, m_MailInfos[m_iCurIndex]._sequence});
					CreateConnectPopup(StringManager.instance.GetString(StringNum.Request_Get_Mail));
				}
				else
				{
					m_BGPopup.transform.localPosition = new Vector3(0, 0, 0);
					InputManager.instance.Locked = false;
				}
				Destroy(SelectGetMailPopup);
				SelectGetMailPopup = null;
			}
			return;
		}
		
		// While the full-bag popup is open nothing else in the frame runs.
		if(FullBagPopup != null)
		{
			if(FullBagPopup.GetComponentInChildren<Popup_Global>().Delete)
			{
				m_BGPopup.transform.localPosition = new Vector3(0, 0, 0);
				InputManager.instance.Locked = false;
				Destroy(FullBagPopup);
				FullBagPopup = null;
			}
			return;
		}
		
		if(GetItemPopup != null)
		{
			if(GetItemPopup.GetComponentInChildren<Popup_Global>().Delete)
			{
				m_BGPopup.transform.localPosition = new Vector3(0, 0, 0);
				InputManager.instance.Locked = false;
				Destroy(GetItemPopup);
				GetItemPopup = null;
			}
			return;
		}
		
		if(SelectDelMailPopup != null)
		{
			if(SelectDelMailPopup.GetComponentInChildren<Popup_Global>().Delete)
			{
				// Confirming deletion sends EraseMail with the selected mail's sequence, and the
				// reply makes ReceiveDone remove the mail locally.
				if(SelectDelMailPopup.GetComponentInChildren<Popup_Global>().Result == Popup_Result.YES)
				{
					NetworkManager.instance.CreateConnect(new NetworkManager.DoneDele(ReceiveDone), new NetworkManager.ErrorDele(ErrorDone), new object[]{NetworkProcess.EraseMail, NetworkManager.instance._mailInfos[m_iCurIndex]._sequence});
					CreateConnectPopup(StringManager.instance.GetString(StringNum.Request_Del_Mail));
				}
				else
				{
					m_BGPopup.transform.localPosition = new Vector3(0, 0, 0);
					InputManager.instance.Locked = false;
				}
				Destroy(SelectDelMailPopup);
				SelectDelMailPopup = null;
			}
			return;
		}
		
		if(DelMailPopup != null)
		{
			if(DelMailPopup.GetComponentInChildren<Popup_Global>().Delete)
			{
				m_BGPopup.transform.localPosition = new Vector3(0, 0, 0);
				InputManager.instance.Locked = false;
				Destroy(DelMailPopup);
				DelMailPopup = null;
			}
			return;
		}
		
		if(m_ErrorPopup != null)
		{
			// Closing a network error popup leaves for the Main scene and keeps input locked while
			// it loads.
			if(m_ErrorPopup.GetComponentInChildren<Popup_Global>().Delete)
			{
				m_BGPopup.transform.localPosition = new Vector3(0, 0, 0);
				Destroy(m_ErrorPopup);
				m_ErrorPopup = null;
				InputManager.instance.Locked = true;
				Utils.LoadLevelAsync("Main");
			}
			
			return;
		}
		
		// An empty-mailbox notice likewise sends the player back to Main once closed.
		if(NoMailPopup != null)
		{
			if(NoMailPopup.GetComponentInChildren<Popup_Global>().Delete)
			{
				Destroy(NoMailPopup);
				NoMailPopup = null;
				InputManager.instance.Locked = true;
				Utils.LoadLevelAsync("Main");
			}
			return;
		}
		
		
		// With no mails there are no items to restyle, and m_MailList is only created by
		// InitMailScroll.
		if(m_iCount < 1)
			return;
		
		// Each frame every active item is reset to unselected, with its delete button pushed to z
		// -500, and shrunk by how far it lies outside the start bounds.
		foreach(MailOBJ mail in m_MailList)
		{
			Transform obj = mail.m_DelButton.transform.parent;
			if(!obj.gameObject.active)
				continue;
			
			m_vPos = mail.m_DelButton.transform.localPosition;
			m_vPos.z = -500.0f;
			mail.m_DelButton.transform.localPosition = m_vPos;
			mail.m_Frame.SetControlState(UIButton.CONTROL_STATE.NORMAL);
			
			if(obj.position.x <  m_fLeftStartPos)
			{
				// Scale drops by 0.001 per unit past the bound: an item at x = -100 with a left
				// start of -75 is 25 units past, giving 1 + (-25 × 0.001) = 0.975.
				m_fScale = 1.0f+(obj.position.x - m_fLeftStartPos)*0.001f;
				obj.localScale = new Vector3(m_fScale, m_fScale, 1);
			}
			else if(obj.position.x > m_fRightStartPos)
			{
				m_fScale = 1.0f-(obj.position.x - m_fRightStartPos)*0.001f;
				obj.localScale = new Vector3(m_fScale, m_fScale, 1);
			}
			else
				obj.localScale = new Vector3(1,1,1);
			
		}
		
		// The reset loop also cleared the selected item, so while the get button is shown the
		// selection look is reapplied here, as EnableGetButton does.
		if(m_GetItemButton.active)
        {
			m_vPos = m_MailList[m_iCurIndex].m_DelButton.transform.localPosition;
			m_vPos.z = -15.0f;
			m_MailList[m_iCurIndex].m_DelButton.transform.localPosition = m_vPos;
			m_MailList[m_iCurIndex].m_Frame.SetControlState(UIButton.CONTROL_STATE.DISABLED);
		}
		
		
		// Reaching here means no popup is open, so the backdrop is hidden and input is released.
		if(m_BGPopup.active)
			m_BGPopup.active = false;
		
		if(InputManager.instance.Locked)
			InputManager.instance.Locked = false;
	}
	
	/// <summary>
	/// Invoked by MoveScroll after the scroll animation: marks the current item selected by
	/// bringing its delete button to z -15 and disabling its frame, then shows the get button.
	/// </summary>
	void EnableGetButton()
	{
		m_vPos = m_MailList[m_iCurIndex].m_DelButton.transform.localPosition;
		m_vPos.z = -15.0f;
		m_MailList[m_iCurIndex].m_DelButton.transform.localPosition = m_vPos;
		m_MailList[m_iCurIndex].m_Frame.SetControlState(UIButton.CONTROL_STATE.DISABLED);
		m_GetItemButton.active = true;
	}
	
	/// <summary>
	/// Removes the current mail from the data list, the scroll and m_MailList together so the
	/// indices stay aligned, then renames the remaining items and selects a neighbour.
	/// </summary>
	void DeleteMail()
	{
		m_MailInfos.RemoveAt(m_iCurIndex);
		m_MailScroll.RemoveItem(m_iCurIndex, true);
		m_MailList.RemoveAt(m_iCurIndex);
		
		m_iCount = m_MailScroll.Count;
		
		if(m_iCount < 1)
		{
			m_iCurIndex = -1;
			m_MailScroll.ScrollPosition = 0;
		}
		else
		{
			// Item names carry their index because the input handlers parse it back from the name;
			// removing an item shifts later ones down, so every name is rewritten.
			for(int i = 0; i < m_iCount; i++)
			{
				m_MailScroll.GetItem(i).transform.name = string.Format("{0} Mail", i);
			}
			
			// Selects the previous mail, clamped at 0: deleting index 0 of three leaves two items
			// with selection 0, and deleting index 2 leaves selection 1.
			m_iCurIndex--;
			if(m_iCurIndex < 0 )
				m_iCurIndex = 0;
			m_MailScroll.ScrollToItem(m_iCurIndex, .5f);
		}
	}
	
	/// <summary>
	/// If the purchase popup is open it is cancelled instead; otherwise an exit prompt is placed at
	/// z -180 and input stays locked until Update reads its result.
	/// </summary>
	public void CreateExitPopup()
	{
		if(_GoldCash.IAPPopup != null)
			_GoldCash.IAPPopup.GetComponentInChildren<Popup_IAP>().CancelButton();
		else
		{
			SFXManager.instance.PlaySound((int)SFXList.SFX_Cancel);
			ExitPopup = Instantiate(Popup_Exit_Prefab) as GameObject;
			ExitPopup.GetComponentInChildren<Popup_Global>().SetPopup(StringManager.instance.GetString(StringNum.Head_Notice), StringManager.instance.GetString(StringNum.Select_Menu), Ralratia.Popup_Type.SELECT);
			
			ExitPopup.transform.parent = transform;
			ExitPopup.transform.localScale = new Vector3(1, 1, 1);
			ExitPopup.transform.localPosition = new Vector3(0, 0, -180);
			InputManager.instance.Locked = true;
		}
	}
	
	void CreateSelectGetMailPopup()
	{
		// A mail carrying an item first checks that the item's bag has room, and a full bag shows
		// a warning instead of the confirmation; gold and cash mails go straight to the
		// confirmation.
		if(NetworkManager.instance._mailInfos[m_iCurIndex]._item_Code > 0)
		{
			Item item = ItemManager.instance.GetItem(NetworkManager.instance._mailInfos[m_iCurIndex]._item_Code).Copy();
			MyInfo.InventoryType type = MyInfo.instance.GetBackpackType(item);
			
			if(MyInfo.instance.IsFullBackpack(type))
			{
				// The message embeds the bag name, looked up as string number 111 plus the
				// inventory type's int value.
				string errstr = string.Format(StringManager.instance.GetString(StringNum.Mail_Inven_Full), StringManager.instance.GetString((StringNum)(_MyInven_Inven+(int)type)) );
				CreateFullBagPopup(errstr);
			}
			else
			{
				SelectGetMailPopup = Instantiate(Popup_Global_Prefab) as GameObject;
				SelectGetMailPopup.GetComponentInChildren<Popup_Global>().SetPopup(StringManager.instance.GetString(StringNum.Head_Get_Mail), StringManager.instance.GetString(StringNum.Select_Get_Mail), Ralratia.Popup_Type.SELECT);
				SetPopupTransform(SelectGetMailPopup);
			}
		}
		else
		{	
			SelectGetMailPopup = Instantiate(Popup_Global_Prefab) as GameObject;
			SelectGetMailPopup.GetComponentInChildren<Popup_Global>().SetPopup(StringManager.instance.GetString(StringNum.Head_Get_Mail), StringManager.instance.GetString(StringNum.Select_Get_Mail), Ralratia.Popup_Type.SELECT);
			SetPopupTransform(SelectGetMailPopup);
		}
	}
	
	void CreateGetItemPopup(string body)
	{
		GetItemPopup = Instantiate(Popup_Global_Prefab) as GameObject;
        GetItemPopup.GetComponentInChildren<Popup_Global>().SetPopup(StringManager.instance.GetString(StringNum.Head_Get_Mail), body, Ralratia.Popup_Type.Yes);
		SetPopupTransform(GetItemPopup);
	}
	
	void CreateFullBagPopup(string body)
	{
		FullBagPopup = Instantiate(Popup_Global_Prefab) as GameObject;
		FullBagPopup.GetComponentInChildren<Popup_Global>().SetPopup(StringManager.instance.GetString(StringNum.Head_Warning_Bag), body, Ralratia.Popup_Type.Yes);
		SetPopupTransform(FullBagPopup);
	}
	
	void CreateSelectDelMailPopup()
	{
		SelectDelMailPopup = Instantiate(Popup_Global_Prefab) as GameObject;
        SelectDelMailPopup.GetComponentInChildren<Popup_Global>().SetPopup(StringManager.instance.GetString(StringNum.Head_Del_Mail), StringManager.instance.GetString(StringNum.Select_Del_Mail), Ralratia.Popup_Type.SELECT);
		SetPopupTransform(SelectDelMailPopup);
	}
	
	void CreateDelMailPopup()
	{
		DelMailPopup = Instantiate(Popup_Global_Prefab) as GameObject;
        DelMailPopup.GetComponentInChildren<Popup_Global>().SetPopup(StringManager.instance.GetString(StringNum.Head_Del_Mail), StringManager.instance.GetString(StringNum.Del_Mail), Ralratia.Popup_Type.SELECT);
		SetPopupTransform(DelMailPopup);
	}
	
	/// <summary>
	/// The connect popup marks a pending request; ReceiveDone and ErrorDone destroy it.
	/// </summary>
	void CreateConnectPopup(string body)
	{
		ConnectPopup = Instantiate(Popup_Connect_Prefab) as GameObject;
        ConnectPopup.GetComponentInChildren<Popup_Connect>().SetPopup(body);
		SetPopupTransform(ConnectPopup);
	}
	
	void CreateNetErrortPopup(string errormassage)
	{
		m_ErrorPopup = Instantiate(Popup_Global_Prefab) as GameObject;
        m_ErrorPopup.GetComponentInChildren<Popup_Global>().SetPopup(StringManager.instance.GetString(StringNum.Head_NetError), errormassage, Ralratia.Popup_Type.Yes);
		SetPopupTransform(m_ErrorPopup);
	}
	
	void CreateNoMailPopup()
	{
		NoMailPopup = Instantiate(Popup_Global_Prefab) as GameObject;
        NoMailPopup.GetComponentInChildren<Popup_Global>().SetPopup(StringManager.instance.GetString(StringNum.Head_Notice), StringManager.instance.GetString(StringNum.Notice_Mail_Empty), Ralratia.Popup_Type.Yes);
		SetPopupTransform(NoMailPopup);
	}
	
	/// <summary>
	/// Uses the exception prefab and passes the exit flag on to Popup_Exception.
	/// </summary>
	void CreateExceptiionPopup(string errormassage, bool exit)
	{
		ExcptionPopup = Instantiate(Popup_Excption_Prefab) as GameObject;
        ExcptionPopup.GetComponentInChildren<Popup_Exception>().SetPopup(StringManager.instance.GetString(StringNum.Head_NetError), errormassage, Ralratia.Popup_Type.Yes, exit);
		SetPopupTransform(ExcptionPopup);
	}
	
	/// <summary>
	/// Every popup goes through here: input is locked, the backdrop is shown at z -45, and the
	/// popup is parented here at z -50, so it sits on top of the backdrop.
	/// </summary>
	void SetPopupTransform(GameObject popup)
	{
		InputManager.instance.Locked = true;
		m_BGPopup.active = true;
		m_BGPopup.transform.localPosition = new Vector3(0, 0, -45);
		popup.transform.parent = transform;
		popup.transform.localScale = Vector3.one;
		popup.transform.localPosition = new Vector3(0,0,-50);
	}
	
	/// <summary>
	/// Builds one scroll item per mail from the UI/Mail/Mail prefab, hooks both buttons to the
	/// handlers, fills in icon, name, amount and date, and records the button pair in m_MailList in
	/// the same order.
	/// </summary>
	void InitMailScroll()
	{
		m_BGPopup.transform.localPosition = new Vector3(0, 0, 0);
		m_iCount = NetworkManager.instance._mailInfos.Count;
		
		m_MailList = new List<MailOBJ>();
		
		MailOBJ mail;
		Item item;
		GameObject itemIcon;
		
		GameObject obj = Resources.Load("UI/Mail/Mail") as GameObject;
		for(int i = 0; i < m_iCount; i++)
		{
			mail = new MailOBJ();
			GameObject mailObj = Instantiate(obj)as GameObject;
			// GetComponentsInChildren includes the root's own Transform at index 0, so the fixed
			// indices 1, 2, 4, 5 and 6 depend on the prefab's child order.
			Transform[] childs = mailObj.GetComponentsInChildren<Transform>();
			mail.m_Frame = childs[1].GetComponent<UIButton>();
			mail.m_DelButton = childs[2].GetComponent<UIButton>();
			
			mail.m_Frame.AddInputDelegate(new EZInputDelegate(MailSelectEvent));
			mail.m_DelButton.AddInputDelegate(new EZInputDelegate(MailDeleteButtonEvent));
			
			// An item code above 0 takes precedence; otherwise a non-zero cash amount, and then a
			// non-zero gold amount, picks the icon and text.
			if(NetworkManager.instance._mailInfos[i]._item_Code > 0)
			{	
				item = ItemManager.instance.GetItem(NetworkManager.instance._mailInfos[i]._item_Code);
				itemIcon = Instantiate(Resources.Load(string.Format("Item Icons/{0}",item.Icon))) as GameObject;
				itemIcon.transform.parent = mailObj.transform;
				itemIcon.transform.localPosition = new Vector3(1, 40, -15);
				childs[4].GetComponent<SpriteText>().Text = item.Name;
				childs[6].GetComponent<SpriteText>().Text = string.Format("{0}",item.BundleCount);
			}
			else if(NetworkManager.instance._mailInfos[i]._cash != 0)
			{
				item = ItemManager.instance.GetItem(NetworkManager.instance._mailInfos[i]._item_Code);
				itemIcon = Instantiate(Resources.Load("Item Icons/Etc/Point_Cash")) as GameObject;
				itemIcon.transform.parent = mailObj.transform;
				itemIcon.transform.localPosition = new Vector3(1, 40, -15);
				childs[4].GetComponent<SpriteText>().Text = StringManager.instance.GetString(StringNum.Cash);
				childs[6].GetComponent<SpriteText>().Text = NetworkManager.instance._mailInfos[i]._cash.ToString();
				childs[6].GetComponent<SpriteText>().SetColor(Color.green);
			}
			else if(NetworkManager.instance._mailInfos[i]._gold != 0)
			{
				item = ItemManager.instance.GetItem(NetworkManager.instance._mailInfos[i]._item_Code);
				itemIcon = Instantiate(Resources.Load("Item Icons/Etc/Point_Gold")) as GameObject;
				itemIcon.transform.parent = mailObj.transform;
				itemIcon.transform.localPosition = new Vector3(1, 40, -15);
				childs[4].GetComponent<SpriteText>().Text = StringManager.instance.GetString(StringNum.Gold);
				childs[6].GetComponent<SpriteText>().Text = NetworkManager.instance._mailInfos[i]._gold.ToString();
				childs[6].GetComponent<SpriteText>().SetColor(Color.yellow);
			}
			
			// The date string must have at least six characters, which are shown as three
			// two-character groups separated by slashes.
			childs[5].GetComponent<SpriteText>().Text = string.Format("{0} / {1} / {2}", NetworkManager.instance._mailInfos[i]._receiveDate.Substring(0,2),NetworkManager.instance._mailInfos[i]._receiveDate.Substring(2,2),NetworkManager.instance._mailInfos[i]._receiveDate.Substring(4,2));
			// The name starts with the index so the handlers can recover it.
			mailObj.name = string.Format("{0} Mail", i);
			m_MailScroll.AddItem(mailObj);
			m_MailList.Add(mail);
		}
	}
	
	/// <summary>
	/// Tapping a delete button selects that mail and asks for confirmation.
	/// </summary>
	void MailDeleteButtonEvent(ref POINTER_INFO ptr)
	{
		if(ptr.evt == POINTER_INFO.INPUT_EVENT.RELEASE)
		{
			// The first two characters of the item name are parsed: "7 Mail" yields "7 ", which
			// int.Parse accepts as 7, and "12 Mail" yields 12.
			m_iCurIndex = int.Parse(ptr.targetObj.transform.parent.name.Substring(0, 2));
			CreateSelectDelMailPopup();
		}
	}
	
	/// <summary>
	/// Tapping another mail deselects the current one, hides the get button and scrolls to the new
	/// one; tapping the selected mail does nothing.
	/// </summary>
	void MailSelectEvent(ref POINTER_INFO ptr)
	{
		if(ptr.evt == POINTER_INFO.INPUT_EVENT.RELEASE)
        {
			m_iTouchIndex = int.Parse(ptr.targetObj.transform.parent.name.Substring(0, 2));
			if(m_iCurIndex == m_iTouchIndex )
				return;
			
			m_vPos = m_MailList[m_iCurIndex].m_DelButton.transform.localPosition;
			m_vPos.z = -500.0f;
			m_MailList[m_iCurIndex].m_DelButton.transform.localPosition = m_vPos;
			m_MailList[m_iCurIndex].m_Frame.SetControlState(UIButton.CONTROL_STATE.NORMAL);
			m_GetItemButton.active = false;
			MoveScroll();
		}
	}
	
	/// <summary>
	/// The get button returns 0.3 s later through EnableGetButton, matching the scroll duration.
	/// </summary>
	void MoveScroll()
	{
        m_MailScroll.ScrollToItem(m_iTouchIndex, 0.3f);
		m_iCurIndex = m_iTouchIndex;
		if(!m_GetItemButton.active)
			Invoke("EnableGetButton" , 0.3f);
	}
	
	void BackButtonEvent()
	{
		InputManager.instance.Locked = true;
		Utils.LoadLevelAsync("Main");
	}
	
	/// <summary>
	/// Does nothing when no mail is selected, which DeleteMail marks with -1.
	/// </summary>
	void GetItemButtonEvent()
	{
		if(m_iCurIndex < 0)
			return;
		
        CreateSelectGetMailPopup();
	}
	
	private struct MailOBJ
	{
		public PackedSprite m_NewMark;
        public UIButton 	m_DelButton;
        public UIButton		m_Frame;
	}
	
	/// <summary>
	/// Handles each successful reply by checking which request finished: the list reply builds the
	/// scroll or reports an empty mailbox, the claim confirmation grants the reward and removes the
	/// mail, and the erase reply removes it. The connect popup is closed after every branch.
	/// </summary>
	void ReceiveDone()
	{
		if(NetworkManager.instance._lastProcess == NetworkProcess.GetMailList)
		{
			if(NetworkManager.instance._mailInfos.Count <= 0)
				CreateNoMailPopup();
			else
				InitMailScroll();
		}
		else if(NetworkManager.instance._lastProcess == NetworkProcess.GetMailDescConfirm)
		{
			string itemstr;
			// Cash is checked before gold and gold before the item, so each mail grants only one
			// reward kind.
			if(NetworkManager.instance._mailInfo._cash > 0)
			{
				MyInfo.instance.Cash = (uint)NetworkManager.instance._mailInfo._cash;
				_GoldCash.Refresh();
				StatisticsInfo.instance.Get_Cash_Etc(NetworkManager.instance._mailInfo._cash);
				string itemName = NetworkManager.instance._cashValue + " "+ StringManager.instance.GetString(StringNum.Cash);
				itemstr = string.Format(StringManager.instance.GetString(StringNum.Get_Item), itemName);
			}
			else if(NetworkManager.instance._mailInfo._gold > 0)
			{
				MyInfo.instance.Gold += (uint)NetworkManager.instance._mailInfo._gold;
				StatisticsInfo.instance.Get_Gold_Etc(NetworkManager.instance._mailInfo._gold);
				_GoldCash.Refresh();
				string itemName = NetworkManager.instance._mailInfo._gold + " "+ StringManager.instance.GetString(StringNum.Gold);
				itemstr = string.Format(StringManager.instance.GetString(StringNum.Get_Item), itemName);
			}
			else
			{
				// Item rewards are added to the inventory and the save slot is written right away.
				Item item = ItemManager.instance.GetItem(NetworkManager.instance._mailInfo._item_Code).Copy();
				MyInfo.instance.AddItem(item);
				ALVIVEXPlayerPrefs.instance.Save(MyInfo.instance.SlotNum);
				
				string itemName = item.Name;
				itemstr = string.Format(StringManager.instance.GetString(StringNum.Get_Item), itemName);
			}
			
			// The claimed mail is removed from all lists before the result popup is shown.
			DeleteMail();
			CreateGetItemPopup(itemstr);
		}
		else if(NetworkManager.instance._lastProcess == NetworkProcess.EraseMail)
		{
			DeleteMail();
			CreateDelMailPopup();
		}
		Destroy(ConnectPopup);
		ConnectPopup = null;
	}
	/// <summary>
	/// Shows the manager's return message; closing that popup sends the player to Main.
	/// </summary>
	void ErrorDone()
	{
		CreateNetErrortPopup(NetworkManager.instance.retMessage);
		Destroy(ConnectPopup);
		ConnectPopup = null;
	}
	
	/// <summary>
	/// Time stops while the application is paused and returns to the player's stored time scale on
	/// resume.
	/// </summary>
	void OnApplicationPause(bool pause)
	{
		if(pause)
		{
			Time.timeScale = 0;			
		}
		else
		{
			Time.timeScale = MyInfo.instance.CurTimeScale;
			BGMManager.instance.Pause();
		}
	}
}
