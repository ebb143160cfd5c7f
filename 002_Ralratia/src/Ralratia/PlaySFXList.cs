/*
 * Sound-effect indexes for a unit: four shouts, attack start and hit sounds, seven paired skill
 * start/attack sounds, then casting.
 */
namespace Ralratia
{
	public enum PlaySFXList
	{	SFX_Shouting_1 = 0,
		SFX_Shouting_2,
		SFX_Shouting_3,
		SFX_Shouting_skill,

		SFX_Attack_Start_1,
		SFX_Attack_Start_2,
		SFX_Attack_Start_Critical,

		SFX_Attack_1,
		SFX_Attack_2,
		SFX_Attack_Critical,

		SFX_Skill_Start_1,
		SFX_Skill_Attack_1,
		SFX_Skill_Start_2,
		SFX_Skill_Attack_2,
		SFX_Skill_Start_3,
		SFX_Skill_Attack_3,
		SFX_Skill_Start_4,
		SFX_Skill_Attack_4,
		SFX_Skill_Start_5,
		SFX_Skill_Attack_5,
		SFX_Skill_Start_6,
		SFX_Skill_Attack_6,
		SFX_Skill_Start_7,
		SFX_Skill_Attack_7,
		SFX_Skill_Casting,

		/// <summary>
		/// SFX_Max is 25, one past SFX_Skill_Casting at 24, so it counts the entries before it.
		/// </summary>
		SFX_Max
	}
}
