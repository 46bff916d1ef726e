/*
 * Sends one monster unique id to "/quiz/monster/favorite_reset"; the response carries only a
 * status code, so callers can check only ResponseCode and whatever ExtraData reads.
 */
using System.Collections.Generic;
using MsgPack;

namespace LandeLor.Net
{
	public class MonsterFavoriteReset : CommandBase<MonsterFavoriteReset, MonsterFavoriteReset.Request, MonsterFavoriteReset.Response>
	{
		public MonsterFavoriteReset() : base()
		{
			SubUrl = "/quiz/monster/favorite_reset";
		}


		public class Request : RequestBase
		{
			public long UniqueId;

			public Request() : base()
			{}


			public override List<object> GetPreMessagePack(string SubUrl)
			{
				var packer = new PreMessagePacker(SubUrl);

				packer.Add(UniqueId);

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

				// A negative code skips ExtraData; Terminate is still called on this early exit as
				// on the normal one.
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
