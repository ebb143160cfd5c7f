/*
 * Sole member Buff_Hide equals 0, the default for new fields.
 */
using UnityEngine;

namespace Ralratia.StateMachine
{
	public enum UnitBuff_HideType
		{
		Buff_Hide
		}
	}
