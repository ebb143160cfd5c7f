using UnityEngine;
using System.Collections.Generic;
using Ralratia;

/// <summary>
/// Game-over screen. Call SetGetItem before Init, because Init builds the slots from the stored
/// values. Update then handles at most one open popup per frame, in a fixed order of priority.
/// </summary>
public class GameOver : MonoBehaviour {		//! 게임 오버 화면
	#region Public

	public LayerMask Mask;		//! 레이어 마스크

	public GameObject Item_Base_Get;		//! 아이템 획득 창
	/// <summary>
	/// Slots 0 and 1 hold item cards and slot 2 holds the gold earned. SetItem relies on this
	/// layout.
	/// </summary>
	public GameObject[] Item_Get_Slots = new GameObject[3];		//! 아이템 획득 슬롯
	public GameObject Item_Base_Reward;		//! 보상 창
	/// <summary>
	/// Slot 0 shows experience and slot 1 shows gold.
	/// </summary>
	public GameObject[] Item_Reward_Slots = new GameObject[2];		//! 보상 슬롯
	public GameObject Lose;		//! 패배 표시
	public GameObject BGDark;		//! 배경 어둡게
	/// <summary>
	/// While this has an open IAPPopup, Update handles nothing else.
	/// </summary>
	public GoldCash _GoldCash;		//! 재화 표시

	public GameObject Button_Restart;		//! 다시하기 버튼
	public GameObject Button_Continue;		//! 계속하기 버튼
	public GameObject Button_Menu;		//! 메뉴 버튼

	//! 팝업 객체들
	public GameObject Popup_Select_Play_Prefab;		//! 선택 팝업 프리팹
	public GameObject Popup_Global_Prefab;		//! 글로벌 팝업 프리팹
	public GameObject Popup_Excption_Prefab;		//! 예외 팝업 프리팹
	public GameObject Popup_Connect_Prefab;		//! 연결 팝업 프리팹
	#endregion		//! Public

	#region Private

	private List<GetItem> List_Item_Get;		//! 획득 아이템 리스트
	private int Gold_Get;		//! 획득 골드
	private	int	Gold_Reward;		//! 획득 보상
	private int	Exp_Reward;		//! 획득 경험치

	private GameObject[] ObjectItem;		//! 아이템 객체

	
	private GameObject MenuPopup;		//! 메뉴 팝업
	private GameObject CashBuySelectPopup;		//! 캐쉬 구입 팝업
	private GameObject RestartPopup;		//! 재시작 팝업
	private GameObject ContinuePopup;		//! 계속하기 팝업
	public GameObject ConnectPopup;		//! 연결 팝업
	private GameObject NetErrorPopup;		//! 네트워크 에러 팝업
	private GameObject ExcptionPopup;		//! 예외 팝업

	#endregion		//! Private
	
	// -------------------------------------------------------------------
	void Awake () {		//! 초기화
		//! 처음에는 비활성화
		gameObject.SetActiveRecursively (false);
	}

	// -------------------------------------------------------------------
	void Start () {		//! 시작
		//! 게임 오버 노래 출력
		BGMManager.instance.Play ((int)BGMList.BGM_Lose, false);
	}

	// -------------------------------------------------------------------
	void OnDestroy () {		//! 파괴
		//! 아이템 객체가 남아있으면 제거시켜줌
		if (ObjectItem != null) {
			// Icons are parented under the slots, and destroying each one here removes any that
			// are still alive when the screen goes away.
			for (int i = ObjectItem.Length - 1; i >= 0; i--) {
				GameObject _obj = ObjectItem[i];
				if (_obj != null) {
					Destroy (_obj);
					_obj = null;
				}
			}
		}
	}

	// -------------------------------------------------------------------
	public void Init () {		//! 초기화
		//! pvp가 아니라면,
		if (GameManager.instance._GameType != GameType.Game_Type_PvP){
			//! lose 메시지 출력하지 않게 하고
			Lose.SetActiveRecursively (false);

			//! 재화 정보 갱신
			_GoldCash.Refresh ();
		}

		//! 던전이라면
		if (GameManager.instance._GameType == GameType.Game_Type_Dungeon) {
			//! 리스타트를 할 수 없게 함
			Button_Restart.SetActiveRecursively (false);
		}

		//! 아이템 정보 출력해줌
		SetItem ();
	}

