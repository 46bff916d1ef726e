/*
 * Saves one party's formation through "/quiz/party/save". The Request sends No, then a list
 * holding one inner list per PosInfo; each inner list carries Pos, SupNo and UniqueId in that
 * order. The Response reads only the response code and, if it is not negative, passes the rest to
 * ExtraData before Terminate.
 */
using System.Collections.Generic;

namespace LandeLor.Net
{
	public class PartySave : CommandBase<PartySave, PartySave.Request, PartySave.Response>
	{
		public PartySave()
		{
			SubUrl = "/quiz/party/save";
		}

		// -------------------------------------------------------------
		public class Request : RequestBase
		{
			public long No;
			public List<PosInfo> PosInfoList = new List<PosInfo>();
			// -------------------------------------------------------------
			public Request() { }
			public override List<object> GetPreMessagePack(string SubUrl)
			{
				RequestBase.PreMessagePacker packer = new RequestBase.PreMessagePacker(SubUrl);

				packer.Add(No);

				// partyinfo_list
				List<List<object>> party_info_list = new List<List<object>>();
				// Each position gets its own packer, so the Get result of each becomes one inner
				// list. An empty PosInfoList sends an empty outer list.
				foreach (PosInfo poslist_set in PosInfoList)
				{
					RequestBase.PreMessagePacker p = new RequestBase.PreMessagePacker("");
					p.Add(poslist_set.Pos);
					p.Add(poslist_set.SupNo);
					p.Add(poslist_set.UniqueId);

					party_info_list.Add(p.Get());
				}
				// The whole list of positions is added as one value after No, so the message holds
				// exactly two request values.
				packer.Add(party_info_list);

				return packer.Get();
			}
			public class PosInfo
			{
				public long Pos;
				public long SupNo;
				public long UniqueId;
			}
		}

		// -------------------------------------------------------------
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
