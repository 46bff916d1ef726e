// Stand-in for the game's server: the monster box (lists, detail, favourites, book, power-up,
// evolution, sale) and the parties (edit, auto, quest party and helper choice).
using System;
using System.Collections.Generic;
using System.Linq;
using static LandeLor.Server.Wire;

namespace LandeLor.Server
{
	public sealed partial class Game
	{
		/// <summary>
		/// The box filtered and sorted as the list screens ask. Select holds element numbers (1 fire,
		/// 2 water, 3 wood, 8 or 4 no element; empty = all). Sort: 0 newest, 1 level high, 2 level low,
		/// 3 rarity high, 4 rarity low, 5 cost high, 6 cost low, 7 HP, 8 attack.
		/// </summary>
		private List<MonsterRec> Sorted(User u, List<long> select, long sort, Func<MonsterRec, bool> keep = null)
		{
			IEnumerable<MonsterRec> q = u.Box.Where(m => {
				MonsterDef d = C.Monster(m.MonsterId);
				if (d == null || (keep != null && !keep(m))) return false;
				if (select == null || select.Count == 0) return true;
				return select.Contains(d.Element) || (d.Element == 8 && select.Contains(4)) || (d.Element == 4 && select.Contains(8));
			});
			Func<MonsterRec, MonsterDef> D = m => C.Monster(m.MonsterId);
			IOrderedEnumerable<MonsterRec> o;
			switch (sort) {
			case 1: o = q.OrderByDescending(m => m.Level); break;
			case 2: o = q.OrderBy(m => m.Level); break;
			case 3: o = q.OrderByDescending(m => D(m).Rarity); break;
			case 4: o = q.OrderBy(m => D(m).Rarity); break;
			case 5: o = q.OrderByDescending(m => D(m).Cost); break;
			case 6: o = q.OrderBy(m => D(m).Cost); break;
			case 7: o = q.OrderByDescending(m => Hp(m)); break;
			case 8: o = q.OrderByDescending(m => Atk(m)); break;
			default: o = q.OrderByDescending(m => m.UniqueId); break;
			}
			return o.ThenByDescending(m => m.UniqueId).ToList();
		}

		/// <summary>The "more" pages: GetDir 0 the page from position Base on (the count the client already holds).</summary>
		private List<MonsterRec> MorePage(List<MonsterRec> all, long dir, long basePos)
		{
			int size = (int)Math.Max(1, C.Settings.PageSize);
			int b = (int)Math.Max(0, Math.Min(basePos, all.Count));
			if (dir == 1) { int s = Math.Max(0, b - size); return all.GetRange(s, b - s); }
			return all.Skip(b).Take(size).ToList();
		}

		private List<MonsterRec> FirstPage(List<MonsterRec> all) { return all.Take((int)Math.Max(1, C.Settings.PageSize)).ToList(); }

		private long ToMaxExp(MonsterRec m)
		{
			MonsterDef d = C.Monster(m.MonsterId);
			if (d == null) return 0;
			long sum = 0;
			for (long lv = m.Level; lv < d.MaxLv; lv++) sum += C.MonsterNeed(d, lv);
			return Math.Max(0, sum - m.Exp);
		}

		private long ToNextExp(MonsterRec m)
		{
			MonsterDef d = C.Monster(m.MonsterId);
			return d == null ? 0 : Math.Max(0, C.MonsterNeed(d, m.Level) - m.Exp);
		}

		private long InParty(User u, MonsterRec m) { return InAnyParty(u, m.UniqueId) ? 1 : 0; }

		/// <summary>{UniqueId, MonsterId, Level, Exp, Favorite, InParty, Hp, Atk, ToNextExp, ToMaxExp}</summary>
		private Rec EnhanceRec(User u, MonsterRec m)
		{
			return R(m.UniqueId, m.MonsterId, m.Level, m.Exp, m.Favorite, InParty(u, m), Hp(m), Atk(m), ToNextExp(m), ToMaxExp(m));
		}

