/*
 * Sole member Buff_FlameCircle equals 0, matching a USType member name.
 */
using UnityEngine;

namespace Ralratia.StateMachine
{
	public enum UnitBuff_FlameCircleType
		{
		Buff_FlameCircle,
		}
	}
