/*
 * Sends a single comment id to "/quiz/monster_forum/like"; the response has no data fields, only
 * ResponseCode and any extra data read on success.
 */
using System.Collections.Generic;
using MsgPack;

namespace LandeLor.Net
{
	public class MonsterForumLike : CommandBase<MonsterForumLike, MonsterForumLike.Request, MonsterForumLike.Response>
	{
		public MonsterForumLike() : base()
		{
			SubUrl = "/quiz/monster_forum/like";
		}


		public class Request : RequestBase
		{
			public long CommentId;

			public Request() : base()
			{}


			public override List<object> GetPreMessagePack(string SubUrl)
			{
				var packer = new PreMessagePacker(SubUrl);

				packer.Add(CommentId);

				return packer.Get();
			}
		}

		public class Response : ResponseBase
		{
			public Response() : base()
			{}


			public override void SetPostMessageUnpack(Dictionary<object,object> objs)
			{
				var unpacker = new PostMessageUnpacker(objs);

				unpacker.Get(ref ResponseCode);

				// On a negative code the method returns early, skipping ExtraData but still
				// calling Terminate.
				if (ResponseCode < 0)
				{
					unpacker.Terminate();
					return;
				}

				ExtraData(unpacker);
				unpacker.Terminate();
			}
		}
	}
}
