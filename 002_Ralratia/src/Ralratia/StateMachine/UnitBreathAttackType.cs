/*
 * Holds only BreathAttack, value 0, named like its USType counterpart.
 */
using UnityEngine;

namespace Ralratia.StateMachine
	{
	public enum UnitBreathAttackType
		{
		BreathAttack,
		}
	}
