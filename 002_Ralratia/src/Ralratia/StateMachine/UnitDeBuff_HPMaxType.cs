/*
 * Sole member DeBuff_HPMax equals 0, matching a USType member name.
 */
using UnityEngine;

namespace Ralratia.StateMachine
	{
	public enum UnitDeBuff_HPMaxType
		{
		DeBuff_HPMax
		}
	}