		/// <summary>{UniqueId, MonsterId, Level, Favorite, Hp, Atk}</summary>
		private Rec ShortRec(MonsterRec m) { return R(m.UniqueId, m.MonsterId, m.Level, m.Favorite, Hp(m), Atk(m)); }

		/// <summary>{UniqueId, MonsterId, Level, Favorite, InParty, Hp, Atk}</summary>
		private Rec SellRec(User u, MonsterRec m) { return R(m.UniqueId, m.MonsterId, m.Level, m.Favorite, InParty(u, m), Hp(m), Atk(m)); }

		/// <summary>{UniqueId, MonsterId, MonsterLevel, Favorite, InPatyNo, Hp, Atk}</summary>
		private Rec MyHelperRec(User u, MonsterRec m)
		{
			Party p = u.Parties.FirstOrDefault(x => x.Slots.Any(s => s.UniqueId == m.UniqueId));
			return R(m.UniqueId, m.MonsterId, m.Level, m.Favorite, p?.No ?? 0, Hp(m), Atk(m));
		}

		private bool CanEvolve(MonsterRec m) { MonsterDef d = C.Monster(m.MonsterId); return d != null && d.EvolveTo != 0 && C.Monster(d.EvolveTo) != null; }

		private long PartyCost(User u, Party p)
		{
			return p.Slots.Sum(s => { MonsterRec m = Own(u, s.UniqueId); return m == null ? 0 : C.Monster(m.MonsterId)?.Cost ?? 0; });
		}

