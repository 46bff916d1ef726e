namespace LandeLor.Net
{
	/// <summary>
	/// One helper offered before a quest (PartyHelperList); fields in wire order.
	/// </summary>
	public class HelperInfo
	{
		public long UserId;
		public string UserName = string.Empty;
		public long DispOrder;
		public long FollowKind;
		public long UserLevel;
		public long MonsterId;
		public long MonsterUniqueId;
		public long MonsterLevel;
		public string SelfIntroduction = string.Empty;

		public HelperInfo()
		{
		}
	}
}
