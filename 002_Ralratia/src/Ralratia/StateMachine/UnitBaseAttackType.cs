/*
 * Single-value enum in which BaseAttack is 0, the default for new fields.
 */
using UnityEngine;

namespace Ralratia.StateMachine
	{
	public enum UnitBaseAttackType
		{
		BaseAttack
		}
	}
