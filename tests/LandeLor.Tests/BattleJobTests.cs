using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.RegularExpressions;
using LanbeTix;
using LandeLor.Game;
using UnityEngine;
using Xunit;

namespace LandeLor.Tests
{
	/// <summary>
	/// A quest played from the map through the party select to its result, each question answered as a
	/// player who knows the answer would, reading it off the screen; the program then goes back to the map.
	/// </summary>
	public class BattleJobTests
	{
		[Fact]
		public void QuestIsAnsweredWonAndItsResultSent()
		{
			var seen = new List<string>();
			TestGame.Server.Log = s => { lock (seen) seen.Add(s); };
			try
			{
				string output = PlayFirstQuest("battle");
				// the battle's screens: no main menu over them, the round counter (the final-round form on the last wave),
				// no chain count over the result; the menu back on the map
				string[] dumps = output.Split("== dump").Skip(1).ToArray();
				string[] battle = dumps.Where(d => d.Contains("scene QuestScene")).ToArray();
				Assert.DoesNotContain(battle, d => d.Contains("exid=root_pl_btn_pos_bar") || d.Contains("exid=sw_pl_pos_bg"));
				Assert.Contains(battle, d => d.Contains("id=battle0 "));
				Assert.Contains(battle, d => d.Contains("id=final "));
				Assert.DoesNotContain(battle, d => d.Contains("id=coin_num") && d.Contains("image=battle_chain_num"));
				Assert.Contains("exid=root_pl_btn_pos_bar", dumps.Last());
				Assert.True(Application.loadedLevelName == "MapScene", output);
				string[] log;
				lock (seen) log = seen.ToArray();
				Assert.Contains(log, s => s.StartsWith("/quiz/quest/start") && s.EndsWith("-> 0"));
				Assert.Contains(log, s => s.StartsWith("/quiz/quiz_data/quiz_pack4") && s.EndsWith("-> 0"));
				Assert.Contains(log, s => s.StartsWith("/quiz/quest/result") && s.EndsWith("-> 0"));
				clPlayerInfo info = Singleton<BelratorGlobal>.Instance.PlayerInfo;
				Assert.True(info.Level > 1 || info.Exp > 0, output);   // the win's exp reached the player
			}
			finally
			{
				TestGame.Server.Log = null;
			}
		}

		[Fact]
		public void HiddenCardLeftOutOfAttackModeIsShownAgain()
		{
			int frame = -1;
			string output = PlayFirstQuest("card", () => {
				if (frame >= 0 || Application.loadedLevelName != "QuestScene") return;
				QuestScene scene = QuestScene.Instance;
				if (scene == null || scene.m_lua == null || scene.StepName != "GENRE_SELECT") return;
				clQGuiBattleCard card = scene.GetDeckUI().GetCard(0);
				card.Off();
				card.SetAttackEnable(false);
				card.In();
				frame = Time.frameCount;
			});
			Assert.True(frame >= 0, output);
			// the first card's icon is drawn again in the battle after it
			Assert.Contains(output.Split("== dump").Skip(1), d => d.Contains("scene QuestScene")
				&& int.Parse(Regex.Match(d, @"frame (\d+)").Groups[1].Value) > frame + 60 && d.Contains("exid=ch_ch 20,790"));
		}

		/// <summary>The first start's commands up to the first quest's battle (name, map, area, quest, party).</summary>
		internal static readonly string[] FirstQuest = { "frames 300", "tap btn_agree", "frames 120", "tap btn_tap", "frames 300", "tap 320 555",
			"frames 200", "tap namebase", "frames 5", "type Hero", "frames 5", "tap btn_decide", "wait MapScene 3000", "frames 150",
			"tap 100 200", "frames 60", "tap pop_ok", "frames 60", "tap 320 750", "frames 90", "tap 320 206", "frames 150",
			"tap 553 328", "frames 200", "tap 320 665", "wait QuestScene 600" };

		/// <summary>
		/// The first quest from a first start, played to the map; between the commands, during is called
		/// (it sees the live battle). Gives what the program printed.
		/// </summary>
		internal static string PlayFirstQuest(string name, Action during = null)
		{
			return Battle(Path.Combine(TestGame.Data, name + "-" + Guid.NewGuid().ToString("N")), q => true, during,
				FirstQuest.Concat(new[] { "tap 320 790", "frames 20", "tap 320 790", "frames 20", "tap 320 790", "frames 20", "tap 320 790",
					"frames 20", "tap 320 790", "frames 150" }).ToArray());
		}

		/// <summary>The right answer of each question of the server's quiz content.</summary>
		internal static Dictionary<string, string> Answers()
		{
			var answers = new Dictionary<string, string>();
			using (JsonDocument quiz = JsonDocument.Parse(File.ReadAllText(Path.Combine(TestGame.Root, "stubs", "GameServer", "Content", "quiz.json")),
				new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip }))
				foreach (JsonElement q in quiz.RootElement.GetProperty("Pack4").EnumerateArray())
					answers[q.GetProperty("Question").GetString()] = q.GetProperty("Answers")[q.GetProperty("AnswerNo").GetInt32() - 1].GetString();
			return answers;
		}

		/// <summary>
		/// Runs the program: the start commands, then the battle played from the screen, each question answered as
		/// right says (given the question: true right, false wrong); at a genre choice right(null) gives null to
		/// quit the program there. Between the commands, during is called. Ends on the map otherwise.
		/// </summary>
		internal static string Battle(string data, Func<string, bool?> right, Action during, params string[] commands)
		{
			Dictionary<string, string> answers = Answers();
			var start = new Queue<string>(commands);
			int turns = 0;
			bool dumped = false;
			return TestGame.Drive(data, printed => {
				if (during != null) during();
				if (start.Count > 0) return start.Dequeue();
				if (!dumped) { dumped = true; return turns++ < 250 ? "dump" : null; }
				dumped = false;
				string[] screen = printed.Substring(printed.LastIndexOf("== dump")).Split('\n');
				if (screen[0].Contains("scene MapScene")) return null;
				Match question = screen.Select(l => Regex.Match(l, "id=quiz_txt [^\"]*\"([^\"]*)")).FirstOrDefault(m => m.Success);
				// the question is written out letter by letter and may wrap: it is known once its start is unique
				string[] known = question == null || question.Groups[1].Value.Length < 12 ? new string[0]
					: answers.Keys.Where(k => k.StartsWith(question.Groups[1].Value)).ToArray();
				if (question == null && screen.Any(l => l.Contains("id=ctg_name")) && right(null) == null)
					return null;
				string tap;
				if (question != null)
				{
					bool? r = known.Length == 1 ? right(known[0]) : null;
					tap = r == null ? null : screen.FirstOrDefault(l => l.Contains("id=answer") && l.Contains("\"" + answers[known[0]] + "\"") == r.Value);
				}
				else if (screen.Any(l => l.Contains("id=talk_skip")))
					tap = screen.FirstOrDefault(l => l.Contains("[POPUP5]") && l.Contains("id=base ") && l.Contains("tap="));
				else
					tap = screen.LastOrDefault(l => (l.Contains("[POPUP") || l.Contains("[SYSTEM")) && Regex.IsMatch(l, @"id=\S*(btn|ok)") && l.Contains("tap="))
						?? screen.FirstOrDefault(l => l.Contains("id=ctg_name") && l.Contains("tap="));
				return tap == null ? "frames 30" : "tap " + Regex.Match(tap, @"tap=(\d+),(\d+)").Result("$1 $2");
			});
		}
	}
}
