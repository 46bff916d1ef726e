/*
 * Fetches the trophy list and its counts. The request sends only the sub-URL, and the response
 * reads the reply in wire order, stopping right after the response code when that code is
 * negative.
 */
using System.Collections.Generic;

namespace LandeLor.Net
{
	/// <summary> 実績一覧 </summary>
	public class AchievementTop : CommandBase<AchievementTop, AchievementTop.Request, AchievementTop.Response>
	{
		/// <summary>
		/// Lists the trophies with their reward and condition, and the three counts the
		/// conditions are measured against.
		/// </summary>
		public AchievementTop()
		{
			// CommandBase.GetPreMessagePack hands this path to the request packer.
			SubUrl = "/quiz/achievement/top";
		}

		public class Request : RequestBase
		{
			public Request()
			{
			}

			public override List<object> GetPreMessagePack(string SubUrl)
			{
				var Packer = new RequestBase.PreMessagePacker(SubUrl);

				return Packer.Get();
			}
		}

		public class Response : ResponseBase
		{
			/// <summary>
			/// One trophy: Achieve 0 not reached / 1 reached, the reward (ItemType 1 = monster),
			/// Proviso_1 the count needed, Name the trophy's name.
			/// </summary>
			public class AchievementInfo
			{
				public long Achieve;
				public long ItemType;
				public long ItemId;
				public long ItemNum;
				public long Proviso_1;
				public string Name = string.Empty;

				public AchievementInfo()
				{
				}
			}

			public List<AchievementInfo> AchievementInfoList = new List<AchievementInfo>();
			public long HaveMonstNum;
			public long FollowNum;
			public long FollowerNum;

			public Response()
			{
			}

			public override void SetPostMessageUnpack(Dictionary<object, object> objs)
			{
				var Unpacker = new PostMessageUnpacker(objs);

				Unpacker.Get(ref ResponseCode);
				// On failure nothing more is read, so the list stays empty and the three counts
				// stay 0.
				if (ResponseCode < 0)
				{
					Unpacker.Terminate();
					return;
				}

				Dictionary<object, object> AchievementInfoList_array = null;
				// When this Get returns false, no trophies are added, but the three counts are
				// still read.
				if (Unpacker.Get(ref AchievementInfoList_array))
				{
					// Each element is looked up by a boxed long index, 0 to Count-1.
					for (long i = 0; i < AchievementInfoList_array.Count; i++)
					{
						var Data = new AchievementInfo();
						var Element = new PostMessageUnpacker(AchievementInfoList_array[i] as Dictionary<object, object>);

						// These reads follow wire order, so reordering them would put values into
						// the wrong fields.
						Element.Get(ref Data.Achieve);
						Element.Get(ref Data.ItemType);
						Element.Get(ref Data.ItemId);
						Element.Get(ref Data.ItemNum);
						Element.Get(ref Data.Proviso_1);
						Element.Get(ref Data.Name);

						AchievementInfoList.Add(Data);
					}
				}
				Unpacker.Get(ref HaveMonstNum);
				Unpacker.Get(ref FollowNum);
				Unpacker.Get(ref FollowerNum);

				// ExtraData is called only after the three counts, since the reply is read
				// strictly in order.
				ExtraData(Unpacker);

				Unpacker.Terminate();
			}
		}
	}
}
