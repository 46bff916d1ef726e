namespace LandeLor.Net
{
	/// <summary>
	/// One user this player has blocked (UserForumBlockList); fields in wire order.
	/// </summary>
	public class BlockData
	{
		public long BlockId;
		public long UserId;
		public string UserName = string.Empty;
		public long UserLevel;
		public long LeaderMonstId;
		public string SelfIntroduction = string.Empty;

		public BlockData()
		{
		}
	}
}
