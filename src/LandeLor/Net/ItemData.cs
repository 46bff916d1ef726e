namespace LandeLor.Net
{
	/// <summary>
	/// One gem pack of the shop (ShopShow): ID is the store's product id; fields in wire order.
	/// </summary>
	public class ItemData
	{
		public string ID = string.Empty;
		public long Jems;
		public long Status;

		public ItemData()
		{
		}
	}
}
