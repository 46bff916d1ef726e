/*
 * Calls "/quiz/party/auto" with no request values beyond the SubUrl and reads back a list of
 * position entries. Each collection element becomes a PosInfo read through its own unpacker; on a
 * negative ResponseCode the list stays empty.
 */
using System.Collections.Generic;
using MsgPack;

namespace LandeLor.Net
{
	public class PartyAuto : CommandBase<PartyAuto, PartyAuto.Request, PartyAuto.Response>
	{
		public PartyAuto() : base()
		{
			SubUrl = "/quiz/party/auto";
		}


		public class Request : RequestBase
		{
			public Request() : base()
			{}


			public override List<object> GetPreMessagePack(string SubUrl)
			{
				// No fields are added; the packer carries only the SubUrl.
				var packer = new PreMessagePacker(SubUrl);

				return packer.Get();
			}
		}

		public class Response : ResponseBase
		{
			public List<PosInfo> PosInfoList = new List<PosInfo>();

			public class PosInfo
			{
				public long Pos;
				public long SupNo;
				public long UniqueId;
				public long MonsterId;
				public long Level;
				public long Favorite;
				public long Hp;
				public long Atk;

				public PosInfo() : base()
				{}
			}

			public Response() : base()
			{}


			public override void SetPostMessageUnpack(Dictionary<object,object> objs)
			{
				var unpacker = new PostMessageUnpacker(objs);

				unpacker.Get(ref ResponseCode);

				if (ResponseCode < 0)
				{
					unpacker.Terminate();
					return;
				}

				{
					Dictionary<object,object> PosInfoList_array = null;
					var result_PosInfo = unpacker.Get(ref PosInfoList_array);
					// A false result from Get leaves PosInfoList empty and skips straight to
					// ExtraData.
					if (result_PosInfo)
					for (long i = 0; i < PosInfoList_array.Count; i++)
					{
						var PosInfoList_elem = new PosInfo();
						var unpacker_PosInfo = new PostMessageUnpacker(PosInfoList_array[i] as Dictionary<object,object>);

						unpacker_PosInfo.Get(ref PosInfoList_elem.Pos);
						// SupNo is not read from the element but set to 0, so the next Get takes
						// the second value: values 2, 15, ... give Pos 2 and UniqueId 15.
						PosInfoList_elem.SupNo = 0;
						unpacker_PosInfo.Get(ref PosInfoList_elem.UniqueId);
						unpacker_PosInfo.Get(ref PosInfoList_elem.MonsterId);
						unpacker_PosInfo.Get(ref PosInfoList_elem.Level);
						unpacker_PosInfo.Get(ref PosInfoList_elem.Favorite);
						unpacker_PosInfo.Get(ref PosInfoList_elem.Hp);
						unpacker_PosInfo.Get(ref PosInfoList_elem.Atk);

						PosInfoList.Add(PosInfoList_elem);
					}
				}

				ExtraData(unpacker);
				unpacker.Terminate();
			}
		}
	}
}
