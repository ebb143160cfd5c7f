/*
 * Sole member Buff_PoisonArea equals 0, matching a USType member name.
 */
using UnityEngine;

namespace Ralratia.StateMachine
{
	public enum UnitBuff_PoisonAreaType
		{
		Buff_PoisonArea,
		}
	}
