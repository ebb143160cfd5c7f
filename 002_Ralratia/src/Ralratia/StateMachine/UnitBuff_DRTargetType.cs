/*
 * Sole member Buff_DRTarget is 0, while UnitBuff_DRType also has Buff_TargetDR.
 */
using UnityEngine;

namespace Ralratia.StateMachine
{
	public enum UnitBuff_DRTargetType
		{
		Buff_DRTarget
		}
	}
