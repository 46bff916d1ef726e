/*
 * Fetches the helper list from "/quiz/party/helper_list" with a request that carries only the
 * sub-URL. The Response reads the response code and stops on a negative one. Otherwise it turns
 * each entry of a nested dictionary into a HelperInfo, reading nine fields in a fixed order, and
 * then passes the rest of the message to ExtraData before calling Terminate.
 */
using System.Collections.Generic;

namespace LandeLor.Net
{
	public class PartyHelperList : CommandBase<PartyHelperList, PartyHelperList.Request, PartyHelperList.Response>
	{
		public PartyHelperList()
		{
			SubUrl = "/quiz/party/helper_list";
		}

		// -------------------------------------------------------------
		public class Request : RequestBase
		{
			public Request()
			{
			}
			public override List<object> GetPreMessagePack(string SubUrl)
			{
				RequestBase.PreMessagePacker packer = new RequestBase.PreMessagePacker(SubUrl);

				return packer.Get();
			}
		}

		// -------------------------------------------------------------
		public class Response : ResponseBase
		{
			public List<HelperInfo> HelperInfoList = new List<HelperInfo>();

			public Response()
			{}
			public override void SetPostMessageUnpack(Dictionary<object, object> objs)
			{
				ResponseBase.PostMessageUnpacker unpack = new ResponseBase.PostMessageUnpacker(objs);

				unpack.Get(ref ResponseCode);

				// A negative code means no list is read: HelperInfoList stays empty, and Terminate
				// still runs before the return.
				if (ResponseCode < 0)
				{
					unpack.Terminate();
					return;
				}

				// helper_info_list
				Dictionary<object, object> helper_info_list = null;
				if (unpack.Get(ref helper_info_list))
				{
					// Entries are looked up by long index 0 to Count-1, so the dictionary must
					// hold exactly those keys, boxed as long, or the indexer throws.
					for (long i = 0; i < helper_info_list.Count; ++i)
					{
						HelperInfo info = new HelperInfo();

						ResponseBase.PostMessageUnpacker helper_info_unpack = new ResponseBase.PostMessageUnpacker(helper_info_list[i] as Dictionary<object, object>);

						// The nine Get calls take no key, so UserId through SelfIntroduction get
						// their values by position alone.
						helper_info_unpack.Get(ref info.UserId);
						helper_info_unpack.Get(ref info.UserName);
						helper_info_unpack.Get(ref info.DispOrder);
						helper_info_unpack.Get(ref info.FollowKind);
						helper_info_unpack.Get(ref info.UserLevel);
						helper_info_unpack.Get(ref info.MonsterId);
						helper_info_unpack.Get(ref info.MonsterUniqueId);
						helper_info_unpack.Get(ref info.MonsterLevel);
						helper_info_unpack.Get(ref info.SelfIntroduction);

						HelperInfoList.Add(info);
					}
				}

				ExtraData(unpack);

				unpack.Terminate();
			}
		}
	}
}
