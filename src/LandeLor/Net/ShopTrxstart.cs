/*
 * Starts a shop transaction by sending an ItemId string and reading back a TransactionId string
 * once ResponseCode is non-negative. That string is then available for the requests here that send
 * a TransactionId, such as ShopTrxcancel and ShopPurchaseIos.
 */
using System.Collections.Generic;

namespace LandeLor.Net
{
	public class ShopTrxstart : CommandBase<ShopTrxstart, ShopTrxstart.Request, ShopTrxstart.Response>
	{	
		public ShopTrxstart()
		{
			SubUrl = "/quiz/shop/trxstart";
		}

		public class Request : RequestBase
		{
			public string ItemId = string.Empty;

			public Request()
			{
			}

			public override List<object> GetPreMessagePack(string SubUrl)
			{
				var Packer = new RequestBase.PreMessagePacker(SubUrl);
				Packer.Add(ItemId);

				return Packer.Get();
			}
		}

		public class Response : ResponseBase
		{
			/// <summary>
			/// Left null when ResponseCode is negative, because decoding stops before it is read.
			/// </summary>
			public string TransactionId;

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

				// This is the only value read between the code and ExtraData.
				Unpacker.Get(ref TransactionId);

				ExtraData(Unpacker);

				// UNPACKER.
				Unpacker.Terminate();
			}
		}
	}
}
