using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using LanbeTix;
using LandeLor.Game;
using UnityEngine;
using Xunit;

namespace LandeLor.Tests
{
	/// <summary>
	/// Through the start program: the event entries, my menu and its screens,
	/// the network error and the debug start. Each test starts a new install.
	/// </summary>
	public class MenuEventJobTests
	{
		/// <summary>A first start to the map, with the login bonus closed.</summary>
		static readonly string[] Map = { "frames 300", "tap btn_agree", "frames 120", "tap btn_tap", "frames 300", "tap 320 555",
			"frames 200", "tap namebase", "frames 5", "type Hero", "frames 5", "tap btn_decide", "wait MapScene 3000", "frames 150",
			"tap 100 200", "frames 60", "tap pop_ok", "frames 60" };
		static readonly string[] MyMenu = Map.Concat(new[] { "tap 576 895", "wait MyMenuScene 600", "frames 200" }).ToArray();
		/// <summary>The power-up screen from the party menu: the newest monster as the base, the third newest as the material.</summary>
		static readonly string[] PowerUp = { "tap 470 295", "frames 300", "tap talk_skip", "frames 100", "tap 69 459", "frames 30", "tap 187 459", "frames 30" };

		readonly List<string> m_Seen = new List<string>();
		Action<string> m_Hook;

		/// <summary>
		/// The tournament's entry (points, the places' prizes with their items' icons), its party select (sorted by
		/// HP; a long press opens a monster's detail; the first one as the fifth member), a race answered right to
		/// its result, back to the map with the place's prize paid once.
		/// </summary>
		[Fact]
		public void TournamentRaceRunsToTheMapAndPaysThePrize()
		{
			string output = Race("tournament", q => true, "tap 60 460", "frames 300", "dump", "tap 480 765", "frames 300", "tap 540 185", "frames 100",
				"tap 470 598", "frames 30", "tap 320 760", "frames 300", "dump", "hold 74 274 3", "frames 300", "dump", "tap 60 50", "frames 200",
				"tap 74 274", "frames 300", "tap 320 665", "wait QuestScene 600");
			string[] d = Dumps(output);
			Assert.Contains("\"Tournament\"", d[0]);
			Assert.Contains("\"Points to the next rank\"", d[0]);
			Assert.Contains("sw_item_item_tex 190,365 100x100 image=common_icon_gem", d[0]);
			Assert.Contains("sw_item_item_tex 190,480 100x100 image=common_icon_coin", d[0]);
			// HP 140, 130, 120: the Drop Sprite (3), the Sprout Imp (5), the Ember Pup (1); newest first they were 5, 3, 1
			Assert.Matches(@"(?s)ch_ch 24,224 [^\n]*face_0003.*ch_ch 24,384 [^\n]*face_0005.*ch_ch 142,224 [^\n]*face_0001", d[1]);
			Assert.Contains("root_det_name_txt 90,108 340x60 \"Drop Sprite\"", d[2]);
			// the race table's one-digit turn count stands in the centred view
			Assert.Matches(@"id=turnnum_01 [^\n]*image=tour_rank_turnnum_0[1-9]", output);
			Assert.DoesNotContain("id=turnnum_1 ", output);
			Assert.Contains(d, x => x.Contains("image=res_tour_txtrank_01") && x.Contains("sw_tourpop_coin_num 167,610 462x42 \"x3\""));
			Assert.True(Application.loadedLevelName == "MapScene", output);
			Answered("tournament/show");
			Assert.Single(Seen(), s => s.StartsWith("/quiz/quest/result "));
			Assert.Equal(30 + 3 + 1, Singleton<BelratorGlobal>.Instance.PlayerInfo.Jems);   // the first place's 3 gems, the level up's 1
		}

