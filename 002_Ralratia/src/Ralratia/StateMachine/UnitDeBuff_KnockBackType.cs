/*
 * Sole member DeBuff_KnockBack equals 0, matching a USType member name.
 */
using UnityEngine;

namespace Ralratia.StateMachine
{
	public enum UnitDeBuff_KnockBackType
		{
		DeBuff_KnockBack
		}
	}
