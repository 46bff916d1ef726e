// Stand-in for the game's server: maps, areas and quests, a quest's start (party, waves, drops,
// ghosts) and result (exp, levels, rewards, progress), quiz packs, continue, login bonuses,
// tournament and events.
using System;
using System.Collections.Generic;
using System.Linq;
using static LandeLor.Server.Wire;

namespace LandeLor.Server
{
	public sealed partial class Game
	{
		// Map state 1 locked, 2 open. Area state 1 locked, 2 open, 3 cleared (every quest but key
		// quests cleared). Quest state as MapScene.QuestPanel.SetState reads it: 2 new (open, not
		// cleared), 3 cleared, 1 no mark (here: a key quest whose key time is out).
		public const long MapLocked = 1, MapOpen = 2;
		public const long AreaLocked = 1, AreaOpen = 2, AreaCleared = 3;
		public const long QuestOpen = 2, QuestCleared = 3, QuestClosed = 1;

		private IEnumerable<AreaDef> AreasInOrder() { return C.Maps.SelectMany(m => m.Areas); }

		private bool AreaIsCleared(User u, AreaDef a)
		{
			return a.Quests.Where(q => q.OpenKeyType == 0).All(q => u.Cleared.Contains(q.QuestId));
		}

		private bool AreaIsOpen(User u, AreaDef a)
		{
			AreaDef prev = null;
			foreach (AreaDef x in AreasInOrder()) {
				if (x == a) return prev == null || AreaIsCleared(u, prev);
				prev = x;
			}
			return false;
		}

		private long AreaState(User u, AreaDef a)
		{
			if (!AreaIsOpen(u, a)) return AreaLocked;
			return AreaIsCleared(u, a) ? AreaCleared : AreaOpen;
		}

		private bool MapIsOpen(User u, MapDef m) { return m.Areas.Count > 0 && AreaIsOpen(u, m.Areas[0]); }

		/// <summary>The quests of an area the player can see: those cleared or next in line, and key quests.</summary>
		private List<QuestDef> VisibleQuests(User u, AreaDef a)
		{
			List<QuestDef> r = new List<QuestDef>();
			if (!AreaIsOpen(u, a)) return r;
			bool nextShown = false;
			foreach (QuestDef q in a.Quests) {
				if (q.OpenKeyType != 0) { r.Add(q); continue; }
				if (u.Cleared.Contains(q.QuestId)) { r.Add(q); continue; }
				if (!nextShown) { r.Add(q); nextShown = true; }
			}
			return r;
		}

		private long QuestState(User u, QuestDef q, long now)
		{
			if (u.Cleared.Contains(q.QuestId)) return QuestCleared;
			if (q.OpenKeyType != 0 && KeyRemain(u, q, now) <= 0) return QuestClosed;
			return QuestOpen;
		}

		private long KeyRemain(User u, QuestDef q, long now)
		{
			return u.KeyOpenUntil.TryGetValue(q.QuestId, out long until) ? Math.Max(0, until - now) : 0;
		}

		private AreaDef AreaOf(QuestDef q) { return AreasInOrder().FirstOrDefault(a => a.Quests.Contains(q)); }

		/// <summary>Can the quest be played now? Map quests must be shown and not closed; special
		/// quests (tournament, events) always can.</summary>
		private bool CanPlay(User u, QuestDef q, long now)
		{
			AreaDef a = AreaOf(q);
			if (a == null) return true;
			return VisibleQuests(u, a).Contains(q) && QuestState(u, q, now) != QuestClosed;
		}

