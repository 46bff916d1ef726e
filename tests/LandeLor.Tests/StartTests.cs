using System;
using System.Collections.Generic;
using System.IO;
using LanbeTix;
using LandeLor.Game;
using PlayerHost;
using UnityEngine;
using Xunit;

namespace LandeLor.Tests
{
	/// <summary>
	/// The start program against the tests' server: a first start registers a name and ends on the map;
	/// a later start from the same data logs the same user in and ends on the map too.
	/// </summary>
	public class StartTests
	{
		readonly List<string> m_Seen = new List<string>();

		[Fact]
		public void FirstStartRegistersAndLaterStartLogsInBothEndOnMap()
		{
			string data = Path.Combine(TestGame.Data, "start-" + Guid.NewGuid().ToString("N"));
			TestGame.Server.Log = s => { lock (m_Seen) m_Seen.Add(s); };
			try
			{
				string output = Start(data, "frames 200", "tap btn_agree", "frames 60", "tap btn_tap", "frames 60", "tap 320 555",
					"frames 40", "tap namebase", "frames 5", "type Hero", "frames 5", "tap btn_decide", "wait MapScene 600");
				clPlayerInfo info = Singleton<BelratorGlobal>.Instance.PlayerInfo;
				Assert.True(Application.loadedLevelName == "MapScene", output);
				Assert.Equal("Hero", info.UserName);
				long id = info.m_user_id;
				Assert.Contains("/quiz/auth/regist user " + id + " -> 0", Seen());

				output = Start(data, "frames 150", "tap btn_tap", "wait MapScene 600");
				Assert.True(Application.loadedLevelName == "MapScene", output);
				Assert.Contains("/quiz/auth/login user 0 -> 0", Seen());
				Assert.DoesNotContain(Seen(), s => s.StartsWith("/quiz/auth/start") || s.StartsWith("/quiz/auth/regist"));
				Assert.NotSame(info, Singleton<BelratorGlobal>.Instance.PlayerInfo);   // a new process's game state
				info = Singleton<BelratorGlobal>.Instance.PlayerInfo;
				Assert.Equal(id, info.m_user_id);
				Assert.Equal("Hero", info.UserName);
			}
			finally
			{
				TestGame.Server.Log = null;
				Environment.SetEnvironmentVariable("LANDELOR_DATA", null);
			}
		}

		string[] Seen() { lock (m_Seen) return m_Seen.ToArray(); }

		string Start(string data, params string[] commands)
		{
			lock (m_Seen) m_Seen.Clear();
			return TestGame.Play(data, commands);
		}
	}
}
