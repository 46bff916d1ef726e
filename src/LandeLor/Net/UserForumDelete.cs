/*
 * Deletes a forum comment by sending UserId then CommentId to the user_forum delete endpoint. The
 * reply carries only the response code and ExtraData, and a negative code skips ExtraData.
 */
using System.Collections.Generic;

namespace LandeLor.Net
{
	public class UserForumDelete : CommandBase<UserForumDelete, UserForumDelete.Request, UserForumDelete.Response>
	{	
		public UserForumDelete()
		{
			SubUrl = "/quiz/user_forum/delete";
		}

		public class Request : RequestBase
		{
			public long UserId;
			public long CommentId;

			public Request()
			{
			}

			public override List<object> GetPreMessagePack(string SubUrl)
			{
				var Packer = new RequestBase.PreMessagePacker(SubUrl);
				// UserId is added before CommentId; swapping these calls would send the two values
				// in each other's place.
				Packer.Add(UserId);
				Packer.Add(CommentId);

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

				// ResponseCode.
				Unpacker.Get(ref ResponseCode);
				if (ResponseCode < 0)
				{
					Unpacker.Terminate();
					return;
				}

				ExtraData(Unpacker);

				// UNPACKER.
				Unpacker.Terminate();
			}
		}
	}
}