		private void RegisterQuest()
		{
			On("/quiz/quest/map", c => {
				User u = c.U;
				long mapId = c.A.Count > 0 ? c.L(0) : 0;
				MapDef home = C.Maps.LastOrDefault(m => MapIsOpen(u, m)) ?? C.Maps.FirstOrDefault();
				MapDef map = C.Maps.FirstOrDefault(m => m.MapId == mapId) ?? home;
				Rec maps = List(C.Maps, m => R(m.MapId, m.Name, MapIsOpen(u, m) ? MapOpen : MapLocked));
				Rec areas = List(map?.Areas ?? new List<AreaDef>(), a => R(a.AreaId, a.Name, AreaState(u, a)));
				long events = C.Settings.Events.Count(e => e.EndTime > c.Now);
				// The tournament's quest (0 = none): the entry starts the race with it.
				long tournament = C.Settings.Tournament.QuestId;
				Rec daily = new Rec(), accum = new Rec();
				LoginBonus(u, c.Now, daily, accum);
				CheckAchievements(u, c.Now);
				Rec achieved = List(u.NewAchievements, x => (object)x);
				u.NewAchievements.Clear();
				Rec banners = List(C.Settings.Banners.Where(b => b.EndTime > c.Now).ToList(),
					b => R(b.TextureId, b.Type, b.SubId, b.StartTime, b.EndTime, b.DispOrder));
				return R(maps, home?.MapId ?? 0, areas, events, tournament, banners, new Rec(), LivePresents(u, c.Now).Count,
					Math.Max(0, u.DailyIndex), u.Loop, daily, u.LoginDays, accum, achieved, UnreadInfo(u), C.Settings.InformationPageNumber);
			});

			On("/quiz/quest/show", c => {
				User u = c.U;
				AreaDef a = C.Maps.Where(m => m.MapId == c.L(0)).SelectMany(m => m.Areas).FirstOrDefault(x => x.AreaId == c.L(1))
					?? AreasInOrder().FirstOrDefault(x => x.AreaId == c.L(1));
				// Area 0 is the event list (the map's event button): the quests of the events still running.
				List<QuestDef> qs = a != null ? VisibleQuests(u, a) : c.L(1) != 0 ? new List<QuestDef>()
					: C.Settings.Events.Where(e => e.EndTime > c.Now).Select(e => C.Quest(e.QuestId)).Where(q => q != null).ToList();
				Rec list = new Rec();
				for (int i = 0; i < qs.Count; i++) {
					QuestDef q = qs[i];
					list.Add(R(i + 1, q.QuestId, q.QuestType, q.EventType, q.Name, q.Text, q.UseMP, QuestState(u, q, c.Now),
						KeyRemain(u, q, c.Now), q.OpenKeyType));
				}
				return R(list);
			});

			// A key opens a key quest for KeyOpenSeconds (key type 1 or 2).
			On("/quiz/quest/key_use", c => {
				User u = c.U;
				QuestDef q = C.Quest(c.L(0));
				if (q == null || q.OpenKeyType < 1 || q.OpenKeyType > 2) throw new ServerError(Code.RequestIllegal);
				AreaDef area = AreaOf(q);
				if (area != null && !AreaIsOpen(u, area)) throw new ServerError(Code.RequestIllegal, "area not open");
				long remain = KeyRemain(u, q, c.Now);
				if (remain <= 0) {
					int k = (int)q.OpenKeyType - 1;
					if (u.Keys[k] <= 0) throw new ServerError(Code.NoGem, "no key");
					u.Keys[k]--;
					u.KeyOpenUntil[q.QuestId] = c.Now + C.Settings.KeyOpenSeconds;
					remain = C.Settings.KeyOpenSeconds;
				}
				return R(remain);
			});

			// Request: QuestId, QuestType, EventId, PartyNo, HelperUniqueId, HelperUserId, HelperFollowKind.
			On("/quiz/quest/start", c => {
				User u = c.U;
				QuestDef q = C.Quest(c.L(0));
				if (q == null || !CanPlay(u, q, c.Now)) throw new ServerError(Code.RequestIllegal, "quest not open");
				Party party = u.Parties.FirstOrDefault(p => p.No == c.L(3)) ?? u.Parties.FirstOrDefault(p => p.Slots.Count > 0);
				if (party == null || !party.Slots.Any(s => s.SupNo == 0)) throw new ServerError(Code.PartyNoCost, "empty party");
				if (PartyCost(u, party) > u.CostMax) throw new ServerError(Code.PartyNoCost);
				// An endless run in play goes on: the battle asks for its next round (the last one won), free of MP.
				PendingQuest run = u.Quest != null && u.Quest.QuestId == q.QuestId && EndlessOf(q) != null ? u.Quest : null;
				long cost = run != null ? 0 : q.QuestId == C.Settings.Tournament.QuestId && C.Settings.Tournament.Cost > 0 ? C.Settings.Tournament.Cost : q.UseMP;
				if (Mp(u, c.Now) < cost) throw new ServerError(Code.ClientStamina);
				SetMp(u, c.Now, u.Mp - cost);

				Rec members = new Rec();
				foreach (PartySlot main in party.Slots.Where(s => s.SupNo == 0).OrderBy(s => s.Pos)) {
					MonsterRec m = Own(u, main.UniqueId);
					if (m == null) continue;
					long sup1 = SupportMonster(u, party, main.Pos, 1), sup2 = SupportMonster(u, party, main.Pos, 2);
					members.Add(R(main.Pos, m.MonsterId, m.Level, Hp(m), Atk(m), sup1, sup2));
				}
				User helper = c.L(5) > 0 ? FindUser(c.L(5)) : null;
				MonsterRec hm = helper == null ? null : Own(helper, c.L(4));
				if (hm != null) members.Add(R(5L, hm.MonsterId, hm.Level, Hp(hm), Atk(hm), 0L, 0L));

				List<WaveDef> plan = PlayWaves(q, run == null ? 0 : run.Round + 1);
				PendingQuest pq = new PendingQuest { QuestId = q.QuestId, QuestType = c.L(1), EventType = c.L(2), Started = run?.Started ?? c.Now,
					Waves = plan.Count, HelperUserId = helper?.UserId ?? 0, Round = run == null ? 0 : run.Round + 1,
					WavesBefore = run == null ? 0 : run.WavesBefore + run.Waves };
				if (run != null) pq.Drops.AddRange(run.Drops);
				Rec waves = new Rec();
				foreach (WaveDef w in plan) {
					List<Reward> drops = new List<Reward>();
					Rec enemies = new Rec();
					foreach (EnemyDef e in w.Enemies) {
						Reward drop = null;
						if (e.Drop != null && rnd.Next(100) < e.Drop.Rate) drop = new Reward { Kind = e.Drop.Kind, Id = e.Drop.Id, Num = e.Drop.Num };
						if (drop != null) drops.Add(drop);
						enemies.Add(R(e.Id, e.HP, e.Atk, e.AtkArea, e.Target, e.Act1, e.Act2, e.Skill, e.Skill1, e.Skill2,
							drop?.Id ?? 0, drop?.Num ?? 0, drop?.Kind ?? 0));
					}
					if (w.Type == 2) drops.AddRange(w.Treasures);
					pq.Drops.Add(drops);
					waves.Add(R(w.Type, w.Boss, enemies, Rewards2(w.Treasures), w.StoryId));
				}
				u.Quest = pq;

				MonsterRec lead = Leader(u);
				Rec ghosts = R(R(u.Name, u.Level, u.Comment, lead?.MonsterId ?? 0, lead?.Level ?? 0, ""));
				foreach (Ghost g in S.Ghosts.Where(g => g.QuestId == q.QuestId && g.UserId != u.UserId).OrderByDescending(g => g.Time).Take(3)) {
					User gu = FindUser(g.UserId);
					MonsterRec gl = gu == null ? null : Leader(gu);
					ghosts.Add(R(gu?.Name ?? "", gu?.Level ?? 1, gu?.Comment ?? "", gl?.MonsterId ?? 0, gl?.Level ?? 0, g.Data));
				}
				return R(q.Battlefield, members, waves, ghosts);
			});

			On("/quiz/quest/result", c => QuestResult(c));

			On("/quiz/quiz_data/quiz_pack4", c => {
				List<QuizDef> pack = C.Quiz.Pack4.OrderBy(x => rnd.Next()).Take((int)C.Settings.QuizPackSize).ToList();
				return R(List(pack, x => R(x.Id, x.CategoryId, x.Question, Ans(x, 0), Ans(x, 1), Ans(x, 2), Ans(x, 3), x.AnswerNo,
					AnsRate(x.Id), x.ColorNum)));
			});

			On("/quiz/quiz_data/quiz_pack2", c => {
				List<QuizDef> pack = C.Quiz.Pack2.OrderBy(x => rnd.Next()).Take((int)C.Settings.QuizPackSize).ToList();
				return R(List(pack, x => R(x.Id, x.CategoryId, x.Question, x.AnswerNo)));
			});

			// Continue a lost battle of the quest in play, for gems.
			On("/quiz/shop/continue", c => {
				if (c.U.Quest == null) throw new ServerError(Code.RequestIllegal, "no quest in play");
				if (!SpendGems(c.U, C.Settings.ContinueGems)) throw new ServerError(Code.NoGem);
				return R();
			});

			On("/quiz/tournament/show", c => {
				User u = c.U;
				TournamentDef t = C.Settings.Tournament;
				TournamentRank r = t.Ranks.FirstOrDefault(x => x.Rank == u.TourRank) ?? t.Ranks.FirstOrDefault() ?? new TournamentRank { Rank = u.TourRank };
				return R(r.Rank, r.Name, u.TourPoint, r.NeedPoint, Items(r.Rewards1), Items(r.Rewards2), Items(r.Rewards3), t.Cost,
					u.NumWin1, u.NumWin2, u.NumWin3);
			});

			On("/quiz/event/subjugation_show", c => EventShow(c.U, EventFor("subjugation", c.L(0)), c.L(0), c.Now));
			On("/quiz/event/magician_tour_show", c => {
				EventDef e = EventFor("sagelympics", 0);
				return EventShow(c.U, e, e?.QuestId ?? 0, c.Now);
			});

			On("/quiz/event/inf_dngn_show", c => {
				User u = c.U;
				long qid = c.L(0);
				EventDef e = EventFor("endless", qid);
				long best = u.BestWave.TryGetValue(qid, out long b) ? b : 0;
				return R(e == null ? 0 : Math.Max(0, e.EndTime - c.Now), best, e?.TextureId ?? 0, Order(u, qid, true, true), Order(u, qid, false, true),
					List(e?.ClearRewards ?? new List<CountReward>(), x => R(x.Count, Items(x.Items))),
					OrderRewards(e?.DailyRewards), OrderRewards(e?.AllRewards));
			});

			// RankingType 1 today, 2 overall (the client's list kinds count from 1); Order = the first place wanted (1-based).
			On("/quiz/event/subjugation_rank", c => RankPage(c.L(0), c.L(1), c.L(2)));
			On("/quiz/event/magician_tour_rank", c => RankPage(c.L(0), c.L(1), c.L(2)));

			// Events that are over, with the player's final place.
			On("/quiz/event/subjugation_rank_past", c => {
				List<EventDef> past = C.Settings.Events.Where(e => e.EndTime != 0 && e.EndTime <= c.Now).OrderByDescending(e => e.EndTime).ToList();
				int size = (int)Math.Max(1, C.Settings.PageSize);
				long pages = (past.Count + size - 1) / size;
				List<EventDef> page = past.Skip((int)Math.Max(0, c.L(0) - 1) * size).Take(size).ToList();
				return R(pages, List(page, e => R(C.Quest(e.QuestId)?.Name ?? "", e.TextureId, Day(e.EndTime), Order(c.U, e.QuestId, false, false),
					c.U.ClearCounts.TryGetValue(e.QuestId, out long n) ? n : 0)));
			});
		}

