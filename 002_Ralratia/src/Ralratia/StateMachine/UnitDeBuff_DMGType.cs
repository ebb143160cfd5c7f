/*
 * Sole member DeBuff_DMG equals 0, matching a USType member name.
 */
using UnityEngine;

namespace Ralratia.StateMachine
	{
	public enum UnitDeBuff_DMGType
		{
		DeBuff_DMG
		}
	}
