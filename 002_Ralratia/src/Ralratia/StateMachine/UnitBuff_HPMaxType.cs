/*
 * Buff_HPMax is 0 and Buff_TargetHPMax is 1, in declared order.
 */
using UnityEngine;

namespace Ralratia.StateMachine
{
	public enum UnitBuff_HPMaxType
		{
		Buff_HPMax,
		Buff_TargetHPMax
		}
	}
