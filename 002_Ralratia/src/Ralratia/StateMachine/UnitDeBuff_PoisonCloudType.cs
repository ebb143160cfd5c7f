/*
 * Sole member DeBuff_PoisonCloud equals 0, matching a USType member name.
 */
using UnityEngine;

namespace Ralratia.StateMachine
{
	public enum UnitDeBuff_PoisonCloudType
		{
		DeBuff_PoisonCloud
		}
	}
