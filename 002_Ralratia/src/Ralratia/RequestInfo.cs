/*
 * Numeric request codes grouped by tens: connection and account setup from 1, messages from 11,
 * ranking 21, purchases from 31, mail from 41, game data from 51, stage from 61, tickets from 71,
 * gold and cash 81, and matching from 91.
 */
namespace Ralratia
{
	public enum RequestInfo
	{
		/// <summary>
		/// 999 lies far above every other block, so it never collides with another code here.
		/// </summary>
		REQUEST_TEST					= 999,
		REQUEST_CONNECT					= 1,
		REQUEST_CREATE_USER_ID			= 2,
		REQUEST_DAY_REWARD				= 3,
		REQUEST_GET_PUSH_STATE			= 4,
		REQUEST_SET_PUSH_STATE			= 5,
		REQUEST_TUTORIAL				= 6,
		REQUEST_CPI						= 7,

		REQUEST_GET_MESSAGE				= 11,
		REQUEST_GET_EXCEPTION_MESSAGE	= 12,

		REQUEST_GET_RANKING				= 21,
		
		REQUEST_BUY_ITEM				= 31,
		REQUEST_REQ_BUY_ITEM_ANDROID	= 32,
		REQUEST_REG_BUY_ITEM_ANDROID	= 33,
		REQUEST_GET_BUY_ITEM_LIST		= 34,
		REQUEST_CASH_INCREASE_DECREASE	= 35,
		
		REQUEST_GET_MAIL_LIST			= 41,
		REQUEST_GET_MAIL_DESC			= 42,
		REQUEST_ERASE_MAIL				= 43,
		REQUEST_GET_MAIL_DESC_CONFIRM	= 44,
		
		REQUEST_PUT_GAME_DATA			= 51,
		REQUEST_PUT_GAME_DATA_CONFIRM	= 52,
		REQUEST_GET_GAME_DATA			= 53,
		REQUEST_GET_GAME_DATA_CONFIRM	= 54,
		REQUEST_PUT_CLASS_DATA			= 55,
		REQUEST_GET_CLASS_DATA			= 56,
		
		REQUEST_GET_STAGE				= 61,												// 던젼, 도전과제, 일반/도전 -> Dungeon
		REQUEST_GET_PHASE				= 62,
		REQUEST_STAGE_COMPETITION_START	= 63,
		REQUEST_STAGE_COMPETITION_CLEAR	= 64,
		REQUEST_GET_PVP_WEIGHT			= 65,
		
		REQUEST_GET_TICKET				= 71,												// 티켓 -> PackageEuipTrans
		REQUEST_GET_TICKET_CONFIRM		= 72,
		
		REQUEST_GOLD_CHASH_DATA			= 81,

		REQUEST_GET_MATCH_USER			= 91,
		REQUEST_REG_MATCH_RESULT		= 92,
		REQUEST_GET_GL_MATCH_LIST		= 93,
		REQUEST_PUT_MATCH_USER			= 94,
		REQUEST_GET_MATCH_USER_CONFIRM	= 95,

		/// <summary>
		/// Shares the value 3 with REQUEST_DAY_REWARD, so both names compare equal and a switch
		/// cannot carry case labels for both.
		/// </summary>
		REQUEST_DAY_REWARDV2			= 3,												// 출석보상
}
}
