/*
 * Calls "/quiz/present_box/show", sending GetDir and then BaseId; SetData can fill both from
 * doubles. The Response reads the response code, then the present list, then PresentNum. Each
 * entry of the nested dictionary becomes a PresentInfo with six fields read in a fixed order. A
 * negative code returns right after the code, leaving the list empty and PresentNum 0.
 */
using System.Collections.Generic;

namespace LandeLor.Net
{
	public class PresentBoxShow : CommandBase<PresentBoxShow, PresentBoxShow.Request, PresentBoxShow.Response>
	{
		public PresentBoxShow()
		{
			SubUrl = "/quiz/present_box/show";
		}

		// -------------------------------------------------------------
		public class Request : RequestBase
		{
			public long GetDir;
			public long BaseId;
			// -------------------------------------------------------------
			public Request() { }
			/// <summary>
			/// Casting double to long truncates toward zero, so SetData(1.9, -2.7) stores GetDir 1
			/// and BaseId -2.
			/// </summary>
			public void SetData(double dir, double id)
			{
				GetDir = (long)dir;
				BaseId = (long)id;
			}
			public override List<object> GetPreMessagePack(string SubUrl)
			{
				RequestBase.PreMessagePacker packer = new RequestBase.PreMessagePacker(SubUrl);

				packer.Add(GetDir);
				packer.Add(BaseId);

				return packer.Get();
			}
		}

		// -------------------------------------------------------------
		public class Response : ResponseBase
		{
			public long PresentNum;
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
					// Presents are looked up by long index 0 to Count-1, or the indexer throws.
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

				// PresentNum comes after the list. Unlike PresentBoxGet, no Result follows it.
				unpack.Get(ref PresentNum);

				ExtraData(unpack);

				unpack.Terminate();
			}
		}
	}
}
