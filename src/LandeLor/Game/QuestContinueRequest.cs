/*
 * Sends a ShopContinue request and lets callers poll Wait, which gives 0 while it is pending, 1 on
 * success, or the failing response code.
 */
using LandeLor.Net;

namespace LandeLor.Game
{
    public class QuestContinueRequest
    {
        private ShopContinue m_req;

        private long m_status;

        public QuestContinueRequest()
        {
        }

        public void Request()
        {
            this.m_req = new ShopContinue();
            this.m_req.Send();
            // Zero marks the request as pending until Wait sees it finish.
            this.m_status = (long)0;
        }

        public long Wait()
        {
            long num = this.m_status;
            // Success is checked first because it clears m_req, which would otherwise give -1.
            if (num == (long)1)
            {
                return (long)1;
            }
            // Calling Wait before Request gives -1.
            if (this.m_req == null)
            {
                return (long)-1;
            }
            if (this.m_status < (long)0)
            {
                return this.m_status;
            }
            if (!this.m_req.IsRun())
            {
                int responseCode = (int)this.m_req.GetResponseCode();
                // A nonzero code becomes the status, so a code of -3 is returned on this and every
                // later call.
                if (responseCode != 0)
                {
                    this.m_status = (long)responseCode;
                }
                else
                {
                    this.m_req = null;
                    this.m_status = (long)1;
                }
            }
            return this.m_status;
        }
    }
}
