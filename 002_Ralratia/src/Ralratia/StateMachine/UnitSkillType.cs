/*
 * Nine skill variants: Character 0, PvP 1, Monster 2, GhostSkill 3 and bosses 4 to 8.
 */
using UnityEngine;

namespace Ralratia.StateMachine
	{
	public enum UnitSkillType
		{
		CharacterSkill,
		PvPSkill,
		MonsterSkill,
		GhostSkill,
		BossNepenthesSkill,
		BossBaphometSkill,
		BossIceWitchSkill,
		BossIfritSkill,
		BossDragonSkill
		}
}
