/*
 * Sole member ChargeAttack equals 0, matching a USType member name.
 */
using UnityEngine;

namespace Ralratia.StateMachine
{
	public enum UnitChargeAttackType
		{
		ChargeAttack
		}
}
