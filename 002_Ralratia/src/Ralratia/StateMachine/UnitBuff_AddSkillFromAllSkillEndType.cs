/*
 * One member, Buff_AddSkillFromAllSkillEnd, value 0, with the same name as in USType.
 */
using UnityEngine;

namespace Ralratia.StateMachine
	{
	public enum UnitBuff_AddSkillFromAllSkillEndType
		{
		Buff_AddSkillFromAllSkillEnd
		}
	}
