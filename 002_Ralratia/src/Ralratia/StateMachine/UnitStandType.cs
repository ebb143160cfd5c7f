/*
 * Sole member Stand equals 0, matching a USType member name.
 */
using UnityEngine;

namespace Ralratia.StateMachine
{
	public enum UnitStandType
		{
		Stand,
		}
	}
