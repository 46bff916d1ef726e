/*
 * Wraps a PartySelectList request: create it, call Send, poll IsRun, then read party entries by
 * index. The getters index straight into the response list, so an index must be below
 * GetPartyInfoCount.
 */
using LandeLor.Net;
using LanbeTix;

namespace LandeLor.Game
{
    public class ProtoPartyList
    {
        PartySelectList m_proto;
        public ProtoPartyList()
        {
            m_proto = new PartySelectList();
        }
        public void Send()
        {
            m_proto.Send();
        }

        public bool IsRun()
        {
            return m_proto.IsRun();
        }

        public int GetPartyInfoCount()
        {
            return m_proto.response_.PartyInfoList.Count;
        }

        public SelectPartyInfo GetPartyInfoData( int idx )
        {
            return m_proto.response_.PartyInfoList[idx];
        }
    }
}
