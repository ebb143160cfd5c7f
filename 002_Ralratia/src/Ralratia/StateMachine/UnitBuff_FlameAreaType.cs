/*
 * Sole member Buff_FlameArea equals 0, matching a USType member name.
 */
using UnityEngine;

namespace Ralratia.StateMachine
	{
	public enum UnitBuff_FlameAreaType
		{
		Buff_FlameArea,
		}
	}
