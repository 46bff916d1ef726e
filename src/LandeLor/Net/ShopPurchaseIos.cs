/*
 * Posts a purchase to the same shop purchase endpoint as ShopPurchaseAndroid, but packs Receipt
 * then TransactionId instead. The reply carries only the response code and ExtraData.
 */
using System.Collections.Generic;

namespace LandeLor.Net
{
	public class ShopPurchaseIos : CommandBase<ShopPurchaseIos, ShopPurchaseIos.Request, ShopPurchaseIos.Response>
	{	
		public ShopPurchaseIos()
		{
			SubUrl = "/quiz/shop/purchase";
		}

		public class Request : RequestBase
		{
			/// <summary>
			/// Both strings start empty, so a field left unset is sent as an empty string rather
			/// than null.
			/// </summary>
			public string Receipt = string.Empty;
			public string TransactionId = string.Empty;

			public Request()
			{
			}

			public override List<object> GetPreMessagePack(string SubUrl)
			{
				var Packer = new RequestBase.PreMessagePacker(SubUrl);
				// Receipt goes before TransactionId; swapping these calls changes the request
				// layout.
				Packer.Add(Receipt);
				Packer.Add(TransactionId);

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
