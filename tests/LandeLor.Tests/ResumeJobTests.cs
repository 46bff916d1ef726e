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
	/// A quest left in its second wave (the program quit in the battle) is offered again on the next
	/// start; chosen, its battle goes on at that wave with the HP it had, and is won from there.
	/// </summary>
	public class ResumeJobTests
	{
		[Fact]
		public void QuestQuitInWaveTwoResumesThere()
		{
			string data = Path.Combine(TestGame.Data, "resume-" + Guid.NewGuid().ToString("N"));
			var seen = new List<string>();
			TestGame.Server.Log = s => { lock (seen) seen.Add(s); };
			try
			{
				// first start: the story of wave 1 talked through, two questions of wave 2 answered wrong, the
				// program quit at the next genre choice
				var wrong = new HashSet<string>();
				string output = BattleJobTests.Battle(data, q => {
					if (q != null) { wrong.Add(q); return false; }
					return wrong.Count < 2 ? false : (bool?)null;
				}, null, BattleJobTests.FirstQuest);
				QuestScene quest = QuestScene.Instance;
				Assert.True(wrong.Count == 2 && quest.WaveIndex == 1, output);
				int[] hp = Enumerable.Range(0, quest.GetNumPartyMembers()).Select(i => quest.GetPartyMember(i).HP).ToArray();
				Assert.Contains(Enumerable.Range(0, hp.Length), i => hp[i] < quest.GetPartyMember(i).HPMAX);

				// started again: the map asks, yes; the battle is at wave 2 with those HP, then won
				lock (seen) seen.Clear();
				int[] resumed = null;
				int wave = -1;
				output = BattleJobTests.Battle(data, q => {
					if (q == null && resumed == null) {
						resumed = Enumerable.Range(0, QuestScene.Instance.GetNumPartyMembers()).Select(i => QuestScene.Instance.GetPartyMember(i).HP).ToArray();
						wave = QuestScene.Instance.WaveIndex;
					}
					return true;
				}, null, "frames 150", "tap btn_tap", "wait MapScene 600", "frames 200", "dump", "tap pop_yes", "wait QuestScene 600");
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
	}
}
