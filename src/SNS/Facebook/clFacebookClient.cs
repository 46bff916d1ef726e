namespace SNS.Facebook
{
	/// <summary>
	/// Facebook access of a scene: a log-in, then a feed post. Each starts a step that the next
	/// Update carries out; IsInProcess is true until then.
	/// </summary>
	public class clFacebookClient
	{
		private const string SERVICE = "facebook";

		private enum PHASE
		{
			NONE,
			LOGIN,
			FEED,
		}

		private PHASE m_phase = PHASE.NONE;
		private string m_feed = null;

		public clFacebookClient()
		{
		}

		public bool IsLogin()
		{
			return SnsService.IsLoggedIn(SERVICE);
		}

		public bool IsInProcess()
		{
			return m_phase != PHASE.NONE;
		}

		public void StartLogIn()
		{
			m_phase = PHASE.LOGIN;
		}

		/// <summary>Posts a story: caption and text, with a link (name, address, picture); the last three are optional extras.</summary>
		public void StartFeed(string caption, string description, string linkName, string link, string picture, string mediaSource, string actionName, string actionLink)
		{
			m_feed = caption + "\n" + description + "\n" + linkName + " " + link + " " + picture;
			m_phase = PHASE.FEED;
		}

		public void Update()
		{
			switch (m_phase)
			{
				case PHASE.LOGIN:
					SnsService.LogIn(SERVICE);
					break;
				case PHASE.FEED:
					SnsService.Post(SERVICE, m_feed, true);
					m_feed = null;
					break;
			}
			m_phase = PHASE.NONE;
		}
	}
}
