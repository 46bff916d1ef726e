/*
 * Posts a comment through /quiz/user_forum/write with the array [UserId, Comment]. The reply
 * carries only the code and then the player status.
 */
using System.Collections.Generic;

namespace LandeLor.Net
{
	/// <summary> 書き込み </summary>
	public class UserForumWrite : CommandBase<UserForumWrite, UserForumWrite.Request, UserForumWrite.Response>
	{
		/// <summary>
		/// Writes Comment on the forum of the user given by UserId.
		/// </summary>
		public UserForumWrite()
		{
			SubUrl = "/quiz/user_forum/write";
		}

		public class Request : RequestBase
		{
			public long UserId;
			public string Comment;

			public Request()
			{
			}

			public override List<object> GetPreMessagePack(string SubUrl)
			{
				var Packer = new RequestBase.PreMessagePacker(SubUrl);
				Packer.Add(UserId);
				// Comment has no initializer, so it is null until set. Packing a null flags field
				// 1 as unpackable, and the request is not sent.
				Packer.Add(Comment);

				return Packer.Get();
			}
		}

		public class Response : ResponseBase
		{
			public Response()
			{
			}

			public override void SetPostMessageUnpack(Dictionary<object, object> objs)
			{
				var Unpacker = new PostMessageUnpacker(objs);

				Unpacker.Get(ref ResponseCode);
				if (ResponseCode < 0)
				{
					Unpacker.Terminate();
					return;
				}

				ExtraData(Unpacker);

				Unpacker.Terminate();
			}
		}
	}
}
