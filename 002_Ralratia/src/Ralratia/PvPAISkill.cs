/*
 * Carries a monster ID and a table of skill groups keyed by command type, the same shape
 * MonsterSkillManager.GetMonsterSkillInfos returns. GetAI hands back a newly constructed
 * PvPAIResult.
 */
using System.Collections.Generic;

namespace Ralratia
{
	public class PvPAISkill
	{
		public Dictionary<CommandType, global::MonsterSkillManager.SkillGroup> MonsterSkillInfos;
		
		public PvPAISkill ()
		{
		}
		
		/********************************
		 * Properties
		 ********************************/
		
		public string MonsterID { get; set; }	
		
		/********************************
		 * Method
		 ********************************/
		public PvPAIResult GetAI(int aiGroup, float hpRatio)
		{
			PvPAIResult result = new PvPAIResult();

			return result;
		}
	}
}
