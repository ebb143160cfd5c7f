/*
 * Death variants for Character, PvP and Monster, numbered 0 to 2.
 */
using UnityEngine;

namespace Ralratia.StateMachine
	{
	public enum UnitDeadType
		{
		CharacterDead,
		PvPDead,
		MonsterDead
		}
	}
