/*
 * Drives the game from a first start through a scripted list of commands (frame waits, taps by
 * name or position, typing, scene waits and screen dumps), then checks the dumped text and the
 * server log. Each test joins the shared sequences in the order the game needs them: Start reaches
 * the map, Close dismisses the login bonus, and only then come Summons, Party or the test's own
 * taps. Play records every server log line in m_Seen for as long as the commands run. Dumps cuts
 * the output into one block per "dump" command, so each test reads its dumps by position. The
 * tests also read the player info singleton after play to check coins, gems and box size.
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
	/// Through the start program: sale of monsters, the character book, the item list, summons,
	/// the shop (box expansion, an unpaid gem purchase), the gift box and the login bonus.
	/// </summary>
	public class MonsterShopJobTests
	{
		/// <summary>A first start to the map (the login bonus still open).</summary>
		static readonly string[] Start = {
			"frames 300", "tap btn_agree", "frames 120", "tap btn_tap", "frames 300", "tap 320 555", "frames 200", "tap namebase", "frames 5",
			"type Hero", "frames 5", "tap btn_decide", "wait MapScene 3000", "frames 150" };
		/// <summary>Closes the login bonus.</summary>
		static readonly string[] Close = { "tap 100 200", "frames 60", "tap pop_ok", "frames 60" };
		/// <summary>The party tutorial from the map: its talks, the finger taps, and the party screen again.</summary>
		static readonly string[] Party = {
			"tap 192 895", "wait PartyScene 600", "frames 200", "tap 320 790", "frames 60", "tap 320 790", "frames 60", "tap finger", "frames 200",
			"tap 320 810", "frames 60", "tap 320 810", "frames 60", "tap finger", "frames 200", "tap 320 810", "frames 60", "tap finger", "frames 200",
			"tap 320 810", "frames 60", "tap finger", "wait MapScene 600", "frames 300", "tap 192 895", "wait PartyScene 600", "frames 200",
			"tap 320 810", "frames 60", "tap 320 810", "frames 100" };
		/// <summary>On the summon screen's friend or gem summon: draw (yes), skip the effect, OK on the result.</summary>
		static readonly string[] Draw = { "tap 165 750", "frames 60", "tap 390 595", "frames 450", "tap 560 150", "frames 150", "tap 320 755", "frames 120" };
		/// <summary>From the map: the free friend summon, then two gem summons, back to the map.</summary>
		static readonly string[] Summons = new[] { "tap 320 895", "wait SummonScene 600", "frames 300", "tap 320 320", "frames 200" }
			.Concat(Draw).Concat(new[] { "tap 60 50", "frames 120", "tap 320 515", "frames 200" }).Concat(Draw).Concat(Draw)
			.Concat(new[] { "tap 60 50", "frames 120", "tap 60 50", "wait MapScene 600", "frames 200" }).ToArray();

		/// <summary>
		/// The server's log callback writes here under a lock, and Seen copies the list under the
		/// same lock. xUnit builds a new instance for each test, so the list holds only one play's
		/// lines.
		/// </summary>
		readonly List<string> m_Seen = new List<string>();

		[Fact]
		public void SaleShrinksBoxAndAddsCoins()
		{
			// the three oldest are the starting monsters; the last one is in no party
			string output = Play(Start.Concat(Close).Concat(Summons).Concat(Party).Concat(new[] { "tap 470 465", "frames 300", "dump",
				"tap 305 619", "frames 60", "tap 320 792", "frames 100", "dump", "tap 390 595", "frames 300", "dump" }).ToArray());
			// The dumps come in command order: the sale screen, the confirmation, then the box
			// after the sale.
			string[] dumps = Dumps(output);
			Assert.Contains("\"Sale\"", dumps[0]);
			// Six monsters are the three starting ones plus the three drawn in Summons (one friend
			// summon and two gem summons). After one is sold the count shows 5/40.
			Assert.Contains("exid=sw_kyo_num_num 250,354 160x36 \"6/40\"", dumps[0]);
			Assert.Contains("\"Sell these monsters?\"", dumps[1]);
			Assert.Contains("exid=sw_kyo_num_num 250,354 160x36 \"5/40\"", dumps[2]);
			// Coins start at 3,000, as the gift box test shows by reaching 3,500 with 500
			// received. Reaching 3,100 here means the sale paid 100.
			Assert.Contains("exid=sw_pl_pos_coin 490,44 130x30 \"3,100\"", dumps[2]);
			// A server call counts when its log line starts with the command's path and ends in
			// "-> 0".
			Assert.Contains(Seen(), s => s.StartsWith("/quiz/monster/sell ") && s.EndsWith("-> 0"));
			Assert.Equal(3100, Singleton<BelratorGlobal>.Instance.PlayerInfo.Coin);
		}

		[Fact]
		public void CharacterBookListsOwnedAndShowsDetail()
		{
			string output = Play(Start.Concat(Close).Concat(Party).Concat(new[] { "tap 170 635", "frames 300", "dump", "tap 64 214", "frames 300", "dump" }).ToArray());
			string[] dumps = Dumps(output);
			Assert.Contains("\"Monster Book\"", dumps[0]);
			// Party runs without Summons here, so the book lists only the three starting monsters.
			Assert.Contains("exid=sw_kyo_num_num 220,110 200x40 \"3\"", dumps[0]);
			Assert.Contains("exid=sw_skill_skill", dumps[1]);
			Assert.Contains(Seen(), s => s.StartsWith("/quiz/monster/book ") && s.EndsWith("-> 0"));
		}

		[Fact]
		public void ItemListSaysNoItems()
		{
			string output = Play(Start.Concat(Close).Concat(Party).Concat(new[] { "tap 470 635", "frames 300", "dump" }).ToArray());
			string list = Dumps(output).Last();
			Assert.Contains("\"Items\"", list);
			Assert.Contains("\"You have no items.\"", list);
			Assert.Contains(Seen(), s => s.StartsWith("/quiz/item/top ") && s.EndsWith("-> 0"));
		}

		[Fact]
		public void FriendAndGemSummonDrawMonsters()
		{
			string output = Play(Start.Concat(Close).Concat(new[] { "tap 320 895", "wait SummonScene 600", "frames 300", "tap 320 320", "frames 200",
				"tap 165 750", "frames 60", "dump", "tap 390 595", "frames 450", "tap 560 150", "frames 150", "dump", "tap 320 755", "frames 120",
				"tap 60 50", "frames 120", "tap 320 515", "frames 200", "tap 165 750", "frames 60", "dump", "tap 390 595", "frames 450",
				"tap 560 150", "frames 150", "dump", "tap 320 755", "frames 120" }).ToArray());
			string[] dumps = Dumps(output);
			Assert.Contains("\"Summon once for free?\"", dumps[0]);
			Assert.Contains("exid=sw_sum_chdetail_chname", dumps[1]);
			// The first draw is the free friend summon. The second costs 5 of the starting 30
			// gems, which leaves the 25 checked below.
			Assert.Contains("\"Summon for 5 gems?\\n(You have 30)\"", dumps[2]);
			Assert.Contains("exid=sw_sum_chdetail_chname", dumps[3]);
			// Both summons, the friend one and the gem one, log a gacha play.
			Assert.Equal(2, Seen().Count(s => s.StartsWith("/quiz/gacha/play ") && s.EndsWith("-> 0")));
			Assert.Equal(25, Singleton<BelratorGlobal>.Instance.PlayerInfo.Jems);
		}

		[Fact]
		public void ShopExpandsBoxAndGemPurchaseStaysUnpaid()
		{
			string output = Play(Start.Concat(Close).Concat(new[] { "tap 448 895", "wait ShopScene 600", "frames 200", "tap 320 490", "frames 60",
				"tap 390 595", "frames 150", "dump", "tap 270 595", "frames 60", "tap 320 680", "frames 200", "dump", "tap 320 275", "frames 60",
				"tap 390 595", "frames 200", "dump" }).ToArray());
			string[] dumps = Dumps(output);
			clPlayerInfo info = Singleton<BelratorGlobal>.Instance.PlayerInfo;
			Assert.Contains("\"The monster box now holds 50 monsters.\"", dumps[0]);
			Assert.Contains("\"10 Gems\"", dumps[1]);
			Assert.Contains("\"The purchase was not completed.\\nYou have not been charged.\"", dumps[2]);
			// The box expansion raises the limit from 40 to 50 and takes 10 of the 30 gems. The
			// 10-gem purchase is never completed, so the gem count stays at 20.
			Assert.Equal(50, info.HolderMax);
			Assert.Equal(20, info.Jems);
			Assert.Contains(Seen(), s => s.StartsWith("/quiz/shop/holder_up ") && s.EndsWith("-> 0"));
			Assert.Contains(Seen(), s => s.StartsWith("/quiz/shop/trxstart ") && s.EndsWith("-> 0"));
			// The transaction start is logged but no successful purchase follows, which matches
			// the "not charged" notice.
			Assert.DoesNotContain(Seen(), s => s.StartsWith("/quiz/shop/purchase ") && s.EndsWith("-> 0"));
		}

		[Fact]
		public void GiftBoxPresentAddsCoins()
		{
			string output = Play(Start.Concat(Close).Concat(new[] { "tap 580 350", "frames 300", "tap 535 228", "frames 150", "dump" }).ToArray());
			string box = Dumps(output).Last();
			Assert.Contains("\"Gift Box\"", box);
			Assert.Contains("\"Received Coin x500.\"", box);
			Assert.Contains("exid=sw_pl_pos_coin 490,44 130x30 \"3,500\"", box);
			Assert.Contains(Seen(), s => s.StartsWith("/quiz/present_box/get ") && s.EndsWith("-> 0"));
			Assert.Equal(3500, Singleton<BelratorGlobal>.Instance.PlayerInfo.Coin);
		}

		[Fact]
		public void LoginBonusShowsOnMapAfterFirstStart()
		{
			// The first dump sits between Start and Close, so it catches the login bonus before it
			// is closed.
			string output = Play(Start.Concat(new[] { "dump" }).Concat(Close).Concat(new[] { "dump" }).ToArray());
			string[] dumps = Dumps(output);
			Assert.Contains("\"Login Bonus\"", dumps[0]);
			Assert.DoesNotContain("\"Login Bonus\"", dumps[1]);
			Assert.Equal("MapScene", Application.loadedLevelName);
			Assert.Contains(Seen(), s => s.StartsWith("/quiz/quest/map ") && s.EndsWith("-> 0"));
		}

		string[] Seen() { lock (m_Seen) return m_Seen.ToArray(); }

		/// <summary>A fresh start's data; the commands run; the server's log kept for the test.</summary>
		string Play(params string[] commands)
		{
			// A new GUID folder gives each play fresh save data, so that earlier tests' sales,
			// summons or purchases do not carry over.
			string data = Path.Combine(TestGame.Data, "shop-" + Guid.NewGuid().ToString("N"));
			TestGame.Server.Log = s => { lock (m_Seen) m_Seen.Add(s); };
			// The finally block detaches the log callback, so that server traffic after this play
			// is not added to this test's list.
			try { return TestGame.Play(data, commands); }
			finally { TestGame.Server.Log = null; }
		}

		/// <summary>The text lines of each dump.</summary>
		static string[] Dumps(string output)
		{
			// Skip(1) drops the output before the first dump. Within each dump, only the TextView
			// lines up to its "== end" line are kept, joined with newlines.
			return output.Split("== dump:").Skip(1).Select(d => string.Join("\n", d.Split('\n').TakeWhile(l => l != "== end")
				.Where(l => l.Contains("TextView")))).ToArray();
		}
	}
}
