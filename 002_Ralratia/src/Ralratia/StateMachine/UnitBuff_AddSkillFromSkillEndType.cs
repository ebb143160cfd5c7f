/*
 * One member, Buff_AddSkillFromSkillEnd, value 0, matching a USType name.
 */
using UnityEngine;

namespace Ralratia.StateMachine
{
	public enum UnitBuff_AddSkillFromSkillEndType
		{
		Buff_AddSkillFromSkillEnd
		}
	}
