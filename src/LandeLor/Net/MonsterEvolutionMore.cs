/*
 * Requests a further page of monster entries from "/quiz/monster/evolution_more". The request
 * packs direction, base unique id, a selection list and a sort value, in that order, after the
 * SubUrl passed to the packer. On success the response reads a keyed collection into
 * MonsterEvoList, one MonsterEvoData per element. On a negative ResponseCode the list stays empty.
 */
using System.Collections.Generic;
using MsgPack;

namespace LandeLor.Net
{
	public class MonsterEvolutionMore : CommandBase<MonsterEvolutionMore, MonsterEvolutionMore.Request, MonsterEvolutionMore.Response>
	{
		public MonsterEvolutionMore() : base()
		{
			SubUrl = "/quiz/monster/evolution_more";
		}


		public class Request : RequestBase
		{
			public long GetDir;
			public long BaseUniqueId;
			public List<long> Select = new List<long>();
			public long Sort;

			public Request() : base()
			{}


			/// <summary>
			/// Add takes no field names, so the Add order is the wire order; swapping two Add calls
			/// swaps the values the server receives.
			/// </summary>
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
			public List<MonsterEvoData> MonsterEvoList = new List<MonsterEvoData>();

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

				{
					Dictionary<object,object> MonsterEvoList_array = null;
					// Get reports whether a collection was present; when it is false the loop is
					// skipped and MonsterEvoList stays empty rather than parsing failing.
					var result_MonsterEvoData = unpacker.Get(ref MonsterEvoList_array);
					if (result_MonsterEvoData)
					for (long i = 0; i < MonsterEvoList_array.Count; i++)
					{
						var MonsterEvoList_elem = new MonsterEvoData();
						// Each element is itself a dictionary and gets its own unpacker, read in a
						// fixed six-value order: element 0 fills UniqueId first and Atk last.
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

				ExtraData(unpacker);
				unpacker.Terminate();
			}
		}
	}
}