		/// <summary>The Sagelympics' entry (class and place), a race answered right to its result in the class mode, back to the map.</summary>
		[Fact]
		public void SagelympicsRaceRunsToTheMapAndPaysThePrize()
		{
			string output = Race("sagelympics", q => true, "tap 60 350", "frames 200", "tap 320 446", "frames 300", "dump", "tap 320 735", "frames 200",
				"tap 553 328", "frames 200", "tap 320 665", "wait QuestScene 600");
			string[] d = Dumps(output);
			Assert.Contains("midasil2 190,20 420x60 \"Sagelympics\"", d[0]);
			Assert.Contains("\"Class points\"", d[0]);
			Assert.Contains(d, x => x.Contains("image=res_txt_04") && x.Contains("image=res_tour_makairank_name2") && x.Contains("\"x300\""));
			Assert.True(Application.loadedLevelName == "MapScene", output);
			Answered("event/magician_tour_show");
			Assert.Single(Seen(), s => s.StartsWith("/quiz/quest/result "));
			Assert.Equal(3000 + 200 + 300, Singleton<BelratorGlobal>.Instance.PlayerInfo.Coin);   // the quest's coins, the first clear's prize
		}

		/// <summary>A race (no fifth member) left at its first genre choice: the failed result is sent, then the map.</summary>
		[Fact]
		public void TournamentRetiredBeforeTheFirstAnswerSendsTheFailedResult()
		{
			var start = new Queue<string>(Map.Concat(new[] { "tap 60 460", "frames 300", "tap 480 765", "frames 300", "tap 320 805", "frames 300",
				"tap 320 665", "wait QuestScene 600" }));
			bool dumped = false, retired = false;
			int turns = 0;
			lock (m_Seen) m_Seen.Clear();
			TestGame.Server.Log = s => { lock (m_Seen) m_Seen.Add(s); };
			string output;
			try
			{
				output = TestGame.Drive(Path.Combine(TestGame.Data, "tournament-retire-" + Guid.NewGuid().ToString("N")), printed => {
					if (start.Count > 0) return start.Dequeue();
					if (!dumped) { dumped = true; return turns++ < 200 ? "dump" : null; }
					dumped = false;
					string[] screen = printed.Substring(printed.LastIndexOf("== dump")).Split('\n');
					if (screen[0].Contains("scene MapScene")) return null;
					string tap = !retired && screen.Any(l => l.Contains("id=ctg_name")) ? screen.FirstOrDefault(l => l.Contains("id=tap_battle_sw_retire_btn"))
						: screen.LastOrDefault(l => l.Contains("[POPUP") && Regex.IsMatch(l, @"id=\S*(btn|ok)") && l.Contains("tap="));
					retired |= tap != null && tap.Contains("retire");
					return tap == null ? "frames 10" : "tap " + Regex.Match(tap, @"tap=(\d+),(\d+)").Result("$1 $2");
				});
			}
			finally { TestGame.Server.Log = null; }
			Assert.True(retired && Application.loadedLevelName == "MapScene", output);
			Assert.Single(Seen(), s => s.StartsWith("/quiz/quest/result ") && s.EndsWith(" -> 0"));
		}

		[Fact]
		public void SubjugationEntryShowsRecordAndPlace()
		{
			string[] d = Dumps(Play("subjugation", Map, "tap 60 350", "frames 200", "tap 320 206", "frames 300", "dump"));
			Assert.Contains("\"Bounty hunt\"", d[0]);
			Assert.Contains("\"Your record\"", d[0]);
			Answered("event/subjugation_show");
		}

		[Fact]
		public void EndlessDungeonEntryShowsBestWave()
		{
			string[] d = Dumps(Play("endless", Map, "tap 60 350", "frames 200", "tap 320 326", "frames 300", "dump"));
			Assert.Contains("\"Endless dungeon\"", d[0]);
			Assert.Contains("\"Best wave\"", d[0]);
			Answered("event/inf_dngn_show");
		}

