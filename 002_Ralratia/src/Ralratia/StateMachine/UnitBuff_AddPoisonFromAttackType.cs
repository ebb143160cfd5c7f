/*
 * One member, Buff_AddPoisonFromAttack, which equals 0 and is the default.
 */
using UnityEngine;

namespace Ralratia.StateMachine
	{
	public enum UnitBuff_AddPoisonFromAttackType
		{
		Buff_AddPoisonFromAttack
		}
	}
