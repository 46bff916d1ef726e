/*
 * Sends a Receipt string to "/quiz/shop/deficient" and reads a response code back. When the code
 * is not negative, it passes the rest to ExtraData, and it calls Terminate on either path.
 */
using System;
using System.Collections.Generic;

namespace LandeLor.Net
{
	public class ShopDeficient : CommandBase<ShopDeficient, ShopDeficient.Request, ShopDeficient.Response>
	{
		public ShopDeficient()
		{
			SubUrl = "/quiz/shop/deficient";
		}

		// -----------------------------------------------------
		public class Request : RequestBase
		{
			/// <summary>
			/// Receipt starts non-null, so a request sent without setting it still packs a string
			/// rather than null.
			/// </summary>
			public string Receipt = String.Empty;
			public Request(){}
			public override List<object> GetPreMessagePack(string SubUrl)
			{
				RequestBase.PreMessagePacker packer = new RequestBase.PreMessagePacker(SubUrl);

				packer.Add(Receipt);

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
