/*
 * Gives each game-server packet id a typed name, grouped by feature: connection and rewards,
 * messages, ranking, purchases, mail, saved data, stages and PvP, tickets, statistics, and
 * matching. CS members are requests and SC members are replies. The underlying type is short, so
 * each PU_Packet constant must fit in a short or the enum will not compile. Some ids are named on
 * one side only.
 */
namespace Network
{
    // Command ids of the packets NetworkManager sends and switches on. Each takes the number of its
    // PU_Packet constant; a reply is its request's number plus one.
    public enum PU_Command : short
    {
        /// <summary>
        /// Only the reply side of connect and user-id creation is named here; no CS member carries
        /// their request ids.
        /// </summary>
        SCConnect = PU_Packet.PU_SC_CONNECT,
        SCCreateUserID = PU_Packet.PU_SC_CREATE_USER_ID,
        CSDayReward = PU_Packet.PU_CS_DAY_REWARD,
        SCDayReward = PU_Packet.PU_SC_DAY_REWARD,
        CSGetPush = PU_Packet.PU_CS_GET_PUSH_STATE,
        SCGetPush = PU_Packet.PU_SC_GET_PUSH_STATE,
        /// <summary>
        /// CSSetPush has no matching SC member in this enum.
        /// </summary>
        CSSetPush = PU_Packet.PU_CS_SET_PUSH_STATE,
        CSTutorialReward = PU_Packet.PU_CS_TUTORIAL_REWARD,
        /// <summary>
        /// SCTutorial is the reply paired with CSTutorialReward, despite its shorter name.
        /// </summary>
        SCTutorial = PU_Packet.PU_SC_TUTORIAL_REWARD,
        CSCpiRequest = PU_Packet.PU_CS_CPI_REQUEST,
        SCCpiRequest = PU_Packet.PU_SC_CPI_REQUEST,
        CSDayRewardV2 = PU_Packet.PU_CS_DAY_REWARD_V2,
        SCDayRewardV2 = PU_Packet.PU_SC_DAY_REWARD_V2,
        SCTutorialComplete = 0x115,     // no PU_Packet constant: the next free reply id of the 0x1xx block

        CSGetMessage = PU_Packet.PU_CS_GET_MESSAGE,
        SCGetMessage = PU_Packet.PU_SC_GET_MESSAGE,
        /// <summary>
        /// SCGetExceptionMessage is a reply-only member with no CS partner in this enum.
        /// </summary>
        SCGetExceptionMessage = PU_Packet.PU_SC_GET_EXCEPTION_MESSAGE,

        CSGetRanking = PU_Packet.PU_CS_GET_RANKING,
        SCGetRanking = PU_Packet.PU_SC_GET_RANKING,

        CSBuyItem = PU_Packet.PU_CS_BUY_ITEM,
        SCBuyItem = PU_Packet.PU_SC_BUY_ITEM,
        CSReqBuyItemAndroid = PU_Packet.PU_CS_REQ_BUY_ITEM_ANDROID,
        SCReqBuyItemAndroid = PU_Packet.PU_SC_REQ_BUY_ITEM_ANDROID,
        CSRegBuyItemAndroid = PU_Packet.PU_CS_REG_BUY_ITEM_ANDROID,
        SCRegBuyItemAndroid = PU_Packet.PU_SC_REG_BUY_ITEM_ANDROID,
        CSBuyItemGB = PU_Packet.PU_CS_BUY_ITEM_GB,
        SCBuyItemGB = PU_Packet.PU_SC_BUY_ITEM_GB,
        CSGetBuyItemList = PU_Packet.PU_CS_GET_BUY_ITEM_LIST,
        SCGetBuyItemList = PU_Packet.PU_SC_GET_BUY_ITEM_LIST,
        /// <summary>
        /// The two constants are spelt differently in PU_Packet (DECREASED for the request,
        /// DECREASE for the reply). The right-hand names must match PU_Packet as written, whatever
        /// the member is called.
        /// </summary>
        CSCashIncreaseDecrease = PU_Packet.PU_CS_CASH_INCREASE_DECREASED,
        SCCashIncreaseDecrease = PU_Packet.PU_SC_CASH_INCREASE_DECREASE,
        CSGetBuyItemListGB = PU_Packet.PU_CS_GET_BUY_ITEM_LIST_GB,
        SCGetBuyItemListGB = PU_Packet.PU_SC_GET_BUY_ITEM_LIST_GB,
        SCBuyItemComfirm = 0x411,       // no PU_Packet constant: the next free reply id of the 0x4xx block

        CSGetMailList = PU_Packet.PU_CS_GET_MAIL_LIST,
        SCGetMailList = PU_Packet.PU_SC_GET_MAIL_LIST,
        CSGetMailDesc = PU_Packet.PU_CS_GET_MAIL_DESC,
        SCGetMailDesc = PU_Packet.PU_SC_GET_MAIL_DESC,
        CSEraseMail = PU_Packet.PU_CS_ERASE_MAIL,
        SCEraseMail = PU_Packet.PU_SC_ERASE_MAIL,
        CSGetMailDescConfirm = PU_Packet.PU_CS_GET_MAIL_DESC_CONFIRM,
        SCGetMailDescConfirm = PU_Packet.PU_SC_GET_MAIL_DESC_CONFIRM,

