/*
 * Sole member Buff_DMG is 0, while the target variant has its own enum.
 */
using UnityEngine;

namespace Ralratia.StateMachine
	{
	public enum UnitBuff_DMGType
		{
		Buff_DMG
		}
	}
