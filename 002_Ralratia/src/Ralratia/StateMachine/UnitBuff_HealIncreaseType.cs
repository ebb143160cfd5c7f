/*
 * Sole member Buff_HealIncrease equals 0, matching a USType member name.
 */
using UnityEngine;

namespace Ralratia.StateMachine
{
	public enum UnitBuff_HealIncreaseType
		{
		Buff_HealIncrease
		}
}
