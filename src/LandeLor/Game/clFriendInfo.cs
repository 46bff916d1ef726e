/*
 * Plain data holder for one friend entry: follow and user IDs, name, level, leader monster ID and
 * introduction text.
 */
using LandeLor.Game.Common;

namespace LandeLor.Game
{
	public class clFriendInfo
	{
		public long FollowId{ get; set; }
		public long UserId{ get; set; }
		public string UserName{ get; set; }
		public long EachFollowFlag{ get; set; }
		public long UserLevel{ get; set; }
		public long LeaderMonstId{ get; set; }
		public string SelfIntroduction{ get; set; }
	}
}
