/*
 * Fetches and caches the display data for one endless-dungeon quest and its rankings. Request
 * sends the show request, and Wait must then be polled until it returns 1 for success or -1 for
 * failure. The properties return server values only after success; before that they yield 0, -1 or
 * null. The receive time recorded on success lets CurrentRemainTime count down locally. Ranking
 * pages are kept per type in a two-entry cache, which is emptied whenever a different quest is
 * requested.
 */
using System.Collections.Generic;

using LandeLor.Net;

namespace LandeLor.Game
{
	//--------------------------------------------------------------------------
	//! 攻略クエストデータ
	//--------------------------------------------------------------------------
	public class EndlessDungeonData
	{
		//--------------------------------------------------------------------------
		//! コンストラクタ
		//--------------------------------------------------------------------------
		public EndlessDungeonData()
		{
		}

		//--------------------------------------------------------------------------
		//! リクエスト開始
		//--------------------------------------------------------------------------
		public void Request(long questId)
		{
			// Switching quests drops cached rankings, because each cached entry was created with
			// the old quest ID.
			if( m_questId != questId )
			{
				System.Array.Clear( m_rankingData, 0, m_rankingData.Length );
			}
			m_questId	= questId;
			// Clearing the old response makes every property return its default until Wait sees
			// the new request succeed.
			m_data		= null;
			m_req = new LandeLor.Net.EventEndlessDungeonShow();
			m_req.request_.QuestId = questId;
			m_req.Send();
			
			if( m_req == null )
			{
				m_reqStatus = -1;
			}
			else
			{
				m_reqStatus = 0;
			}
		}

		//--------------------------------------------------------------------------
		//! リクエスト待機
		//--------------------------------------------------------------------------
		public int Wait()
		{
			// Returns -1 before any Request has been made.
			if( m_req == null )
			{
				return -1;
			}
			
			if( m_reqStatus < 0 )
			{
				return m_reqStatus;
			}
			
			// Status 0 means pending. Once the request stops running the result is latched, so
			// later calls return the same 1 or -1 without checking again.
			if( m_reqStatus == 0 && m_req.IsRun() == false )
			{
				if( m_req.GetResponseCode() == ResponseCode.Ok )
				{
					m_reqStatus	= 1;
					m_data = m_req.response_;
					// Time of receipt, the base for CurrentRemainTime.
					m_getTime	= LanbeTix.Utility.GetCurrentUnixTime();
				}
				else
				{
					m_reqStatus = -1;
				}
			}
			
			return m_reqStatus;
		}

		//--------------------------------------------------------------------------
		//! 開始時間取得
		//--------------------------------------------------------------------------
		public long GetTime
		{
			get
			{
				return m_getTime;
			}
		}
		
		//--------------------------------------------------------------------------
		//! 終了秒数取得
		//--------------------------------------------------------------------------
		public long RemainTime
		{
			get
			{
				return ( m_data != null ) ? m_data.RemainTime: 0;
			}
		}
		
		//--------------------------------------------------------------------------
		//! 終了秒数取得（現時点）
		//--------------------------------------------------------------------------
		public long CurrentRemainTime
		{
			get
			{
				long ret = 0;
				if( m_data != null )
				{
					long now = LanbeTix.Utility.GetCurrentUnixTime();
					// Counts down from the receipt time; for example, received at 1000 with 300
					// seconds left and now at 1100 gives 200. The result goes negative once that
					// time has passed.
					ret = m_getTime + m_data.RemainTime - now;
				}
				
				return ret;
			}
		}
		
		//--------------------------------------------------------------------------
		//! クリアウェーブ数
		//--------------------------------------------------------------------------
		public long ClearWave
		{
			get
			{
				return ( m_data != null ) ? m_data.CrearWave : 0;
			}
		}
		
		//--------------------------------------------------------------------------
		//! バナーID
		//--------------------------------------------------------------------------
		public long BannerID
		{
			get
			{
				return ( m_data != null ) ? m_data.TextureId : 0;
			}
		}
		
