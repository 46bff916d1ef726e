/*
 * Runs the client side of an OAuth authorization-code sign-in. OpenURL opens the authorize page
 * for entry, takeover or campaign (ids 1 to 3) with a fresh random state. Once SetSceneNo has put
 * the object in phase 1, Update polls PlayerPrefs for a returned code. A result is kept only when
 * its state equals the one last sent. Code, State, Type and RedirectUri then describe it until
 * ClearData, and they hold -1 or empty while nothing valid has arrived.
 */
namespace LandeLor.Game
{
    using System;
    using UnityEngine;
    using LanbeTix;

    public class WatchZaltevikScheme : SingletonMonoBehaviour<WatchZaltevikScheme>
    {
        public const int AS_TYPE_ENTRY = 1;
        public const int AS_TYPE_TAKEOVER = 2;
        public const int AS_TYPE_CAMPAIGN = 3;
        /// <summary>
        /// SchemeType covers only the first two ids; campaign exists only as a constant.
        /// </summary>
        public enum SchemeType { ZALTEVIK = AS_TYPE_ENTRY, ZALTEVIK_MIGRATION = AS_TYPE_TAKEOVER }
        public enum SceneNo { DEFAULT = 0, TAKE_OVER = 1 }

        private string m_check_state = string.Empty;

        /// <summary>
        /// Phase 0 ignores incoming data, phase 1 polls PlayerPrefs every frame, and phase 2 clears
        /// the received result and returns to phase 1.
        /// </summary>
        private int phase;
        private string m_code = string.Empty;
        private string m_state = string.Empty;
        private int m_type = -1;
        private string m_redirect_uri = string.Empty;
        private string m_dir = string.Empty;
        private int CurrentSceneNo = -1;

        public WatchZaltevikScheme()
        {
            this.m_dir = "/oauth/authorize";
        }

        public string Code
        {
            get { return this.m_code;  }
        }

        public string RedirectUri
        {
            get { return this.m_redirect_uri; }
        }

        public string State
        {
            get { return this.m_state; }
        }

        public int Type
        {
            get { return this.m_type; }
        }

        public void Touch()
        {
        }

        public void ClearData()
        {
            this.m_type = -1;
            this.m_state = string.Empty;
            this.m_code = string.Empty;
            this.m_redirect_uri = string.Empty;
        }

        public bool IsReceive()
        {
            // True only after a received state matched the one last sent; a mismatch empties it again
            // through ClearData.
            return (this.m_state != string.Empty);
        }

        /// <summary>
        /// -1 selects the idle phase 0; any other number starts polling.
        /// </summary>
        public void SetSceneNo(int no)
        {
            this.CurrentSceneNo = no;
            if (no == -1)
            {
                this.phase = 0;
            }
            else
            {
                this.phase = 1;
            }
        }

        /// <summary>
        /// The URI is the AppEnvAlt domain, then the authorize path, then the query: client_id,
        /// response_type=code, redirect_uri and state.
        /// </summary>
        private string MakeURI(int id)
        {
            string ret = string.Empty;

            ret += AppEnvAlt.ZaltevikID_Domain;
            ret += this.m_dir;
            ret += this.MakeQuery(id);

            return ret;
        }

        private string MakeQuery(int id)
        {
            string ret = string.Empty;

            ret += "?client_id=";
            ret += AppEnvAlt.ZaltevikID_ClientId;
            ret += "&response_type=code";
            ret += this.MakeRedirectUri(id);

            return ret;
        }

        private string MakeRedirectUri(int id)
        {
            string ret = string.Empty;

            // Ids outside 1 to 3 yield an empty string, so no redirect_uri or state is added and
            // m_check_state keeps its previous value.
            if (id < 1) { return ret; }
            if (id > 3) { return ret; }

            ret += "&redirect_uri=triviasaga%2daid%2d";
            switch (id)
            {
                case AS_TYPE_ENTRY: { ret += "entry"; } break;
                case AS_TYPE_TAKEOVER: { ret += "takeover"; } break;
                case AS_TYPE_CAMPAIGN: { ret += "campaign"; } break;
            }
            // The state sent here is new for each request and must come back equal, or Update
            // discards the returned code.
            byte[] state = new byte[16];
            System.Security.Cryptography.RandomNumberGenerator.Create().GetBytes(state);
            // The 16 random bytes become 32 uppercase hex digits once BitConverter's hyphens are
            // removed.
            this.m_check_state = BitConverter.ToString(state).Replace("-", string.Empty);
            ret += "%3a%2f%2f&state=" + this.m_check_state;

            return ret;
        }

