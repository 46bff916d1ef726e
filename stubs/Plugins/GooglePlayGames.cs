// Stand-in for the Google Play Games plugin (PlayGamesPlatform as Unity's social platform, and the
// multiplayer types its delegates name). Nothing leaves the machine: sign-in follows the engine
// stand-in's Social.SignInSucceeds, reported progress goes to Social.RecordProgress (kept in
// Social.ReportedProgress), the achievements UI counts in Social.AchievementsUIShown, and SignOut
// signs the local player out.
using System;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
	public sealed class PlayGamesPlatform : ISocialPlatform
	{
		private sealed class LocalUser : ILocalUser
		{
			public bool authenticated { get; set; }
			public string userName { get { return authenticated ? "StandInPlayer" : ""; } }
			public string id { get { return authenticated ? "standin" : ""; } }

			public void Authenticate(Action<bool> callback)
			{
				authenticated = Social.SignInSucceeds;
				if (callback != null) {
					callback(authenticated);
				}
			}
		}

		private static PlayGamesPlatform sInstance;
		private readonly LocalUser mUser = new LocalUser();

		private PlayGamesPlatform()
		{
		}

		public static PlayGamesPlatform Instance
		{
			get {
				if (sInstance == null) {
					sInstance = new PlayGamesPlatform();
				}
				return sInstance;
			}
		}

		/// <summary>Makes this platform Social.Active.</summary>
		public static PlayGamesPlatform Activate()
		{
			Social.Active = Instance;
			return Instance;
		}

		public ILocalUser localUser { get { return mUser; } }

		public void ReportProgress(string achievementID, double progress, Action<bool> callback)
		{
			bool ok = mUser.authenticated && !string.IsNullOrEmpty(achievementID);
			if (ok) {
				Social.RecordProgress(achievementID, progress);
			}
			if (callback != null) {
				callback(ok);
			}
		}

		public void ShowAchievementsUI()
		{
			Social.AchievementsUIShown++;
		}

		public void SignOut()
		{
			mUser.authenticated = false;
		}
	}
}

namespace GooglePlayGames.BasicApi.Multiplayer
{
	/// <summary>Named by InvitationReceivedDelegate; no invitation ever arrives here.</summary>
	public class Invitation
	{
	}

	/// <summary>Named by MatchDelegate; no match is ever made here.</summary>
	public class TurnBasedMatch
	{
	}
}
