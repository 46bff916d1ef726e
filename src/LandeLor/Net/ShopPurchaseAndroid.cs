/*
 * Posts a purchase to the shop purchase endpoint with two strings, Response then Signature, and
 * gets back only the response code and ExtraData. ShopPurchaseIos posts to the same SubUrl with a
 * different pair of fields.
 */
using System.Collections.Generic;

namespace LandeLor.Net
{
	public class ShopPurchaseAndroid : CommandBase<ShopPurchaseAndroid, ShopPurchaseAndroid.Request, ShopPurchaseAndroid.Response>
	{	
		public ShopPurchaseAndroid()
		{
			SubUrl = "/quiz/shop/purchase";
		}

		public class Request : RequestBase
		{
			/// <summary>
			/// Inside Request this field name hides the nested Response class, so the Add(Response)
			/// below sends this string. Both fields default to empty rather than null.
			/// </summary>
			public string Response = string.Empty;
			public string Signature = string.Empty;

			public Request()
			{
			}

			public override List<object> GetPreMessagePack(string SubUrl)
			{
				var Packer = new RequestBase.PreMessagePacker(SubUrl);
				// Response is added before Signature; that order is the request layout.
				Packer.Add(Response);
				Packer.Add(Signature);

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
