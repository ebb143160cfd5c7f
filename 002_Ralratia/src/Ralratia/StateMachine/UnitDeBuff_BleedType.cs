/*
 * Sole member DeBuff_Bleed equals 0, matching a USType member name.
 */
using UnityEngine;

namespace Ralratia.StateMachine
	{
	public enum UnitDeBuff_BleedType
		{
		DeBuff_Bleed,          // 출혈
		}
	}
