/*
 * Caches one quest's event ranking of one type in an array indexed by rank minus one, and fills it
 * from the server on demand. Request sends a query for one order, and Wait is polled until the
 * reply arrives and is merged into the array. GetRankingData returns cached nodes and starts a
 * fetch for a slot that is still empty. Slots without data keep GetTime at -1, which HasData reads
 * as missing.
 */
using System;
using LandeLor.Net;
using LanbeTix;

namespace LandeLor.Game
{
    public class SubjugationRankingData
    {
        /// <summary>
        /// Request state as returned by Wait: -1 failed, 0 pending, 1 done.
        /// </summary>
        private int m_reqStatus;
        private EventSubjugationRank m_req;
        private long m_getTime;

        private long m_questId;
        private long m_rankingType;
        private long m_rankingNum;
        private RankingNode[] m_rankingArray;
        public clQGuiEventRankListItem[] m_itemGUI;

        private SubjugationRankingData() { }

        public SubjugationRankingData(long questId, long rankingType)
        {
            m_questId = questId;
            m_rankingType = rankingType;
        }

        /// <summary>
        /// Replaces any earlier request. Order is the rank the server is asked about.
        /// </summary>
        public void Request(long index)
        {
            m_req = new EventSubjugationRank();
            m_req.request_.QuestId = m_questId;
            m_req.request_.RankingType = m_rankingType;
            m_req.request_.Order = index;

            m_req.Send();

            if (m_req == null) { m_reqStatus = -1; }
            else { m_reqStatus = 0; }
        }

        /// <summary>
        /// Poll until the result is nonzero. While the request runs, this returns 0. A response
        /// code of 0 merges the reply once, drops the request and returns 1; any other code returns
        /// -1.
        /// </summary>
        public int Wait()
        {
            if (m_req == null) { return -1; }
            if (m_reqStatus < 0) { return m_reqStatus; }

            if (!m_req.IsRun())
            {
                if (m_req.GetResponseCode() == 0)
                {
                    if (m_reqStatus == 0)
                    {
                        // This timestamp is copied into every node filled from this reply.
                        m_getTime = Utility.GetCurrentUnixTime();
                        UpdateRankingArray(m_req.response_);
                        m_req = null;
                    }
                    m_reqStatus = 1;
                }
                else
                {
                    m_reqStatus = -1;
                }
            }

            return m_reqStatus;
        }
        /// <summary>
        /// Resizes the array to the reply's total and keeps the existing nodes. For example, going
        /// from 50 to 60 copies 50 nodes and adds 10 empty slots, while shrinking drops the tail.
        /// Missing slots get empty placeholder nodes, and only the entries in the reply's list are
        /// filled.
        /// </summary>
        private void UpdateRankingArray(EventSubjugationRank.Response data)
        {
            if(m_rankingArray == null)
            {
                m_rankingArray = new RankingNode[data.RankingSum];
            }

            if(data.RankingSum != m_rankingArray.Length)
            {
                RankingNode[] temp = new RankingNode[data.RankingSum];
                Array.Copy(m_rankingArray, temp, Math.Min(m_rankingArray.Length, temp.Length));
                m_rankingArray = temp;
            }

            m_rankingNum = data.RankingSum;

            for(int i = 0;i<m_rankingNum;i++)
            {
                if(m_rankingArray[i] == null)
                {
                    m_rankingArray[i] = new RankingNode();
                }
            }

            foreach (EventSubjugationRank.Response.RankingInfo rankingInfo in data.RankingInfoList)
            {
                // Order is 1-based, so rank 1 lands in slot 0. An Order outside 1..RankingSum
                // throws IndexOutOfRangeException.
                RankingNode node = m_rankingArray[rankingInfo.Order - 1];
                node.Rank = rankingInfo.Order;
                node.ClearNum = rankingInfo.ClearCount;
                node.UserId = rankingInfo.UserId;
                node.UserName = rankingInfo.UserName;
                node.Level = rankingInfo.UserLevel;
                node.MonsterId = rankingInfo.MonsterId;
                node.GetTime = m_getTime;
            }
        }

        public Int64 RankingDataNum
        {
            // Counts every slot, including those still waiting for data.
            get { return m_rankingArray != null ? m_rankingArray.Length : 0; }
        }

        /// <summary>
        /// Rank is 1-based. Out-of-range ranks return null. A slot without data starts a fetch
        /// unless one is already pending, and the caller gets null for now.
        /// </summary>
        public RankingNode GetRankingData(long rank)
        {
            if (m_rankingArray == null || rank <= 0 || rank > m_rankingArray.Length) return null;

            RankingNode node = m_rankingArray[rank - 1];

            if(node == null || !node.HasData)
            {
                // Skips the fetch while a request is pending (status 0) to avoid overlapping
                // queries.
                if (m_reqStatus != 0) Request(rank);
                return null;
            }

            return node;
        }
        public bool HasRankingData(long rank)
        {
            // Uses the same range check as GetRankingData but never starts a request.
            if (m_rankingArray == null || rank <= 0 || rank > m_rankingArray.Length) return false;

            RankingNode node = m_rankingArray[rank - 1];

            if (node == null || !node.HasData) return false;

            return true;
        }

        public long GetTime
        {
            get { return m_getTime; }
        }

        public class RankingNode
        {
            public RankingNode()
            {
                Rank = 0;
                ClearNum = 0;
                UserId = 0;
                UserName = "uknown";
                Level = 1;
                MonsterId = 312000001;
                // GetTime -1 marks this placeholder as holding no data until a reply fills it.
                GetTime = -1;
            }

            public long Rank;
            public long ClearNum;
            public Int64 UserId;
            public string UserName;
            public Int64 Level;
            public Int64 MonsterId;
            public long GetTime;
            public bool HasData { get { return GetTime >= 0; } }
        }
    }
}
