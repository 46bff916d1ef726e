/*
 * Reads a user's forum through /quiz/user_forum/show, sending [UserId, BaseCommentId]. The reply
 * holds ReadMarkMaxId at key 1, UserName at key 2, then at key 3 a map of comments keyed 0..n-1,
 * followed by the player status for ExtraData.
 */
using System.Collections.Generic;

namespace LandeLor.Net
{
	/// <summary> 掲示板表示 </summary>
	public class UserForumShow : CommandBase<UserForumShow, UserForumShow.Request, UserForumShow.Response>
	{
		/// <summary>
		/// Reads the forum of the user given by UserId, from BaseCommentId on. ReadMarkMaxId is the
		/// newest comment the owner has already seen; UserName is the forum owner's name.
		/// </summary>
		public UserForumShow()
		{
			SubUrl = "/quiz/user_forum/show";
		}

		public class Request : RequestBase
		{
			public long UserId;
			public long BaseCommentId;

			public Request()
			{
			}

			public override List<object> GetPreMessagePack(string SubUrl)
			{
				var Packer = new RequestBase.PreMessagePacker(SubUrl);
				Packer.Add(UserId);
				Packer.Add(BaseCommentId);

				return Packer.Get();
			}
		}

		public class Response : ResponseBase
		{
			public long ReadMarkMaxId;
			public string UserName = string.Empty;
			public List<CommentData> CommentDataList = new List<CommentData>();

			public Response()
			{
			}

			public override void SetPostMessageUnpack(Dictionary<object, object> objs)
			{
				var Unpacker = new PostMessageUnpacker(objs);

				Unpacker.Get(ref ResponseCode);
				// A negative code stops the read, leaving UserName empty, the comment list empty
				// and the player status untouched.
				if (ResponseCode < 0)
				{
					Unpacker.Terminate();
					return;
				}

				Unpacker.Get(ref ReadMarkMaxId);
				Unpacker.Get(ref UserName);

				Dictionary<object, object> CommentDataList_array = null;
				if (Unpacker.Get(ref CommentDataList_array))
				{
					for (long i = 0; i < CommentDataList_array.Count; i++)
					{
						var Data = new CommentData();
						// Each comment is a positional map: 0 CommentId, 1 UserId, 2 Comment, 3
						// UserName, 4 WriteDate, each converted to the kind CommentData declares.
						// An entry that is not a map reads as empty and adds a default record.
						var Element = new PostMessageUnpacker(CommentDataList_array[i] as Dictionary<object, object>);

						Element.Get(ref Data.CommentId);
						Element.Get(ref Data.UserId);
						Element.Get(ref Data.Comment);
						Element.Get(ref Data.UserName);
						Element.Get(ref Data.WriteDate);

						CommentDataList.Add(Data);
					}
				}

				ExtraData(Unpacker);

				Unpacker.Terminate();
			}
		}
	}
}