        public void OpenURL(int id)
        {
            // Out-of-range ids open nothing.
            if (id < 1) { return; }
            if (id > 3) { return; }

            string uri = this.MakeURI(id);
            Application.OpenURL(uri);
        }

        /// <summary>
        /// Returns the same redirect value that MakeRedirectUri put in the request, without the
        /// parameter name or state, so it can be paired with the received code.
        /// </summary>
        private string MakeRedirectUriForServer(int id)
        {
            string ret = string.Empty;

            if (id < 1) { return ret; }
            if (id > 3) { return ret; }

            switch (id)
            {
                case AS_TYPE_ENTRY: { ret += "triviasaga%2daid%2dentry%3a%2f%2f"; } break;
                case AS_TYPE_TAKEOVER: { ret += "triviasaga%2daid%2dtakeover%3a%2f%2f"; } break;
                case AS_TYPE_CAMPAIGN: { ret += "triviasaga%2daid%2dcampaign%3a%2f%2f"; } break;
            }

            return ret;
        }

        public void Update()
        {
            switch (this.phase)
            {
                case 0:
                    {

                    }
                    break;
                case 1:
                    {
                        int entry = PlayerPrefs.GetInt("triviasaga-aid-entry", -1);
                        int takeover = PlayerPrefs.GetInt("triviasaga-aid-takeover", -1);
                        int campaign = PlayerPrefs.GetInt("triviasaga-aid-campaign", -1);

                        // Each of the three PlayerPrefs flags is 1 while a result is pending;
                        // nothing happens while none of them is 1.
                        if (entry == 1 || takeover == 1 || campaign == 1)
                        {
                            this.m_code = PlayerPrefs.GetString("code", "-1");
                            // Missing keys read as "-1", which never equals the 32-digit check
                            // state, so such a result is discarded.
                            this.m_state = PlayerPrefs.GetString("state", "-1");

                            // Before any OpenURL, m_check_state is empty and every result is
                            // discarded.
                            if (this.m_check_state != string.Empty && this.m_state == this.m_check_state)
                            {
                                // Each matching flag is reset to -1 so the result is taken only
                                // once. If several flags are 1, campaign overrides takeover, which
                                // overrides entry, in Type and RedirectUri.
                                if (entry == 1)
                                {
                                    this.m_type = AS_TYPE_ENTRY;
                                    this.m_redirect_uri = this.MakeRedirectUriForServer(AS_TYPE_ENTRY);
                                    PlayerPrefs.SetInt("triviasaga-aid-entry", -1);
                                }
                                if (takeover == 1)
                                {
                                    this.m_type = AS_TYPE_TAKEOVER;
                                    this.m_redirect_uri = this.MakeRedirectUriForServer(AS_TYPE_TAKEOVER);
                                    PlayerPrefs.SetInt("triviasaga-aid-takeover", -1);
                                }
                                if (campaign == 1)
                                {
                                    this.m_type = AS_TYPE_CAMPAIGN;
                                    this.m_redirect_uri = this.MakeRedirectUriForServer(AS_TYPE_CAMPAIGN);
                                    PlayerPrefs.SetInt("triviasaga-aid-campaign", -1);
                                }
                            }
                            else
                            {
                                // A mismatch clears code, state and type and resets all three
                                // flags.
                                this.ClearData();
                                PlayerPrefs.SetInt("triviasaga-aid-entry", -1);
                                PlayerPrefs.SetInt("triviasaga-aid-takeover", -1);
                                PlayerPrefs.SetInt("triviasaga-aid-campaign", -1);
                            }
                        }
                    }
                    break;
                case 2:
                    {
                        this.m_code = string.Empty;
                        this.m_state = string.Empty;
                        this.m_type = -1;
                        this.phase = 1;
                    }
                    break;
            }
        }
    }
}