	// -------------------------------------------------------------------
	void Update () {		//! 갱신
		//! 파워업 구입창이 있다면,
		if (_GoldCash != null && _GoldCash.IAPPopup != null) {
			//! 끝냄
			return;
		}

		//! pvp라면
		if (GameManager.instance._GameType == GameType.Game_Type_PvP && ConnectPopup != null) {
			//! 끝냄
			return;
		}

		//! 네크워크 에러 팝업이 있다면,
		if (NetErrorPopup != null) {
			//! 네트워크 에러 팝업이 끝났다면,
			if (NetErrorPopup.GetComponentInChildren<Popup_Global>().Delete) {
				//! 배경 끄고
				BGDark.transform.localPosition = new Vector3 (0f, 0f, 0f);

				//! 팝업도 제거시켜줌
				Destroy (NetErrorPopup);
				// Destroy only takes effect at the end of the frame. Clearing the field here lets
				// the next Update fall through to the popups below it in the order.
				NetErrorPopup = null;
			}
			//! 끝냄
			return;
		}

		//! 예외 팝업이 있다면,
		if (ExcptionPopup != null) {
			//! 예외 팝업이 끝났다면,
			if (ExcptionPopup.GetComponentInChildren<Popup_Global>().Delete) {
				//! 배경 꺼줌
				BGDark.transform.localPosition = new Vector3 (0f, 0f, 0f);

				//! 팝업 제거
				Destroy (ExcptionPopup);
				// Cleared so that Update stops polling this popup and returns to the normal popup
				// order.
				ExcptionPopup = null;
			}
			//! 끝냄
			return;
		}

		//! 캐쉬 구입 팝업이 있다면,
		if (CashBuySelectPopup != null) {
			//! 만약 이 팝업이 끝난다면,
			if (CashBuySelectPopup.GetComponentInChildren<Popup_Global>().Delete) {
				//! 선택이 Yes이면,
				if (CashBuySelectPopup.GetComponentInChildren<Popup_Global>().Result == Popup_Result.YES) {
					//! 캐쉬 구매 부스팅 팝업 생성 해줌
					_GoldCash.CreateIAPPopup (BuyPriceType.Cash);
				}
				//! 그렇지 않으면,
				else {
					//! 배경 꺼줌
					BGDark.transform.localPosition = new Vector3 (0f, 0f, 0f);
					//! 인풋 허용 시켜줌
					InputManager.instance.Locked = false;
				}
				//! 팝업 제거
				Destroy (CashBuySelectPopup);
				// When the answer was Yes, the IAP popup created above takes over. Update stays
				// blocked by the _GoldCash.IAPPopup check until that popup closes.
				CashBuySelectPopup = null;
			}
			//! 끝냄
			return;
		}

		//! 리스타트 팝업이 있다면,
		if (RestartPopup != null) {
			//! 만약 이 팝업이 끝난다면,
			if (RestartPopup.GetComponentInChildren<Popup_Global>().Delete) {
				//! 선택이 Yes 이면,
				if (RestartPopup.GetComponentInChildren<Popup_Global>().Result == Popup_Result.YES) {
					//! 보상을 재화에 넣어줌
					AddReward ();
					//! 리스타트 버튼을 누름
					StageGameManager.instance.RestartButton ();
				}
				//! 배경 제거
				BGDark.transform.localPosition = new Vector3 (0f, 0f, 0f);
				//! 팝업 제거
				Destroy (RestartPopup);
				// Cleared so that a new restart dialog can be opened. The reward is added only on
				// Yes, before the stage restarts.
				RestartPopup = null;
			}
			//! 끝냄
			return;
		}

		//! 계속하기 팝업이 있다면,
		if (ContinuePopup != null) {
			//! 만약 이 팝업이 끝난다면,
			if (ContinuePopup.GetComponentInChildren<Popup_Global>().Delete) {
				//! 선택이 Yes 이면,
				if (ContinuePopup.GetComponentInChildren<Popup_Global>().Result == Popup_Result.YES) {
					//! 네크워크 관리자이 연결을 생성 해줌
					NetworkManager.instance.CreateConnect (ReceiveDone, ErrorDone, NetworkProcess.CashIndex, UseCashType.Use_BuyItem, ItemManager.instance.GetItemValue ((int)ItemValue.ContinuePrice).Index);
					//! 요청 연결 팝업을 생성해줌
					CreateConnectPopup (StringManager.instance.GetString (StringNum.Request_Buy_Item));
				} else {
					// On No, or when the dialog is closed, no request is sent, so the dark
					// background is moved back to z 0.
					BGDark.transform.localPosition = new Vector3 (0f, 0f, 0f);
				}
				//! 팝업 제거
				Destroy (ContinuePopup);
				// Cleared after the purchase request has been sent. From here on, ReceiveDone or
				// ErrorDone finishes the flow.
				ContinuePopup = null;
			}
			//! 끝냄
			return;
		}

		//! 메뉴 팝업이 있다면,
		if (MenuPopup != null) {
			//! 만약 이 팝업이 끝난다면,
			if (MenuPopup.GetComponentInChildren<Popup_Global>().Delete) {
				//! 선택이 yes이면,
				if (MenuPopup.GetComponentInChildren<Popup_Global>().Result == Popup_Result.YES) {
					//! 리워드 추가해줌
					AddReward ();

					//! 게임 매니저의 메뉴 버튼 호출 
					GameManager.instance.MenuButton ();
				} 
				else {
					//! 투명하게 함
					BGDark.transform.localPosition = new Vector3 (0f, 0f, 0f);
				}
				//! 팝업 제거
				Destroy (MenuPopup);
				// Cleared so that the menu button can open a new give-up dialog. On Yes the reward
				// is saved before leaving to the menu.
				MenuPopup = null;
			}
			//! 끝냄
			return;
		}
	}
	
