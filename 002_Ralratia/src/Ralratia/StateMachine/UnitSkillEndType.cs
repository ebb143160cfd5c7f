/*
 * SkillEnd is 0, and only BossBaphometSkillEnd, value 1, gets its own variant.
 */
using UnityEngine;

namespace Ralratia.StateMachine
	{
	public enum UnitSkillEndType
		{
		SkillEnd,
		BossBaphometSkillEnd
		}
	}
