/*
 * PvP skill trigger conditions, numbered from 0, and the side a skill targets: self, party or
 * enemy.
 */
namespace Ralratia
{
	public enum PvPSkill_Condition_Type
	{
		HP_Rate_Under = 0,
		HP_Rate_Over,
		Near,
		Strongest,
		Highest,
		Lowest,
		Fastest,
		Target_Saint,
		Target_Mage,
		Saint
	}

	public enum PvPSkill_Target
	{
		Self = 0,
		Party,
		Enemy
	}
}
