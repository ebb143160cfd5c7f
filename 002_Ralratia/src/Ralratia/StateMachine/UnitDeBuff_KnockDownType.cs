/*
 * Sole member DeBuff_KnockDown equals 0, matching a USType member name.
 */
using UnityEngine;

namespace Ralratia.StateMachine
{
	public enum UnitDeBuff_KnockDownType
		{
		DeBuff_KnockDown
		}
	}
