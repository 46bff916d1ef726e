/*
 * Pages through the general monster list via "/quiz/monster/more". The request packs direction,
 * base unique id, selection list and sort value in that order, the same layout as the other "more"
 * requests. On success each collection element becomes a MonsterData with ten values, read in a
 * fixed order through a per-element unpacker, and is appended to MonsterDataList. A negative
 * ResponseCode leaves the list empty.
 */
using System.Collections.Generic;
using MsgPack;

namespace LandeLor.Net
{
	public class MonsterMore : CommandBase<MonsterMore, MonsterMore.Request, MonsterMore.Response>
	{
		public MonsterMore() : base()
		{
			SubUrl = "/quiz/monster/more";
		}


		public class Request : RequestBase
		{
			public long GetDir;
			public long BaseUniqueId;
			public List<long> Select = new List<long>();
			public long Sort;

			public Request() : base()
			{}


			public override List<object> GetPreMessagePack(string SubUrl)
			{
				var packer = new PreMessagePacker(SubUrl);

				packer.Add(GetDir);
				packer.Add(BaseUniqueId);
				packer.Add(Select);
				packer.Add(Sort);

				return packer.Get();
			}
		}

		public class Response : ResponseBase
		{
			public List<MonsterData> MonsterDataList = new List<MonsterData>();

			public class MonsterData
			{
				public long UniqueId;
				public long MonsterId;
				public long Level;
				public long Exp;
				public long Favorite;
				public long InParty;
				public long Hp;
				public long Atk;
				public long ToNextExp;
				public long ToMaxExp;

				public MonsterData() : base()
				{}

				public MonsterData(long uid, long mid, long level, long exp, long favorite, long inparty, long hp, long atk, long to_next_exp, long to_max_exp) : base()
				{
					UniqueId = uid;
					MonsterId = mid;
					Level = level;
					Exp = exp;
					Favorite = favorite;
					InParty = inparty;
					Hp = hp;
					Atk = atk;
					ToNextExp = to_next_exp;
					ToMaxExp = to_max_exp;
				}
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
					Dictionary<object,object> MonsterDataList_array = null;
					// If no collection is present, Get returns false and the loop never runs.
					var result_MonsterData = unpacker.Get(ref MonsterDataList_array);
					if (result_MonsterData)
					for (long i = 0; i < MonsterDataList_array.Count; i++)
					{
						var MonsterDataList_elem = new MonsterData();
						// Ten Get calls follow in wire order: the seventh value lands in Hp and
						// the tenth in ToMaxExp, so adding a field means inserting its Get at the
						// matching position.
						var unpacker_MonsterData = new PostMessageUnpacker(MonsterDataList_array[i] as Dictionary<object,object>);

						unpacker_MonsterData.Get(ref MonsterDataList_elem.UniqueId);
						unpacker_MonsterData.Get(ref MonsterDataList_elem.MonsterId);
						unpacker_MonsterData.Get(ref MonsterDataList_elem.Level);
						unpacker_MonsterData.Get(ref MonsterDataList_elem.Exp);
						unpacker_MonsterData.Get(ref MonsterDataList_elem.Favorite);
						unpacker_MonsterData.Get(ref MonsterDataList_elem.InParty);
						unpacker_MonsterData.Get(ref MonsterDataList_elem.Hp);
						unpacker_MonsterData.Get(ref MonsterDataList_elem.Atk);
						unpacker_MonsterData.Get(ref MonsterDataList_elem.ToNextExp);
						unpacker_MonsterData.Get(ref MonsterDataList_elem.ToMaxExp);

						// Elements are appended in key order 0 through Count-1, so list order
						// follows the collection's indexes.
						MonsterDataList.Add(MonsterDataList_elem);
					}
				}

				ExtraData(unpacker);
				unpacker.Terminate();
			}
		}
	}
}
