namespace LandeLor.Game
{
	/// <summary>
	/// The bar of the sale screen: sale and sort buttons, reported to the delegate by these
	/// numbers.
	/// </summary>
	public class clQGuiNavigatarSaleParty
	{
		public enum emButton
		{
			BUTTON_SALE = 0,
			BUTTON_SORT,
		}
	}
}