		/// <summary>
		/// The endless dungeon's battle in the infinite mode, every question answered right: the first round's three
		/// waves, the second round asked for from the battle, a retire once its first wave is won: the wave clear
		/// counts on (4), the challenge over, the rating (four waves; nine right answers in ten or more:
		/// excellent), "Waves cleared" 04 and the reward icons (the first wave's drop each round), then the map.
		/// </summary>
		[Fact]
		public void EndlessDungeonRunAllRightIsRatedExcellent()
		{
			Dictionary<string, string> answers = BattleJobTests.Answers();
			var start = new Queue<string>(Map.Concat(new[] { "tap 60 350", "frames 200", "tap 320 326", "frames 300", "tap 320 735", "frames 200",
				"tap 553 328", "frames 200", "tap 320 665", "wait QuestScene 600", "frames 300" }));
			bool dumped = false, fourth = false, retired = false;
			int turns = 0;
			lock (m_Seen) m_Seen.Clear();
			TestGame.Server.Log = s => { lock (m_Seen) m_Seen.Add(s); };
			string output;
			try
			{
				output = TestGame.Drive(Path.Combine(TestGame.Data, "endless-run-" + Guid.NewGuid().ToString("N")), printed => {
					if (start.Count > 0) return start.Dequeue();
					if (!dumped) { dumped = true; return turns++ < 600 ? "dump" : null; }
					dumped = false;
					string[] screen = printed.Substring(printed.LastIndexOf("== dump")).Split('\n');
					if (screen[0].Contains("scene MapScene")) return null;
					Match question = screen.Select(l => Regex.Match(l, "id=quiz_txt [^\"]*\"([^\"]*)")).FirstOrDefault(m => m.Success);
					fourth |= screen.Any(l => Regex.IsMatch(l, "swtex_wave_num_num_00 .*image=bte_num_04"));
					string tap;
					if (question != null)
					{
						// written out letter by letter: known once its start is unique
						string[] known = question.Groups[1].Value.Length < 12 ? new string[0] : answers.Keys.Where(k => k.StartsWith(question.Groups[1].Value)).ToArray();
						tap = known.Length == 1 ? screen.FirstOrDefault(l => l.Contains("id=answer") && l.Contains("\"" + answers[known[0]] + "\"")) : null;
					}
					else if (!retired && fourth && screen.Any(l => l.Contains("id=ctg_name")))
					{
						retired = true;
						tap = screen.FirstOrDefault(l => l.Contains("id=tap_battle_sw_retire_btn"));
					}
					else
						tap = screen.LastOrDefault(l => (l.Contains("[POPUP") && Regex.IsMatch(l, @"id=\S*(btn|ok)") || l.Contains("id=tap_result_sw_btn_anim")) && l.Contains("tap="))
							?? screen.FirstOrDefault(l => l.Contains("id=ctg_name") && l.Contains("tap="));
					return tap == null ? "frames 10" : "tap " + Regex.Match(tap, @"tap=(\d+),(\d+)").Result("$1 $2");
				});
			}
			finally { TestGame.Server.Log = null; }
			string[] d = Dumps(output);
			Assert.Contains(d, x => x.Contains("id=num_inf"));
			Assert.Contains(d, x => x.Contains("image=bte_waveclear"));
			Assert.Contains(d, x => x.Contains("image=bte_charrengef"));
			Assert.Contains(d, x => x.Contains("\"Excellent\"") && Regex.IsMatch(x, "swtex_mugen_res_num [^\n]*\"4\""));
			Assert.Contains(d, x => Regex.IsMatch(x, "id=num_01 [^\n]*image=res_num_mugen_04"));
			Assert.Contains(d, x => x.Contains("sw_mugen_kakutoku_kakutokunum") && x.Contains("\"x50\""));
			Assert.True(Application.loadedLevelName == "MapScene", output);
			Assert.Equal(2, Seen().Count(s => s.StartsWith("/quiz/quest/start ")));
			Answered("quest/result");
		}

