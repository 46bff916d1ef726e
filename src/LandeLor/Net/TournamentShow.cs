/*
 * Fetches the tournament screen with no parameters and decodes four scalars, three reward lists of
 * the same shape, and four more scalars. Response reads Rank, Name, Point and NeedPoint, then
 * RewardList1 to RewardList3 in that order, then Cost and NumWin1 to NumWin3, then ExtraData, and
 * calls Terminate on both exit paths.
 */
using System.Collections.Generic;

namespace LandeLor.Net
{
	public class TournamentShow : CommandBase<TournamentShow, TournamentShow.Request, TournamentShow.Response>
	{	
		public TournamentShow()
		{
			SubUrl = "/quiz/tournament/show";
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
			/// The item record shared by all three reward lists.
			/// </summary>
			public class RewardInfo
			{
				public long ItemType;
				public long ItemId;
				public long ItemNum;

				public RewardInfo()
				{			
				}
			}

			public long Rank;
			public string Name;
			public long Point;
			public long NeedPoint;
			/// <summary>
			/// The three lists are filled from three consecutive list values in the reply, in the
			/// order 1, 2, 3.
			/// </summary>
			public List<RewardInfo> RewardList1 = new List<RewardInfo>();
			public List<RewardInfo> RewardList2 = new List<RewardInfo>();
			public List<RewardInfo> RewardList3 = new List<RewardInfo>();
			public long Cost;
			public long NumWin1;
			public long NumWin2;
			public long NumWin3;

			public Response()
			{
			}

			public override void SetPostMessageUnpack(Dictionary<object, object> objs)
			{
				var Unpacker = new PostMessageUnpacker(objs);

				// ResponseCode.
				Unpacker.Get(ref ResponseCode);
				// On a negative code all scalars stay at their defaults and all three lists stay
				// empty.
				if (ResponseCode < 0)
				{
					Unpacker.Terminate();
					return;
				}

				Unpacker.Get(ref Rank);
				Unpacker.Get(ref Name);
				Unpacker.Get(ref Point);
				Unpacker.Get(ref NeedPoint);
				// Each list Get is tried in turn, even if an earlier one returned false; a missing
				// list just stays empty.
				Dictionary<object, object> DataArray1 = null;
				if (Unpacker.Get(ref DataArray1) == true)
				{
					for (long i = 0; i < DataArray1.Count; i++)
					{
						var Data = new RewardInfo();

						var DataUnpacker = new PostMessageUnpacker(DataArray1[i] as Dictionary<object, object>);
						DataUnpacker.Get(ref Data.ItemType);
						DataUnpacker.Get(ref Data.ItemId);
						DataUnpacker.Get(ref Data.ItemNum);

						RewardList1.Add(Data);
					}
				}
				Dictionary<object, object> DataArray2 = null;
				if (Unpacker.Get(ref DataArray2) == true)
				{
					for (long i2 = 0; i2 < DataArray2.Count; i2++)
					{
						var Data2 = new RewardInfo();

						var DataUnpacker2 = new PostMessageUnpacker(DataArray2[i2] as Dictionary<object, object>);
						DataUnpacker2.Get(ref Data2.ItemType);
						DataUnpacker2.Get(ref Data2.ItemId);
						DataUnpacker2.Get(ref Data2.ItemNum);

						RewardList2.Add(Data2);
					}
				}
				Dictionary<object, object> DataArray3 = null;
				if (Unpacker.Get(ref DataArray3) == true)
				{
					for (long i3 = 0; i3 < DataArray3.Count; i3++)
					{
						var Data3 = new RewardInfo();

						var DataUnpacker3 = new PostMessageUnpacker(DataArray3[i3] as Dictionary<object, object>);
						DataUnpacker3.Get(ref Data3.ItemType);
						DataUnpacker3.Get(ref Data3.ItemId);
						DataUnpacker3.Get(ref Data3.ItemNum);

						RewardList3.Add(Data3);
					}
				}
				// These four scalars come after all three lists, so adding a list means placing
				// its read before Cost.
				Unpacker.Get(ref Cost);
				Unpacker.Get(ref NumWin1);
				Unpacker.Get(ref NumWin2);
				Unpacker.Get(ref NumWin3);

				ExtraData(Unpacker);

				// UNPACKER.
				Unpacker.Terminate();
			}
		}
	}
}
