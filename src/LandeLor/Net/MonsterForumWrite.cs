/*
 * Posts a comment for one monster id to "/quiz/monster_forum/write"; the reply carries only a
 * status code.
 */
using System.Collections.Generic;
using MsgPack;

namespace LandeLor.Net
{
	public class MonsterForumWrite : CommandBase<MonsterForumWrite, MonsterForumWrite.Request, MonsterForumWrite.Response>
	{
		public MonsterForumWrite() : base()
		{
			SubUrl = "/quiz/monster_forum/write";
		}


		public class Request : RequestBase
		{
			public long MonsterId;
			/// <summary>
			/// Starts as string.Empty, so an unset request passes an empty string, not null, to the
			/// packer.
			/// </summary>
			public string Comment = string.Empty;

			public Request() : base()
			{}


			public override List<object> GetPreMessagePack(string SubUrl)
			{
				var packer = new PreMessagePacker(SubUrl);

				packer.Add(MonsterId);
				packer.Add(Comment);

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

				// Failure returns before ExtraData, leaving nothing else read.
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
