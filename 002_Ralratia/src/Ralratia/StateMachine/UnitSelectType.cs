/*
 * Sole member Select equals 0, matching a USType member name.
 */
using UnityEngine;

namespace Ralratia.StateMachine
	{
	public enum UnitSelectType
		{
		Select
		}
	}