		[Fact]
		public void NoticesOpenAndMyMenuShowsItsEntries()
		{
			string[] d = Dumps(Play("notices", Map, "tap 580 460", "frames 300", "dump", "tap 320 182", "frames 200", "dump",
				"tap back_btn", "frames 120", "tap back_btn", "frames 120", "tap 576 895", "wait MyMenuScene 600", "frames 200", "dump"));
			Assert.Contains("\"Notices\"", d[0]);
			Assert.Contains("\"Welcome\"", d[0]);
			Assert.Contains("\"Friend summons are free once a day.\"", d[1]);
			Assert.Contains("\"My Menu\"", d[2]);
			Assert.Contains("\"News\"", d[2]);
			Assert.Equal("MyMenuScene", Application.loadedLevelName);
			Answered("information/list");
			Answered("quest/map");
		}

		[Fact]
		public void StatusCommentEditAndForumWrite()
		{
			string[] d = Dumps(Play("comment", MyMenu, "tap 120 200", "frames 150", "tap 525 250", "frames 30", "tap 320 430", "frames 5",
				"type Quiz lover from the west.", "frames 10", "tap 425 560", "frames 120", "dump", "tap 60 50", "frames 120",
				"tap 520 200", "frames 150", "tap 320 700", "frames 5", "type Hello from my own board!", "frames 10", "tap 325 793", "frames 120", "dump"));
			Assert.Contains("root_status_pl_msg 40,220 400x80 \"Quiz lover from the west.\"", d[0]);
			Assert.Contains("\"Hello from my own board!\"", d[1]);
			Answered("status/show");
			Answered("status/edit");
			Answered("user_forum/write");
		}

		[Fact]
		public void ForumMoreAsksForTheOlderComments()
		{
			IEnumerable<string> writes = Enumerable.Range(1, 31).SelectMany(i => new[] { "tap 320 700", "frames 5", "type c" + i, "frames 10", "tap 325 793", "frames 120" });
			Play("more", MyMenu.Concat(new[] { "tap 520 200", "frames 150" }).Concat(writes).ToArray(), "tap 320 615", "frames 200");
			string[] forum = Seen().Where(s => s.StartsWith("/quiz/user_forum/")).Select(s => s.Split(' ')[0]).ToArray();
			Assert.Equal(new[] { "/quiz/user_forum/write", "/quiz/user_forum/show", "/quiz/user_forum/show" }, forum.TakeLast(3));
		}

		[Fact]
		public void FriendFoundByNameIsFollowedAndListed()
		{
			string[] d = Dumps(Play("friend", MyMenu, "tap 320 200", "frames 120", "tap 520 385", "frames 150", "tap 320 790", "frames 5",
				"type brine", "frames 100", "tap 380 270", "frames 100", "dump", "tap 270 595", "frames 30", "tap 60 50", "frames 60",
				"tap 120 385", "frames 150", "dump"));
			Assert.Contains("\"You are now following Sage Brine.\"", d[0]);
			Assert.Contains("\"Following\"", d[1]);
			Assert.Contains("\"Sage Brine\"", d[1]);
			Assert.Contains("\"  1/ 20\"", d[1]);
			Answered("friend/find_username");
			Answered("friend/follow");
			Answered("friend/follow_list");
		}

		[Fact]
		public void WrongCodeRefusedSerialCodeAccepted()
		{
			string[] d = Dumps(Play("serial", MyMenu, "tap 320 375", "frames 120", "tap 320 540", "frames 5", "type WRONG", "frames 10",
				"tap 320 633", "frames 100", "dump", "tap 270 595", "frames 20", "tap 320 540", "frames 5", "type LANDELOR001", "frames 10",
				"tap 320 633", "frames 100", "dump"));
			Assert.Contains("\"This code is not valid.", d[0]);
			Assert.Contains("\"The serial code was accepted. Check your present box.\"", d[1]);
			Answered("serialcode/input");
		}