		private EventDef EndlessOf(QuestDef q) { return C.Settings.Events.FirstOrDefault(e => e.Kind == "endless" && e.QuestId == q.QuestId); }

		/// <summary>The waves of one play. An endless dungeon's run goes round its quest's waves, a round each
		/// quest/start, its enemies half again as strong (HP and attack) each round after the first.</summary>
		private List<WaveDef> PlayWaves(QuestDef q, long round)
		{
			if (round == 0) return q.Waves;
			long pct = 100 + 50 * round;
			return q.Waves.Select(w => new WaveDef { Type = w.Type, Boss = w.Boss, StoryId = w.StoryId, Treasures = w.Treasures,
				Enemies = w.Enemies.Select(e => new EnemyDef { Id = e.Id, HP = e.HP * pct / 100, Atk = e.Atk * pct / 100, AtkArea = e.AtkArea,
					Target = e.Target, Act1 = e.Act1, Act2 = e.Act2, Skill = e.Skill, Skill1 = e.Skill1, Skill2 = e.Skill2, Drop = e.Drop }).ToList() }).ToList();
		}

		private static string Ans(QuizDef q, int i) { return i < q.Answers.Count ? q.Answers[i] : ""; }

		/// <summary>Percent of all answers to this question that were right (50 before any answer).</summary>
		private long AnsRate(long id)
		{
			return S.QuizStats.TryGetValue(id, out long[] s) && s[0] > 0 ? s[1] * 100 / s[0] : 50;
		}

