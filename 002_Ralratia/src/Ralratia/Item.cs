namespace Ralratia
{
	/// <summary>
	/// Base for every item kind; instances come only through subclasses, since the type is abstract
	/// and its constructor is protected.
	/// </summary>
	public abstract class Item
	{
		/// <summary>
		/// Per-item capacity limits; this class stores them but never checks them.
		/// </summary>
		public const int MaxSlotCnt = 3;
		public const int MaxEffectCnt = 3;

		public abstract Item Copy();

		protected Item()
		{
		}
		
		/// <summary>
		/// global:: resolves ItemManager from the root namespace, not from Ralratia.
		/// </summary>
		public global::ItemManager.ItemCatagory Catagory { get; set; }
		public int ItemID { get; set; }
		public string Name { get; set; }
		public string Script { get; set; }
		public string Icon { get; set; }
		public int ItemLV { get; set; }
		public ItemGradeType ItemGrade { get; set; }
		
		public int CashPrice { get; set; }
		public int CashIndex { get; set; }
		public int GoldPrice { get; set; }
		public int SellPrice { get; set; }

		public int Band { get; set; }
		public int BundleCount { get; set; }
	}
}
