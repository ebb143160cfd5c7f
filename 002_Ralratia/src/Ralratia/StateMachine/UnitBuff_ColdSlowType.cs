/*
 * Sole member Buff_ColdSlow equals 0, matching a USType member name.
 */
using UnityEngine;

namespace Ralratia.StateMachine
	{
	public enum UnitBuff_ColdSlowType
		{
		Buff_ColdSlow
		}
	}