		/// <summary>Treasure records as QuestStart reads them: {Id, Num, Kind}.</summary>
		private static Rec Rewards2(IEnumerable<Reward> rs) { return List(rs, r => R(r.Id, r.Num, r.Kind)); }

		/// <summary>Reward items as the tournament and event lists read them: {ItemType, ItemId, ItemNum}.</summary>
		private static Rec Items(IEnumerable<Reward> rs) { return List(rs ?? new List<Reward>(), r => R(r.Kind, r.Id, r.Num)); }

		private static Rec OrderRewards(IEnumerable<OrderReward> rs)
		{
			return List(rs ?? new List<OrderReward>(), x => R(x.StartOrder, x.EndOrder, Items(x.Items)));
		}

		private long SupportMonster(User u, Party p, long pos, long supNo)
		{
			PartySlot s = p.Slots.FirstOrDefault(x => x.Pos == pos && x.SupNo == supNo);
			MonsterRec m = s == null ? null : Own(u, s.UniqueId);
			return m?.MonsterId ?? 0;
		}

		private Rec QuestResult(Ctx c)
		{
			User u = c.U;
			long questId = c.L(0), resultBit = c.L(3);
			// Quiz answers: per question over all users, per category for the player's profile.
			foreach (int idx in new[] { 6, 7 }) {
				foreach (object o in c.Arr(idx)) {
					List<object> a = o as List<object>;
					if (a == null) continue;
					long id = Wire.L(a, 0), cat = Wire.L(a, 1), ok = Wire.L(a, 2) != 0 ? 1 : 0;
					if (!S.QuizStats.TryGetValue(id, out long[] qs)) S.QuizStats[id] = qs = new long[2];
					qs[0]++; qs[1] += ok;
					if (!u.CategoryStats.TryGetValue(cat, out long[] cs)) u.CategoryStats[cat] = cs = new long[2];
					cs[0]++; cs[1] += ok;
				}
			}
			PendingQuest pq = u.Quest != null && u.Quest.QuestId == questId ? u.Quest : null;
			u.Quest = null;
			QuestDef q = C.Quest(questId);
			long waves = pq?.Waves ?? 0;
			// The result's bits are the waves of the last round; an endless run's earlier rounds were won.
			long won = pq?.WavesBefore ?? 0;
			for (int i = 0; i < waves; i++) if ((resultBit & (1L << i)) != 0) won++;
			// An endless run is not cleared: it goes on round after round until a fall or a retire.
			bool clear = pq != null && q != null && waves > 0 && (resultBit & (1L << (int)(waves - 1))) != 0 && EndlessOf(q) == null;

			List<Reward> clearRewards = new List<Reward>(), rankup = new List<Reward>();
			long exp = 0, mpUp = 0, deckUp = 0, followUp = 0;
			List<ExpStep> steps;
			Rec suppression = new Rec();
			if (u.DailyClearsDay != Day(c.Now)) { u.DailyClears.Clear(); u.DailyBestWave.Clear(); u.DailyClearsDay = Day(c.Now); }
			if (pq != null && q != null && won > 0) {
				long best = u.BestWave.TryGetValue(questId, out long b) ? b : 0;
				if (won > best) u.BestWave[questId] = won;
				if (won > (u.DailyBestWave.TryGetValue(questId, out long db) ? db : 0)) u.DailyBestWave[questId] = won;
				// The endless dungeon's wave rewards: each wave count reached for the first time.
				EventDef inf = EndlessOf(q);
				if (inf != null) clearRewards.AddRange(inf.ClearRewards.Where(x => x.Count > best && x.Count <= won).SelectMany(x => x.Items));
			}
			if (clear) {
				bool first = !u.Cleared.Contains(questId);
				if (first) u.Cleared.Add(questId);
				if (first) clearRewards.AddRange(q.FirstClearReward);
				clearRewards.AddRange(q.ClearReward);
				if (q.Coin > 0) clearRewards.Add(new Reward { Kind = 3, Id = 3, Num = q.Coin });
				for (int i = 0; i < pq.Drops.Count; i++) {
					if ((resultBit & (1L << i)) == 0) continue;
					foreach (Reward r in pq.Drops[i]) Grant(u, r, q.Name, c.Now);
				}
				u.ClearCounts[questId] = (u.ClearCounts.TryGetValue(questId, out long n) ? n : 0) + 1;
				u.DailyClears[questId] = (u.DailyClears.TryGetValue(questId, out long d) ? d : 0) + 1;
				exp = q.Exp;
				if (pq.HelperUserId != 0) {
					User h = FindUser(pq.HelperUserId);
					if (h != null) h.FriendPoints += 10;
					u.FriendPoints += 10;
				}
				// The clear-count rewards of an event: the bounty's go with its own record, the others with the quest's.
				EventDef ev = C.Settings.Events.FirstOrDefault(e => e.QuestId == questId && e.Kind != "endless");
				if (ev != null) {
					long count = u.ClearCounts[questId];
					List<Reward> got = ev.ClearRewards.Where(x => x.Count == count).SelectMany(x => x.Items).ToList();
					if (ev.Kind != "subjugation") clearRewards.AddRange(got);
					else {
						foreach (Reward r in got) Grant(u, r, "Event", c.Now);
						// A new record: an overall place better than the best the player held before.
						long all = Order(u, questId, false, false);
						long bestPlace = u.BestOrder.TryGetValue(questId, out long bp) ? bp : 0;
						bool record = bestPlace == 0 || all < bestPlace;
						if (record) u.BestOrder[questId] = all;
						suppression.AddRange(R(count, Rewards(got), record ? 1L : 0L, Order(u, questId, true, false), all,
							Math.Max(0, ev.EndTime - c.Now)));
					}
				}
			}
			// An endless run ends with a fall or a retire: the drops of the waves won in all its rounds go with it.
			if (pq != null && q != null && EndlessOf(q) != null) {
				for (int i = 0; i < pq.Drops.Count; i++) {
					if (i < pq.WavesBefore || (resultBit & (1L << (int)(i - pq.WavesBefore))) != 0) clearRewards.AddRange(pq.Drops[i]);
				}
			}
			// A race ends with a place, won or lost; the prize of the place is paid with it.
			if (pq != null && questId == C.Settings.Tournament.QuestId) clearRewards.AddRange(TournamentPoints(u, c));
			foreach (Reward r in clearRewards) Grant(u, r, q?.Name ?? "", c.Now);
			steps = AddPlayerExp(u, exp, c.Now, out mpUp, out deckUp, out followUp, rankup);
			// Ghost data (tournament): the newest finished race per user and quest is kept for others' races.
			foreach (object o in c.Arr(8)) {
				List<object> g = o as List<object>;
				if (g == null || !clear) continue;
				S.Ghosts.RemoveAll(x => x.UserId == u.UserId && x.QuestId == questId);
				S.Ghosts.Add(new Ghost { UserId = u.UserId, QuestId = questId, Rank = Wire.L(g, 0), Data = Wire.S(g, 1), Time = c.Now });
			}
			CheckAchievements(u, c.Now);
			return R(exp, List(steps, s => R(s.Lv, s.Before, s.After, s.Need)), mpUp, deckUp, followUp,
				Rewards(clearRewards), Rewards(rankup), suppression);
		}

