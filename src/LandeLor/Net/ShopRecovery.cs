/*
 * Sends a request with no fields to the shop recovery endpoint and decodes only the response code,
 * then ExtraData. A negative code ends decoding right after the code is read.
 */
using System.Collections.Generic;

namespace LandeLor.Net
{
	public class ShopRecovery : CommandBase<ShopRecovery, ShopRecovery.Request, ShopRecovery.Response>
	{	
		public ShopRecovery()
		{
			SubUrl = "/quiz/shop/recovery";
		}

		public class Request : RequestBase
		{
			public Request()
			{
			}

			public override List<object> GetPreMessagePack(string SubUrl)
			{
				var Packer = new RequestBase.PreMessagePacker(SubUrl);

				// The packed list holds only what the packer seeded with SubUrl produces.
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
