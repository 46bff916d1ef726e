namespace LandeLor.Net
{
	/// <summary>
	/// One user this player follows (FriendFollowList); fields in wire order.
	/// </summary>
	public class FollowUserInfo
	{
		public long FollowId;
		public long UserId;
		public string UserName = string.Empty;
		public long EachFollowFlag;
		public long UserLevel;
		public long LeaderMonstId;
		public string SelfIntroduction = string.Empty;

		public FollowUserInfo()
		{
		}
	}
}
