/*
 * Caches the server's event summary and its ranking lists. SagelympicsData sends one
 * SagelympicsShow request, polled through Wait, and exposes its fields with defaults while no
 * response is held. It also keeps one SagelympicsRankingData per ranking type.
 * SagelympicsRankingData fetches ranking rows from a given order through SagelympicsRank and
 * merges them into an array sized to the server's total, so GetRankingData can return loaded rows
 * and request missing ones on demand.
 */
using System;
using System.Collections.Generic;
using LanbeTix;
using LandeLor.Net;

namespace LandeLor.Game
{
	public class SagelympicsData
	{
		public SagelympicsData()
		{
			// 特に何もする事が無い
		}

		public void Request(long questId)
		{
			// Changing quest discards the cached ranking objects, which keep the quest id given at
			// construction, so they are rebuilt with the new id.
			if (m_questId != questId) {
				Array.Clear(m_rankingData, 0, m_rankingData.Length);
			}
			m_questId = questId;
			m_data = null;
			m_req = new SagelympicsShow();
			m_req.Send();

			if (m_req == null) {
				m_reqStatus = -1;
			} else {
				m_reqStatus = 0;
			}
		}

		/// <summary>
		/// Returns -1 for failure or no request, 0 while running, and 1 once the response is
		/// stored; callers poll it until it leaves 0.
		/// </summary>
		public int Wait()
		{
			if (m_req == null) {
				// 通信していない.
				return -1;
			}

			if (m_reqStatus < 0) {
				// 既に失敗している
				return m_reqStatus;
			}

			if (m_reqStatus == 0 && m_req.IsRun() == false) {
				// 通信完了
				if (m_req.GetResponseCode() == 0) {
					// 通信に成功した
					m_reqStatus = 1;
					m_data = m_req.response_;
					m_getTime = Utility.GetCurrentUnixTime ();
				} else {
					// 通信エラー
					m_reqStatus = -1;
				}
			}

			return m_reqStatus;
		}

		public long GetTime { get { return m_getTime; } }

		public long RemainTime { get { return (m_data != null) ? m_data.RemainTime : 0; } }
		/// <summary>
		/// Remaining time adjusted for the time since the fetch: fetched at 1000 with RemainTime
		/// 600, at 1200 this gives 400. It can go below zero.
		/// </summary>
		public long CurrentRemainTime {
			get {
				long ret = 0;
				if (m_data != null) {
					long now = Utility.GetCurrentUnixTime ();
					ret = m_getTime + m_data.RemainTime - now;
				}
				return ret;
			}
		}
		public long NowCount { get { return (m_data != null) ? m_data.NowCount : 0; } }
		public long EnemyRank { get { return (m_data != null) ? m_data.EnemyRank : 0; } }
		public long Ranking { get { return (m_data != null) ? m_data.Ranking : 0; } }
		public long BunnerID { get { return (m_data != null) ? m_data.TextureId : 0; } }
		/// <summary>
		/// The two order properties default to -1 rather than 0 while no response is held.
		/// </summary>
		public long DailyOrder { get { return (m_data != null) ? m_data.DailyOrder : -1; } }
		public long TotalOrder { get { return (m_data != null) ? m_data.AllOrder : -1; } }
		public List<SagelympicsShow.Response.ClearReward> ClearReward { get { return (m_data != null) ? m_data.ClearRewardList : null; } }
		public List<SagelympicsShow.Response.RankingReward> DailyReward { get { return (m_data != null) ? m_data.DailyRewardList : null; } }
		public List<SagelympicsShow.Response.RankingReward> TotalReward { get { return (m_data != null) ? m_data.AllRewardList : null; } }

		public SagelympicsRankingData RequestRankingData(int type, long rank)
		{
			// Type 1 maps to slot 0 and type 2 to slot 1; any other type falls back to slot 0. The
			// object is created on first use and reused afterwards.
			int idx = type - 1;
			if (idx < 0 || idx >= m_rankingData.Length) {
				idx = 0;
			}
			if (m_rankingData[idx] == null) {
				m_rankingData[idx] = new SagelympicsRankingData(m_questId, type);
			}
			m_rankingData[idx].Request(rank);

			return m_rankingData[idx];
		}

		public SagelympicsRankingData GetRankingData(int type)
		{
			int idx = type - 1;
			if (idx < 0 || idx >= m_rankingData.Length) {
				idx = 0;
			}
			if (m_rankingData[idx] == null) {
				m_rankingData[idx] = new SagelympicsRankingData(m_questId, type);
			}
			
			return m_rankingData[idx];
		}
		
		/// <summary>
		/// Unlike the two methods above, this never creates a ranking object.
		/// </summary>
		public bool HasRankingData(int type, long rank)
		{
			int idx = type - 1;
			if (idx < 0 || idx >= m_rankingData.Length) {
				idx = 0;
			}
			if (m_rankingData[idx] == null) {
				return false;
			}
			return m_rankingData[idx].HasRankingData(rank);
		}

		//==========================================================

		private int m_reqStatus;
		private SagelympicsShow m_req;
		private SagelympicsShow.Response m_data;
		private long m_questId = 0;
		private long m_getTime = 0;

