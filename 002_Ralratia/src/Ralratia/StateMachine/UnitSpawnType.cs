/*
 * Normal is 0, Drop 1, Walk 2 and Teleport 3, by declaration order.
 */
using UnityEngine;

namespace Ralratia.StateMachine
	{
	public enum UnitSpawnType
		{
		Normal,
		Drop,
		Walk,
		Teleport,
		}
	}