	// -------------------------------------------------------------------
	public void SetGetItem (List<GetItem> listget, int goldcnt, int exp = 0, int goldreward = 0) {		//! 아이템 정보 받아옴
		//! 입력된 정보를 설정
		List_Item_Get = listget;
		// These values are only stored here. Nothing is shown until Init calls SetItem.
		// List_Item_Get must not be null, because SetItem reads its Count.
		Gold_Get = goldcnt;
		Exp_Reward = exp;
		Gold_Reward = goldreward;
	}

	// -------------------------------------------------------------------
	void SetItem () {		//! 아이템 정보 설정
		#region Get_Item

		//! 보상으로 골드가 없을 경우 위치 변경
		if (Gold_Reward <= 0) {
			// With no gold reward, the earned-items panel moves to the centre, at z -40.
			Item_Base_Get.transform.localPosition = new Vector3 (0f, 0f, -40f);
		}

		//! Gold_Get가 0이하이면, 획득한 골드가 없거나 아이템이 없는것이므로
		if (Gold_Get <= 0) {
			//! 만약 획득한 아이템이 없다면,
			if (List_Item_Get.Count == 0) {
				//! Item 획득 Base를 끄고
				Item_Base_Get.SetActiveRecursively (false);

				//! 만약 continue 버튼이 있다면,
				if (Button_Continue != null) {
					//! Continue 버튼을 킴
					Button_Continue.SetActiveRecursively (true);
				}

				//! 메뉴 버튼을 킴
				Button_Menu.SetActiveRecursively (true);
			}
			//! 그렇지 않으면,
			else {
				//! List_Item_Get의 Count가 1이면,
				if (List_Item_Get.Count == 1) {
					//! Item 슬롯일 위치 변경시켜주고,
					Item_Get_Slots[0].transform.localPosition = new Vector3 (0f, -10f, -1f);
					//! Item 슬롯2를 제거해줌
					Item_Get_Slots[1].SetActiveRecursively (false);
				}
				//! 그렇지 않고, List_Item_Get.Count가 2이면,
				else if (List_Item_Get.Count == 2) {
					//! Item 슬롯1의 위치 변경시켜주고,
					Item_Get_Slots[0].transform.localPosition = new Vector3 (-100f, -10f, -1f);
					//! Item 슬롯2의 위치 변경해줌
					Item_Get_Slots[1].transform.localPosition = new Vector3 (110f, -10f, -1f);
				}

				//! 재화 정보 슬롯 제거
				Item_Get_Slots[2].SetActiveRecursively (false);
			}
		}
		//! 그렇지 않으면, 
		else {
			//! 돈의 숫자를 출력해줌
			SpriteNumber _Number = Item_Get_Slots[2].transform.FindChild ("Money").gameObject.GetComponent<SpriteNumber> ();
			// Slot 2 is the gold slot, and its Money number is filled only when the gold earned is
			// positive.
			_Number.Number = Gold_Get;
			_Number.Refresh ();

			//! 만약 획득한 아이템이 없을 경우
			if (List_Item_Get.Count == 0) {
				//! Item에 관한 카드들 제거해줌
				Item_Get_Slots[0].SetActiveRecursively (false);
				// No items but some gold: both item cards are hidden and the gold card is centred
				// at x 0.
				Item_Get_Slots[1].SetActiveRecursively (false);

				//! 돈 정보는 중간에 위치시킴
				Item_Get_Slots[2].transform.localPosition = new Vector3 (0f, -10f, -1f);
			}
			//! 그렇지 않고 List_Item_Get의 Count가 1이면,
			else if (List_Item_Get.Count == 1) {
				//! Item은 좌측으로
				Item_Get_Slots[0].transform.localPosition = new Vector3 (-140f, -10f, -1f);
				//! 2번째 아이템은 제거시켜줌
				Item_Get_Slots[1].SetActiveRecursively (false);
				//! 돈은 우측으로 위치 시켜줌
				Item_Get_Slots[2].transform.localPosition = new Vector3 (80f, -10f, -1f);
			}
		}
		#endregion		//! Get_Item

		//! 획득한 것이 없으면 보상 창 위치 변경
		if (Gold_Get <= 0 && List_Item_Get.Count == 0) {
			// Nothing earned: the earned panel is hidden, so the reward panel takes the centre
			// position at z -40.
			Item_Base_Reward.transform.localPosition = new Vector3 (0f, 0f, -40f);
		}

		//! ObjectItem을 획득한 아이템의 개수만큼 초기화 해줌
		ObjectItem = new GameObject[List_Item_Get.Count];

		//! 아이템 정보 출력 해줌
		for (int i = 0; i < List_Item_Get.Count; i++) {
			//! Get 아이템을 가져옴
			GetItem _GetItem = List_Item_Get[i];

			//! 스롯을 가져옴
			GameObject _Slot = Item_Get_Slots[i].transform.FindChild ("Slot").gameObject;

			//! 만약 아이템 개수가 한개라면,
			if (_GetItem.Quantity <= 1) {
				//! quantity 객체 꺼줌
				_Slot.transform.FindChild ("Bundle").gameObject.SetActiveRecursively (false);
			}
			//! 그렇지 않으면,
			else {
				//! 몇개인지 출력해줌
				SpriteNumber _Number = _Slot.transform.FindChild ("Bundle/Number").gameObject.GetComponent<SpriteNumber> ();
				// The Bundle counter appears only for quantities above 1. For example, a quantity
				// of 1 hides it and 5 shows "5".
				_Number.Number = _GetItem.Quantity;
				_Number.Refresh ();
			}
			
			//! DropData 가져옴
			DropItemData _Data = ItemManager.instance.DropItems[_GetItem.GetItemID];
			//! 아이템 정보를 가져옴
			Item _Item = ItemManager.instance.GetItem (System.Convert.ToInt32 (_Data.Type));

			//! 객체 생성해줌
			GameObject _Obj = Instantiate (Resources.Load ("Item Icons/" + _Item.Icon)) as GameObject;
			//! 부모 객체 넣어줌
			_Obj.transform.parent = _Slot.transform;
			//! 크기 조정 처리해줌
			_Obj.transform.localScale = new Vector3 (1f, 1f, 1f);

			//! 이름 바꿔줌. 디버깅 편리하게 하기위해 UI창의 아이템과 필드의 아이템을 구별함
			_Obj.name = _Item.Name;

			//! 위치 설정해줌
			_Obj.transform.localPosition = new Vector3 (0f, 0f, -1f);

			//! 아이템은 UIManager 레이어로 설정해줌
			_Obj.layer = LayerMask.NameToLayer ("UIManager");

			// Each item i uses Item_Get_Slots[i]. A list longer than the slot array, which holds 3
			// by default, would go out of range. The item's Type from its drop data is converted
			// to an int and used as the item index.
			ItemInfo _ItemInfo = _Obj.GetComponent<ItemInfo> ();
			//! 캐릭터의 장비착용이 불가해주는 스크립트 호출
			_ItemInfo.SetDisableCharacter (1);

			// Kept so that OnDestroy can remove the icons created here. The array length always
			// matches the item list.
			ObjectItem[i] = _Obj;
		}

		#region Get_Reward

		//! 보상을 받지 않았을 경우,
		if (Exp_Reward <= 0 && Gold_Reward <= 0) {
			//! 보상 받는 것을 제거
			Item_Base_Reward.SetActiveRecursively (false);
		}
		else {
			//! 획득 경험치가 없을 경우
			if (Exp_Reward <= 0) {
				//! 경험치 슬롯도 제거
				Item_Reward_Slots[0].SetActiveRecursively (false);
			}
			//! 그렇지 않으면,
			else {
				//! 골드 보상이 없을 경우,
				if (Gold_Reward <= 0) {
					//! 위치 이동
					Item_Reward_Slots[0].transform.localPosition = new Vector3 (0f, -10f, -1f);
				}

				//! 경험치의 숫자 처리
				SpriteNumber _Number = Item_Reward_Slots[0].transform.FindChild ("Exp").gameObject.GetComponent<SpriteNumber> ();
				// The experience slot is centred at x 0 only when there is no gold reward.
				// Otherwise it keeps its prefab position beside the gold slot.
				_Number.Number = Exp_Reward;
				_Number.Refresh ();
			}

			//! 만약 획득 보상이 없을 경우,
			if (Gold_Reward <= 0) {
				//! 돈 슬롯 제거
				Item_Reward_Slots[1].SetActiveRecursively (false);
			}
			//! 그렇지 않으면,
			else {
				//! 경험치를 받지 않을 경우,
				if (Exp_Reward <= 0) {
					//! 위치 변경
					Item_Reward_Slots[1].transform.localPosition = new Vector3 (0f, -10f, -1f);
				}

				//! 돈의 숫자를 출력해줌
				SpriteNumber _Number = Item_Reward_Slots[1].transform.FindChild ("Money").gameObject.GetComponent<SpriteNumber> ();
				// The gold slot is centred only when there is no experience reward.
				_Number.Number = Gold_Reward;
				_Number.Refresh ();
			}
		}

		#endregion		//! Get_Reward
	}

