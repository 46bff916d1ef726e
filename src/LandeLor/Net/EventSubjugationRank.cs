/*
 * Fetches a subjugation-event ranking. Request packs quest id, ranking type and a
 * surrounding-entry count in a fixed order. Response reads the response code, then a ranking
 * total, then a list of ranked users, and hands the unpacker to ExtraData. Values are read by call
 * order without keys, and a negative code ends decoding right after the code.
 */
namespace LandeLor.Net
{
	/// <summary>
	/// 討伐イベント順位取得
	/// </summary>
	public class EventSubjugationRank : CommandBase<EventSubjugationRank, EventSubjugationRank.Request, EventSubjugationRank.Response>
	{

		public EventSubjugationRank()
		{
			SubUrl = "/quiz/event/subjugation_rank";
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
			/// ランキング種別
			/// </summary>
			public long	RankingType;

			/// <summary>
			/// 前後の取得件数
			/// </summary>
			public long	Order;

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
				// The server tells these three longs apart only by position, so reordering the Add
				// calls changes what the request means without any error.
				Pack.Add(QuestId);
				Pack.Add(RankingType);
				Pack.Add(Order);
				return Pack.Get();
			}
		}
		

		/// <summary>
		/// レスポンスパラメータ
		/// </summary>
		public class Response : ResponseBase
		{
			/// <summary>
			/// ランキングの総数
			/// </summary>
			public long								RankingSum;

			/// <summary>
			/// ランキング情報リスト
			/// </summary>
			public System.Collections.Generic.List<RankingInfo>	RankingInfoList = new System.Collections.Generic.List<RankingInfo>();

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
				ResponseBase.PostMessageUnpacker Unpacker = new ResponseBase.PostMessageUnpacker(objs);
				Unpacker.Get(ref ResponseCode);

				// A negative code returns at once, leaving RankingSum at 0 and RankingInfoList
				// empty.
				if( (long)ResponseCode < 0L )
				{
					Unpacker.Terminate();
					return;
				}
				// RankingSum is stored as received; nothing here ties it to the number of entries
				// decoded below.
				Unpacker.Get(ref RankingSum);

				System.Collections.Generic.Dictionary<System.Object, System.Object> RankingInfoListMessageArray =  null;
				// When Get returns false no entries are added and the list stays empty.
				if (Unpacker.Get(ref RankingInfoListMessageArray))
				{
					// Entries must sit under Int64 keys 0 to Count-1; three entries come from keys
					// 0, 1 and 2 and keep that order, and a missing key makes the indexer throw
					// KeyNotFoundException.
					for(System.Int64 i = 0; i < RankingInfoListMessageArray.Count; ++i)
					{
						RankingInfo Val = new RankingInfo();

						ResponseBase.PostMessageUnpacker RankingInfoListPack = new ResponseBase.PostMessageUnpacker(RankingInfoListMessageArray[i] as System.Collections.Generic.Dictionary<System.Object, System.Object>);
						// Six values per entry in this fixed order; UserName is the only string
						// among them, the rest are long.
						RankingInfoListPack.Get(ref Val.Order);
						RankingInfoListPack.Get(ref Val.ClearCount);
						RankingInfoListPack.Get(ref Val.UserId);
						RankingInfoListPack.Get(ref Val.UserName);
						RankingInfoListPack.Get(ref Val.UserLevel);
						RankingInfoListPack.Get(ref Val.MonsterId);

						RankingInfoList.Add(Val);
					}
				}

				// ExtraData runs after every declared field, so new fields must be read above this
				// line.
				ExtraData(Unpacker);

				// Terminate is reached here on success and on the early return for failure.
				Unpacker.Terminate();
			}
			/// <summary>
			/// ランキング情報
			/// </summary>
			public class RankingInfo
			{
				/// <summary>
				/// ランキング順位
				/// </summary>
				public long								Order;

				/// <summary>
				/// クリア回数
				/// </summary>
				public long								ClearCount;

				/// <summary>
				/// ユーザーID
				/// </summary>
				public long								UserId;

				/// <summary>
				/// ユーザー名
				/// </summary>
				public System.String						UserName;

				/// <summary>
				/// ユーザーレベル
				/// </summary>
				public long								UserLevel;

				/// <summary>
				/// リーダースキルを持つモンスター
				/// </summary>
				public long								MonsterId;

			}

		}
	}

}