        CSPutGameData = PU_Packet.PU_CS_PUT_GAME_DATA,
        SCPutGameData = PU_Packet.PU_SC_PUT_GAME_DATA,
        CSPutGameDataConfirm = PU_Packet.PU_CS_PUT_GAME_DATA_CONFIRM,
        SCPutGameDataConfirm = PU_Packet.PU_SC_PUT_GAME_DATA_CONFIRM,
        CSGetGameData = PU_Packet.PU_CS_GET_GAME_DATA,
        SCGetGameData = PU_Packet.PU_SC_GET_GAME_DATA,
        CSGetGameDataConfirm = PU_Packet.PU_CS_GET_GAME_DATA_CONFIRM,
        SCGetGameDataConfirm = PU_Packet.PU_SC_GET_GAME_DATA_CONFIRM,
        CSPutClassData = PU_Packet.PU_CS_PUT_CLASS_DATA,
        SCPutClassData = PU_Packet.PU_SC_PUT_CLASS_DATA,
        CSGetClassData = PU_Packet.PU_CS_GET_CLASS_DATA,
        SCGetClassData = PU_Packet.PU_SC_GET_CLASS_DATA,

        CSGetStage = PU_Packet.PU_CS_GET_STAGE,
        SCGetStage = PU_Packet.PU_SC_GET_STAGE,
        CSGetPhase = PU_Packet.PU_CS_GET_PHASE,
        SCGetPhase = PU_Packet.PU_SC_GET_PHASE,
        CSStageCompetitionStart = PU_Packet.PU_CS_STAGE_COMPETITION_START,
        SCStageCompetitionStart = PU_Packet.PU_SC_STAGE_COMPETITION_START,
        CSStageCompetitionClear = PU_Packet.PU_CS_STAGE_COMPETITION_CLEAR,
        SCStageCompetitionClear = PU_Packet.PU_SC_STAGE_COMPETITION_CLEAR,
        /// <summary>
        /// The members say PvPWeightData, but the constants they map to are named PVP_WEIGHT.
        /// </summary>
        CSGetPvPWeightData = PU_Packet.PU_CS_GET_PVP_WEIGHT,
        SCGetPvPWeightData = PU_Packet.PU_SC_GET_PVP_WEIGHT,

        CSGetTicket = PU_Packet.PU_CS_GET_TICKET,
        SCGetTicket = PU_Packet.PU_SC_GET_TICKET,
        /// <summary>
        /// The request maps to PU_CS_TICKET_CONFIRM, which has no GET in its name, unlike the
        /// member.
        /// </summary>
        CSGetTicketConfirm = PU_Packet.PU_CS_TICKET_CONFIRM,
        SCGetTicketConfirm = PU_Packet.PU_SC_TICKET_CONFIRM,

        // The statistics exchange: each reply asks for the next part; the last carries the next send time.
        CSStatistics_Data_1 = PU_Packet.PU_CS_STATISTICS_V2_1,
        /// <summary>
        /// Each reply is named after the part it calls for, not the request it answers. Sending
        /// CSStatistics_Data_1 gets PU_SC_STATISTICS_V2_1 back, which is named SCStatistics_Data_2.
        /// Answering that with CSStatistics_Data_2 gets SCStatistics_Data_3, and
        /// CSStatistics_Data_3's reply is SCNext_statis_info.
        /// </summary>
        SCStatistics_Data_2 = PU_Packet.PU_SC_STATISTICS_V2_1,
        CSStatistics_Data_2 = PU_Packet.PU_CS_STATISTICS_V2_2,
        SCStatistics_Data_3 = PU_Packet.PU_SC_STATISTICS_V2_2,
        CSStatistics_Data_3 = PU_Packet.PU_CS_STATISTICS_V2_3,
        SCNext_statis_info = PU_Packet.PU_SC_STATISTICS_V2_3,

        CSGetMatchUser = PU_Packet.PU_CS_GET_MATCH_USER,
        SCGetMatchUser = PU_Packet.PU_SC_GET_MATCH_USER,
        CSRegMatchResult = PU_Packet.PU_CS_REG_MATCH_RESULT,
        SCRegMatchResult = PU_Packet.PU_SC_REG_MATCH_RESULT,
        CSGetGLMatchList = PU_Packet.PU_CS_GET_GL_MATCH_LIST,
        SCGetGLMatchList = PU_Packet.PU_SC_GET_GL_MATCH_LIST,
        /// <summary>
        /// CSPutMatchUser has no SC member in this enum.
        /// </summary>
        CSPutMatchUser = PU_Packet.PU_CS_PUT_MATCH_USER,
        CSGetMatchUserConfirm = PU_Packet.PU_CS_GET_MATCH_USER_CONFIRM,
        SCGetMatchUserConfirm = PU_Packet.PU_SC_GET_MATCH_USER_CONFIRM,
        SCRegMatchResultConfirm = 0xA0B,    // no PU_Packet constant: the next free reply id of the 0xAxx block
    }
}
