/*
 * Drives the game from a new install with scripted tap, hold, frame, wait, type and dump commands,
 * then checks what the screens showed and which server commands were answered. Each test passes
 * the shared Map start and its own commands to Play, which runs them in a fresh data folder while
 * the server's log lines are collected in m_Seen. Dumps keeps only the text views and the tutorial
 * finger from each screen dump, so assertions match quoted texts. Seen gives a copy of the log,
 * searched for entries such as "/quiz/party/save ... -> 0". Party is internal and is reused by
 * MenuEventJobTests.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using LanbeTix;
using LandeLor.Game;
using UnityEngine;
using Xunit;

namespace LandeLor.Tests
{
	/// <summary>
	/// Through the start program: the home map's quest list, the party and helper choice,
	/// the party tutorial, party edit, a monster's detail and forum, and evolution.
	/// </summary>
	public class MapPartyBattleJobTests
	{
		/// <summary>A first start to the map with the login bonus closed.</summary>
		static readonly string[] Map = {
			"frames 300", "tap btn_agree", "frames 120", "tap btn_tap", "frames 300", "tap 320 555", "frames 200", "tap namebase", "frames 5",
			"type Hero", "frames 5", "tap btn_decide", "wait MapScene 3000", "frames 150", "tap 100 200", "frames 60", "tap pop_ok", "frames 60" };
		/// <summary>The party tutorial from the map: its talks, the finger taps, and the party screen again.</summary>
		internal static readonly string[] Party = {
			"tap 192 895", "wait PartyScene 600", "frames 200", "tap 320 790", "frames 60", "tap 320 790", "frames 60", "tap finger", "frames 200",
			"tap 320 810", "frames 60", "tap 320 810", "frames 60", "tap finger", "frames 200", "tap 320 810", "frames 60", "tap finger", "frames 200",
			"tap 320 810", "frames 60", "tap finger", "wait MapScene 600", "frames 300", "tap 192 895", "wait PartyScene 600", "frames 200",
			"tap 320 810", "frames 60", "tap 320 810", "frames 100" };
		/// <summary>The quest list of the first area and the first quest's helpers.</summary>
		static readonly string[] Helper = { "tap 320 750", "frames 120", "tap 320 206", "frames 200" };

		/// <summary>
		/// Server log lines of the current test's Play. Every access takes the lock, and Seen
		/// returns a copy, so assertions never enumerate the live list.
		/// </summary>
		readonly List<string> m_Seen = new List<string>();

		[Fact]
		public void MapAreaShowsQuestList()
		{
			// Dumps the map before the area tap and again after it, so the first dump can show
			// that the quest list was not already there.
			string output = Play(Map, "dump", "tap 320 750", "frames 120", "dump");
			string list = LastDump(output);
			Assert.Contains("\"Prologue\"", list);
			Assert.Contains("\"The first question\"", list);
			Assert.Contains("\"A sage wakes up.\"", list);
			Assert.DoesNotContain("\"The first question\"", Dumps(output)[0]);
			Assert.Contains(Seen(), s => s.StartsWith("/quiz/quest/map ") && s.EndsWith("-> 0"));
			Assert.Equal("MapScene", Application.loadedLevelName);
		}

		[Fact]
		public void PartyAndHelperSelectBeforeBattleAndBack()
		{
			// Three dumps: the helper list, then the party select after the helper tap at 553 328,
			// then the map after two back taps, which must show the quest list again without the
			// helper title.
			string output = Play(Map, Helper.Concat(new[] { "dump", "tap 553 328", "frames 120", "dump", "tap back_btn", "frames 120",
				"tap back_btn", "frames 120", "dump" }).ToArray());
			string[] dumps = Dumps(output);
			Assert.Contains("\"Choose a helper\"", dumps[0]);
			Assert.Contains("id=name exid=sw_sel_help_name", dumps[0]);
			Assert.Contains("\"Party 1\"", dumps[1]);
			Assert.DoesNotContain("\"Choose a helper\"", dumps[1]);
			Assert.DoesNotContain("\"Choose a helper\"", dumps[2]);
			Assert.Contains("\"The first question\"", dumps[2]);
			Assert.Contains(Seen(), s => s.StartsWith("/quiz/party/helper_list ") && s.EndsWith("-> 0"));
			Assert.Contains(Seen(), s => s.StartsWith("/quiz/party/select_list ") && s.EndsWith("-> 0"));
			Assert.Equal("MapScene", Application.loadedLevelName);
		}

		[Fact]
		public void TutorialTalkShowsClosesAndIsSaved()
		{
			// The first dump follows one tap into the talk and the second follows the next tap,
			// when the talk text is gone and the finger is up.
			string output = Play(Map, "tap 192 895", "wait PartyScene 600", "frames 200", "tap 320 790", "frames 60", "dump", "tap 320 790", "frames 60", "dump", "tap finger", "frames 200");
			string[] dumps = Dumps(output);
			Assert.Contains("\"Start with the party: tap Edit.\"", dumps[0]);
			Assert.DoesNotContain("\"Start with the party: tap Edit.\"", dumps[1]);
			Assert.Contains("id=finger", dumps[1]);
			Assert.Contains(Seen(), s => s.StartsWith("/quiz/tutorial/save ") && s.EndsWith("-> 0"));
		}

		[Fact]
		public void TutorialPanelSkipEndsTheTalk()
		{
			// The skip tap takes the place of the talk taps used in the previous test. The second
			// dump must already have the finger and none of the talk, and after the finger tap the
			// edit screen shows.
			string output = Play(Map, "tap 192 895", "wait PartyScene 600", "frames 200", "dump", "tap talk_skip", "frames 60", "dump", "tap finger", "frames 300", "dump");
			string[] dumps = Dumps(output);
			Assert.Contains("\"Skip\"", dumps[0]);
			Assert.DoesNotContain("\"Skip\"", dumps[1]);
			Assert.DoesNotContain("\"This is the party menu: edit your party, power up and evolve your monsters here.\"", dumps[1]);
			Assert.Contains("id=finger", dumps[1]);
			Assert.Contains("\"Edit Party\"", dumps[2]);
			Assert.Contains(Seen(), s => s.StartsWith("/quiz/tutorial/save ") && s.EndsWith("-> 0"));
		}

		[Fact]
		public void PartyEditAutoAndSave()
		{
			string output = Play(Map, Party.Concat(new[] { "tap 170 295", "frames 300", "tap 170 830", "frames 200", "dump" }).ToArray());
			Assert.Contains("\"Edit Party\"", LastDump(output));
			// The tutorial's edit saved the auto party (OK); the player's own Auto is answered too.
			Assert.Contains(Seen(), s => s.StartsWith("/quiz/party/save ") && s.EndsWith("-> 0"));
			// Exactly two: a third auto call, or a missing one, fails the test.
			Assert.Equal(2, Seen().Count(s => s.StartsWith("/quiz/party/auto ") && s.EndsWith("-> 0")));
			Assert.Equal("PartyScene", Application.loadedLevelName);
		}

		[Fact]
		public void DetailFavouriteAndForumWrite()
		{
			// The hold at 115 294 for 1.5 is a long press that opens a monster's detail for dump
			// 0. The later taps lead to the forum, whose dump must hold the typed comment.
			string output = Play(Map, Party.Concat(new[] { "tap 170 295", "frames 300", "hold 115 294 1.5", "frames 300", "dump",
				"tap 530 250", "frames 120", "tap 530 320", "frames 300", "tap 320 700", "frames 30", "type Feed it early!", "frames 30",
				"tap 320 793", "frames 300", "dump" }).ToArray());
			string[] dumps = Dumps(output);
			Assert.Contains("\"Drop Sprite\"", dumps[0]);
			Assert.Contains("\"Favourite\"", dumps[0]);
			Assert.Contains("\"Drop Sprite's Forum\"", dumps[1]);
			Assert.Contains("usertex", dumps[1]);
			Assert.Contains("\"Feed it early!\"", dumps[1]);
			Assert.Contains(Seen(), s => s.StartsWith("/quiz/monster/favorite_set ") && s.EndsWith("-> 0"));
		}

		[Fact]
		public void EvolutionScreenOpensWithItsList()
		{
			string output = Play(Map, Party.Concat(new[] { "tap 170 465", "frames 300", "tap 320 810", "frames 60", "tap 320 810", "frames 60", "dump" }).ToArray());
			string screen = LastDump(output);
			Assert.Contains("\"Evolution\"", screen);
			Assert.Contains("\"3/40\"", screen);
			Assert.Contains("\"Choose the monster to evolve first.\"", screen);
			Assert.Equal("PartyScene", Application.loadedLevelName);
		}

		string Play(string[] prefix, params string[] commands)
		{
			// A new GUID folder per call gives every test its own first install, so no save data
			// carries over between tests.
			string data = Path.Combine(TestGame.Data, "map-" + Guid.NewGuid().ToString("N"));
			// Cleared before the hook is set, so Seen holds only this run's lines.
			lock (m_Seen) m_Seen.Clear();
			TestGame.Server.Log = s => { lock (m_Seen) m_Seen.Add(s); };
			// The prefix runs first, then the test's commands. Log is reset in finally even when
			// the run throws, so later tests' server calls are not added here.
			try { return TestGame.Play(data, prefix.Concat(commands).ToArray()); }
			finally { TestGame.Server.Log = null; }
		}

		string[] Seen() { lock (m_Seen) return m_Seen.ToArray(); }

		/// <summary>The text lines of each dump, in order.</summary>
		static string[] Dumps(string output)
		{
			// Skip(1) drops the output before the first dump. Each part is cut at its "== end"
			// line and keeps only lines with TextView or id=finger, joined by newlines. For
			// example, "x\n== dump: a\nTextView \"Hi\"\nImageView\n== end\ny" gives one entry
			// holding just the TextView line, since " a" has neither marker.
			return output.Split("== dump:").Skip(1).Select(d => string.Join("\n", d.Split('\n').TakeWhile(l => l != "== end")
				.Where(l => l.Contains("TextView") || l.Contains("id=finger")))).ToArray();
		}

		/// <summary>
		/// Last throws InvalidOperationException when the output has no dump, so a run that stops
		/// before its dump fails here.
		/// </summary>
		static string LastDump(string output) { return Dumps(output).Last(); }
	}
}
