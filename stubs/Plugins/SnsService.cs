// Stand-in for the social posting services behind the game's SNS wrappers (the Twitter post
// screen, the Facebook SDK's log-in and feed dialogs). Nothing leaves the machine: a log-in is
// granted at once, and each post is kept in memory, in order.
using System.Collections.Generic;

namespace SNS
{
	public static class SnsService
	{
		private static readonly List<string> sPosts = new List<string>();
		private static readonly HashSet<string> sLoggedIn = new HashSet<string>();

		/// <summary>Every post as "&lt;service&gt;:&lt;text&gt;".</summary>
		public static IList<string> Posts { get { return sPosts; } }

		public static bool IsLoggedIn(string service)
		{
			return sLoggedIn.Contains(service);
		}

		/// <summary>Logs in to the service; true when logged in afterwards.</summary>
		public static bool LogIn(string service)
		{
			sLoggedIn.Add(service);
			return true;
		}

		/// <summary>Posts the text; false when not logged in where the service needs it.</summary>
		public static bool Post(string service, string text, bool needsLogIn)
		{
			if (needsLogIn && !IsLoggedIn(service)) {
				return false;
			}
			sPosts.Add(service + ":" + text);
			return true;
		}
	}
}
