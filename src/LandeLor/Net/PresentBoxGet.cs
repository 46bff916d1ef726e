/*
 * Calls "/quiz/present_box/get", sending GetId and then LastId after the sub-URL. The Response
 * reads the response code, then the present list, then PresentNum and Result, in that order. Each
 * entry of the nested present dictionary becomes a PresentInfo with six fields. A negative code
 * returns right after the code, with every other field left at its default.
 */
using System.Collections.Generic;

namespace LandeLor.Net
{
	public class PresentBoxGet : CommandBase<PresentBoxGet, PresentBoxGet.Request, PresentBoxGet.Response>
	{
		public PresentBoxGet()
		{
			SubUrl = "/quiz/present_box/get";
		}

		// -------------------------------------------------------------
		public class Request : RequestBase
		{
			public long GetId;
			public long LastId;
			// -------------------------------------------------------------
			public Request() { }
			public override List<object> GetPreMessagePack(string SubUrl)
			{
				RequestBase.PreMessagePacker packer = new RequestBase.PreMessagePacker(SubUrl);

				packer.Add(GetId);
				packer.Add(LastId);

				return packer.Get();
			}
		}

		// -------------------------------------------------------------
		public class Response : ResponseBase
		{
			public long PresentNum;
			public long Result;
			public List<PresentInfo> PresentInfoList = new List<PresentInfo>();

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

				// present_info_list
				Dictionary<object, object> present_info_list = null;
				if (unpack.Get(ref present_info_list))
				{
					// Presents are looked up by long index 0 to Count-1; any other key layout
					// makes the indexer throw.
					for (long i = 0; i < present_info_list.Count; ++i)
					{
						PresentInfo info = new PresentInfo();

						ResponseBase.PostMessageUnpacker present_info_unpack = new ResponseBase.PostMessageUnpacker(present_info_list[i] as Dictionary<object, object>);

						present_info_unpack.Get(ref info.PresentId);
						present_info_unpack.Get(ref info.PresentKind);
						present_info_unpack.Get(ref info.ItemId);
						present_info_unpack.Get(ref info.ItemNum);
						present_info_unpack.Get(ref info.Text);
						present_info_unpack.Get(ref info.RemainingTime);

						PresentInfoList.Add(info);
					}
				}

				// PresentNum and Result follow the list in the message, so they can be read only
				// after the loop; reading them earlier would take other values.
				unpack.Get(ref PresentNum);
				unpack.Get(ref Result);

				ExtraData(unpack);

				unpack.Terminate();
			}
		}
	}
}
