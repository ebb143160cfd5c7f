/*
 * Sole member Buff_HealFromDamage equals 0, matching a USType member name.
 */
using UnityEngine;

namespace Ralratia.StateMachine
{
	public enum UnitBuff_HealFromDamageType
		{
		Buff_HealFromDamage
		}
	}