		/// <summary>Tournament points by the place in the race (ghost rank 1..4, 0 none); enough points move up a rank.
		/// Gives the prize of the place in the rank the race was run in.</summary>
		private List<Reward> TournamentPoints(User u, Ctx c)
		{
			TournamentDef t = C.Settings.Tournament;
			List<object> g = c.Arr(8).FirstOrDefault() as List<object>;
			long place = g == null ? 0 : Wire.L(g, 0);
			if (place < 1) return new List<Reward>();
			if (place <= t.RankPoints.Count) u.TourPoint += t.RankPoints[(int)place - 1];
			if (place == 1) u.NumWin1++; else if (place == 2) u.NumWin2++; else if (place == 3) u.NumWin3++;
			TournamentRank r = t.Ranks.FirstOrDefault(x => x.Rank == u.TourRank);
			List<Reward> prize = r == null ? new List<Reward>() : place == 1 ? r.Rewards1 : place == 2 ? r.Rewards2 : place == 3 ? r.Rewards3 : new List<Reward>();
			if (r != null && r.NeedPoint > 0 && u.TourPoint >= r.NeedPoint && t.Ranks.Any(x => x.Rank == u.TourRank + 1)) {
				u.TourPoint -= r.NeedPoint;
				u.TourRank++;
			}
			return prize;
		}