		[Fact]
		public void PushToggleSendsPushOpt()
		{
			string[] d = Dumps(Play("push", MyMenu, "tap 320 550", "frames 200", "dump", "tap 510 428", "frames 100"));
			Assert.Contains("\"Push Notices\"", d[0]);
			Answered("auth/push_opt");
			Assert.False(Singleton<clSaveData>.Instance.IsPushNotification());   // on in a new install, off after the tap
		}

		[Fact]
		public void HelpListOpensAPage()
		{
			string[] d = Dumps(Play("help", MyMenu, "tap 520 550", "frames 200", "dump", "tap 320 182", "frames 200", "dump"));
			Assert.Contains("\"Monsters and parties\"", d[0]);
			Assert.Contains("\"Quiz battles\"", d[1]);
			Assert.Contains("\"Help\"", d[1]);
		}

		[Fact]
		public void TrophiesListed()
		{
			string[] d = Dumps(Play("trophies", MyMenu, "tap 120 550", "frames 200", "dump"));
			Assert.Contains("\"Trophies\"", d[0]);
			Assert.Contains("\"First steps\"", d[0]);
			Assert.Contains("\"Not yet achieved\"", d[0]);
			Answered("achievement/top");
		}

		/// <summary>
		/// A second install of the account logs in while this one is on the map (as that install's
		/// login reaches the server: the signature line names the user), so this one's next command
		/// is answered SessionNotFound (-10): the message, then ErrScene, then the title.
		/// </summary>
		[Fact]
		public void CommandAfterSessionReplacedShowsErrorAndGoesToTitle()
		{
			bool replaced = false;
			m_Hook = s =>
			{
				if (replaced || !s.StartsWith("/quiz/quest/map user ")) return;
				replaced = true;
				string uid = s.Split(' ')[2];
				TestGame.Server.Quiz("/quiz/auth/login", Encoding.ASCII.GetBytes("//belrator:" + uid + ":::\r\n"));
			};
			string output = Play("session", Map, "tap 580 350", "frames 150", "dump", "tap pop2_ok",
				"frames 150", "dump", "tap pop2_ok", "wait TitleScene 900", "frames 100");   // the message may come late on a busy machine
			Assert.True(Dumps(output).Any(d => d.Contains("id=pop2_ok")), output + string.Join("\n", Seen()));
			Assert.Contains("-- scene ErrScene loaded", output);
			Assert.Equal("TitleScene", Application.loadedLevelName);
			Assert.Contains(Seen(), s => s.StartsWith("/quiz/present_box/show user ") && s.EndsWith(" -> -10"));
		}

		/// <summary>The same from the power-up screen, a local scene of the party screen, whose own leave would close popups already deleted.</summary>
		[Fact]
		public void PowerUpAfterSessionReplacedShowsErrorAndGoesToTitle()
		{
			var commands = new Queue<string>(Map.Concat(MapPartyBattleJobTests.Party).Concat(new[] { "replace", "tap 470 295", "frames 150",
				"dump", "tap pop2_ok", "wait TitleScene 900" }));
			lock (m_Seen) m_Seen.Clear();
			TestGame.Server.Log = s => { lock (m_Seen) m_Seen.Add(s); };
			string output;
			try
			{
				output = TestGame.Drive(Path.Combine(TestGame.Data, "session-" + Guid.NewGuid().ToString("N")), printed => {
					if (commands.Count == 0) return null;
					string command = commands.Dequeue();
					if (command != "replace") return command;
					string uid = Seen().Last(s => s.Contains(" user ")).Split(' ')[2];
					TestGame.Server.Quiz("/quiz/auth/login", Encoding.ASCII.GetBytes("//belrator:" + uid + ":::\r\n"));
					return "frames 1";
				});
			}
			finally { TestGame.Server.Log = null; }
			Assert.Contains(Seen(), s => s.StartsWith("/quiz/monster/enhance_top user ") && s.EndsWith(" -> -10"));
			Assert.True(Dumps(output).Any(d => d.Contains("id=pop2_ok")), output);
			Assert.Contains("-- scene ErrScene loaded", output);
			Assert.Equal("TitleScene", Application.loadedLevelName);
		}

