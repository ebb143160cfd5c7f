/*
 * JumpAttack is 0, with the IceWitch and Dragon variants at 1 and 2.
 */
using UnityEngine;

namespace Ralratia.StateMachine
{
	public enum UnitJumpAttackType
		{
		JumpAttack,
		JumpAttack_IceWitch,
		JumpAttack_Dragon,
		}
	}