	// -------------------------------------------------------------------
	void AddReward () {		//! 보상 추가
		//! 플레이어의 돈을 추가시켜줌
		MyInfo.instance.Gold += (uint)Gold_Reward;
		
		//! 파티 인원수만큼 경험치를 추가시켜줌
		for (int i = 0; i < MyInfo.instance.PartyCount; i++) {
			// Each of the PartyCount characters gets the full Exp_Reward, not a share. For
			// example, 100 exp with 3 members gives each of them 100.
			Character _Character = MyInfo.instance.GetPartyCharacter (i);
			_Character.AddExp (Exp_Reward);
		}
		
		//! 파일 저장
		ALVIVEXPlayerPrefs.instance.Save (MyInfo.instance.SlotNum);
	}

	// -------------------------------------------------------------------
	void CreateBuyCashPopup () {		//! 캐쉬 구입 팝업을 생성해줌
		//! 캐쉬 부족 메시지와
		string _Body = string.Format (StringManager.instance.GetString (StringNum.Deficit), StringManager.instance.GetString (StringNum.Cash));
		//! 캐쉬 구매 할 것인지 물어보는 메시지
		string _SelectMessage = string.Format (StringManager.instance.GetString (StringNum.Select_Buy), StringManager.instance.GetString (StringNum.Cash));

		// The two messages are joined with a single space, so the prompt reads as one sentence in
		// the body.
		_Body += " " + _SelectMessage;

		//! 글로벌 팝업 프리팹을 복제해줌
		CashBuySelectPopup = Instantiate (Popup_Global_Prefab) as GameObject;

		//! 글로벌 팝업에 내용을 적어줌
		CashBuySelectPopup.GetComponentInChildren<Popup_Global> ().SetPopup (StringManager.instance.GetString (StringNum.Head_Cash_Buy), _Body, Popup_Type.SELECT);

		//! 팝업 객체 설정
		SetPopupTransform (CashBuySelectPopup);
	}

