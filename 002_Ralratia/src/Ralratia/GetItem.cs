/*
 * Holds an acquired item's ID and quantity as a plain data pair.
 */
namespace Ralratia
{
	/// <summary>
	/// 획득 아이템
	/// </summary>
	public class GetItem
	{
		public int GetItemID;
		public int Quantity;

		public GetItem(int getItemID, int quantity)
		{
			GetItemID = getItemID;
			Quantity = quantity;
		}
	}
}
