/*
 * Fetches the first set of the player's helper monsters from "/quiz/party/myhelper_top", sending
 * No, Select and Sort, in that order. The Response reads the response code, then TotalNum, then a
 * nested dictionary of entries. Each entry fills a MyHelperInfo with the same seven fields, in the
 * same order, as PartyMyHelperMore. A negative code stops right after the code, leaving TotalNum 0
 * and the list empty.
 */
using System.Collections.Generic;

namespace LandeLor.Net
{
	public class PartyMyHelperTop : CommandBase<PartyMyHelperTop, PartyMyHelperTop.Request, PartyMyHelperTop.Response>
	{
		public PartyMyHelperTop()
		{
			SubUrl = "/quiz/party/myhelper_top";
		}

		// -------------------------------------------------------------
		public class Request : RequestBase
		{
			public long No;
			public List<long> Select = new List<long>();
			public long Sort;
			// -------------------------------------------------------------
			public Request()
			{
			}
			public override List<object> GetPreMessagePack(string SubUrl)
			{
				RequestBase.PreMessagePacker packer = new RequestBase.PreMessagePacker(SubUrl);

				// No is sent first here, ahead of Select and Sort; the server matches these values
				// by position.
				packer.Add(No);
				packer.Add(Select);
				packer.Add(Sort);

				return packer.Get();
			}
		}

		// -------------------------------------------------------------
		public class Response : ResponseBase
		{
			public long TotalNum;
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

				// TotalNum is read from the top-level message before the list. It is a separate
				// value and is not counted from MyHelperInfoList.
				unpack.Get(ref TotalNum);

				// myhelper_info_list
				Dictionary<object, object> myhelper_info_list = null;
				if (unpack.Get(ref myhelper_info_list))
				{
					// Entries must be keyed by long indices 0 to Count-1, or the indexer throws.
					for (long i = 0; i < myhelper_info_list.Count; ++i)
					{
						MyHelperInfo info = new MyHelperInfo();

						ResponseBase.PostMessageUnpacker myhelper_info_unpack = new ResponseBase.PostMessageUnpacker(myhelper_info_list[i] as Dictionary<object, object>);

						myhelper_info_unpack.Get(ref info.UniqueId);
						myhelper_info_unpack.Get(ref info.MonsterId);
						myhelper_info_unpack.Get(ref info.MonsterLevel);
						myhelper_info_unpack.Get(ref info.Favorite);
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
