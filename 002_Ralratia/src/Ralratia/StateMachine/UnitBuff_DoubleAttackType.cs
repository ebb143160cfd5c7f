/*
 * Sole member Buff_DoubleAttack equals 0, the default for new fields.
 */
using UnityEngine;

namespace Ralratia.StateMachine
{
	public enum UnitBuff_DoubleAttackType
		{
		Buff_DoubleAttack,
		}
	}
