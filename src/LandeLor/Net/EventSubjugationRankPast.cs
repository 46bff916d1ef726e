/*
 * Pages through past event rankings. Request sends only a page number. Response reads the response
 * code, then the total page count, then a list of past results, each holding a name, banner id,
 * end day, rank and clear count. Reads are positional, a negative code stops after the code
 * itself, and the unpacker goes to ExtraData before it is terminated.
 */
namespace LandeLor.Net
{
	/// <summary>
	/// 過去イベント順位取得
	/// </summary>
	public class EventSubjugationRankPast : CommandBase<EventSubjugationRankPast, EventSubjugationRankPast.Request, EventSubjugationRankPast.Response>
	{

		public EventSubjugationRankPast()
		{
			SubUrl = "/quiz/event/subjugation_rank_past";
		}

		
		/// <summary>
		/// リクエストパラメータ
		/// </summary>
		public class Request : RequestBase
		{
			/// <summary>
			/// ページ番号
			/// </summary>
			public long	PageNo;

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
				// PageNo is the only payload value and is packed with no range check, so whatever
				// the caller set is sent.
				Pack.Add(PageNo);
				return Pack.Get();
			}
		}
		

		/// <summary>
		/// レスポンスパラメータ
		/// </summary>
		public class Response : ResponseBase
		{
			/// <summary>
			/// ページの総数
			/// </summary>
			public long								PageSum;

			/// <summary>
			/// 過去イベント情報リスト
			/// </summary>
			public System.Collections.Generic.List<RankingResult>	RankingResultList = new System.Collections.Generic.List<RankingResult>();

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

				// A negative code returns here with PageSum 0 and RankingResultList empty.
				if( (long)ResponseCode < 0L )
				{
					Unpacker.Terminate();
					return;
				}
				// PageSum is stored as received; the request side never reads it, so keeping
				// PageNo within range is left to the caller.
				Unpacker.Get(ref PageSum);

				System.Collections.Generic.Dictionary<System.Object, System.Object> RankingResultListMessageArray =  null;
				// When Get returns false the loop is skipped and the result list stays empty.
				if (Unpacker.Get(ref RankingResultListMessageArray))
				{
					// Entries must be keyed by Int64 0 to Count-1; a page with two results reads
					// keys 0 and 1, and a missing key throws KeyNotFoundException.
					for(System.Int64 i = 0; i < RankingResultListMessageArray.Count; ++i)
					{
						RankingResult Val = new RankingResult();

						ResponseBase.PostMessageUnpacker RankingResultListPack = new ResponseBase.PostMessageUnpacker(RankingResultListMessageArray[i] as System.Collections.Generic.Dictionary<System.Object, System.Object>);
						// Name is a string and the four values after it are long, read in this
						// exact sequence for every entry.
						RankingResultListPack.Get(ref Val.Name);
						RankingResultListPack.Get(ref Val.BannerId);
						// EndDay stays a raw long; no conversion to a date happens here.
						RankingResultListPack.Get(ref Val.EndDay);
						RankingResultListPack.Get(ref Val.Order);
						RankingResultListPack.Get(ref Val.ClearCount);

						RankingResultList.Add(Val);
					}
				}

				// ExtraData sees the unpacker only after the last declared field has been read.
				ExtraData(Unpacker);

				Unpacker.Terminate();
			}
			/// <summary>
			/// 過去イベント順位
			/// </summary>
			public class RankingResult
			{
				/// <summary>
				/// クエストグループ名
				/// </summary>
				public System.String						Name;

				/// <summary>
				/// バナーリソースID
				/// </summary>
				public long								BannerId;

				/// <summary>
				/// 終了日
				/// </summary>
				public long								EndDay;

				/// <summary>
				/// ランキング順位
				/// </summary>
				public long								Order;

				/// <summary>
				/// クリア回数
				/// </summary>
				public long								ClearCount;

			}

		}
	}

}
