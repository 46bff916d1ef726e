/*
 * Asks the event's magician tour rank endpoint for one ranking page and decodes the reply into a
 * total and a list of ranked entries. Request packs QuestId, RankingType and Order behind the
 * packer seeded with SubUrl. Response reads ResponseCode, then RankingSum, then the entry list,
 * passes the unpacker to ExtraData, and calls Terminate on both exit paths.
 */
using System.Collections.Generic;

namespace LandeLor.Net
{
	public class SagelympicsRank : CommandBase<SagelympicsRank, SagelympicsRank.Request, SagelympicsRank.Response>
	{	
		public SagelympicsRank()
		{
			SubUrl = "/quiz/event/magician_tour_rank";
		}

		public class Request : RequestBase
		{
			public long QuestId;
			public long RankingType;
			public long Order;

			public Request()
			{
			}

			/// <summary>
			/// Add takes no key, so the call order (QuestId, RankingType, Order) is the request
			/// layout, and reordering the calls changes what is sent.
			/// </summary>
			public override List<object> GetPreMessagePack(string SubUrl)
			{
				var Packer = new RequestBase.PreMessagePacker(SubUrl);
				Packer.Add(QuestId);
				Packer.Add(RankingType);
				Packer.Add(Order);

				return Packer.Get();
			}
		}

		public class Response : ResponseBase
		{
			public class RankingInfo
			{
				public long Order;
				public long ClearCount;
				public long UserId;
				public string UserName;
				public long UserLevel;
				public long MonsterId;
			}

			public long RankingSum;
			public List<RankingInfo> RankingInfoList = new List<RankingInfo>();

			public Response()
			{
			}

			public override void SetPostMessageUnpack(Dictionary<object, object> objs)
			{
				var Unpacker = new PostMessageUnpacker(objs);

				// ResponseCode.
				Unpacker.Get(ref ResponseCode);
				// On a negative code decoding stops here, so RankingSum stays 0 and
				// RankingInfoList stays empty.
				if (ResponseCode < 0)
				{
					Unpacker.Terminate();
					return;
				}

				Unpacker.Get(ref RankingSum);
				Dictionary<object, object> DataArray2 = null;
				if (Unpacker.Get(ref DataArray2) == true)
				{
					// The list arrives as a dictionary looked up by position 0..Count-1, so a
					// Count of 3 gives three RankingInfo objects in key order. If Get returns
					// false, the loop never runs and the list stays empty.
					for (long i2 = 0; i2 < DataArray2.Count; i2++)
					{
						var Data = new RankingInfo();

						// Each entry gets its own unpacker, and its six fields are read in this
						// fixed order.
						var DataUnpacker = new PostMessageUnpacker(DataArray2[i2] as Dictionary<object, object>);
						DataUnpacker.Get(ref Data.Order);
						DataUnpacker.Get(ref Data.ClearCount);
						DataUnpacker.Get(ref Data.UserId);
						DataUnpacker.Get(ref Data.UserName);
						DataUnpacker.Get(ref Data.UserLevel);
						DataUnpacker.Get(ref Data.MonsterId);

						RankingInfoList.Add(Data);
					}
				}

				ExtraData(Unpacker);

				// UNPACKER.
				Unpacker.Terminate();
			}
		}
	}
}
