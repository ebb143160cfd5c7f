/*
 * Sole member DeBuff_PoisonSword equals 0, matching a USType member name.
 */
using UnityEngine;

namespace Ralratia.StateMachine
	{
	public enum UnitDeBuff_PoisonSwordType
		{
		DeBuff_PoisonSword
		}
	}