		private SagelympicsRankingData[] m_rankingData = new SagelympicsRankingData[2];
	}

	public class SagelympicsRankingData
	{
		public class RankingNode
		{
			public long Rank;
			public long ClearNum;
			public long UserId;
			public string UserName;
			public long Level;
			public long MonsterId;
			public long GetTime;

			public RankingNode() {
				Rank = 0;
				ClearNum = 0;
				UserId = 0;
				UserName = "uknown";
				Level = 1;
				MonsterId = 312000001;
				GetTime = -1;
			}

			/// <summary>
			/// GetTime stays -1 until a response row fills the node, so placeholder rows report no
			/// data.
			/// </summary>
			public bool HasData { get { return (GetTime >= 0); } }
		}
		
		public SagelympicsRankingData(long questId, long rankingType)
		{
			m_questId = questId;
			m_rankingType = rankingType;
		}
		
		public void Request(long index)
		{
			m_req = new SagelympicsRank();
			m_req.request_.QuestId = m_questId;
			m_req.request_.RankingType = m_rankingType;
			m_req.request_.Order = index;
			m_req.Send();

			if (m_req == null) {
				m_reqStatus = -1;
			} else {
				m_reqStatus = 0;
			}
		}
		
		/// <summary>
		/// Uses the same codes as SagelympicsData.Wait. A response is merged only while the status
		/// is 0, and m_req is then cleared, so later calls return -1 until the next Request.
		/// </summary>
		public int Wait()
		{
			if (m_req == null) {
				// 通信していない.
				return -1;
			}
			
			if (m_reqStatus < 0) {
				// 既に失敗している
				return m_reqStatus;
			}
			
			if (m_req.IsRun() == false) {
				// 通信完了
				if (m_req.GetResponseCode() == 0) {
					// 通信に成功した
					if (m_reqStatus == 0) {
						m_getTime = Utility.GetCurrentUnixTime ();
						UpdateRankingArray(m_req.response_);
						m_req = null;
					}
					m_reqStatus = 1;
				} else {
					// 通信エラー
					m_reqStatus = -1;
				}
			}
			
			return m_reqStatus;
		}

		/// <summary>
		/// The array is resized to the server's total count, keeping rows already loaded up to the
		/// new count.
		/// </summary>
		private void UpdateRankingArray(SagelympicsRank.Response data)
		{
			if (m_rankingArray == null) {
				m_rankingArray = new RankingNode[data.RankingSum];
			}
			if (data.RankingSum != m_rankingArray.Length) {
				RankingNode[] tmp = new RankingNode[data.RankingSum];
				Array.Copy(m_rankingArray, tmp, Math.Min(m_rankingArray.Length, tmp.Length));
				m_rankingArray = tmp;
			}
			m_rankingNum = data.RankingSum;

			// Every slot up to the total gets a placeholder so the rows below can be written by
			// order.
			for (int i = 0; i < m_rankingNum; i++) {
				if (m_rankingArray[i] == null) {
					m_rankingArray[i] = new RankingNode();
				}
			}
			foreach (var info in data.RankingInfoList) {
				// Order is one-based: with RankingSum 100 and rows for orders 1 to 20, slots 0 to
				// 19 get data and slots 20 to 99 stay placeholders with GetTime -1.
				RankingNode node = m_rankingArray[info.Order - 1];
				node.Rank = info.Order;
				node.ClearNum = info.ClearCount;
				node.UserId = info.UserId;
				node.UserName = info.UserName;
				node.Level = info.UserLevel;
				node.MonsterId = info.MonsterId;
				node.GetTime = m_getTime;
			}
		}

		public long RankingDataNum { get { return (m_rankingArray != null) ? (long)m_rankingArray.Length : 0; } }

		/// <summary>
		/// Before any response this returns null. A row without data gives null and starts a
		/// request for that rank unless one is running.
		/// </summary>
		public RankingNode GetRankingData(long rank)
		{
			if (m_rankingArray == null || rank <= 0 || rank > m_rankingArray.Length) {
				return null;
			}
			RankingNode node = m_rankingArray[rank - 1];
			if (node != null && !node.HasData) {
				node = null;
			}
			// A new request is sent only when none is running (status 0), so repeated calls for
			// missing rows while one is pending send nothing.
			if (node == null && m_reqStatus != 0) {
				Request(rank);
			}
			return node;
		}
		
		public bool HasRankingData(long rank)
		{
			if (m_rankingArray == null || rank <= 0 || rank > m_rankingArray.Length) {
				return false;
			}
			RankingNode node = m_rankingArray[rank - 1];
			if (node == null || !node.HasData) {
				return false;
			}
			return true;
		}
		
		public clQGuiEventRankListItem[] m_itemGUI;

		public long GetTime { get { return m_getTime; } }

		/// <summary>
		/// Being private, this parameterless constructor leaves outside code with only the one
		/// taking quest id and ranking type.
		/// </summary>
		private SagelympicsRankingData()
		{
		}
		
		private int m_reqStatus;
		private SagelympicsRank m_req;
		private long m_getTime;
		private long m_questId;
		private long m_rankingType;
		private long m_rankingNum;
		private RankingNode[] m_rankingArray;
	}	
}