		/// <summary>A sort that the server does, as the box is not all loaded, keeps the chosen base and material: they are fed.</summary>
		[Fact]
		public void PowerUpAfterServerSortFeedsTheChosenMonsters()
		{
			var added = new List<long>();
			LandeLor.Server.User user = PupBox(PowerUp, null, added, out string output, "tap 552 372", "frames 60", "tap 470 598", "frames 10", "tap 320 760",
				"frames 200", "tap 470 792", "frames 100", "tap pop_yes", "frames 600");
			Answered("monster/enhance");
			Assert.DoesNotContain(user.Box, m => m.UniqueId == added[27]);
			Assert.True(user.Box.Single(m => m.UniqueId == added[29]).Exp > 0, output);
		}

		/// <summary>A material that a filter done by the server leaves out of the list can still be taken out of its slot.</summary>
		[Fact]
		public void PowerUpMaterialLeftOutByServerFilterIsTakenOut()
		{
			PupBox(PowerUp, null, new List<long>(), out string output, "tap 552 372", "frames 60", "tap 170 328", "frames 10", "tap 320 760", "frames 200",
				"tap 177 160", "frames 60", "dump");
			Assert.DoesNotContain("NullReferenceException", output);
			Assert.Contains("sw_kyo_coin_kyo_coin 240,354 100x36 \"0\"", Dumps(output).Last());
		}

		/// <summary>A sort that the server does, as the box is not all loaded, keeps the chosen base: it is the one evolved.</summary>
		[Fact]
		public void EvolutionAfterServerSortEvolvesTheChosenBase()
		{
			var added = new List<long>();
			LandeLor.Server.User user = PupBox(new[] { "tap 170 465", "frames 300", "tap talk_skip", "frames 100", "tap 69 459", "frames 30" },
				u => { u.Box.Last().Level = 15; u.Items[1] = 1; u.Coin = 1000; }, added, out string output, "tap 552 372", "frames 60",
				"tap 470 328", "frames 10", "tap 320 760", "frames 200", "tap 320 792", "frames 100", "tap pop_yes", "frames 600");
			// the base, the newest pup at its top level, is past the first page by level (low): a Blaze Hound in its place, the others as they were
			Assert.Equal(2, user.Box.Last().MonsterId);
			Assert.Equal(added.Take(29), user.Box.Select(m => m.UniqueId).Intersect(added));
			Assert.DoesNotContain("Exception", output);
		}

		[Fact]
		public void DebugStartOpensTestPurchaseWhichStaysUnpaid()
		{
			string data = Path.Combine(TestGame.Data, "debug-" + Guid.NewGuid().ToString("N"));
			lock (m_Seen) m_Seen.Clear();
			TestGame.Server.Log = s => { lock (m_Seen) m_Seen.Add(s); };
			// A new process has no store object yet; an earlier test's (the gem shop's) stays in LanbeTix.Purchase's statics.
			foreach (string f in new[] { "mImpl", "mIsTaskCreated" })
			{
				System.Reflection.FieldInfo fi = typeof(LanbeTix.Purchase).GetField(f, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static);
				fi.SetValue(null, fi.FieldType == typeof(bool) ? (object)false : null);
			}
			string output;
			try
			{
				output = TestGame.PlayFrom("Boot", data, "frames 30", "dump", "tap 150 815", "wait TestPurchase 200", "frames 5",
					"tap 64 384", "frames 60", "tap 64 528", "frames 100", "tap 448 192", "frames 5", "dump", "tap 64 48", "wait Boot 200", "frames 30",
					"tap 360 815", "wait TestEtc 200", "frames 5");
			}
			finally { TestGame.Server.Log = null; }
			string[] d = Dumps(output);
			Assert.Contains("gui Button: ETC", d[0]);
			Assert.True(d[1].Contains("Purchase.state = GotProductList"), output);
			Assert.Contains("productId=gem_pack_010", d[1]);
			Assert.Contains("-- scene Boot loaded", output.Substring(output.IndexOf("Purchase.state")));
			Assert.Equal("TestEtc", Application.loadedLevelName);
			Assert.NotEqual(PurchaseState.Purchased, LanbeTix.Purchase.state);
			Assert.DoesNotContain(Seen(), s => s.StartsWith("/quiz/shop/purchase"));
		}

