/*
 * Buff_Evasion is 0 and Buff_TargetEvasion is 1, in declared order.
 */
using UnityEngine;

namespace Ralratia.StateMachine
{
	public enum UnitBuff_EvasionType
		{
		Buff_Evasion,
		Buff_TargetEvasion
		}
	}
