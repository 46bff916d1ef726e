namespace LandeLor.Net
{
	/// <summary>
	/// One comment of a user's forum (UserForumShow): WriteDate is UNIX time; fields in wire order.
	/// </summary>
	public class CommentData
	{
		public long CommentId;
		public long UserId;
		public string Comment = string.Empty;
		public string UserName = string.Empty;
		public long WriteDate;

		public CommentData()
		{
		}
	}
}
