/*
 * Popup kinds from Global at 0 to BuyRebirth at 14; Max is 15, the entry count.
 */
namespace Ralratia
{
	public enum Popup_Kind
	{
		Global = 0,
		BoxOpen,
		ItemGet_Result,
		ItemGet_Inven,
		itemBuy,
		ItemSell,
		ItemRepair,
		OpenKey,
		OpenCash,
		BuyInven,
		BuyLevel,
		BuyItemScroll,
		BuySkillSctoll,
		BuyTicket,
		BuyRebirth,
		Max
	}
}
