/*
 * Blocks one user by sending their UserId to the user_forum block endpoint. The reply carries no
 * data specific to this command, only the response code and ExtraData. Terminate runs on both the
 * error path and the success path.
 */
using System.Collections.Generic;

namespace LandeLor.Net
{
	/// <summary> ブロック </summary>
	public class UserForumBlock : CommandBase<UserForumBlock, UserForumBlock.Request, UserForumBlock.Response>
	{	
		public UserForumBlock()
		{
			SubUrl = "/quiz/user_forum/block";
		}

		public class Request : RequestBase
		{
			public long UserId;

			public Request()
			{
			}

			public override List<object> GetPreMessagePack(string SubUrl)
			{
				var Packer = new RequestBase.PreMessagePacker(SubUrl);
				// UserId is the only value packed after the seed built from SubUrl.
				Packer.Add(UserId);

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