		// ------------------------------------------------------------------ helpers
		/// <summary>A race from the map: the commands to the battle, then the battle as BattleJobTests.Battle plays it.</summary>
		string Race(string name, Func<string, bool?> right, params string[] commands)
		{
			lock (m_Seen) m_Seen.Clear();
			TestGame.Server.Log = s => { lock (m_Seen) m_Seen.Add(s); };
			try { return BattleJobTests.Battle(Path.Combine(TestGame.Data, name + "-" + Guid.NewGuid().ToString("N")), right, null, Map.Concat(commands).ToArray()); }
			finally { TestGame.Server.Log = null; }
		}

		string Play(string name, string[] prefix, params string[] commands)
		{
			string data = Path.Combine(TestGame.Data, name + "-" + Guid.NewGuid().ToString("N"));
			lock (m_Seen) m_Seen.Clear();
			TestGame.Server.Log = s => { lock (m_Seen) m_Seen.Add(s); m_Hook?.Invoke(s); };
			try { return TestGame.Play(data, prefix.Concat(commands).ToArray()); }
			finally { TestGame.Server.Log = null; }
		}

		/// <summary>
		/// A screen of the party menu with 30 more Ember Pups in the box, more than its first page: give changes the user
		/// after the fill, open opens the screen, then the commands. added gets the pups' unique ids, oldest first.
		/// </summary>
		LandeLor.Server.User PupBox(string[] open, Action<LandeLor.Server.User> give, List<long> added, out string output, params string[] commands)
		{
			var queue = new Queue<string>(Map.Concat(MapPartyBattleJobTests.Party).Concat(new[] { "fill" }).Concat(open).Concat(commands));
			LandeLor.Server.Game game = TestGame.Server.Game;
			LandeLor.Server.User user = null;
			lock (m_Seen) m_Seen.Clear();
			TestGame.Server.Log = s => { lock (m_Seen) m_Seen.Add(s); };
			try
			{
				output = TestGame.Drive(Path.Combine(TestGame.Data, "powerup-" + Guid.NewGuid().ToString("N")), printed => {
					if (queue.Count == 0) return null;
					string command = queue.Dequeue();
					if (command != "fill") return command;
					user = game.FindUser(long.Parse(Seen().Last(s => s.Contains(" user ")).Split(' ')[2]));
					for (int i = 0; i < 30; i++)
					{
						added.Add(game.S.NextUnique);
						user.Box.Add(new LandeLor.Server.MonsterRec { UniqueId = game.S.NextUnique++, MonsterId = 1 });
					}
					give?.Invoke(user);
					return "frames 1";
				});
			}
			finally { TestGame.Server.Log = null; }
			return user;
		}

		/// <summary>Each dump's lines, in order.</summary>
		static string[] Dumps(string output)
		{
			return output.Split("== dump:").Skip(1).Select(s => s.Substring(0, s.IndexOf("== end"))).ToArray();
		}

		string[] Seen() { lock (m_Seen) return m_Seen.ToArray(); }

		void Answered(string command)
		{
			string[] seen = Seen();
			Assert.True(seen.Any(s => s.StartsWith("/quiz/" + command + " user ") && s.EndsWith(" -> 0")), command + " not answered 0:\n" + string.Join("\n", seen));
		}
	}
}
