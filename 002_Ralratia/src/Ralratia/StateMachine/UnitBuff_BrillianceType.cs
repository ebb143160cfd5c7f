/*
 * Sole member Buff_Brilliance equals 0, matching a USType member name.
 */
using UnityEngine;

namespace Ralratia.StateMachine
{
	public enum UnitBuff_BrillianceType
		{
		Buff_Brilliance
		}
	}
