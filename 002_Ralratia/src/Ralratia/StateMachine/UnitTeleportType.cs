/*
 * Sole member Teleport is 0, while UnitSpawnType also has a Teleport value, 3.
 */
using UnityEngine;

namespace Ralratia.StateMachine
	{
	public enum UnitTeleportType
		{
		Teleport
		}
	}
