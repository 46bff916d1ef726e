namespace LandeLor.Net
{
	/// <summary>
	/// One summon (gacha) of the list (GachaList); fields in wire order.
	/// </summary>
	public class GachaInfo
	{
		public long Id;
		public string Name = string.Empty;
		public long Balloon;
		public long Free;
		public long EndTime;
		public long EndTimeEnable;
		public long EndTimeDisp;
		public long DispOrder;
		public long BgType;
		public long TextureId;
		public string MenuText = string.Empty;
		public string Comment = string.Empty;

		public GachaInfo()
		{
		}
	}
}
