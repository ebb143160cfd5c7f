/*
 * Sole member DeBuff_CriticalDMG equals 0, matching a USType member name.
 */
using UnityEngine;

namespace Ralratia.StateMachine
{
	public enum UnitDeBuff_CriticalDMGType
		{
		DeBuff_CriticalDMG
		}
	}
