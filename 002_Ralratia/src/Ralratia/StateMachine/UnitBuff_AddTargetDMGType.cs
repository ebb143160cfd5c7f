/*
 * Sole member Buff_AddTargetDMG equals 0, so it is the default.
 */
using UnityEngine;

namespace Ralratia.StateMachine
{
	public enum UnitBuff_AddTargetDMGType
		{
		Buff_AddTargetDMG
		}
}
