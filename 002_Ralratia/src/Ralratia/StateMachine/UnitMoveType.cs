/*
 * Five move variants: Character 0, PvP 1, Monster 2, DashMove 3 and TimeMove 4.
 */
using UnityEngine;

namespace Ralratia.StateMachine
	{
	public enum UnitMoveType
		{
		CharacterMove,
		PvPMove,
		MonsterMove,
		DashMove,
		TimeMove
		}
	}
