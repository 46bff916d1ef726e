/*
 * Fetches the magician tour event screen with a request that has no fields of its own, and decodes
 * a response of seven scalars followed by three nested reward lists. Response reads in a strict
 * sequence: ResponseCode, RemainTime through AllOrder, clear rewards, daily ranking rewards, then
 * overall ranking rewards. Each outer entry holds its own ItemInfo list. ClearReward,
 * RankingReward and ItemInfo are plain containers filled only by SetPostMessageUnpack, and the
 * remainder goes to ExtraData before Terminate.
 */
using System.Collections.Generic;

namespace LandeLor.Net
{
	public class SagelympicsShow : CommandBase<SagelympicsShow, SagelympicsShow.Request, SagelympicsShow.Response>
	{	
		public SagelympicsShow()
		{
			SubUrl = "/quiz/event/magician_tour_show";
		}

		public class Request : RequestBase
		{
			public Request()
			{
			}

			/// <summary>
			/// Only the packer seeded with SubUrl is sent; this request has no fields.
			/// </summary>
			public override List<object> GetPreMessagePack(string SubUrl)
			{
				var Packer = new RequestBase.PreMessagePacker(SubUrl);

				return Packer.Get();
			}
		}

		public class Response : ResponseBase
		{
			/// <summary>
			/// Pairs a ClearCount with the items attached to it, and fills only the first of the
			/// three lists.
			/// </summary>
			public class ClearReward
			{
				public long ClearCount;
				public List<ItemInfo> ItemList = new List<ItemInfo>();

				public ClearReward()
				{			
				}
			}
			/// <summary>
			/// Shared by DailyRewardList and AllRewardList, which use the same wire shape:
			/// StartOrder, EndOrder, then an item list.
			/// </summary>
			public class RankingReward
			{
				public long StartOrder;
				public long EndOrder;
				public List<ItemInfo> ItemList = new List<ItemInfo>();

				public RankingReward()
				{			
				}
			}
			/// <summary>
			/// The item record used inside every reward list of this response.
			/// </summary>
			public class ItemInfo
			{
				public long ItemType;
				public long ItemId;
				public long ItemNum;

				public ItemInfo()
				{			
				}
			}
			public long RemainTime;
			public long NowCount;
			public long EnemyRank;
			public long TextureId;
			public long Ranking;
			public long DailyOrder;
			public long AllOrder;
			public List<ClearReward> ClearRewardList = new List<ClearReward>();
			public List<RankingReward> DailyRewardList = new List<RankingReward>();
			public List<RankingReward> AllRewardList = new List<RankingReward>();

			public Response()
			{
			}

			public override void SetPostMessageUnpack(Dictionary<object, object> objs)
			{
				var Unpacker = new PostMessageUnpacker(objs);

				// ResponseCode.
				Unpacker.Get(ref ResponseCode);
				// On a negative code all scalars stay 0 and all three reward lists stay empty.
				if (ResponseCode < 0)
				{
					Unpacker.Terminate();
					return;
				}

				// These seven reads are positional, so a new scalar must be read exactly where the
				// server places it, or every value after it shifts into the wrong field.
				Unpacker.Get(ref RemainTime);
				Unpacker.Get(ref NowCount);
				Unpacker.Get(ref EnemyRank);
				Unpacker.Get(ref TextureId);
				Unpacker.Get(ref Ranking);
				Unpacker.Get(ref DailyOrder);
				Unpacker.Get(ref AllOrder);
				Dictionary<object, object> DataArray1 = null;
				// Declared outside the loop and passed by ref for each ClearReward in turn, so
				// every entry's item list is read into this same variable.
				Dictionary<object, object> DataArray2_1 = null;
				if (Unpacker.Get(ref DataArray1) == true)
				{
					// Two-level decode: if DataArray1 holds 2 entries whose inner item
					// dictionaries hold 3 and 1 entries, ClearRewardList gets 2 ClearReward
					// objects with ItemList counts 3 and 1.
					for (long i1 = 0; i1 < DataArray1.Count; i1++)
					{
						var Data1 = new ClearReward();

						var DataUnpacker1 = new PostMessageUnpacker(DataArray1[i1] as Dictionary<object, object>);
						DataUnpacker1.Get(ref Data1.ClearCount);
						if (DataUnpacker1.Get(ref DataArray2_1) == true)
						{
							for (long i2_1 = 0; i2_1 < DataArray2_1.Count; i2_1++)
							{
								var Data2 = new ItemInfo();

								var DataUnpacker2_1 = new PostMessageUnpacker(DataArray2_1[i2_1] as Dictionary<object, object>);
								DataUnpacker2_1.Get(ref Data2.ItemType);
								DataUnpacker2_1.Get(ref Data2.ItemId);
								DataUnpacker2_1.Get(ref Data2.ItemNum);

								Data1.ItemList.Add(Data2);
							}
						}

						ClearRewardList.Add(Data1);
					}
				}
				Dictionary<object, object> DataArray3 = null;
				Dictionary<object, object> DataArray4 = null;
				// The daily block is decoded the same way as the clear block, except each entry
				// reads StartOrder and EndOrder before its items.
				if (Unpacker.Get(ref DataArray3) == true)
				{
					for (long i3 = 0; i3 < DataArray3.Count; i3++)
					{
						var Data5 = new RankingReward();

						var DataUnpacker3 = new PostMessageUnpacker(DataArray3[i3] as Dictionary<object, object>);
						DataUnpacker3.Get(ref Data5.StartOrder);
						DataUnpacker3.Get(ref Data5.EndOrder);
						if (DataUnpacker3.Get(ref DataArray4) == true)
						{
							for (long i4 = 0; i4 < DataArray4.Count; i4++)
							{
								var Data6 = new ItemInfo();

								var DataUnpacker4 = new PostMessageUnpacker(DataArray4[i4] as Dictionary<object, object>);
								DataUnpacker4.Get(ref Data6.ItemType);
								DataUnpacker4.Get(ref Data6.ItemId);
								DataUnpacker4.Get(ref Data6.ItemNum);

								Data5.ItemList.Add(Data6);
							}
						}

						DailyRewardList.Add(Data5);
					}
				}
				Dictionary<object, object> DataArray5 = null;
				Dictionary<object, object> DataArray6 = null;
				// The overall block goes to AllRewardList; a false Get leaves it empty, as with
				// the other two lists.
				if (Unpacker.Get(ref DataArray5) == true)
				{
					for (long i5 = 0; i5 < DataArray5.Count; i5++)
					{
						var Data9 = new RankingReward();

						var DataUnpacker5 = new PostMessageUnpacker(DataArray5[i5] as Dictionary<object, object>);
						DataUnpacker5.Get(ref Data9.StartOrder);
						DataUnpacker5.Get(ref Data9.EndOrder);
						if (DataUnpacker5.Get(ref DataArray6) == true)
						{
							for (long i6 = 0; i6 < DataArray6.Count; i6++)
							{
								var Data10 = new ItemInfo();

								var DataUnpacker6 = new PostMessageUnpacker(DataArray6[i6] as Dictionary<object, object>);
								DataUnpacker6.Get(ref Data10.ItemType);
								DataUnpacker6.Get(ref Data10.ItemId);
								DataUnpacker6.Get(ref Data10.ItemNum);

								Data9.ItemList.Add(Data10);
							}
						}

						AllRewardList.Add(Data9);
					}
				}

				// Runs only after all three lists, on the same unpacker.
				ExtraData(Unpacker);

				// UNPACKER.
				Unpacker.Terminate();
			}
		}
	}
}
