namespace LandeLor.Net
{
	/// <summary>
	/// One slot of a party offered for a quest (PartySelectList): Pos 1-5, SupNo 0 main / 1-2 support; fields in wire order.
	/// </summary>
	public class PosInfo
	{
		public long Pos;
		public long SupNo;
		public long UniqueId;
		public long MonsterId;
		public long Lv;
		public long Hp;
		public long Atc;
		public long ability_1;

		public PosInfo()
		{
		}
	}
}
