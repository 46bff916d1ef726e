/*
 * Fetches more monsters from "/quiz/party/monster_more", sending GetDir, BasePos, Select and Sort
 * after the sub-URL, in that order. The Response reads only the response code and a nested
 * dictionary of monsters. Unlike PartyMonsterList, it reads no total count. Each entry becomes a
 * MonsterData whose UniqueId, MonsterId, Level, Favorite, Hp and Atk are read in that order, and
 * the leftover data goes to ExtraData before Terminate.
 */
using System.Collections.Generic;

namespace LandeLor.Net
{
	public class PartyMonsterMore : CommandBase<PartyMonsterMore, PartyMonsterMore.Request, PartyMonsterMore.Response>
	{
		public PartyMonsterMore()
		{
			SubUrl = "/quiz/party/monster_more";
		}

		// -------------------------------------------------------------
		public class Request : RequestBase
		{
			public long GetDir;
			public long BasePos;
			public List<long> Select = new List<long>();
			public long Sort;
			// -------------------------------------------------------------
			public Request()
			{
			}

			public override List<object> GetPreMessagePack(string SubUrl)
			{
				RequestBase.PreMessagePacker packer = new RequestBase.PreMessagePacker(SubUrl);

				// The four values go out in this order with no names, so the server can match them
				// only by position.
				packer.Add(GetDir);
				packer.Add(BasePos);
				packer.Add(Select);
				packer.Add(Sort);

				return packer.Get();
			}
		}

		// -------------------------------------------------------------
		public class Response : ResponseBase
		{
			public List<MonsterData> MonsterDataList = new List<MonsterData>();

			public Response()
			{}
			public override void SetPostMessageUnpack(Dictionary<object, object> objs)
			{
				ResponseBase.PostMessageUnpacker unpack = new ResponseBase.PostMessageUnpacker(objs);

				unpack.Get(ref ResponseCode);

				// On a negative code, MonsterDataList stays empty and Terminate runs before the
				// return.
				if (ResponseCode < 0)
				{
					unpack.Terminate();
					return;
				}

				// monster_set_list
				Dictionary<object, object> monster_list_dic = null;
				if (unpack.Get(ref monster_list_dic))
				{
					// Entries must be keyed by long indices 0 to Count-1, or the indexer throws.
					for (long i = 0; i < monster_list_dic.Count; ++i)
					{
						MonsterData d = new MonsterData();

						ResponseBase.PostMessageUnpacker unpack_monster_set = new ResponseBase.PostMessageUnpacker(monster_list_dic[i] as Dictionary<object, object>);

						unpack_monster_set.Get(ref d.UniqueId);
						unpack_monster_set.Get(ref d.MonsterId);
						unpack_monster_set.Get(ref d.Level);
						unpack_monster_set.Get(ref d.Favorite);
						unpack_monster_set.Get(ref d.Hp);
						unpack_monster_set.Get(ref d.Atk);

						MonsterDataList.Add(d);
					}
				}

				ExtraData(unpack);

				unpack.Terminate();
			}

			public class MonsterData
			{
				public long UniqueId;
				public long MonsterId;
				public long Level;
				public long Favorite;
				public long Hp;
				public long Atk;
				public MonsterData() {}
				/// <summary>
				/// Builds a MonsterData from six values directly; the argument order mirrors the
				/// unpack order above.
				/// </summary>
				public MonsterData(long uid, long mid, long level, long favorite, long hp, long atk)
				{
					UniqueId = uid;
					MonsterId = mid;
					Level = level;
					Favorite = favorite;
					Hp = hp;
					Atk = atk;
				}
			}
		}
	}
}
