/*
 * Sole member DeBuff_DR equals 0, matching a USType member name.
 */
using UnityEngine;

namespace Ralratia.StateMachine
{
	public enum UnitDeBuff_DRType
		{
		DeBuff_DR
		}
	}
