/*
 * Requests monsters from "/quiz/party/monster_list", sending the Select list and then the Sort
 * value after the sub-URL. The Response reads its code into a hiding field and mirrors it into the
 * base member. It then reads MonsterSum and a nested dictionary of monsters with six long fields
 * each into MonsterDataList. A negative code ends the read before MonsterSum, leaving it 0 and the
 * list empty.
 */
using System.Collections.Generic;

namespace LandeLor.Net
{
	public class PartyMonsterList : CommandBase<PartyMonsterList, PartyMonsterList.Request, PartyMonsterList.Response>
	{
		public PartyMonsterList()
		{
			SubUrl = "/quiz/party/monster_list";
		}

		// -------------------------------------------------------------
		public class Request : RequestBase
		{
			public List<long> Select = new List<long>();
			public long Sort;
			// -------------------------------------------------------------
			public Request()
			{
			}

			public override List<object> GetPreMessagePack(string SubUrl)
			{
				RequestBase.PreMessagePacker packer = new RequestBase.PreMessagePacker(SubUrl);

				// Select is added before Sort. Add takes no name, so swapping the two calls
				// changes what the server receives in each slot.
				packer.Add(Select);
				packer.Add(Sort);

				return packer.Get();
			}
		}

		// -------------------------------------------------------------
		public class Response : ResponseBase
		{
			/// <summary>
			/// This field hides the inherited ResponseCode; the unpack copies the code into the base
			/// class member too.
			/// </summary>
			public ResponseCode ResponseCode;
			public long MonsterSum;
			public List<MonsterData> MonsterDataList = new List<MonsterData>();

			public Response()
			{}
			public override void SetPostMessageUnpack(Dictionary<object, object> objs)
			{
				ResponseBase.PostMessageUnpacker unpack = new ResponseBase.PostMessageUnpacker(objs);

				unpack.Get(ref ResponseCode);
				// Get fills only the hiding field, so this copy keeps code that reads the member
				// through ResponseBase in step with it.
				base.ResponseCode = ResponseCode;

				// The comparison uses the hiding field, which Get has just filled.
				if (ResponseCode < 0)
				{
					unpack.Terminate();
					return;
				}

				unpack.Get(ref MonsterSum);

				// monster_set_list
				Dictionary<object, object> monster_list_dic = null;
				if (unpack.Get(ref monster_list_dic))
				{
					// Monsters are looked up by long index 0 to Count-1; a missing index or an
					// int-typed key throws KeyNotFoundException.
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
				/// Builds a MonsterData directly from six values without unpacking; the arguments
				/// come in the same order as the unpacked fields.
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
