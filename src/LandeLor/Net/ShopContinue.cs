/*
 * Calls "/quiz/shop/continue" with nothing besides the sub-URL and reads only a response code. A
 * negative code ends the read at once; otherwise ExtraData takes the rest before Terminate.
 */
using System.Collections.Generic;

namespace LandeLor.Net
{
	public class ShopContinue : CommandBase<ShopContinue, ShopContinue.Request, ShopContinue.Response>
	{
		public ShopContinue()
		{
			SubUrl = "/quiz/shop/continue";
		}

		// -----------------------------------------------------
		public class Request : RequestBase
		{
			public Request(){}
			public override List<object> GetPreMessagePack(string SubUrl)
			{
				RequestBase.PreMessagePacker packer = new RequestBase.PreMessagePacker(SubUrl);

				return packer.Get();
			}
		}

		// -----------------------------------------------------
		public class Response : ResponseBase
		{
			public Response() { }
			public override void SetPostMessageUnpack(Dictionary<object, object> objs)
			{
				ResponseBase.PostMessageUnpacker unpack = new ResponseBase.PostMessageUnpacker(objs);

				unpack.Get(ref ResponseCode);

				// Terminate runs on both paths, so the unpacker is ended whether or not the code
				// is negative.
				if (ResponseCode < 0)
				{
					unpack.Terminate();
					return;
				}

				ExtraData(unpack);

				unpack.Terminate();
			}
		}
	}
}