		//--------------------------------------------------------------------------
		//! ウェーブ報酬取得
		//--------------------------------------------------------------------------
		public List< LandeLor.Net.EventEndlessDungeonShow.Response.WaveReward > WaveReward
		{
			get
			{
				return ( m_data != null ) ? m_data.WaveRewardList : null;
			}
		}
		
		//--------------------------------------------------------------------------
		//! 本日順位
		//--------------------------------------------------------------------------
		public long DailyOrder
		{
			get
			{
				// -1 until a response has been received.
				return ( m_data != null ) ? m_data.DailyOrder : -1;
			}
		}
		
		//--------------------------------------------------------------------------
		//! 本日順報酬取得
		//--------------------------------------------------------------------------
		public List< LandeLor.Net.EventEndlessDungeonShow.Response.RankingReward > DailyReward
		{
			get
			{
				return ( m_data != null ) ? m_data.DailyRewardList : null;
			}
		}
		
		//--------------------------------------------------------------------------
		//! 総合位
		//--------------------------------------------------------------------------
		public long TotalOrder
		{
			get
			{
				return ( m_data != null ) ? m_data.AllOrder : -1;
			}
		}
		
		//--------------------------------------------------------------------------
		//! 総合報酬取得
		//--------------------------------------------------------------------------
		public List< LandeLor.Net.EventEndlessDungeonShow.Response.RankingReward > TotalReward
		{
			get
			{
				return ( m_data != null ) ? m_data.AllRewardList : null;
			}
		}

		//--------------------------------------------------------------------------
		//! 順位１０のランキングデータをリクエスト
		//--------------------------------------------------------------------------
		public SubjugationRankingData RequestRankingData( int type, long rank )
		{
			// Type 1 uses entry 0 and type 2 uses entry 1; any other type falls back to entry 0.
			int number = type - 1;
			if( number < 0 || number >= m_rankingData.Length )
			{
				number = 0;
			}
			
			if( m_rankingData[ number ] == null )
			{
				// Created on first use with the current quest ID and reused by later calls.
				m_rankingData[ number ] = new SubjugationRankingData( m_questId, type );
			}
			m_rankingData[ number ].Request( rank );
			
			return m_rankingData[ number ];
		}
		
		//--------------------------------------------------------------------------
		//! ランキングデータを取得する
		//--------------------------------------------------------------------------
		public SubjugationRankingData GetRankingData( int type )
		{
			int number = type - 1;
			if( number < 0 || number >= m_rankingData.Length )
			{
				number = 0;
			}
			
			if( m_rankingData[ number ] == null )
			{
				m_rankingData[ number ] = new SubjugationRankingData( m_questId, type );
			}

			return m_rankingData[ number ];
		}

		//--------------------------------------------------------------------------
		//! ランキングデータを持っているかどうか
		//--------------------------------------------------------------------------
		public bool HasRankingData( int type, long rank )
		{
			int number = type - 1;
			if( number < 0 || number >= m_rankingData.Length )
			{
				number = 0;
			}
			
			// Unlike the other two lookups, this one never creates an entry.
			if( m_rankingData[ number ] == null )
			{
				return false;
			}

			return m_rankingData[ number ].HasRankingData( rank );
		}

		//--------------------------------------------------------------------------
		//! 過去のランキングデータをリクエスト
		//--------------------------------------------------------------------------
		public SubjugationPastRankingData RequestPastRankingData( long page )
		{
			// Past rankings are not cached; each call builds and requests a fresh object.
			SubjugationPastRankingData data = new SubjugationPastRankingData();
			data.Request( page );
			return data;
		}


		/// <summary>
		/// -1 failed, 0 waiting, 1 received.
		/// </summary>
		private int									m_reqStatus;
		private LandeLor.Net.EventEndlessDungeonShow	m_req;
		private LandeLor.Net.EventEndlessDungeonShow.Response m_data;
		private long								m_questId;
		private long								m_getTime;
		
		private SubjugationRankingData[]			m_rankingData = new SubjugationRankingData[ 2 ];	//!< ランキングデータ最大２ページ
	}
}
