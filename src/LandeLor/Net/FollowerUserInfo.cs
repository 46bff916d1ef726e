namespace LandeLor.Net
{
	/// <summary>
	/// One user who follows this player (FriendFollowerList); fields in wire order.
	/// </summary>
	public class FollowerUserInfo
	{
		public long FollowerId;
		public long UserId;
		public string UserName = string.Empty;
		public long EachFollowFlag;
		public long UserLevel;
		public long LeaderMonstId;
		public string SelfIntroduction = string.Empty;

		public FollowerUserInfo()
		{
		}
	}
}
