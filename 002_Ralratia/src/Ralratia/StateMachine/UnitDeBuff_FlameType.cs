/*
 * Sole member DeBuff_Flame equals 0, matching a USType member name.
 */
using UnityEngine;

namespace Ralratia.StateMachine
{
	public enum UnitDeBuff_FlameType
		{
		DeBuff_Flame
		}
	}
