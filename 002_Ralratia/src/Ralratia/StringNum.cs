namespace Ralratia
{
	/// <summary>
	/// Ids in the text table start at 1. Each explicit number below matches the count that comes
	/// before it. For example, Head_Buy_Level is 108 and Get_Stage_List is 109. Inserting an
	/// implicit member shifts every following implicit value out of line with the table.
	/// </summary>
	public enum StringNum
	{
		// 팝업창 타이틀 : 구매
		Head_Item_Buy=1,

		// 팝업창 타이틀 : 판매 
		Head_Item_Sell,

		// 팝업창 타이들 : 수리
		Head_Item_Repair,

		// 팝업창 타이들 : 아이템 획득
		Head_Item_Get,

		// 팝업창 타이들 : 상자 개봉
		Head_Box_Open,

		// 팝업창 타이틀 : 강화 -> 아이템 강화
		Head_Enchant_Item,

		// 팝업창 타이틀 : 강화 -> 스킬 강화
		Head_Enchant_Skill,

		// 팝업 창 결과 실패
		Head_Enchant_Fail,

		// 팝업 창 결과 성공
		Head_Enchant_Success,

		// ==>캐릭터 구매
		Head_Character_Buy,

		// 파티 바꾸기
		Head_Party_Change,

		// 파티 해제
		Head_Party_Release,

		// 파티 추가
		Head_Party_Add,

		// 캐쉬 구매
		Head_Cash_Buy,

		// 골드 구매
		Head_Gold_Buy,

		// 재도전
		Head_Retry,

		// 포기
		Head_GiveUp,

		//계속
		Head_Continue,

		//마법석
		Head_Equip_MagicStone,

		// 상대 검색
		Head_Opposite_Search,

		// 상대 선택
		Head_Opposite_Select,

		// ID 검색
		Head_Input_ID,

		// 입력오류
		Head_Input_Error,

		// 친구 리스트
		Head_Friend_List,


		// ** 뒤에 문자를 추가하고 팝업창으로 사용할때 사용되는 이미지 인덱스 이며, 팝업창의 머리부분 타이틀이 됨      **
		// ** DB 초기등록 시 string_num 컬럼의 끝번호에 관한 설정이므로 다른 이미지를 추가할 때 주의             **
		Head_NetError = 25,													/// <= 이미지 num 56
		/// <summary>
		/// Head_NetError (25) to Head_Warning_Bag (27) are fixed by the comments here, which forbid
		/// changes. Head_DayReward is also pinned at 28.
		/// </summary>
		Head_Notice = 26,													/// 이미지 num 57
		Head_Warning_Bag = 27,												/// ** 이상 수정 불가 **

		Head_DayReward = 28,                                                /// 이미지 num 71
		
		// # 상점에서 아이템 1개를 선택하여 그 아이템의 구매, 판매, 수리를 할때 아이템의 #레벨, #무기속도, #사정거리 등의 변수가 추가되어 사용되는 문자 상수
		// 레벨
		System_Phase,

		// 장비착용중
		System_Equip,

		// ## 아이템 등급 문자열 상수
		// 일반
		Item_Grade_Normal,

		// 마법
		Item_Grade_Magic,

		// 레어
		Item_Grade_Rare,

		// 유니크
		Item_Grade_Unique,

		// 전설
		Item_Grade_Legendary,

		// ## 돈 종류에 관한 타입 문자열 상수 ##
		// 캐시
		Cash,

		// 골드
		Gold,

		// ## Equip Shop에서 사용되는 종류별 문자열 상수##
		// 구매
		Select_Buy,

		// 구매가격
		Buy_Price,

		// 장비 구매하기
		Buy_Equip,

		// 판매
		Select_Sell,

		// 판매가격
		Sell_Price,

		// 수리
		Select_Repair,

		// 수리비
		Repair_Price,

		// ## 저장된 상자 리스트에서 상자 1개를 선택하여 그 상자를 어케할건지에 관한(상자 커몬 팝업) 문자열 상수 ##
		// 오픈키로 개봉하겠냐...,
		Select_Box_Open,

		// 캐시로 개봉하겠냐...,
		Select_Box_Open_Cash,

		// ### 아이템 획득창에 관한 문자열 상수 ##
		// ...의 아이템을 획득하였습니다.,
		Item_Get,

		// ..획득한 #아이템은 인벤토리로 이동하였습니다.,
		Item_Move_Inven,

		// 아이템
		Item,

		// 강화 스킬
		Skill,

		// ## 아이템 강화에 쓰이는 커멘소 문자열 상수 ##
		// #변수는 강화주문서(command) 또는 강화주문서(scroll)가 쓰입니다.,
		Item_Enchant_Scroll,

		// #변수는 강화주문서(command) 또는 강화주문서(scroll)가 쓰입니다.,
		Skill_Enchant_Scroll,

		// 소모한다.,
		Destroy,

		// 사용한다.,
		Use,

		// 결핍되었습니다.,
		Deficit,

		// 다음 단계로 강화하려면 ..가 필요합니다.,
		Enchant_Info,

		// 아이템 #변수를 보호합니다.,
		Item_Protect,

		// 강화 수준 1단계 하락합니다
		Enchant_Down,

		// 아이템 #변수가 파괴됩니다.,
		Item_Destroy,

		// 아이템 #변수가 이미 최대레벨이라 강화할 수 없습니다.,
		Item_Enchant_Max,

		// HP
		HP,

		// DMG
		DMG,

		// DR
		DR,

		// 마탕석 장착하기
		Select_MagicStone,

		// # 변수는 보유 개수값을 나타냄, # 문자열 변수는 추가되어 표현됨,
		Have_Cnt,

		// # 변수는 장착 가능한 개수가 추가되어 표현됨,
		Enable_Cnt,

		// 파티를 바꾸시겠습니까?,
		Select_Change_Party,

		// 던전 포기,
		Stage_GiveUp,

		// 포기하시겠습니까?",
		Select_GiveUp,

		// 재도전 하시겠습니까?",
		Select_Retry,

		// 계속 하시겠습니까?",
		Select_Continue,

		// 파티스킬 강화하기
		Select_PartySkillEnchant,
		
		// 구매하기
		System_Buy,
		
		// 난이도
		Easy,
		/// <summary>
		/// The difficulty names run from Easy at 74 through Inferno at 79.
		/// </summary>
		Normal,
		Hard,
		Nightmare,
		Hell,
		Inferno,
		
		// ID 검색
		Input_ID,
		
		// ID를 잘못 입력하였습니다.
		Input_Error,
		
		// 추천레벨
		Recommend_Level,
		
		// 일반 보너스 적용
		Bonus_Normal,
		
		// 반대파티 보너스 적용
		Bonus_Opposite,
		
		// 아이템
		Item_Key,
		
		// 아이템
		Item_Scroll,
		
		// 유저 계급
		User_Grade_Beginner,
		/// <summary>
		/// The user grades run from 87 to 91 in PvP_Grade_Type order, so the text id is the grade +
		/// 87.
		/// </summary>
		User_Grade_Amateur,
		User_Grade_Expert,
		User_Grade_Master,
		User_Grade_Hero,
		
		// 요청하실 #문자열을 찾는 중입니다.,
		Request_Start,
		
		// #문자열 검색이 완료되었습니다.",
		Request_Result,
		
		// 회원 등록을 요청하실 아이디를,
		Request_CreateID,
		
		// 요청하실 #문자열을 서버에서 찾는 중입니다.,
		Request_UserData,
		
		// 순위 #문자열을 요청하실,
		Request_Ranker_List,
		
		//"친교관계 #문자열을 요청하실",
		Request_Friend_List,
		
		// #문자열과(와) 대전을 요청하실",
		Request_Friend_PvP,
		
		// "#문자열를 입력하였습니다.",
		Input_UserID,
		
		// "#문자열 중 선택하신 대상",
		Select_User,
		
		// "#문자열 중 선택하신 대상",
		Select_Friend,
		
		// 일,
		jum,
		
		// "재도전하시면 진행중인 스테이지의 보스부터 시작하게 됩니다."
		Stage_Retry,
		Head_Noty,
		Get_Gift,
		Head_Gift,
		Head_Buy_Inven,
		Head_Buy_Level,
		/// <summary>
		/// The explicit 109 equals Head_Buy_Level + 1, so no value is skipped here.
		/// </summary>
		Get_Stage_List= 109,
		Get_Stage_Info= 110,
		Weapon,
		Helmet,
		Armor,
		Shield,
		Accessary,
		Etc,
		RewardBox,
		Select_Buy_Bag,
		GameDel_Title,
		GameDel_Info,
		Already_Party_Friend,	
		Already_Party_Character,
		Request_Friend_Party,
		Slot_Select,
		Skip_Tutorial,
		Select_Buy_Inven,
		InvenFull_BoxOpen,
		InvenFull_Release,
		Level,
		InvenFull_Play,
		InvenFull_Bonus,
		InvenFull_Ticket,
		Already_Full_Party,
		Select_Release_Party,
		Notice_Mail_Empty,
		Get_DayReward,
		Get_DayRewardInfo,
		/// <summary>
		/// 138 continues from Get_DayRewardInfo at 137.
		/// </summary>
		ID_Length_Over = 138,
		TimeOut,

		Fail_CreateID = 140,
		Fail_GetDungeonList,
		Fail_GetDungeonInfo,
		Fail_GetRankingList,
		Fail_GetFriendList,
		Fail_GetUserInfo,
		Fail_GetMailInfo,

		Error_Network = 147,												//< 로딩 시 네트워크에 에러 팝업에 메세지
		PleaseRetry = 148,													// 문구 "..2회 이상 실패한 경우, 잠시후 다시 시도해 주세요."

		Error_CreateID = 149,
		Error_GetDungeonList,
		Error,

		No_UserID,
		No_DungeonList,
		No_DungeonData,
		No_DungeonRegister,
		No_PvPWeightData,
		No_ClassData,
		No_UserData,
		No_ConfirmUserData,
		No_PvPSeq,
		No_RankingList,
		No_FriendList,
		No_DayReward = 163,
		No_Message,
		/// <summary>
		/// 165 has no name between No_Message (164) and No_BackUpData.
		/// </summary>
		No_BackUpData = 166,
		No_ItemList,
		No_CashInfo,
		No_MailList,
		No_MailInfo,
		No_DelMail,
		No_ConfirmMainInfo,
		No_Data,

		Invalid_Data_CeateID = 174,
		Invalid_Data,

		Already_Use_ID = 176,
		Hacking_User,
		Month_Pay_Over,
		Day_Pay_Over,
		ID_Limit_Pay,
		IP_Limit_Pay,

		Modify_Item_List = 182,

		/// <summary>
		/// 183 and 184 have no name after Modify_Item_List.
		/// </summary>
		No_Ticket = 185,
		Head_Data_Save,
		Select_Data_Save,
		Success_Data_Save,
		Head_Data_Load,
		Select_Data_Load,
		Success_Data_Load,
		Head_Rebirth,

		One = 193,
		Request_Repair,
		Head_Cash,			// ## GL STORE에서 사용
		Request_Buy_Item,	// ## GL STORE에서 사용
		Select_Release_Friend,
		TryAgain,
		Fail_Buy_Inven,
		Fail_Buy_Level,
		Fail_Buy_BoxOpen,
		Fail_Buy_Repair,
		Fail_But_Rebirth,
		Deficit_Buy_DungeonTicket,
		Select_Use_DungeonTicket,
		Select_Buy_Ticket,
		Head_Use_Item,
		Deficit_Buy_ChallengeTicket,
		Select_Use_ChallengeTicket,
		Fail_Enchant_PrtySkill,
		Deficit_Buy_StageTicket,
		Select_Use_StageTicket,
		Fail_Buy_Item,
		/// <summary>
		/// 214 continues from Fail_Buy_Item at 213.
		/// </summary>
		Fail_Enchant_Skill = 214,
		Head_Ranker_List,
		Head_Add_Friend,
		Select_Add_Friend,
		Request_Add_Friend,
		Success_Add_Friend,
		Request_MailList,
		Deficit_Cash,
		Select_Use_Rebirth,
		Select_Buy_Rebirth,
		Select_Get_Mail,
		Head_Get_Mail,
		Select_Del_Mail,
		Head_Del_Mail,
		Request_Get_Mail,
		Request_Del_Mail,
		Get_Item,
		Del_Mail,
		Select_Menu,
		Select_Exit,
		Request_ItemList,
		Select_Buy_IAP = 235,			
		Success_Buy_IAP = 236,			
		Info_IAP = 237,					
		IAP_Money = 238,
		Request_ItemBuy = 239,
		Success_ItemBuy = 240,
		Get_TutorialCash = 241,
		Fail_FileSave = 242,
		MaybeDestroy = 243,
		No_PlayDate = 244,
		Request_PlayDate = 245,
		Fail_PlayDate = 246,
		Success_PlayDate = 247,
		Head_Charge_Cash,
		Head_Charge_Gold,
		Max_Inven,
		Max_Item,
		Fail_Create_File= 252,
		Select_Buy_Level = 253,
		Full_Inven = 254,
		Fail_Get_FriendInfo = 255,
		Request_UserInfo = 256,
		No_UserInfo,
		CPI_REWARD_TITLE = 258,
		CPI_REWARD_BODY = 259,
		Fail_SaveData = 260,
		Fail_LoadData = 261,
		OVER_BUY_POINT = 262,
		Select_GL_Login = 263,
		LOCALPUSH_INFO1 = 264,
		LOCALPUSH_INFO2 = 265,
		LOCALPUSH_INFO3 = 266,
		LOCALPUSH_INFO4 = 267,
		COMPANY_NAME = 268,
		GAME_TITLE = 269,
		Mail_Inven_Full = 270,
		Fail_AddParty = 271,
		Fail_Reg_UserInfo = 272,
		Select_Buy_IAP_KT = 273,
		Select_Buy_IAP_Confirm_KT = 274,
		Month_Pay_Over_KT = 275,
		Select_DelParty = 276,
		Head_Data_Mamager = 277,
		Body_Data_Mamager = 278,
		Include_Party = 279,
		Except_Party = 280,
		Limit_Party = 281,
		Need_Party_3 = 282,
		Need_Party_4 = 283,
		Head_Premium = 284,
 		Head_Set = 285,
		Head_Buy_Set = 286,
		Select_Enchant_Cash = 287,
		IAP_Dalar = 288,
		Select_Buy_IAP_Google = 289,
		SC_Code = 290,
		Game_Exit = 291,
		Select_GL_Login_iOS = 292,
		About_Email_AD = 293,
		About_Email_iOS = 294,
		Cash_Reward = 295, 
		Network_Exit_Head = 296,
		Network_Exit_Body = 297,
		/// <summary>
		/// Max is 298, which is one past the last id, not a member count, because the ids start at
		/// 1 and some are skipped.
		/// </summary>
		Max = 298
	}
}
