/*
 * Requests the shop listing with no parameters and decodes one list of ItemData, each filled with
 * ID, Jems and Status in that order. Any remaining data goes to ExtraData before Terminate.
 */
using System.Collections.Generic;

namespace LandeLor.Net
{
	public class ShopShow : CommandBase<ShopShow, ShopShow.Request, ShopShow.Response>
	{	
		public ShopShow()
		{
			SubUrl = "/quiz/shop/show";
		}

		public class Request : RequestBase
		{
			public Request()
			{
			}

			public override List<object> GetPreMessagePack(string SubUrl)
			{
				var Packer = new RequestBase.PreMessagePacker(SubUrl);

				return Packer.Get();
			}
		}

		public class Response : ResponseBase
		{
			/// <summary>
			/// Filled only from the response list, so it stays empty when the code is negative or
			/// the list Get returns false.
			/// </summary>
			public List<ItemData> ItemDataList = new List<ItemData>();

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

				Dictionary<object, object> DataArray = null;
				if (Unpacker.Get(ref DataArray) == true)
				{
					// Entries are looked up by position, so a Count of 2 reads keys 0 and 1 and
					// appends two ItemData in that order.
					for (long i = 0; i < DataArray.Count; i++)
					{
						var Data = new ItemData();

						var DataUnpacker = new PostMessageUnpacker(DataArray[i] as Dictionary<object, object>);
						DataUnpacker.Get(ref Data.ID);
						DataUnpacker.Get(ref Data.Jems);
						DataUnpacker.Get(ref Data.Status);

						ItemDataList.Add(Data);
					}
				}

				ExtraData(Unpacker);

				// UNPACKER.
				Unpacker.Terminate();
			}
		}
	}
}
