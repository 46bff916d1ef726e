using System.Collections.Generic;
using LanbeTix;
using LandeLor.Net;
using LandeLor.Game;

namespace LandeLor.Game
{
	/// <summary>
	/// 討伐戦データです
	/// </summary>
	public class SubjugationData
	{
		/// <summary>
		/// リクエスト状態.
		/// </summary>
		private int m_reqStatus;

		/// <summary>
		/// リクエストモジュール.
		/// </summary>
		private EventSubjugationShow m_req;

		/// <summary>
		/// レスポンスデータ.
		/// </summary>
		private EventSubjugationShow.Response m_data;

		/// <summary>
		/// クエストID.
		/// </summary>
		private long m_questId;

		/// <summary>
		/// 取得時刻.
		/// </summary>
		private long m_getTime;

		/// <summary>
		/// ランキングデータ.
		/// </summary>
		SubjugationRankingData[] m_rankingData = new SubjugationRankingData[2];

		/// <summary>
		/// コンストラクタ.
		/// </summary>
		public SubjugationData()
		{
		}

		/// <summary>
		/// 討伐戦データをリクエストします.
		/// </summary>
		public void Request(long questId)
		{
			if (this.m_questId != questId)
			{
				System.Array.Clear(this.m_rankingData, 0, this.m_rankingData.Length);
			}
			this.m_questId = questId;
			// Old data is cleared, so the getters return their defaults until Wait sees a
			// successful response.
			this.m_data = null;
			m_req = new EventSubjugationShow();
            m_req.request_.QuestId = questId;
			m_req.Send();
			// m_req was just assigned, so this is never null here and m_reqStatus always becomes
			// 0. A failed send only shows up later, through Wait.
			if (m_req == null)
			{
				m_reqStatus = -1;
			}
			else
			{
				m_reqStatus = 0;
			}
		}
		
		/// <summary>
		/// 討伐戦情報リクエスト完了を待ちます.
		/// </summary>
		/// <returns>
		/// -1: 失敗
		/// 0: 取得中
		/// 1: 取得済み.
		/// </returns>
		public int Wait()
		{
			if(m_req == null)
			{
				return -1;
			}
			if(m_reqStatus < 0)
			{
				return m_reqStatus;
			}
			// Nothing changes while the request is still running, so Wait keeps returning 0 and is
			// meant to be polled each frame.
			if(m_reqStatus == 0 && m_req.IsRun() == false)
			{
				// A response code of 0 is the only success. Any other code sets -1, which stays in
				// place because of the check on m_reqStatus above.
				if((long)m_req.GetResponseCode() == 0L)
				{
					m_reqStatus = 1;
					this.m_data = this.m_req.response_;
					// The fetch time is recorded so that CurrentRemainTime can count down locally
					// without asking the server again.
					this.m_getTime = Utility.GetCurrentUnixTime();
				}
				else
				{
					// On failure m_data stays null, so the getters fall back to 0, -1 or null.
					m_reqStatus = -1;	// エラー処理がここには無い
				}
			}
			return m_reqStatus;
		}

		/// <summary>
		/// 時刻を取得します.
		/// </summary>
		/// <value>討伐戦情報.GetTime.</value>
		public long GetTime
		{
			get
			{
				return this.m_getTime;
			}
		}

		/// <summary>
		/// 討伐戦情報.残り日数（表示用）.
		/// Leave time(for display).
		/// </summary>
		/// <value>討伐戦情報.残り日数（表示用）.</value>
		public long RemainTime
		{
			get
			{
				if( m_data != null )
				{
					return m_data.RemainTime;
				}
				return 0;
			}
		}

		/// <summary>
		///　残り時間取得
		/// </summary>
		 public long CurrentRemainTime
		{
			get
			{
				long time = 0;
				if( m_data != null )
				{
					long now = Utility.GetCurrentUnixTime();
					// The server's remaining time was measured at the fetch, so the local time
					// elapsed since then is subtracted. For example, fetched at 1000 with 500
					// remaining, at 1200 this gives 300. The result goes negative once the time
					// runs out and is not clamped. It is 0 before any data arrives.
					time = m_getTime + m_data.RemainTime - now;
				}
				return time;
			}
		}

		/// <summary>
		/// 討伐戦情報.総討伐数.
		/// </summary>
		/// <value>討伐戦情報.総討伐数.</value>
		public long NowCount
		{
			get
			{
				if( m_data != null )
				{
					return m_data.NowCount;
				}
				return 0;
			}
		}

		/// <summary>
		/// 討伐戦情報.挑戦中の敵のランク.
		/// </summary>
		/// <value>討伐戦情報.挑戦中の敵のランク.</value>
		public long EnemyRank
		{
			get
			{
				if( m_data != null )
				{
					return m_data.EnemyRank;
				}
				return 0;
			}
		}

