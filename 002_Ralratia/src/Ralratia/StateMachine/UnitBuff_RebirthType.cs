/*
 * Sole member Buff_Rebirth equals 0, matching a USType member name.
 */
using UnityEngine;

namespace Ralratia.StateMachine
{
	public enum UnitBuff_RebirthType
		{
		Buff_Rebirth,
		}
	}
