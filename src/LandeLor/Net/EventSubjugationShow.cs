/*
 * Fetches a subjugation-event profile for a quest. Request packs the path and QuestId. Response
 * reads the response code, seven counters, then three reward lists (kill-count rewards, daily rank
 * rewards, all-time rank rewards), each nesting an item list, and finally passes the unpacker to
 * ExtraData. Every read is positional, so the order of the Get calls must match the server's
 * layout, and a negative response code leaves all payload fields at their defaults.
 */
using System.Collections.Generic;
using System;

namespace LandeLor.Net
{
	/// <summary>
	/// 討伐イベントプロフィール観覧
	/// </summary>
	public class EventSubjugationShow : CommandBase<EventSubjugationShow, EventSubjugationShow.Request, EventSubjugationShow.Response>
	{

		/// <summary>
		/// The constructor only fixes the endpoint path; everything else is inherited from
		/// CommandBase.
		/// </summary>
		public EventSubjugationShow()
		{
			SubUrl = "/quiz/event/subjugation_show";
		}

		
		/// <summary>
		/// リクエストパラメータ
		/// </summary>
		public class Request : RequestBase
		{
			/// <summary>
			/// クエストID
			/// </summary>
			public long	QuestId;

			/// <summary>
			/// パケット取得
			/// </summary>
			public Request()
			{
			}

			/// <summary>
			/// パケットデータのSend用Post処理
			/// </summary>
			/// <param name="SubUrl">リクエストパス</param>
			/// <returns>MessagePack用データ</returns>
			public override System.Collections.Generic.List<System.Object> GetPreMessagePack(System.String SubUrl)
			{
				PreMessagePacker Pack = new PreMessagePacker(SubUrl);
				// QuestId is the single value packed after the path, identified by position alone.
				Pack.Add(QuestId);
				return Pack.Get();
			}
		}
		

		/// <summary>
		/// レスポンスパラメータ
		/// </summary>
		public class Response : ResponseBase
		{
			/// <summary>
			/// 残り時間(秒)
			/// </summary>
			public long								RemainTime;

			/// <summary>
			/// 現在の撃破数
			/// </summary>
			public long								NowCount;

			/// <summary>
			/// 敵情報評価値
			/// </summary>
			public long								EnemyRank;

			/// <summary>
			/// テクスチャID
			/// </summary>
			public long								TextureId;

			/// <summary>
			/// ランキング
			/// </summary>
			public long								Ranking;

			/// <summary>
			/// デイリー順位
			/// </summary>
			public long								DailyOrder;

			/// <summary>
			/// オールタイム順位
			/// </summary>
			public long								AllOrder;

			/// <summary>
			/// 撃破数報酬一覧
			/// </summary>
			public System.Collections.Generic.List<ClearReward>	ClearRewardList = new System.Collections.Generic.List<ClearReward>();

			/// <summary>
			/// デイリー順位報酬一覧
			/// </summary>
			public System.Collections.Generic.List<RankingReward>	DailyRewardList = new System.Collections.Generic.List<RankingReward>();

			/// <summary>
			/// オールタイム順位報酬一覧
			/// </summary>
			public System.Collections.Generic.List<RankingReward>	AllRewardList = new System.Collections.Generic.List<RankingReward>();

			/// <summary>
			/// パケット取得
			/// </summary>
			public Response()
			{
			}
			
