// Plain stand-in for the Unity engine (no renderer): Social and UnityEngine.SocialPlatforms. The
// default platform behaves like a device with a signed-in account: sign-in succeeds, reported
// achievement progress is kept in Social.ReportedProgress (readable by tests).
using System;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
	public interface IUserProfile
	{
		string userName { get; }
		string id { get; }
	}

	public interface ILocalUser : IUserProfile
	{
		void Authenticate(Action<bool> callback);
		bool authenticated { get; }
	}

	/// <summary>Only the members the game reaches through Social: localUser, ReportProgress, ShowAchievementsUI.</summary>
	public interface ISocialPlatform
	{
		ILocalUser localUser { get; }
		void ReportProgress(string achievementID, double progress, Action<bool> callback);
		void ShowAchievementsUI();
	}

	/// <summary>The default platform of the stand-in.</summary>
	internal sealed class Local : ISocialPlatform
	{
		sealed class User : ILocalUser
		{
			public bool authenticated { get; set; }
			public string userName { get { return authenticated ? "StandInPlayer" : ""; } }
			public string id { get { return authenticated ? "0" : ""; } }
			public void Authenticate(Action<bool> callback)
			{
				authenticated = Social.SignInSucceeds;
				if (callback != null) callback(authenticated);
			}
		}

		readonly User m_User = new User();
		public ILocalUser localUser { get { return m_User; } }

		/// <summary>Kept in Social.ReportedProgress when signed in; the callback gets whether it was kept.</summary>
		public void ReportProgress(string achievementID, double progress, Action<bool> callback)
		{
			bool ok = m_User.authenticated && !string.IsNullOrEmpty(achievementID);
			if (ok) Social.RecordProgress(achievementID, progress);
			if (callback != null) callback(ok);
		}
		public void ShowAchievementsUI() { Social.AchievementsUIShown++; }
	}
}

namespace UnityEngine
{
	public static class Social
	{
		static ISocialPlatform s_Active;

		/// <summary>Stand-in: achievement id -> highest progress reported (any platform may record here through RecordProgress).</summary>
		public static readonly Dictionary<string, double> ReportedProgress = new Dictionary<string, double>();
		/// <summary>Stand-in: whether sign-in succeeds (true, as on a device with an account).</summary>
		public static bool SignInSucceeds = true;
		/// <summary>Stand-in: how many times the achievements UI was asked for.</summary>
		public static int AchievementsUIShown;

		public static ISocialPlatform Active
		{
			get { if (s_Active == null) s_Active = new Local(); return s_Active; }
			set { s_Active = value; }
		}
		public static ILocalUser localUser { get { return Active.localUser; } }
		public static void ReportProgress(string achievementID, double progress, Action<bool> callback) { Active.ReportProgress(achievementID, progress, callback); }
		public static void ShowAchievementsUI() { Active.ShowAchievementsUI(); }

		/// <summary>Stand-in: keeps the highest progress per achievement.</summary>
		public static void RecordProgress(string achievementID, double progress)
		{
			lock (ReportedProgress)
			{
				if (!ReportedProgress.TryGetValue(achievementID, out double old) || progress > old) ReportedProgress[achievementID] = progress;
			}
		}

		internal static void ResetStandIn()
		{
			s_Active = null;
			lock (ReportedProgress) ReportedProgress.Clear();
			SignInSucceeds = true;
			AchievementsUIShown = 0;
		}
	}
}
