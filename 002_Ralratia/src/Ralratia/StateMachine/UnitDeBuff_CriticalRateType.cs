/*
 * Sole member DeBuff_CriticalRate equals 0, matching a USType member name.
 */
using UnityEngine;

namespace Ralratia.StateMachine
	{
	public enum UnitDeBuff_CriticalRateType
		{
		DeBuff_CriticalRate
		}
	}
