/*
 * Sends one monster unique id to "/quiz/monster/favorite_set"; a success reply holds nothing
 * beyond ResponseCode and whatever ExtraData consumes.
 */
using System.Collections.Generic;
using MsgPack;

namespace LandeLor.Net
{
	public class MonsterFavoriteSet : CommandBase<MonsterFavoriteSet, MonsterFavoriteSet.Request, MonsterFavoriteSet.Response>
	{
		public MonsterFavoriteSet() : base()
		{
			SubUrl = "/quiz/monster/favorite_set";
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

				// Negative codes mark failure and return before ExtraData; Terminate is called on
				// both exits.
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
