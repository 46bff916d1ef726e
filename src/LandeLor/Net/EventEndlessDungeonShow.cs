/*
 * Builds the request and decodes the reply for an endless-dungeon profile keyed by a quest id.
 * Request.GetPreMessagePack packs the path and QuestId for sending. Response.SetPostMessageUnpack
 * takes the received dictionary and reads a response code, then five counters, then three reward
 * lists that each nest item lists, and finally hands the unpacker to ExtraData. Reads carry no
 * keys, so the order of the Get calls is what maps wire values to fields, and it must match the
 * server's layout. A negative response code stops decoding early and leaves every payload field at
 * its default.
 */
namespace LandeLor.Net
{
	/// <summary>
	/// 無限ダンジョンプロフィール取得
	/// </summary>
	public class EventEndlessDungeonShow : CommandBase<EventEndlessDungeonShow, EventEndlessDungeonShow.Request, EventEndlessDungeonShow.Response>
	{

		/// <summary>
		/// The constructor does nothing but fix the endpoint path; sending and receiving are driven
		/// through CommandBase.
		/// </summary>
		public EventEndlessDungeonShow()
		{
			SubUrl = "/quiz/event/inf_dngn_show";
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
				// Add takes no field name, so position is the contract: QuestId is the only value
				// packed after the path.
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
			/// 最高到達ウェーブ数
			/// </summary>
			public long								CrearWave;

			/// <summary>
			/// テクスチャID
			/// </summary>
			public long								TextureId;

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
			public System.Collections.Generic.List<WaveReward>	WaveRewardList = new System.Collections.Generic.List<WaveReward>();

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
				// One unpacker walks the top-level reply; each nested entry below is read through
				// its own unpacker built on that entry's dictionary.
				ResponseBase.PostMessageUnpacker Unpacker = new ResponseBase.PostMessageUnpacker(objs);
				// ResponseCode is read first because it decides whether any payload is decoded at
				// all.
				Unpacker.Get(ref ResponseCode);

				// The code is compared as a long: 0 or above decodes everything, while for example
				// -1 returns here with RemainTime, both orders and all three lists left at 0 or
				// empty.
				if( (long)ResponseCode < 0L )
				{
					// Terminate runs on this early exit as well as at the end, so both return
					// paths leave the unpacker terminated.
					Unpacker.Terminate();
					return;
				}
				// The five counters are all long and read in this fixed sequence; swapping two
				// lines would not fail but would silently put, say, the daily rank into TextureId.
				Unpacker.Get(ref RemainTime);
				Unpacker.Get(ref CrearWave);
				Unpacker.Get(ref TextureId);
				Unpacker.Get(ref DailyOrder);
				Unpacker.Get(ref AllOrder);

				// Starts null and is filled by Get; when Get returns false the loop is skipped and
				// WaveRewardList stays the empty list created at construction.
				System.Collections.Generic.Dictionary<System.Object, System.Object> WaveRewardListMessageArray =  null;
				if (Unpacker.Get(ref WaveRewardListMessageArray))
				{
					// The list arrives as a dictionary keyed by position, so entries must sit
					// under Int64 keys 0 to Count-1; Count 2 reads keys 0 and 1 and appends two
					// WaveReward objects in that order, and a missing key makes the indexer throw
					// KeyNotFoundException.
					for(System.Int64 i = 0; i < WaveRewardListMessageArray.Count; ++i)
					{
						WaveReward Val = new WaveReward();

						// The as cast gives null when an entry is not itself a dictionary, and
						// that null is passed straight to the new unpacker.
						ResponseBase.PostMessageUnpacker WaveRewardListPack = new ResponseBase.PostMessageUnpacker(WaveRewardListMessageArray[i] as System.Collections.Generic.Dictionary<System.Object, System.Object>);
						// ClearWave is the first value of each entry, and its item list follows
						// it.
						WaveRewardListPack.Get(ref Val.ClearWave);

						System.Collections.Generic.Dictionary<System.Object, System.Object> ItemListMessageArray =  null;
						// An entry whose item list is absent is still added below, just with an
						// empty ItemList.
						if (WaveRewardListPack.Get(ref ItemListMessageArray))
						{
							// The same positional-key rule applies one level down: an item
							// dictionary with Count 3 yields an ItemList of three ItemInfo
							// objects.
							for(System.Int64 i1 = 0; i1 < ItemListMessageArray.Count; ++i1)
							{
								ItemInfo Val1 = new ItemInfo();

								ResponseBase.PostMessageUnpacker ItemListPack = new ResponseBase.PostMessageUnpacker(ItemListMessageArray[i1] as System.Collections.Generic.Dictionary<System.Object, System.Object>);
								// Item values are read as type, id, then count; all three are
								// long, so a wrong order would mislabel values without failing.
								ItemListPack.Get(ref Val1.ItemType);
								ItemListPack.Get(ref Val1.ItemId);
								ItemListPack.Get(ref Val1.ItemNum);


								// Each WaveReward owns a fresh ItemList, so items from different
								// entries never share a list.
								Val.ItemList.Add(Val1);
							}
						}

						// The entry is appended only after its items are filled, so WaveRewardList
						// keeps the wire order.
						WaveRewardList.Add(Val);
					}
				}

				// Daily rank rewards follow the wave rewards and decode with the same optional,
				// positional pattern into RankingReward objects.
				System.Collections.Generic.Dictionary<System.Object, System.Object> DailyRewardListMessageArray =  null;
				if (Unpacker.Get(ref DailyRewardListMessageArray))
				{
					for(System.Int64 i = 0; i < DailyRewardListMessageArray.Count; ++i)
					{
						RankingReward Val = new RankingReward();

						ResponseBase.PostMessageUnpacker DailyRewardListPack = new ResponseBase.PostMessageUnpacker(DailyRewardListMessageArray[i] as System.Collections.Generic.Dictionary<System.Object, System.Object>);
						// StartOrder then EndOrder bound the rank band for this reward, for
						// example 1 and 10; both are stored exactly as received.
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

				// All-time rank rewards have the same RankingReward shape as the daily list and
				// decode identically; only the target list differs.
				System.Collections.Generic.Dictionary<System.Object, System.Object> AllRewardListMessageArray =  null;
				if (Unpacker.Get(ref AllRewardListMessageArray))
				{
					for(System.Int64 i = 0; i < AllRewardListMessageArray.Count; ++i)
					{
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

						AllRewardList.Add(Val);
					}
				}

				// ExtraData gets the unpacker only after the last declared field is read, so any
				// new field has to be read before this call.
				ExtraData(Unpacker);

				// This closes the success path just as the early return closes the error path.
				Unpacker.Terminate();
			}
			/// <summary>
			/// 撃破数報酬一覧
			/// </summary>
			public class WaveReward
			{
				/// <summary>
				/// 到達ウェーブ数
				/// </summary>
				public long								ClearWave;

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
