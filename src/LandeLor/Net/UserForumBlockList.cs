/*
 * Fetches a page of the block list, sending GetDir and BaseBlockId, and decodes BlockNum, BlockMax
 * and a list of BlockData entries. Each entry is read as BlockId, UserId, UserName, UserLevel,
 * LeaderMonstId and SelfIntroduction, in that order. Whatever remains goes to ExtraData before
 * Terminate.
 */
using System.Collections.Generic;

namespace LandeLor.Net
{
	/// <summary> ブロックリスト </summary>
	public class UserForumBlockList : CommandBase<UserForumBlockList, UserForumBlockList.Request, UserForumBlockList.Response>
	{	
		public UserForumBlockList()
		{
			SubUrl = "/quiz/user_forum/block_list";
		}

		public class Request : RequestBase
		{
			public long GetDir;
			public long BaseBlockId;

			public Request()
			{
			}

			public override List<object> GetPreMessagePack(string SubUrl)
			{
				var Packer = new RequestBase.PreMessagePacker(SubUrl);
				// GetDir is added before BaseBlockId, and both are sent as given with no checks
				// here.
				Packer.Add(GetDir);
				Packer.Add(BaseBlockId);

				return Packer.Get();
			}
		}

		public class Response : ResponseBase
		{
			public long BlockNum;
			public long BlockMax;
			public List<BlockData> BlockDataList = new List<BlockData>();

			public Response()
			{
			}

			public override void SetPostMessageUnpack(Dictionary<object, object> objs)
			{
				var Unpacker = new PostMessageUnpacker(objs);

				// ResponseCode.
				Unpacker.Get(ref ResponseCode);
				if (ResponseCode < 0)
				{
					Unpacker.Terminate();
					return;
				}

				// Both counts are read before the list, so they stay 0 when the code is negative.
				Unpacker.Get(ref BlockNum);
				Unpacker.Get(ref BlockMax);

				Dictionary<object, object> DataArray = null;
				if (Unpacker.Get(ref DataArray) == true)
				{
					// Position-keyed lookup: a Count of 2 gives two BlockData entries from keys 0
					// and 1. A false Get leaves BlockDataList empty.
					for (long i = 0; i < DataArray.Count; i++)
					{
						var Data = new BlockData();

						var DataUnpacker = new PostMessageUnpacker(DataArray[i] as Dictionary<object, object>);
						DataUnpacker.Get(ref Data.BlockId);
						DataUnpacker.Get(ref Data.UserId);
						DataUnpacker.Get(ref Data.UserName);
						DataUnpacker.Get(ref Data.UserLevel);
						DataUnpacker.Get(ref Data.LeaderMonstId);
						DataUnpacker.Get(ref Data.SelfIntroduction);

						BlockDataList.Add(Data);
					}
				}

				ExtraData(Unpacker);

				// UNPACKER.
				Unpacker.Terminate();
			}
		}
	}
}
