/*
 * One member, Buff_AddSkillFromAttack, value 0, matching a USType name.
 */
using UnityEngine;

namespace Ralratia.StateMachine
	{
	public enum UnitBuff_AddSkillFromAttackType
		{
		Buff_AddSkillFromAttack
		}
	}
