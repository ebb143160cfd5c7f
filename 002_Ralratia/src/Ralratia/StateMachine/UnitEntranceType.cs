/*
 * Sole member Entrance equals 0, matching a USType member name.
 */
using UnityEngine;

namespace Ralratia.StateMachine
{
	public enum UnitEntranceType
		{
		Entrance
		}
	}
