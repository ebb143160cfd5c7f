/*
 * One member, Buff_AddSkillFromDamage, value 0, matching a USType name.
 */
using UnityEngine;

namespace Ralratia.StateMachine
	{
	public enum UnitBuff_AddSkillFromDamageType
		{
		Buff_AddSkillFromDamage
		}
	}
