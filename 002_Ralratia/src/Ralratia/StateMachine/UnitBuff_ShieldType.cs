/*
 * Sole member Buff_Shield equals 0, the default for new fields.
 */
using UnityEngine;

namespace Ralratia.StateMachine
{
	public enum UnitBuff_ShieldType
		{
		Buff_Shield
		}
	}
