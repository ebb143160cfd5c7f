/*
 * Cash use kinds from Use_Inven at 0 to Use_EnchantPartySkill at 10; Max is 11, the entry count.
 */
namespace Ralratia
{
	public enum UseCashType
	{
		Use_Inven = 0,
		Use_Level,
		Use_BoxOpen,
		Use_RepairItem,
		Use_Rebirth,
		Use_BuyItem,
		Use_BuySetItem,
		Use_BuyCharacter,
		Use_EnchantItem,
		Use_EnchantSkill,
		Use_EnchantPartySkill,
		Max
	}
}