			/// <summary>
			/// パケットデータのRecv用Post処理
			/// </summary>
			/// <param name="objs">MessagePackオブジェクト</param>
			public override void SetPostMessageUnpack(System.Collections.Generic.Dictionary<System.Object, System.Object> objs)
			{
				// This unpacker reads the top level only; nested entries are read through separate
				// unpackers built on their own dictionaries.
				ResponseBase.PostMessageUnpacker Unpacker = new ResponseBase.PostMessageUnpacker(objs);
				// The response code comes first because it decides whether anything else is read.
				Unpacker.Get(ref ResponseCode);

				// Compared as a long: a code such as -2 returns here with RemainTime, NowCount,
				// all ranks and all three lists left at 0 or empty.
				if( (long)ResponseCode < 0L )
				{
					// Terminate is called on this path and again at the end, so both exits
					// terminate the unpacker.
					Unpacker.Terminate();
					return;
				}
				// Seven long counters are read in this order; all share a type, so swapping two
				// lines would mislabel values, for example putting Ranking into EnemyRank, without
				// any error.
				Unpacker.Get(ref RemainTime);
				Unpacker.Get(ref NowCount);
				Unpacker.Get(ref EnemyRank);
				Unpacker.Get(ref TextureId);
				Unpacker.Get(ref Ranking);
				Unpacker.Get(ref DailyOrder);
				Unpacker.Get(ref AllOrder);

				// Starts null; when Get returns false the loop is skipped and ClearRewardList
				// stays empty rather than failing.
				System.Collections.Generic.Dictionary<System.Object, System.Object> ClearRewardListMessageArray =  null;
				if (Unpacker.Get(ref ClearRewardListMessageArray))
				{
					// Entries are looked up by Int64 keys 0 to Count-1, so Count 3 reads keys 0,
					// 1, 2 and appends three ClearReward objects in that order; a missing key
					// makes the indexer throw KeyNotFoundException.
					for(System.Int64 i = 0; i < ClearRewardListMessageArray.Count; ++i)
					{
						ClearReward Val = new ClearReward();

						// The as cast yields null for an entry that is not a dictionary, and that
						// null goes straight into the new unpacker.
						ResponseBase.PostMessageUnpacker ClearRewardListPack = new ResponseBase.PostMessageUnpacker(ClearRewardListMessageArray[i] as System.Collections.Generic.Dictionary<System.Object, System.Object>);
						// ClearCount is the first value in each entry; the item list comes after
						// it.
						ClearRewardListPack.Get(ref Val.ClearCount);

						System.Collections.Generic.Dictionary<System.Object, System.Object> ItemListMessageArray =  null;
						// An entry with no item list is still appended, with an empty ItemList.
						if (ClearRewardListPack.Get(ref ItemListMessageArray))
						{
							// The same key rule applies inside each entry: an item dictionary with
							// Count 2 gives two ItemInfo objects.
							for(System.Int64 i1 = 0; i1 < ItemListMessageArray.Count; ++i1)
							{
								ItemInfo Val1 = new ItemInfo();

								ResponseBase.PostMessageUnpacker ItemListPack = new ResponseBase.PostMessageUnpacker(ItemListMessageArray[i1] as System.Collections.Generic.Dictionary<System.Object, System.Object>);
								// Type, id, then count; all long, so only the order keeps them
								// apart.
								ItemListPack.Get(ref Val1.ItemType);
								ItemListPack.Get(ref Val1.ItemId);
								ItemListPack.Get(ref Val1.ItemNum);


								// Each ClearReward has its own freshly created ItemList, so items
								// are never shared between entries.
								Val.ItemList.Add(Val1);
							}
						}

						ClearRewardList.Add(Val);
					}
				}

				// Daily rank rewards come next on the wire and decode with the same optional,
				// positional pattern into RankingReward objects.
				System.Collections.Generic.Dictionary<System.Object, System.Object> DailyRewardListMessageArray =  null;
				if (Unpacker.Get(ref DailyRewardListMessageArray))
				{
					for(System.Int64 i = 0; i < DailyRewardListMessageArray.Count; ++i)
					{
						RankingReward Val = new RankingReward();

						ResponseBase.PostMessageUnpacker DailyRewardListPack = new ResponseBase.PostMessageUnpacker(DailyRewardListMessageArray[i] as System.Collections.Generic.Dictionary<System.Object, System.Object>);
						// StartOrder then EndOrder give the rank band for the reward, for example
						// 11 and 50; they are stored as received.
						DailyRewardListPack.Get(ref Val.StartOrder);
						DailyRewardListPack.Get(ref Val.EndOrder);

						System.Collections.Generic.Dictionary<System.Object, System.Object> ItemListMessageArray =  null;
						if (DailyRewardListPack.Get(ref ItemListMessageArray))
						{
							for(System.Int64 i1 = 0; i1 < ItemListMessageArray.Count; ++i1)
							{
								ItemInfo Val1 = new ItemInfo();

								ResponseBase.PostMessageUnpacker ItemListPack = new ResponseBase.PostMessageUnpacker(ItemListMessageArray[i1] as System.Collections.Generic.Dictionary<System.Object, System.Object>);
								ItemListPack.Get(ref Val1.ItemType);
								ItemListPack.Get(ref Val1.ItemId);
								ItemListPack.Get(ref Val1.ItemNum);


								Val.ItemList.Add(Val1);
							}
						}

						DailyRewardList.Add(Val);
					}
				}

				// All-time rank rewards reuse RankingReward and decode exactly like the daily
				// list; only the list they land in differs.
				System.Collections.Generic.Dictionary<System.Object, System.Object> AllRewardListMessageArray =  null;
				if (Unpacker.Get(ref AllRewardListMessageArray))
				{
					for(System.Int64 i = 0; i < AllRewardListMessageArray.Count; ++i)
					{
						// A new RankingReward per entry keeps each band's items separate.
						RankingReward Val = new RankingReward();

						ResponseBase.PostMessageUnpacker AllRewardListPack = new ResponseBase.PostMessageUnpacker(AllRewardListMessageArray[i] as System.Collections.Generic.Dictionary<System.Object, System.Object>);
						AllRewardListPack.Get(ref Val.StartOrder);
						AllRewardListPack.Get(ref Val.EndOrder);

						System.Collections.Generic.Dictionary<System.Object, System.Object> ItemListMessageArray =  null;
						if (AllRewardListPack.Get(ref ItemListMessageArray))
						{
							for(System.Int64 i1 = 0; i1 < ItemListMessageArray.Count; ++i1)
							{
								ItemInfo Val1 = new ItemInfo();

								ResponseBase.PostMessageUnpacker ItemListPack = new ResponseBase.PostMessageUnpacker(ItemListMessageArray[i1] as System.Collections.Generic.Dictionary<System.Object, System.Object>);
								ItemListPack.Get(ref Val1.ItemType);
								ItemListPack.Get(ref Val1.ItemId);
								ItemListPack.Get(ref Val1.ItemNum);


								Val.ItemList.Add(Val1);
							}
						}

						// Appending after the items are filled keeps AllRewardList in wire order.
						AllRewardList.Add(Val);
					}
				}

				// ExtraData is passed the unpacker only after every declared field, so new fields
				// belong above this call.
				ExtraData(Unpacker);

				// Terminate ends the success path as it ends the error path.
				Unpacker.Terminate();
			}
			/// <summary>
			/// 撃破数報酬一覧
			/// </summary>
			public class ClearReward
			{
				/// <summary>
				/// 到達撃破数
				/// </summary>
				public long								ClearCount;

				/// <summary>
				/// アイテム一覧
				/// </summary>
				public System.Collections.Generic.List<ItemInfo>	ItemList = new System.Collections.Generic.List<ItemInfo>();

			}

			/// <summary>
			/// デイリー順位・オールタイム順位報酬一覧
			/// </summary>
			public class RankingReward
			{
				/// <summary>
				/// 開始順位
				/// </summary>
				public long								StartOrder;

				/// <summary>
				/// 終了順位
				/// </summary>
				public long								EndOrder;

				/// <summary>
				/// アイテム一覧
				/// </summary>
				public System.Collections.Generic.List<ItemInfo>	ItemList = new System.Collections.Generic.List<ItemInfo>();

			}

			/// <summary>
			/// アイテム
			/// </summary>
			public class ItemInfo
			{
				/// <summary>
				/// アイテム種別
				/// </summary>
				public long								ItemType;

				/// <summary>
				/// アイテムID
				/// </summary>
				public long								ItemId;

				/// <summary>
				/// アイテム数
				/// </summary>
				public long								ItemNum;

			}

		}
	}

}
