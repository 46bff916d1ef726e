/*
 * Wraps a CampaignReview request so callers can send it and poll whether it is still running.
 */
using LandeLor.Net;
using Resource = LanbeTix.ResourceManager;

namespace LandeLor.Game
{
	public class ProtoCampaignReview
	{
		private CampaignReview m_proto;
		
		public ProtoCampaignReview()
		{
			m_proto = new CampaignReview();
		}
		public void Send()
		{
			m_proto.Send();
		}
		
		public bool IsRun()
		{
			return m_proto.IsRun();
		}
	}

}
