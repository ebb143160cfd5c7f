/*
 * Sole member Buff_Heal equals 0, the default for new fields.
 */
using UnityEngine;

namespace Ralratia.StateMachine
{
	public enum UnitBuff_HealType
		{
		Buff_Heal
		}
	}
