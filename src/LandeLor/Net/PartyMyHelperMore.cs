/*
 * Fetches more of the player's helper monsters from "/quiz/party/myhelper_more". The Request sends
 * GetDir, BaseId, Select, Sort and No after the sub-URL, in that order. The Response reads the
 * response code and, when it is not negative, fills MyHelperInfoList from a nested dictionary,
 * reading seven fields per entry in a fixed order. It then passes the rest to ExtraData and calls
 * Terminate.
 */
using System.Collections.Generic;

namespace LandeLor.Net
{
	public class PartyMyHelperMore : CommandBase<PartyMyHelperMore, PartyMyHelperMore.Request, PartyMyHelperMore.Response>
	{
		public PartyMyHelperMore()
		{
			SubUrl = "/quiz/party/myhelper_more";
		}

		// -------------------------------------------------------------
		public class Request : RequestBase
		{
			public long GetDir;
			public long BaseId;
			public List<long> Select = new List<long>();
			public long Sort;
			public long No;
			// -------------------------------------------------------------
			public Request()
			{
			}

			public override List<object> GetPreMessagePack(string SubUrl)
			{
				RequestBase.PreMessagePacker packer = new RequestBase.PreMessagePacker(SubUrl);

				packer.Add(GetDir);
				packer.Add(BaseId);
				packer.Add(Select);
				packer.Add(Sort);
				// No is packed last here, while PartyMyHelperTop packs it first, so the two
				// requests' field orders can't be shared.
				packer.Add(No);

				return packer.Get();
			}
		}
		// -------------------------------------------------------------
		public class Response : ResponseBase
		{
			public List<MyHelperInfo> MyHelperInfoList = new List<MyHelperInfo>();

			public Response()
			{}
			public override void SetPostMessageUnpack(Dictionary<object, object> objs)
			{
				ResponseBase.PostMessageUnpacker unpack = new ResponseBase.PostMessageUnpacker(objs);

				unpack.Get(ref ResponseCode);

				if (ResponseCode < 0)
				{
					unpack.Terminate();
					return;
				}

				// myhelper_info_list
				Dictionary<object, object> myhelper_info_list = null;
				if (unpack.Get(ref myhelper_info_list))
				{
					// Entries are looked up by long index 0 to Count-1; any other key layout makes
					// the indexer throw.
					for (long i = 0; i < myhelper_info_list.Count; ++i)
					{
						MyHelperInfo info = new MyHelperInfo();

						ResponseBase.PostMessageUnpacker myhelper_info_unpack = new ResponseBase.PostMessageUnpacker(myhelper_info_list[i] as Dictionary<object, object>);

						myhelper_info_unpack.Get(ref info.UniqueId);
						myhelper_info_unpack.Get(ref info.MonsterId);
						myhelper_info_unpack.Get(ref info.MonsterLevel);
						myhelper_info_unpack.Get(ref info.Favorite);
						// InPatyNo is read between Favorite and Hp; its place in this sequence,
						// not its name, decides which value it gets.
						myhelper_info_unpack.Get(ref info.InPatyNo);
						myhelper_info_unpack.Get(ref info.Hp);
						myhelper_info_unpack.Get(ref info.Atk);

						MyHelperInfoList.Add(info);
					}
				}

				ExtraData(unpack);

				unpack.Terminate();
			}
		}
	}
}
