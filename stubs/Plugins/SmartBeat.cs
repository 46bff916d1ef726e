// Stand-in for the SmartBeat crash-reporting SDK (class SmartBeat.SmartBeat; the sources carry only
// the iOS binding behaviour). Nothing is sent: what the game tells it is kept in memory.
using System.Collections.Generic;

namespace SmartBeat
{
	public static class SmartBeat
	{
		/// <summary>Breadcrumbs kept, oldest dropped first (the SDK keeps a short trail too).</summary>
		public const int MaxBreadcrumbs = 100;

		private static readonly List<string> sBreadcrumbs = new List<string>();
		private static readonly Dictionary<string, string> sExtraData = new Dictionary<string, string>();

		public static string ApiKey { get; private set; }
		public static bool Enabled { get; private set; }
		public static bool Paused { get; private set; }
		public static string UserId { get; private set; }
		public static IList<string> Breadcrumbs { get { return sBreadcrumbs; } }
		public static IDictionary<string, string> ExtraData { get { return sExtraData; } }

		public static void init(string apiKey, bool enabled)
		{
			ApiKey = apiKey;
			Enabled = enabled;
		}

		public static void onPause(bool pause)
		{
			Paused = pause;
		}

		public static void setUserId(string userId)
		{
			UserId = userId;
		}

		public static void addExtraData(string key, string value)
		{
			sExtraData[key] = value;
		}

		public static void leaveBreadcrumb(string breadcrumb)
		{
			if (sBreadcrumbs.Count >= MaxBreadcrumbs) {
				sBreadcrumbs.RemoveAt(0);
			}
			sBreadcrumbs.Add(breadcrumb);
		}
	}
}