		/// <summary>
		///  討伐戦情報.自身の撃破数.
		/// </summary>
		/// <value>討伐戦情報.自身の撃破数</value>
		public long Ranking
		{
			get
			{
				if( m_data != null )
				{
					return m_data.Ranking;
				}
				return 0;
			}
		}
		
		/// <summary>
		/// 討伐戦情報.バナーID.
		/// </summary>
		/// <value>討伐戦情報.バナーID.</value>
		public long BunnerID
		{
			get
			{
				if( m_data != null )
				{
					return m_data.TextureId;
				}
				return 0;
			}
		}
		/// <summary>
		/// 自分の本日の順位
		/// </summary>
		/// <value>自分の本日の順位.</value>
		public long DailyOrder
		{
			get
			{
				if( m_data != null )
				{
					return m_data.DailyOrder;
				}
				// -1 means there is no data yet, kept apart from a real rank. Callers should treat
				// a negative value as unranked or unknown.
				return -1;
			}
		}
		/// <summary>
		/// 自分の総合順位
		/// </summary>
		/// <value>自分の総合順位.</value>
		public long TotalOrder
		{
			get
			{
				if( m_data != null )
				{
					return m_data.AllOrder;
				}
				return -1;
			}
		}

		/// <summary>
		/// 討伐戦情報.クリア報酬配列に対するアクセス
		/// [long]ItemCount
		/// [long]ItemId
		/// [long]ItemType
		/// </summary>
		public List<EventSubjugationShow.Response.ClearReward> ClearReward
		{
			get
			{
				if (m_data != null)
				{
					return m_data.ClearRewardList;
				}
				// This is null until Wait succeeds, so callers must check for null before
				// iterating.
				return null;
			}
		}

		
		/// <summary>
		/// 討伐戦情報.本日ランキング報酬配列に対するアクセス
		/// [long]Order
		/// [long]ItemCount
		/// [long]ItemId
		/// [long]ItemType
		/// </summary>
		public List<EventSubjugationShow.Response.RankingReward> DailyReward
		{
			get
			{
				if( m_data != null )
				{
					return m_data.DailyRewardList;
				}
				return null;
			}
		}

		
		/// <summary>
		/// 討伐戦情報.総合ランキング報酬配列に対するアクセス
		/// [long]Order
		/// [long]ItemCount
		/// [long]ItemId
		/// [long]ItemType
		/// </summary>
		public List<EventSubjugationShow.Response.RankingReward> TotalReward
		{
			get
			{
				if( m_data != null )
				{
					return m_data.AllRewardList;
				}
				return null;
			}
		}


		/// <summary>
		/// ランキングデータをリクエストします.
		/// </summary>
		/// <param name="type">リスト種類の指定(1から).</param>
		/// <param name="rank">リストの開始順位.</param>
		public SubjugationRankingData RequestRankingData(int type, long rank)
		{
			// type counts from 1, so it is shifted to an index. With two slots, type 1 maps to 0
			// and type 2 maps to 1. Anything out of range falls back to slot 0, while the original
			// type value is still passed on to the new object.
			int t = type - 1;
			if (t < 0 || t >= this.m_rankingData.Length)
			{
				t = 0;
			}
			if (this.m_rankingData[t] == null)
			{
				// The ranking object for each type is created once and then reused, so data
				// fetched for other ranks stays available to HasRankingData.
				this.m_rankingData[t] = new SubjugationRankingData(m_questId, (long)type);
			}
			this.m_rankingData[t].Request(rank);
			return this.m_rankingData[t];
		}

		
		/// <summary>
		/// ランキングデータの取得
		/// </summary>
		/// <param name="type">リスト種類の指定(1から).</param>
		/// <returns>ランキングデータ.</returns>
		public SubjugationRankingData GetRankingData(int type)
		{
			int t = type - 1;
			if (t < 0 || t >= this.m_rankingData.Length)
			{
				t = 0;
			}
			if (this.m_rankingData[t] == null)
			{
				this.m_rankingData[t] = new SubjugationRankingData(m_questId, (long)type);
			}
			return this.m_rankingData[t];
		}


		/// <summary>
		/// 対象の順位のランキングデータを有するか.
		/// ※有した情報が変更されている場合もあるので適宜チェックすること.
		/// </summary>
		/// <param name="type">リスト種類の指定(1から).</param>
		/// <param name="rank">リストの開始順位.</param>
		/// <returns> 有している場合はtrue.</returns>
		public bool HasRankingData(int type, long rank)
		{
			int t = type - 1;
			if (t < 0 || t >= this.m_rankingData.Length)
			{
				t = 0;
			}
			// This never creates the slot, unlike GetRankingData, so asking never starts a
			// request.
			if (this.m_rankingData[t] == null)
			{
				return false;
			}
			return this.m_rankingData[t].HasRankingData(rank);
		}

		
		/// <summary>
		/// 過去ランキングデータをリクエストします.
		/// </summary>
		public SubjugationPastRankingData RequestPastRankingData(long page)
		{
			// Each call builds a new object and nothing is cached, so every page is fetched again.
			SubjugationPastRankingData eventData = new SubjugationPastRankingData();
			eventData.Request(page);
			return eventData;
		}
	}