		// ------------------------------------------------------------------ login bonus

		/// <summary>On the first map request of a UTC day: the next daily bonus (a week of seven, then
		/// again), accumulated-days bonuses and the daily free friend summon. The bonuses go to the
		/// present box; the lists say what was given (empty on later requests that day).</summary>
		private void LoginBonus(User u, long now, Rec daily, Rec accum)
		{
			long today = Day(now);
			if (u.LastLoginDay == today) return;
			u.LastLoginDay = today;
			u.LoginDays++;
			u.FreeFriendGachaNum = Math.Max(u.FreeFriendGachaNum, C.Settings.FreeFriendGachaPerDay);
			List<Reward> week = C.LoginBonus.Daily;
			if (week.Count >= 7) {
				u.DailyIndex++;
				if (u.DailyIndex >= 7) { u.DailyIndex = 0; u.Loop++; }
				Reward r = week[(int)u.DailyIndex];
				AddPresent(u, r, "Login bonus", now);
				foreach (Reward d in week.Take(7)) daily.Add(R(R(d.Kind, d.Id, d.Num)));
			}
			foreach (AccumBonus a in C.LoginBonus.Accumulation.Where(a => a.Times == u.LoginDays)) {
				AddPresent(u, new Reward { Kind = a.Kind, Id = a.Id, Num = a.Num }, "Login bonus", now);
				accum.Add(R(a.Kind, a.Id, a.Num));
			}
		}

