/*
 * Sends a request with no fields to the shop holder_up endpoint and reads back only a response
 * code plus whatever ExtraData takes. There is no payload specific to this command, and a negative
 * code skips ExtraData.
 */
using System.Collections.Generic;

namespace LandeLor.Net
{
	public class ShopHolderUp : CommandBase<ShopHolderUp, ShopHolderUp.Request, ShopHolderUp.Response>
	{	
		public ShopHolderUp()
		{
			SubUrl = "/quiz/shop/holder_up";
		}

		public class Request : RequestBase
		{
			public Request()
			{
			}

			public override List<object> GetPreMessagePack(string SubUrl)
			{
				var Packer = new RequestBase.PreMessagePacker(SubUrl);

				// Only the packer seeded with SubUrl is sent.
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
				// Both exits call Terminate; the negative branch just skips ExtraData.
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
