/*
 * Sole member Damage equals 0, matching a USType member name.
 */
using UnityEngine;

namespace Ralratia.StateMachine
{
	public enum UnitDamageType
		{
		Damage
		}
	}