	/// <summary>
	/// 討伐戦過去ランキングデータです
	/// </summary>
	public class SubjugationPastRankingData
	{
		/****************************/
		/* メンバ変数               */
		/****************************/
		
		/// <summary>
		/// リクエスト状態.
		/// </summary>
		private int m_reqStatus;

		/// <summary>
		/// リクエストモジュール.
		/// </summary>
		private EventSubjugationRankPast m_req;

		/// <summary>
		/// 取得時刻.
		/// </summary>
		private long m_getTime;

		/// <summary>
		/// レスポンスデータ.
		/// </summary>
		private EventSubjugationRankPast.Response m_data;
		
		/// <summary>
		/// コンストラクタ.
		/// </summary>
		public SubjugationPastRankingData()
		{
		}
		
		/// <summary>
		/// 検索対象の過去ランキングをリクエストする.
		/// </summary>
        /// <param name="pageNo">ページNo.</param>
		public void Request(long pageNo)
		{
			m_req = new EventSubjugationRankPast();
            m_req.request_.PageNo = pageNo;
			m_req.Send();
			// m_req was just assigned, so this is never null and the status always starts at 0.
			if (m_req == null)
			{
				m_reqStatus = -1;
			}
			else
			{
				m_reqStatus = 0;
			}
		}
		
		/// <summary>
		/// 過去上位ランキング情報リクエスト完了を待ちます.
		/// </summary>
		/// <returns>
		/// -1: 失敗.
		/// 0: 取得中.
		/// 1: 取得済み.
		/// </returns>
		public int Wait()
		{
			if(m_req == null)
			{
				return -1;
			}
			if(m_reqStatus < 0)
			{
				return m_reqStatus;
			}
			if(m_req.IsRun() == false)
			{
				if((long)m_req.GetResponseCode() == 0L)
				{
					// The response is stored and m_req cleared only on the first success. Later
					// calls to Wait return -1 from the check on m_req, so poll only until the
					// first 1 comes back.
					if (m_reqStatus == 0)
					{
						this.m_getTime	= Utility.GetCurrentUnixTime();
						this.m_data		= this.m_req.response_;
						this.m_req		= null;
					}
					m_reqStatus = 1;
					
				}
				else
				{
					m_reqStatus = -1;	// エラー処理がここには無い
				}
			}
			return m_reqStatus;
		}

		/// <summary>
		/// 時刻を取得します.
		/// </summary>
		/// <value>時刻.GetTime.</value>
		public long GetTime
		{
			get
			{
				return this.m_getTime;
			}
		}

		// ------------ 以下アクセサ ------------

		/// <summary>
		/// 過去ランキングの最大ページ数を取得します.
		/// </summary>
		/// <value>過去ランキングの最大ページ数.PageSum.</value>
		public long NumPage
		{
			get {
				// There is no null check here: reading this before Wait has returned 1 throws a
				// NullReferenceException.
				return this.m_data.PageSum;
			}
		}

		/// <summary>
		/// 過去ランキングのリストを取得します.
		/// </summary>
		/// <value>過去ランキングのリスト.RankingResultList.</value>
		public List<EventSubjugationRankPast.Response.RankingResult> RankingList
		{
			get
			{
				return this.m_data.RankingResultList;
			}
		}

		/// <summary>
		/// 過去ランキング項目GUIの作成
		/// </summary>
		/// <param name="num">作成数.</param>
		public clQGuiEventPastRankItem[] CreatePastRankItemGUI(long num)
		{
			// The items are loaded here. A num that does not fit the array size, or is negative,
			// throws. Release them through ReleasePastRankItemGUI.
			clQGuiEventPastRankItem[] it_array = new clQGuiEventPastRankItem[num];
			for(int i = 0; i < num; ++i)
			{
				it_array[i] = new clQGuiEventPastRankItem();
				it_array[i].Load();
			}

			return it_array;
		}

		public void ReleasePastRankItemGUI(clQGuiEventPastRankItem[] itemArray)
		{
			if (itemArray != null)
			{
				for (int i = 0; i < itemArray.Length; ++i)
				{
					if (itemArray[i] != null)
					{
						itemArray[i].Delete();

						itemArray[i] = null;
					}
				}
			}
		}

	}
}
