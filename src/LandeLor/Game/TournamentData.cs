/*
 * Wraps one TournamentShow network request. Request starts it, and Wait is then polled until it
 * returns 1 (done, response stored) or -1 (failed). The properties read the stored response and
 * use fixed fallbacks while none is held.
 */
using System;
using System.Collections.Generic;

namespace LandeLor.Game
{
	public class TournamentData
	{
		private int								m_reqStatus;
		private Net.TournamentShow				m_req;
		private Net.TournamentShow.Response		m_data		= null;

		public TournamentData()
		{
		}

		/// <summary>
		/// Clears any earlier response first, so the properties fall back to their defaults until
		/// the new request succeeds.
		/// </summary>
		public void	Request()
		{
			m_data			= null;
			m_req			= new LandeLor.Net.TournamentShow();
			m_req.Send();
			if( m_req == null )
			{
				m_reqStatus		= -1;
			}
			else
			{
				m_reqStatus		= 0;
			}
		}

		/// <summary>
		/// Returns 0 while the request runs. When it stops, response code 0 stores the response and
		/// gives 1, and any other code gives -1. A negative status is returned unchanged on every
		/// later call.
		/// </summary>
		public int	Wait()
		{
			if( m_req == null ) { return -1; }
			if( m_reqStatus < 0 ) { return m_reqStatus; }
			if( m_req.IsRun() == false )
			{
				if( m_req.GetResponseCode() == 0 )
				{
					m_reqStatus		= 1;
					m_data			= m_req.response_;
				}
				else
				{
					m_reqStatus		= -1;
				}
			}
			return m_reqStatus;
		}

		// 取得情報
		public int Rank				{ get { return (m_data == null) ? 0 : (int)m_data.Rank; } }
		/// <summary>
		/// With no response held, the numeric fields read 0, RankName reads unknown, Cost reads
		/// 99999999 and the reward lists read null.
		/// </summary>
		public string RankName		{ get { return (m_data == null) ? "unknown" : m_data.Name; } }
		public int Point			{ get { return (m_data == null) ? 0 : (int)m_data.Point; } }
		public int NeedPoint		{ get { return (m_data == null) ? 0 : (int)m_data.NeedPoint; } }
		public int NumWin1			{ get { return (m_data == null) ? 0 : (int)m_data.NumWin1; } }
		public int NumWin2			{ get { return (m_data == null) ? 0 : (int)m_data.NumWin2; } }
		public int NumWin3			{ get { return (m_data == null) ? 0 : (int)m_data.NumWin3; } }
		public int Cost				{ get { return (m_data == null) ? 99999999 : (int)m_data.Cost; } }		// 現在の参加費
		public List<LandeLor.Net.TournamentShow.Response.RewardInfo> Reward1 { get { return (m_data == null) ? null : m_data.RewardList1; } }
		public List<LandeLor.Net.TournamentShow.Response.RewardInfo> Reward2 { get { return (m_data == null) ? null : m_data.RewardList2; } }
		public List<LandeLor.Net.TournamentShow.Response.RewardInfo> Reward3 { get { return (m_data == null) ? null : m_data.RewardList3; } }

		/// <summary>
		/// Picks reward list 1, 2 or 3 by rank and copies it into a new array; rank 2 with three
		/// rewards gives a three-element array. Any other rank, or no response, gives null.
		/// </summary>
		public LandeLor.Net.TournamentShow.Response.RewardInfo[] GetRewardInfo( int rank )
		{
			List<LandeLor.Net.TournamentShow.Response.RewardInfo> list = null;
			switch( rank )
			{
			case 1:		list = Reward1; break;
			case 2:		list = Reward2; break;
			case 3:		list = Reward3; break;
			}
			if( list == null ) { return null; }
			LandeLor.Net.TournamentShow.Response.RewardInfo[] ret = new LandeLor.Net.TournamentShow.Response.RewardInfo[list.Count];
			list.CopyTo(ret);
			return ret;
		}
	}
}