	// -------------------------------------------------------------------
	void CreateConnectPopup (string body) {		//! 요청 연결 팝업 생성해줌
		//! 연결 팝업 프리팹을 복제해줌
		ConnectPopup = Instantiate (Popup_Connect_Prefab) as GameObject;
		//! 연결 팝업에 내용을 적어줌
		ConnectPopup.GetComponentInChildren<Popup_Connect> ().SetPopup (body);

		//! 팝업 객체 설정
		SetPopupTransform (ConnectPopup);
	}

	// -------------------------------------------------------------------
	void CreateNetErrortPopup (string errormassage) {		//! 연결 실패 팝업을 생성해줌
		//! 글로벌 프리팹을 복제해줌
		NetErrorPopup = Instantiate (Popup_Global_Prefab) as GameObject;
		//! 글로벌 팝업에 내용을 적어줌
		NetErrorPopup.GetComponentInChildren<Popup_Global> ().SetPopup (StringManager.instance.GetString (StringNum.Head_NetError), errormassage, Popup_Type.Yes);

		//! 팝업 객체 설정
		SetPopupTransform (NetErrorPopup);
	}

	// -------------------------------------------------------------------
	void CreateExceptiionPopup (string errormassage, bool exit) {		//! 예외 팝업 생성해줌
		//! 예외 팝업 프리팹을 복제해줌
		ExcptionPopup = Instantiate (Popup_Excption_Prefab) as GameObject;
		//! 예외 팝업에 내용을 적어줌
		ExcptionPopup.GetComponentInChildren<Popup_Exception> ().SetPopup (StringManager.instance.GetString (StringNum.Head_NetError), errormassage, Popup_Type.Yes, exit);

		//! 팝업 객체 설정
		SetPopupTransform (ExcptionPopup);
	}

