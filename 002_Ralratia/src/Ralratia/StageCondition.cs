/*
 * Stage conditions: None at 0, Include entries for eight classes at 1 to 8 and matching Except
 * entries at 9 to 16, so Except_X is Include_X + 8 (Knight 1 gives 9), then Limit_1 to Limit_4 at
 * 17 to 20; Max is 21.
 */
namespace Ralratia
{
    public enum StageCondition
    {
        None = 0,
        Include_Knight,
		Include_Saint,
        Include_Barbarian,
        Include_Assassin,
        Include_Hunter,
        Include_Archer,
        Include_Mage,
		Include_TempleKnight,
        Except_Knight,
		Except_Saint,
        Except_Barbarian,
        Except_Assassin,
        Except_Hunter,
        Except_Archer,
        Except_Mage,
		Except_TempleKnight,
        Limit_1,
        Limit_2,
        Limit_3,
        Limit_4,
        Max
    }
}
