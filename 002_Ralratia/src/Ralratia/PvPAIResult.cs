/*
 * Pairs a chosen command type with the monster skill entry to use for it; both properties start
 * unset.
 */
using Ralratia;

namespace Ralratia
{
	public class PvPAIResult
	{
		public PvPAIResult ()
		{
		}
		
		/********************************
		 * Properties
		 ********************************/
		
		public CommandType Command { get; set; }
		
		public MonsterSkillInfo MonsterSkillInfo { get; set; }
	}
}
