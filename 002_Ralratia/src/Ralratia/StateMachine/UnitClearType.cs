/*
 * Sole member Clear equals 0, matching the last USType member.
 */
using UnityEngine;

namespace Ralratia.StateMachine
{
	public enum UnitClearType
		{
		Clear
		}
	}
