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
	/// Job 2: a quest left in its second wave (the program quit in the battle) is offered again on the next
	/// start; chosen, its battle goes on at that wave with the HP it had, and is won from there.
	/// </summary>
	public class ResumeJobTests
	{
		[Fact]
		public void Job2QuestQuitInWaveTwoResumesThere()
		{
			var answers = new Dictionary<string, string>();
			using (JsonDocument quiz = JsonDocument.Parse(File.ReadAllText(Path.Combine(TestGame.Root, "stubs", "GameServer", "Content", "quiz.json")),
				new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip }))
				foreach (JsonElement q in quiz.RootElement.GetProperty("Pack4").EnumerateArray())
					answers[q.GetProperty("Question").GetString()] = q.GetProperty("Answers")[q.GetProperty("AnswerNo").GetInt32() - 1].GetString();
			string data = Path.Combine(TestGame.Data, "resume-" + Guid.NewGuid().ToString("N"));
			var seen = new List<string>();
			TestGame.Server.Log = s => { lock (seen) seen.Add(s); };
			try
			{
				// first start: the story of wave 1 talked through, two questions of wave 2 answered wrong, the
				// program quit at the next genre choice
				var wrong = new HashSet<string>();
				string output = Battle(data, answers, q => {
					if (q != null) { wrong.Add(q); return false; }
					return wrong.Count < 2 ? false : (bool?)null;
				},
					"frames 300", "tap btn_agree", "frames 120", "tap btn_tap", "frames 300", "tap 320 555", "frames 200", "tap namebase", "frames 5",
					"type Hero", "frames 5", "tap btn_decide", "wait MapScene 3000", "frames 150", "tap 100 200", "frames 60", "tap pop_ok", "frames 60",
					"tap 320 750", "frames 90", "tap 320 206", "frames 150", "tap 553 328", "frames 200", "tap 320 665", "wait QuestScene 600");
				QuestScene quest = QuestScene.Instance;
				Assert.True(wrong.Count == 2 && quest.WaveIndex == 1, output);
				int[] hp = Enumerable.Range(0, quest.GetNumPartyMembers()).Select(i => quest.GetPartyMember(i).HP).ToArray();
				Assert.Contains(Enumerable.Range(0, hp.Length), i => hp[i] < quest.GetPartyMember(i).HPMAX);

				// started again: the map asks, yes; the battle is at wave 2 with those HP, then won
				lock (seen) seen.Clear();
				int[] resumed = null;
				int wave = -1;
				output = Battle(data, answers, q => {
					if (q == null && resumed == null) {
						resumed = Enumerable.Range(0, QuestScene.Instance.GetNumPartyMembers()).Select(i => QuestScene.Instance.GetPartyMember(i).HP).ToArray();
						wave = QuestScene.Instance.WaveIndex;
					}
					return true;
				}, "frames 150", "tap btn_tap", "wait MapScene 600", "frames 200", "dump", "tap pop_yes", "wait QuestScene 600");
				Assert.Contains("\"The quest \"The first question\" was left unfinished last time.", output);
				Assert.Equal(1, wave);
				Assert.Equal(hp, resumed);
				Assert.True(Application.loadedLevelName == "MapScene", output);
				string[] log;
				lock (seen) log = seen.ToArray();
				Assert.DoesNotContain(log, s => s.StartsWith("/quiz/quest/start"));
				Assert.Contains(log, s => s.StartsWith("/quiz/quest/result") && s.EndsWith("-> 0"));
				clPlayerInfo info = Singleton<BelratorGlobal>.Instance.PlayerInfo;
				Assert.True(info.Level > 1 || info.Exp > 0, output);   // the win's exp reached the player
			}
			finally
			{
				TestGame.Server.Log = null;
			}
		}

		/// <summary>
		/// Runs the program: the start commands, then the battle played from the screen, each question answered as
		/// right says (given the question: true right, false wrong); at a genre choice right(null) gives null to
		/// quit the program there. Ends on the map otherwise.
		/// </summary>
		static string Battle(string data, Dictionary<string, string> answers, Func<string, bool?> right, params string[] commands)
		{
			var start = new Queue<string>(commands);
			int turns = 0;
			bool dumped = false;
			return TestGame.Drive(data, printed => {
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
