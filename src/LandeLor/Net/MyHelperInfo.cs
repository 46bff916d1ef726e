namespace LandeLor.Net
{
	/// <summary>
	/// One of the player's own monsters offered as tournament helper (PartyMyHelperTop/More); fields in wire order.
	/// </summary>
	public class MyHelperInfo
	{
		public long UniqueId;
		public long MonsterId;
		public long MonsterLevel;
		public long Favorite;
		public long InPatyNo;
		public long Hp;
		public long Atk;

		public MyHelperInfo()
		{
		}
	}
}
