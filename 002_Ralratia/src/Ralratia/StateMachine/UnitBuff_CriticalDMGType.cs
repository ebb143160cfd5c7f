/*
 * Buff_CriticalDMG is 0 and Buff_TargetCriticalDMG is 1, by declaration order.
 */
using UnityEngine;

namespace Ralratia.StateMachine
	{
	public enum UnitBuff_CriticalDMGType
		{
		Buff_CriticalDMG,
		Buff_TargetCriticalDMG
		}
	}
