/*
 * One member, Buff_AddSkillFromSkillStart, value 0, matching a USType name.
 */
using UnityEngine;

namespace Ralratia.StateMachine
	{
	public enum UnitBuff_AddSkillFromSkillStartType
		{
		Buff_AddSkillFromSkillStart
		}
	}
