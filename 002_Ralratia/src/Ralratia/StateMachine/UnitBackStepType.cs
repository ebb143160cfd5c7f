/*
 * Single-value enum in which BackStep is 0, also the default value.
 */
using UnityEngine;

namespace Ralratia.StateMachine
{
	public enum UnitBackStepType
		{
		BackStep
		}
	}
