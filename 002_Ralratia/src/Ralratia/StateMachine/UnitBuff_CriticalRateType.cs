/*
 * Buff_CriticalRate is 0 and Buff_TargetCriticalRate is 1; the trailing comma changes nothing.
 */
using UnityEngine;

namespace Ralratia.StateMachine
{
	public enum UnitBuff_CriticalRateType
		{
		Buff_CriticalRate,
		Buff_TargetCriticalRate,
		}
	}
