/*
 * Sole member DeBuff_ColdSlow is 0, separate from the Buff_ColdSlow enum.
 */
using UnityEngine;

namespace Ralratia.StateMachine
{
	public enum UnitDeBuff_ColdSlowType
		{
		DeBuff_ColdSlow
		}
	}
