/*
 * Saves tutorial progress by sending one long, Param_00, and reads back only the response code and
 * ExtraData. A negative code ends decoding before ExtraData.
 */
using System.Collections.Generic;

namespace LandeLor.Net
{
	public class TutorialSave : CommandBase<TutorialSave, TutorialSave.Request, TutorialSave.Response>
	{	
		public TutorialSave()
		{
			SubUrl = "/quiz/tutorial/save";
		}

		public class Request : RequestBase
		{
			public long Param_00;

			public Request()
			{
			}

			public override List<object> GetPreMessagePack(string SubUrl)
			{
				var Packer = new RequestBase.PreMessagePacker(SubUrl);
				// The only value sent; it is packed exactly as set, with no range check here.
				Packer.Add(Param_00);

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
