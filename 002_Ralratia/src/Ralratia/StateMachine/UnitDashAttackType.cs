/*
 * Sole member DashAttack equals 0, while UnitMoveType separately has DashMove.
 */
using UnityEngine;

namespace Ralratia.StateMachine
{
	public enum UnitDashAttackType
		{
		DashAttack,
		}
}
