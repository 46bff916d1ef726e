/*
 * Fetches the first view of the evolution screen from "/quiz/monster/evolution_top", sending only
 * the selection list and sort value, with no paging fields. A successful response reads, in order,
 * MonsterSum, the MonsterEvoList entries and the HaveSacrificeList entries of Id and Num pairs.
 * The two list blocks run one after the other on the same top-level unpacker, so their order must
 * match the payload. On a negative ResponseCode every field keeps its default: a zero total and
 * two empty lists.
 */
using System.Collections.Generic;
using MsgPack;

namespace LandeLor.Net
{
	public class MonsterEvolutionTop : CommandBase<MonsterEvolutionTop, MonsterEvolutionTop.Request, MonsterEvolutionTop.Response>
	{
		public MonsterEvolutionTop() : base()
		{
			SubUrl = "/quiz/monster/evolution_top";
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
			public List<MonsterEvoData> MonsterEvoList = new List<MonsterEvoData>();
			/// <summary>
			/// Filled only from the third value group of a successful response.
			/// </summary>
			public List<SacrificeData> HaveSacrificeList = new List<SacrificeData>();

			public class MonsterEvoData
			{
				public long UniqueId;
				public long MonsterId;
				public long Level;
				public long Favorite;
				public long Hp;
				public long Atk;

				public MonsterEvoData() : base()
				{}

				public MonsterEvoData(long uid, long mid, long level, long favorite, long hp, long atk) : base()
				{
					UniqueId = uid;
					MonsterId = mid;
					Level = level;
					Favorite = favorite;
					Hp = hp;
					Atk = atk;
				}
			}

			public class SacrificeData
			{
				public long Id;
				public long Num;

				public SacrificeData() : base()
				{}

				public SacrificeData(long id, long num) : base()
				{
					Id = id;
					Num = num;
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

				// A separate value from the server, read before either list; nothing here checks
				// it against MonsterEvoList.Count.
				unpacker.Get(ref MonsterSum);

				{
					Dictionary<object,object> MonsterEvoList_array = null;
					// Get returns false when no collection is present, leaving MonsterEvoList
					// empty; the sacrifice block below still runs.
					var result_MonsterEvoData = unpacker.Get(ref MonsterEvoList_array);
					if (result_MonsterEvoData)
					for (long i = 0; i < MonsterEvoList_array.Count; i++)
					{
						var MonsterEvoList_elem = new MonsterEvoData();
						var unpacker_MonsterEvoData = new PostMessageUnpacker(MonsterEvoList_array[i] as Dictionary<object,object>);

						unpacker_MonsterEvoData.Get(ref MonsterEvoList_elem.UniqueId);
						unpacker_MonsterEvoData.Get(ref MonsterEvoList_elem.MonsterId);
						unpacker_MonsterEvoData.Get(ref MonsterEvoList_elem.Level);
						unpacker_MonsterEvoData.Get(ref MonsterEvoList_elem.Favorite);
						unpacker_MonsterEvoData.Get(ref MonsterEvoList_elem.Hp);
						unpacker_MonsterEvoData.Get(ref MonsterEvoList_elem.Atk);

						MonsterEvoList.Add(MonsterEvoList_elem);
					}
				}
				{
					Dictionary<object,object> HaveSacrificeList_array = null;
					// Same pattern for sacrifice entries: each element dictionary yields Id then
					// Num, so an element holding the values 7 then 3 becomes Id 7, Num 3.
					var result_SacrificeData = unpacker.Get(ref HaveSacrificeList_array);
					if (result_SacrificeData)
					for (long i = 0; i < HaveSacrificeList_array.Count; i++)
					{
						var HaveSacrificeList_elem = new SacrificeData();
						var unpacker_SacrificeData = new PostMessageUnpacker(HaveSacrificeList_array[i] as Dictionary<object,object>);

						unpacker_SacrificeData.Get(ref HaveSacrificeList_elem.Id);
						unpacker_SacrificeData.Get(ref HaveSacrificeList_elem.Num);

						HaveSacrificeList.Add(HaveSacrificeList_elem);
					}
				}

				ExtraData(unpacker);
				unpacker.Terminate();
			}
		}
	}
}