		private void RegisterMonster()
		{
			// ---------------------------------------------------------- party
			On("/quiz/party/form_list", c => {
				User u = c.U;
				return R(u.CostMax, List(u.Parties, p => R(p.No, List(p.Slots.OrderBy(s => s.Pos).ThenBy(s => s.SupNo), s => {
					MonsterRec m = Own(u, s.UniqueId);
					return (object)R(s.Pos, s.SupNo, s.UniqueId, m?.MonsterId ?? 0, m?.Level ?? 0, m?.Favorite ?? 0, m == null ? 0 : Hp(m), m == null ? 0 : Atk(m));
				}))));
			});

			// Request: No, [[Pos, SupNo, UniqueId], ...] (the filled slots).
			On("/quiz/party/save", c => {
				User u = c.U;
				Party p = u.Parties.FirstOrDefault(x => x.No == c.L(0));
				if (p == null) throw new ServerError(Code.RequestIllegal, "no such party");
				List<PartySlot> slots = new List<PartySlot>();
				foreach (object o in c.Arr(1)) {
					List<object> a = o as List<object>;
					PartySlot s = new PartySlot { Pos = Wire.L(a, 0), SupNo = Wire.L(a, 1), UniqueId = Wire.L(a, 2) };
					if (s.Pos < 1 || s.Pos > 4 || s.SupNo < 0 || s.SupNo > 2 || Own(u, s.UniqueId) == null) throw new ServerError(Code.RequestIllegal, "bad slot");
					if (slots.Any(x => x.UniqueId == s.UniqueId || (x.Pos == s.Pos && x.SupNo == s.SupNo))) throw new ServerError(Code.RequestIllegal, "slot twice");
					slots.Add(s);
				}
				Party trial = new Party { No = p.No, Slots = slots };
				if (PartyCost(u, trial) > u.CostMax) throw new ServerError(Code.PartyNoCost);
				p.Slots = slots;
				return R();
			});

			// The strongest monsters that fit the cost, one per position (not saved).
			On("/quiz/party/auto", c => {
				User u = c.U;
				List<MonsterRec> pick = new List<MonsterRec>();
				long cost = 0;
				foreach (MonsterRec m in u.Box.OrderByDescending(m => Hp(m) + Atk(m) * 3).ThenBy(m => m.UniqueId)) {
					long mc = C.Monster(m.MonsterId)?.Cost ?? 0;
					if (pick.Count >= 4) break;
					if (cost + mc > u.CostMax) continue;
					pick.Add(m);
					cost += mc;
				}
				Rec list = new Rec();
				for (int i = 0; i < pick.Count; i++) list.Add(R(i + 1, pick[i].UniqueId, pick[i].MonsterId, pick[i].Level, pick[i].Favorite, Hp(pick[i]), Atk(pick[i])));
				return R(list);
			});

			On("/quiz/party/monster_list", c => {
				List<MonsterRec> all = Sorted(c.U, c.LL(0), c.L(1));
				return R(all.Count, List(FirstPage(all), m => ShortRec(m)));
			});

			On("/quiz/party/monster_more", c => {
				List<MonsterRec> all = Sorted(c.U, c.LL(2), c.L(3));
				return R(List(MorePage(all, c.L(0), c.L(1)), m => ShortRec(m)));
			});

			// The parties for a quest, ability_1 = the main monster's ability.
			On("/quiz/party/select_list", c => {
				User u = c.U;
				return R(List(u.Parties, p => R(p.No, List(p.Slots.OrderBy(s => s.Pos).ThenBy(s => s.SupNo), s => {
					MonsterRec m = Own(u, s.UniqueId);
					MonsterDef d = m == null ? null : C.Monster(m.MonsterId);
					return (object)R(s.Pos, s.SupNo, s.UniqueId, m?.MonsterId ?? 0, m?.Level ?? 0, m == null ? 0 : Hp(m), m == null ? 0 : Atk(m), d?.AbilityId ?? 0);
				}), PartyCost(u, p) > u.CostMax ? 1L : 0L)));
			});

			// Helpers: followed players first (FollowKind 2 mutual, 1 followed), then others (0); each
			// lends its leader. Blocked players are left out.
			On("/quiz/party/helper_list", c => {
				User u = c.U;
				List<User> cands = S.Users.Where(x => x != u && x.Box.Count > 0 && !Blocked(u, x) && !Blocked(x, u))
					.OrderByDescending(x => FollowKind(u, x)).ThenByDescending(x => x.LastSeen).Take(10).ToList();
				Rec list = new Rec();
				for (int i = 0; i < cands.Count; i++) {
					User h = cands[i];
					MonsterRec m = Leader(h);
					list.Add(R(h.UserId, h.Name, i + 1, FollowKind(u, h), h.Level, m.MonsterId, m.UniqueId, m.Level, h.Comment));
				}
				return R(list);
			});

			// The player's own monster to lend (tournament).
			On("/quiz/party/myhelper_top", c => {
				List<MonsterRec> all = Sorted(c.U, c.LL(1), c.L(2));
				return R(all.Count, List(FirstPage(all), m => MyHelperRec(c.U, m)));
			});

			On("/quiz/party/myhelper_more", c => {
				List<MonsterRec> all = Sorted(c.U, c.LL(2), c.L(3));
				return R(List(MorePage(all, c.L(0), c.L(1)), m => MyHelperRec(c.U, m)));
			});

			// ---------------------------------------------------------- monsters
			// 32 owned-ever flags per entry, bit k of entry w = monster 32w+k+1.
			On("/quiz/monster/book", c => {
				long max = C.Monsters.Count == 0 ? 0 : C.Monsters.Max(m => m.Id);
				long[] words = new long[(max + 31) / 32];
				foreach (long id in c.U.Book) if (id >= 1 && id <= max) words[(id - 1) / 32] |= 1L << (int)((id - 1) % 32);
				return R(List(words, w => (object)w), c.U.Book.Count);
			});

			// Request: UserId (0 = the player), UniqueId, PartyNo (for the supports shown).
			On("/quiz/monster/detail", c => {
				User owner = c.L(0) == 0 ? c.U : FindUser(c.L(0));
				MonsterRec m = owner == null ? null : Own(owner, c.L(1));
				if (m == null) throw new ServerError(Code.EnhanceEmpty, "no such monster");
				MonsterDef d = C.Monster(m.MonsterId);
				Party p = owner.Parties.FirstOrDefault(x => x.No == c.L(2));
				PartySlot main = p?.Slots.FirstOrDefault(s => s.UniqueId == m.UniqueId && s.SupNo == 0);
				long s1 = main == null ? 0 : SupportMonster(owner, p, main.Pos, 1), s2 = main == null ? 0 : SupportMonster(owner, p, main.Pos, 2);
				return R(m.Favorite, m.Level, d.MaxLv, m.Exp, ToNextExp(m), Hp(m), Atk(m), s1, s2);
			});

			On("/quiz/monster/favorite_set", c => { SetFavorite(c.U, c.L(0), 1); return R(); });
			On("/quiz/monster/favorite_reset", c => { SetFavorite(c.U, c.L(0), 0); return R(); });

			On("/quiz/monster/enhance_top", c => {
				List<MonsterRec> all = Sorted(c.U, c.LL(0), c.L(1));
				return R(all.Count, List(FirstPage(all), m => EnhanceRec(c.U, m)), new Rec());
			});

			On("/quiz/monster/more", c => {
				List<MonsterRec> all = Sorted(c.U, c.LL(2), c.L(3));
				return R(List(MorePage(all, c.L(0), c.L(1)), m => EnhanceRec(c.U, m)));
			});

			// Feed monsters to one, as the power-up screen predicts it (PowerUpScene.CalcUseCoins/CalcExp,
			// row rarity-1 of RarityRates): coins = the row's coins per material; exp = feed exp x
			// (0.99 + level/100) x the row's exp rate, x1.5 for the base's element, summed in float and
			// rounded up; a great success (GreatRatePercent) gives half as much again.
			On("/quiz/monster/enhance", c => {
				User u = c.U;
				MonsterRec b = Own(u, c.L(0));
				if (b == null) throw new ServerError(Code.EnhanceEmpty);
				MonsterDef bd = C.Monster(b.MonsterId);
				if (b.Level >= bd.MaxLv) throw new ServerError(Code.EnhanceMaxLevel);
				List<MonsterRec> food = new List<MonsterRec>();
				foreach (long id in c.LL(1).Distinct()) {
					MonsterRec m = Own(u, id);
					if (m == null || m == b) throw new ServerError(Code.EnhanceEmpty);
					if (m.Favorite != 0 || InAnyParty(u, id)) throw new ServerError(Code.EnhanceFavorite);
					food.Add(m);
				}
				if (food.Count == 0) throw new ServerError(Code.EnhanceEmpty);
				Func<MonsterDef, RarityRateDef> rate = d => C.Settings.RarityRates.ElementAtOrDefault((int)d.Rarity - 1) ?? new RarityRateDef();
				long cost = food.Sum(m => rate(C.Monster(m.MonsterId)).Coin);
				if (u.Coin < cost) throw new ServerError(Code.EnhanceCoin);
				u.Coin -= cost;
				float fexp = 0f;
				foreach (MonsterRec m in food) {
					MonsterDef d = C.Monster(m.MonsterId);
					fexp += d.FeedExp * (0.99f + m.Level / 100.0f) * (rate(d).ExpRate / 10000.0f) * (d.Element == bd.Element ? 1.5f : 1.0f);
				}
				long exp = (long)MathF.Ceiling(fexp);
				bool great = rnd.Next(100) < C.Settings.GreatRatePercent;
				if (great) exp += exp / 2;
				foreach (MonsterRec m in food) u.Box.Remove(m);
				long hp0 = Hp(b), atk0 = Atk(b);
				List<ExpStep> steps = AddMonsterExp(b, exp);
				return R(great ? 1L : 0L, List(steps, s => R(s.Before, s.After, s.Need)), Hp(b) - hp0, Atk(b) - atk0, u.Coin, 0L);
			});

			On("/quiz/monster/evolution_top", c => {
				List<MonsterRec> all = Sorted(c.U, c.LL(0), c.L(1));
				return R(all.Count, List(FirstPage(all), m => ShortRec(m)),
					List(c.U.Items.Where(p => p.Value > 0).OrderBy(p => p.Key), p => R(p.Key, p.Value)));
			});

			On("/quiz/monster/evolution_more", c => {
				List<MonsterRec> all = Sorted(c.U, c.LL(2), c.L(3));
				return R(List(MorePage(all, c.L(0), c.L(1)), m => ShortRec(m)));
			});

			// Evolve a monster at its top level, for its materials and coins: it becomes the next
			// form at level 1 (a new unique id) and keeps its party places and favourite mark.
			On("/quiz/monster/evolution", c => {
				User u = c.U;
				MonsterRec m = Own(u, c.L(0));
				if (m == null || !CanEvolve(m)) throw new ServerError(Code.EnhanceEmpty);
				MonsterDef d = C.Monster(m.MonsterId);
				if (m.Level < d.MaxLv) throw new ServerError(Code.PartyNotMaxLv);
				foreach (Reward r in d.EvolveItems) {
					if ((u.Items.TryGetValue(r.Id, out long have) ? have : 0) < r.Num) throw new ServerError(Code.EnhanceEmpty, "materials");
				}
				if (u.Coin < d.EvolvePrice) throw new ServerError(Code.EnhanceCoin);
				u.Coin -= d.EvolvePrice;
				foreach (Reward r in d.EvolveItems) u.Items[r.Id] -= r.Num;
				MonsterRec after = new MonsterRec { UniqueId = S.NextUnique++, MonsterId = d.EvolveTo, Level = 1, Favorite = m.Favorite };
				u.Box[u.Box.IndexOf(m)] = after;
				if (!u.Book.Contains(after.MonsterId)) u.Book.Add(after.MonsterId);
				foreach (Party p in u.Parties) foreach (PartySlot s in p.Slots) if (s.UniqueId == m.UniqueId) s.UniqueId = after.UniqueId;
				return R(after.UniqueId);
			});

			On("/quiz/monster/sell_top", c => {
				List<MonsterRec> all = Sorted(c.U, c.LL(0), c.L(1));
				return R(all.Count, List(FirstPage(all), m => SellRec(c.U, m)));
			});

			On("/quiz/monster/sell_more", c => {
				List<MonsterRec> all = Sorted(c.U, c.LL(2), c.L(3));
				return R(List(MorePage(all, c.L(0), c.L(1)), m => SellRec(c.U, m)));
			});

			// Sale: the master sell price of each, as the sale screen sums it; favourites and party members can't be sold.
			On("/quiz/monster/sell", c => {
				User u = c.U;
				List<MonsterRec> sold = new List<MonsterRec>();
				foreach (long id in c.LL(0).Distinct()) {
					MonsterRec m = Own(u, id);
					if (m == null) throw new ServerError(Code.EnhanceEmpty);
					if (m.Favorite != 0 || InAnyParty(u, id)) throw new ServerError(Code.EnhanceFavorite);
					sold.Add(m);
				}
				if (sold.Count == 0) throw new ServerError(Code.EnhanceEmpty);
				long coins = sold.Sum(m => C.Monster(m.MonsterId)?.Sell ?? 0);
				foreach (MonsterRec m in sold) u.Box.Remove(m);
				u.Coin += coins;
				return R(coins, u.Coin);
			});
		}

		private void SetFavorite(User u, long uniqueId, long value)
		{
			MonsterRec m = Own(u, uniqueId);
			if (m == null) throw new ServerError(Code.EnhanceEmpty);
			m.Favorite = value;
		}
	}
}
