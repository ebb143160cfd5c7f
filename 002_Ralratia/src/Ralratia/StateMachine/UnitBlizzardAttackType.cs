/*
 * Holds only BlizzardAttack, value 0, matching the USType member name.
 */
using UnityEngine;

namespace Ralratia.StateMachine
{
	public enum UnitBlizzardAttackType
		{
		BlizzardAttack,
		}
}
