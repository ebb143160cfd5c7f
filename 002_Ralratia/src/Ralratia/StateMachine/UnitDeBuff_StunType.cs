/*
 * Splits stun into Character, PvP and Monster variants, with values 0 to 2.
 */
using UnityEngine;

namespace Ralratia.StateMachine
	{
	public enum UnitDeBuff_StunType
		{
		DeBuff_CharacterStun,
		DeBuff_PvPStun,
		DeBuff_MonsterStun
		}
	}
