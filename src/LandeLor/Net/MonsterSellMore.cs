/*
 * Pages through sellable monsters via "/quiz/monster/sell_more", sending direction, base unique
 * id, selection list and sort value in that order. On success each collection element becomes a
 * MonsterSellData of seven values and is appended to MonsterSellList. Unlike MonsterData it has no
 * experience fields, and InParty sits between Favorite and Hp. A negative ResponseCode leaves the
 * list empty.
 */
using System.Collections.Generic;
using MsgPack;

namespace LandeLor.Net
{
	public class MonsterSellMore : CommandBase<MonsterSellMore, MonsterSellMore.Request, MonsterSellMore.Response>
	{
		public MonsterSellMore() : base()
		{
			SubUrl = "/quiz/monster/sell_more";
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
			public List<MonsterSellData> MonsterSellList = new List<MonsterSellData>();

			public class MonsterSellData
			{
				public long UniqueId;
				public long MonsterId;
				public long Level;
				public long Favorite;
				public long InParty;
				public long Hp;
				public long Atk;

				public MonsterSellData() : base()
				{}

				public MonsterSellData(long uid, long mid, long level, long favorite, long inparty, long hp, long atk) : base()
				{
					UniqueId = uid;
					MonsterId = mid;
					Level = level;
					Favorite = favorite;
					InParty = inparty;
					Hp = hp;
					Atk = atk;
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
					Dictionary<object,object> MonsterSellList_array = null;
					// Get returns false when no collection is present; the loop is then skipped
					// and the list stays empty.
					var result_MonsterSellData = unpacker.Get(ref MonsterSellList_array);
					if (result_MonsterSellData)
					for (long i = 0; i < MonsterSellList_array.Count; i++)
					{
						var MonsterSellList_elem = new MonsterSellData();
						// Seven Get calls in fixed order; the fifth value becomes InParty, so from
						// there the layout is one value longer than MonsterEvoData, which has no
						// InParty.
						var unpacker_MonsterSellData = new PostMessageUnpacker(MonsterSellList_array[i] as Dictionary<object,object>);

						unpacker_MonsterSellData.Get(ref MonsterSellList_elem.UniqueId);
						unpacker_MonsterSellData.Get(ref MonsterSellList_elem.MonsterId);
						unpacker_MonsterSellData.Get(ref MonsterSellList_elem.Level);
						unpacker_MonsterSellData.Get(ref MonsterSellList_elem.Favorite);
						unpacker_MonsterSellData.Get(ref MonsterSellList_elem.InParty);
						unpacker_MonsterSellData.Get(ref MonsterSellList_elem.Hp);
						unpacker_MonsterSellData.Get(ref MonsterSellList_elem.Atk);

						// Appended in index order 0 through Count-1, matching the collection's
						// keys.
						MonsterSellList.Add(MonsterSellList_elem);
					}
				}

				ExtraData(unpacker);
				unpacker.Terminate();
			}
		}
	}
}
