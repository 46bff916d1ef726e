/*
 * Wraps a PartyHelperList request: create it, call Send, poll IsRun, then read helper entries by
 * index. The getters index straight into the response list, so an index must be below
 * GetHelperInfoCount.
 */
using LandeLor.Net;
using LanbeTix;

namespace LandeLor.Game
{
    public class ProtoHelperList
    {
        PartyHelperList m_proto;
        public ProtoHelperList()
        {
            m_proto = new PartyHelperList();
        }
        public void Send()
        {
            m_proto.Send();
        }

        public bool IsRun()
        {
            return m_proto.IsRun();
        }
        public int GetHelperInfoCount()
        {
            return m_proto.response_.HelperInfoList.Count;
        }

        public HelperInfo GetHelperInfoData(int idx)
        {
            return m_proto.response_.HelperInfoList[idx];
        }
    }
}
