/*
 * Sole member Buff_Aggro equals 0, so it is the default.
 */
using UnityEngine;

namespace Ralratia.StateMachine
{
	public enum UnitBuff_AggroType
		{
		Buff_Aggro
		}
}
