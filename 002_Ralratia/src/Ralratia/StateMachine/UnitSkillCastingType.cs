/*
 * Eight casting variants: Character 0, PvP 1 and Monster 2, then five boss-specific values from 3
 * to 7.
 */
using UnityEngine;

namespace Ralratia.StateMachine
	{
	public enum UnitSkillCastingType
		{
		CharacterSkillCasting,
		PvPSkillCasting,
		MonsterSkillCasting,
		BossNepenthesSkillCasting,
		BossBaphometSkillCasting,
		BossIceWitchSkillCasting,
		BossIfritSkillCasting,
		BossDragonSkillCasting
		}
}
