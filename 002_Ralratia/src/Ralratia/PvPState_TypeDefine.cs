/*
 * Internal PvP enums for grade tiers, match modes and PvP screen states, each ending in Max.
 */
namespace Ralratia
{
	internal enum PvP_Grade_Type
	{
		Grade_Beginner = 0,
		Grade_Amateur,
		Grade_Expert,
		Grade_Master,
		Match_Hero,
		Max
	}

	internal enum PvP_Match_Type
	{
		Match_Null = -1,
		Match_Quick = 0,
		Match_Challenge,
		Match_Choice,
		/// <summary>
		/// Match_Friend jumps to 5, so 3 and 4 have no name and Max is 6, not a count of modes.
		/// </summary>
		Match_Friend = 5,
		Max
	}

	internal enum PvP_State_Type
	{
		State_Select_Match = 0,
		State_Select_Grade,
		State_Select_Ranker_List,
		State_Select_Friend_List,
		State_Match_Quick,
		State_Match_Challenge,
		State_Match_Choice,
		State_Match_Choice_Friend,
		State_Match_Friend,
		State_Match_Start,
		Max
	}
}
