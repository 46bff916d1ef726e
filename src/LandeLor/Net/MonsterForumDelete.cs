/*
 * Asks "/quiz/monster_forum/delete" to remove a comment identified by both a monster id and a
 * comment id; the reply is status only.
 */
using System.Collections.Generic;
using MsgPack;

namespace LandeLor.Net
{
	public class MonsterForumDelete : CommandBase<MonsterForumDelete, MonsterForumDelete.Request, MonsterForumDelete.Response>
	{
		public MonsterForumDelete() : base()
		{
			SubUrl = "/quiz/monster_forum/delete";
		}


		public class Request : RequestBase
		{
			public long MonsterId;
			public long CommentId;

			public Request() : base()
			{}


			public override List<object> GetPreMessagePack(string SubUrl)
			{
				var packer = new PreMessagePacker(SubUrl);

				// MonsterId is packed before CommentId; values travel by position, so this order
				// is part of the request format.
				packer.Add(MonsterId);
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