	// -------------------------------------------------------------------
	void ContinueButton () {		//! 계속하기 버튼
		//! 효과음 재생
		SFXManager.instance.PlaySound ((int)SFXList.SFX_Select);

		//! 선택 팝업 객체 생성해줌
		ContinuePopup = Instantiate (Popup_Select_Play_Prefab) as GameObject;
		
		//! 검은색 문자를 출력하고
		string _Body = Color.black + StringManager.instance.GetString (StringNum.Select_Continue);
		
		//! 팝업을 띄워줌
		ContinuePopup.GetComponentInChildren<Popup_Select_Open_Box> ().SetPopup (StringManager.instance.GetString (StringNum.Head_Continue), _Body, Popup_Type.SELECT, Popup_Kind.OpenCash, ItemManager.instance.CashValues[(int)ItemValue.ContinuePrice].Price);
		
		//! 팝업 객체 설정
		SetPopupTransform (ContinuePopup);
	}

	// -------------------------------------------------------------------
	void RestartButton () {		//! 재시작 버튼
		//! 클릭 효과음 재생
		SFXManager.instance.PlaySound ((int)SFXList.SFX_Select);

		//! 이 스테이지를 다시 진행할것인지를 물어봄
		string _Body = StringManager.instance.GetString (StringNum.Stage_Retry) + " " + StringManager.instance.GetString (StringNum.Select_Retry);

		//! 글로벌 팝업 프리팹을 복제해줌
		RestartPopup = Instantiate (Popup_Global_Prefab) as GameObject;

		//! 글로벌 팝업에 내용을 적어줌
		RestartPopup.GetComponentInChildren<Popup_Global> ().SetPopup (StringManager.instance.GetString (StringNum.Head_Retry), _Body, Popup_Type.SELECT);

		//! 팝업 객체 설정
		SetPopupTransform (RestartPopup);
	}

	// -------------------------------------------------------------------
	void SetPopupTransform (GameObject popup) {		//! 팝업 객체 설정
		//! 배경을 활성화 시키고,
		BGDark.transform.localPosition = new Vector3 (0f, 0f, -50f);

		//! 팝업 객체를 게임 오버 객체의 자식으로 넣어줌
		popup.transform.parent = this.transform;

		//! 만약 사용하는 단말기가 LGF100이면, 스케일을 조절 해줌
		string _Model = Settings.instance._phoneModel;
		//! F100 일 경우,
		if (_Model.Contains ("LG-F100")) {
			//! 스케일을 0.9배로 축소 해줌
			popup.transform.localScale = new Vector3 (0.9f, 0.9f, 1f);
		}
		//! 다른 단말기일 경우,
		else {
			//! 원래대로 리턴 해줌
			popup.transform.localScale = new Vector3 (1f, 1f, 1f);
		}

		//! 팝업 위치 조정
		popup.transform.localPosition = new Vector3 (0f, 0f, -55f);
	}

