/*
 * Sole member DeBuff_Evasion equals 0, matching a USType member name.
 */
using UnityEngine;

namespace Ralratia.StateMachine
{
	public enum UnitDeBuff_EvasionType
		{
		DeBuff_Evasion
		}
	}
