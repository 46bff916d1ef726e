/*
 * Wraps the "/quiz/monster/evolution" call: the request sends one monster unique id, and a
 * successful response yields a single new unique id.
 */
using System.Collections.Generic;
using MsgPack;

namespace LandeLor.Net
{
	public class MonsterEvolution : CommandBase<MonsterEvolution, MonsterEvolution.Request, MonsterEvolution.Response>
	{
		public MonsterEvolution() : base()
		{
			SubUrl = "/quiz/monster/evolution";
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
			public long AfterUniqueId;


			public Response() : base()
			{}


			public override void SetPostMessageUnpack(Dictionary<object,object> objs)
			{
				var unpacker = new PostMessageUnpacker(objs);

				unpacker.Get(ref ResponseCode);

				// A negative code ends parsing here, so AfterUniqueId keeps its default of 0.
				if (ResponseCode < 0)
				{
					unpacker.Terminate();
					return;
				}

				unpacker.Get(ref AfterUniqueId);

				// ExtraData runs only on success, after the fixed field, so any trailing values
				// are consumed last.
				ExtraData(unpacker);
				unpacker.Terminate();
			}
		}
	}
}
