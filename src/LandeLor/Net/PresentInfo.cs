namespace LandeLor.Net
{
	/// <summary>
	/// One present in the gift box (PresentBoxShow/Get); fields in wire order.
	/// </summary>
	public class PresentInfo
	{
		public long PresentId;
		public long PresentKind;
		public long ItemId;
		public long ItemNum;
		public string Text = string.Empty;
		public long RemainingTime;

		public PresentInfo()
		{
		}
	}
}