	// -------------------------------------------------------------------
	public void MenuButton () {		//! 메뉴 버튼
		//! 클릭 효과음 재생
		SFXManager.instance.PlaySound ((int)SFXList.SFX_Select);

		//! 만약 PvP라면, 메뉴로 바로 나감. 어뷰징 처리(떠도 떨어짐)
		if (GameManager.instance._GameType == GameType.Game_Type_PvP) {
			//! 게임 매니저의 메뉴 버튼 호출 
			GameManager.instance.MenuButton ();
		}
		//! PvP가 아닐 경우,
		else {
			//! 배경 활성화 시키고,
			BGDark.transform.localPosition = new Vector3 (0f, 0f, -50f);
			//! 이 스테이지를 포기할것인지를 물어봄
			string _Body = StringManager.instance.GetString (StringNum.Stage_GiveUp) + " " + StringManager.instance.GetString (StringNum.Select_GiveUp);

			//! 글로벌 팝업 프리팹을 복제해줌
			MenuPopup = Instantiate (Popup_Global_Prefab) as GameObject;

			//! 글로벌 팝업에 내용을 적어줌
			MenuPopup.GetComponentInChildren<Popup_Global> ().SetPopup (StringManager.instance.GetString (StringNum.Head_GiveUp), _Body, Popup_Type.SELECT);

			//! 팝업을 게임 오버 객체의 자식으로 설정
			MenuPopup.transform.parent = this.transform;
			//! 스케일 조절
			MenuPopup.transform.localScale = new Vector3 (1f, 1f, 1f);
			//! 팝업 위치 조절
			MenuPopup.transform.localPosition = new Vector3 (0f, 0f, -55f);
		}
	}

	// -------------------------------------------------------------------
	public void ReceiveDone () {		//! 네크워크 메시지 받음
		//! 만약 최종 프로세스가 캐쉬 정보의 이동이라면,
		if (NetworkManager.instance._lastProcess == NetworkProcess.CashIndex) {
			//! 내 정보의 캐쉬 정보를 설정해줌
			MyInfo.instance.Cash = (uint)NetworkManager.instance._cashInfo;
			//! 통계 관리자의 통계정보에 사용한 캐쉬를 입력해줌
			StatisticsInfo.instance.Use_Cash_Etc (NetworkManager.instance._useCashVal);

			//! 재화 정보 갱신 해줌
			_GoldCash.Refresh ();

			//! 스테이지 게임 매니저의 '계속하기' 호출해줌
			StageGameManager.instance.ContinueButton ();
		}

		//! 배경 창을 비활성화해줌
		BGDark.transform.localPosition = new Vector3 (0f, 0f, 0f);

		//! 연결 팝업을 제거해줌
		Destroy (ConnectPopup);
		// Clearing the reference matters: in PvP, Update returns early for as long as ConnectPopup
		// is set, so leaving it set would stop every later popup from being handled.
		ConnectPopup = null;
	}

	// -------------------------------------------------------------------
	public void ErrorDone () {		//! 네트워크 에러 받음
		//! 만약 최종 프로세스가 캐쉬 정보의 이동이고 에러코드가 -22이라면,
		if (NetworkManager.instance._lastProcess == NetworkProcess.CashIndex && NetworkManager.instance._ack == -22) {
			//! 캐쉬 구입 팝업을 생성해줌
			CreateBuyCashPopup ();
		}
		//! 에러코드가 -50 이하라면,
		else if (NetworkManager.instance._ack <= -50) {
			//! 예외 팝업 생성해줌
			CreateExceptiionPopup (NetworkManager.instance.retMessage, NetworkManager.instance._exceptionExit);
		}

		//! 그렇지 않으면,
		else {
			//! 연결 실패 팝업을 생성해줌
			CreateNetErrortPopup (NetworkManager.instance.retMessage);
		}

		//! 배경 창을 비활성화해줌
		BGDark.transform.localPosition = new Vector3 (0f, 0f, 0f);

		//! 연결 팝업을 제거해줌
		Destroy (ConnectPopup);
		// Cleared for the same reason as in ReceiveDone. The error popups created above are then
		// polled by Update from the next frame.
		ConnectPopup = null;
	}
}