		// ------------------------------------------------------------------ events

		private EventDef EventFor(string kind, long questId)
		{
			return C.Settings.Events.FirstOrDefault(e => e.Kind == kind && (questId == 0 || e.QuestId == questId));
		}

		private Rec EventShow(User u, EventDef e, long qid, long now)
		{
			long count = u.ClearCounts.TryGetValue(qid, out long n) ? n : 0;
			long all = Order(u, qid, false, false);
			return R(e == null ? 0 : Math.Max(0, e.EndTime - now), count, e?.EnemyRank ?? 0, e?.TextureId ?? 0, all,
				Order(u, qid, true, false), all,
				List(e?.ClearRewards ?? new List<CountReward>(), x => R(x.Count, Items(x.Items))),
				OrderRewards(e?.DailyRewards), OrderRewards(e?.AllRewards));
		}

		/// <summary>Players with a score on the quest, best first: clears (today or overall), or best waves.</summary>
		private List<KeyValuePair<User, long>> Ranking(long qid, bool today, bool waves)
		{
			long day = Day(UnixNow());
			return S.Users.Where(x => !x.Sample)
				.Select(x => new KeyValuePair<User, long>(x,
					waves ? (today ? (x.DailyClearsDay == day && x.DailyBestWave.TryGetValue(qid, out long dw) ? dw : 0)
						: x.BestWave.TryGetValue(qid, out long w) ? w : 0)
					: today ? (x.DailyClearsDay == day && x.DailyClears.TryGetValue(qid, out long d) ? d : 0)
					: (x.ClearCounts.TryGetValue(qid, out long a) ? a : 0)))
				.Where(p => p.Value > 0)
				.OrderByDescending(p => p.Value).ThenBy(p => p.Key.UserId).ToList();
		}

		/// <summary>The player's place (1-based), 0 without a score.</summary>
		private long Order(User u, long qid, bool today, bool waves)
		{
			return Ranking(qid, today, waves).FindIndex(p => p.Key == u) + 1;
		}

		private Rec RankPage(long qid, long type, long order)
		{
			List<KeyValuePair<User, long>> all = Ranking(qid, type <= 1, C.Settings.Events.Any(e => e.QuestId == qid && e.Kind == "endless"));
			int from = (int)Math.Max(0, order - 1);
			Rec list = new Rec();
			for (int i = from; i < all.Count && i < from + C.Settings.PageSize; i++) {
				User x = all[i].Key;
				list.Add(R(i + 1, all[i].Value, x.UserId, x.Name, x.Level, Leader(x)?.MonsterId ?? 0));
			}
			return R(all.Count, list);
		}
	}
}
