/*
 * One PvP skill as built by PvPSkillManager: its number, a basic HP condition with its value as a
 * fraction, and a list of extra conditions that the loader fills with up to four entries.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Ralratia
{
	public class PvPSkillInfo
	{
		public PvPSkillInfo ()
		{
		}
		
		/********************************
		 * Properties
		 ********************************/
		
		public int No { get; set; }
		
		public PvPSkill_Condition_Type Basic_Condition { get; set; }
	
		public float Basic_Condition_Value { get; set; }
		
		public List<PvPSkillCondition> PvPSkill_Condition = new List<PvPSkillCondition>();
		
		public string DebugString
		{
			get
			{
				// Builds the text by concatenation: a header with the number and basic condition,
				// then five lines for each condition in list order. An empty list prints only the
				// header.
				string msg = string.Empty;
				
				msg += "\n";
				msg += "Skill No = " + No + "\n";
				msg += "Basic_Condition = " + Basic_Condition + "\n";
				msg += "Basic_Condition_Value = " + Basic_Condition_Value + "\n";
				
				foreach(PvPSkillCondition skillinfo in PvPSkill_Condition)
				{
					msg += "PvPSkill_Target = " + skillinfo.Target + "\n";
					msg += "PvPSkill_Condition = " + skillinfo.Condition + "\n";
					msg += "PvPSkill_Value = " + skillinfo.Value + "\n";
					msg += "PvPSkill_Range = " + skillinfo.Range + "\n";
					msg += "PvPSkill_Count = " + skillinfo.Count + "\n";
				}

				return msg;
			}
			
		}
	}
}
