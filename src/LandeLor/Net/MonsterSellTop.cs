/*
 * Fetches the first page of the sell screen from "/quiz/monster/sell_top", sending only the
 * selection list and sort value. A successful reply gives MonsterSum and then MonsterSellList,
 * whose elements use the same seven-value layout as MonsterSellMore. On a negative ResponseCode
 * MonsterSum stays 0 and the list stays empty.
 */
using System.Collections.Generic;
using MsgPack;

namespace LandeLor.Net
{
	public class MonsterSellTop : CommandBase<MonsterSellTop, MonsterSellTop.Request, MonsterSellTop.Response>
	{
		public MonsterSellTop() : base()
		{
			SubUrl = "/quiz/monster/sell_top";
		}


		public class Request : RequestBase
		{
			public List<long> Select = new List<long>();
			public long Sort;

			public Request() : base()
			{}


			public override List<object> GetPreMessagePack(string SubUrl)
			{
				var packer = new PreMessagePacker(SubUrl);

				packer.Add(Select);
				packer.Add(Sort);

				return packer.Get();
			}
		}

		public class Response : ResponseBase
		{
			public long MonsterSum;
			/// <summary>
			/// Empty until a successful parse; elements appear in collection key order.
			/// </summary>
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

				// A separate value read before the collection; nothing here compares it with the
				// list's count.
				unpacker.Get(ref MonsterSum);

				{
					Dictionary<object,object> MonsterSellList_array = null;
					// A false result skips the loop, leaving MonsterSellList empty while
					// MonsterSum may already be set.
					var result_MonsterSellData = unpacker.Get(ref MonsterSellList_array);
					if (result_MonsterSellData)
					for (long i = 0; i < MonsterSellList_array.Count; i++)
					{
						var MonsterSellList_elem = new MonsterSellData();
						// Each element dictionary gets its own unpacker and is read in the order
						// UniqueId, MonsterId, Level, Favorite, InParty, Hp, Atk.
						var unpacker_MonsterSellData = new PostMessageUnpacker(MonsterSellList_array[i] as Dictionary<object,object>);

						unpacker_MonsterSellData.Get(ref MonsterSellList_elem.UniqueId);
						unpacker_MonsterSellData.Get(ref MonsterSellList_elem.MonsterId);
						unpacker_MonsterSellData.Get(ref MonsterSellList_elem.Level);
						unpacker_MonsterSellData.Get(ref MonsterSellList_elem.Favorite);
						unpacker_MonsterSellData.Get(ref MonsterSellList_elem.InParty);
						unpacker_MonsterSellData.Get(ref MonsterSellList_elem.Hp);
						unpacker_MonsterSellData.Get(ref MonsterSellList_elem.Atk);

						MonsterSellList.Add(MonsterSellList_elem);
					}
				}

				ExtraData(unpacker);
				unpacker.Terminate();
			}
		}
	}
}
