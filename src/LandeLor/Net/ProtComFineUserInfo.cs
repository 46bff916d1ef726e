namespace LandeLor.Net
{
	/// <summary>
	/// One user found by a friend search (recommendation, name or invite code); fields in wire order.
	/// </summary>
	public class ProtComFineUserInfo
	{
		public long UserId;
		public string UserName = string.Empty;
		public long UserLevel;
		public long LeaderMonstId;
		public string SelfIntroduction = string.Empty;

		public ProtComFineUserInfo()
		{
		}
	}
}
