/*
 * Buff_DR is 0 and Buff_TargetDR is 1; USType lists only Buff_DR.
 */
using UnityEngine;

namespace Ralratia.StateMachine
	{
	public enum UnitBuff_DRType
		{
		Buff_DR,
		Buff_TargetDR
		}
	}
