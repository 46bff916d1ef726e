/*
 * Cancels a shop transaction by sending one TransactionId string, and expects no payload back
 * beyond the response code and ExtraData. ShopTrxstart returns a string field of the same name.
 */
using System.Collections.Generic;

namespace LandeLor.Net
{
	public class ShopTrxcancel : CommandBase<ShopTrxcancel, ShopTrxcancel.Request, ShopTrxcancel.Response>
	{	
		public ShopTrxcancel()
		{
			SubUrl = "/quiz/shop/trxcancel";
		}

		public class Request : RequestBase
		{
			/// <summary>
			/// Defaults to empty, so a cancel sent without setting it carries an empty string.
			/// </summary>
			public string TransactionId = string.Empty;

			public Request()
			{
			}

			public override List<object> GetPreMessagePack(string SubUrl)
			{
				var Packer = new RequestBase.PreMessagePacker(SubUrl);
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
