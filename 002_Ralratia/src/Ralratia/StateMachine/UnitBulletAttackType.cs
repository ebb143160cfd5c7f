/*
 * Sole member BulletAttack equals 0, matching a USType member name.
 */
using UnityEngine;

namespace Ralratia.StateMachine
{
	public enum UnitBulletAttackType
		{
		BulletAttack,
		}
}
