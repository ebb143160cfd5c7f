/*
 * Sole member Wait equals 0, matching a USType member name.
 */
using UnityEngine;

namespace Ralratia.StateMachine
	{
	public enum UnitWaitType
		{
		Wait
		}
	}
