/*
 * Sole member Buff_DMGTarget is 0, separate from UnitBuff_DMGType's Buff_DMG.
 */
using UnityEngine;

namespace Ralratia.StateMachine
{
	public enum UnitBuff_DMGTargetType
		{
		Buff_DMGTarget
		}
	}
