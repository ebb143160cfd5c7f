/*
 * Sole member Buff_CriticalDMGOnce is 0, in an enum separate from the non-once one.
 */
using UnityEngine;

namespace Ralratia.StateMachine
	{
	public enum UnitBuff_CriticalDMGOnceType
		{
		Buff_CriticalDMGOnce
		}
	}
