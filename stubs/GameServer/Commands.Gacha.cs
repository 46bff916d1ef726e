// Stand-in for the game's server: summons (gacha), items, the present box and the shop.
// Purchases are not credited: the store receipt's signature can't be checked here (no key), so
// every receipt is answered "improper".
using System;
using System.Collections.Generic;
using System.Linq;
using static LandeLor.Server.Wire;

namespace LandeLor.Server
{
	public sealed partial class Game
	{
		private long Cost(GachaDef g, int slot) { return slot < g.CostList.Count ? g.CostList[slot] : 0; }

		private MonsterRec Roll(GachaDef g)
		{
			long total = g.Pool.Sum(p => Math.Max(0, p.Weight));
			if (total <= 0) throw new ServerError(Code.GachaPlayFailed);
			long x = (long)(rnd.NextDouble() * total);
			foreach (PoolEntry p in g.Pool) {
				x -= Math.Max(0, p.Weight);
				if (x < 0) return NewMonsterRec(p.MonsterId, p.Level);
			}
			return NewMonsterRec(g.Pool[g.Pool.Count - 1].MonsterId, g.Pool[g.Pool.Count - 1].Level);
		}

		private List<MonsterRec> Rolls(GachaDef g, long n)
		{
			List<MonsterRec> r = new List<MonsterRec>();
			for (long i = 0; i < n; i++) r.Add(Roll(g));
			return r;
		}

		private void Keep(User u, MonsterRec m)
		{
			u.Box.Add(m);
			if (!u.Book.Contains(m.MonsterId)) u.Book.Add(m.MonsterId);
		}

		/// <summary>
		/// One summon. Request: Id, Free, BtnNo, FriendTimes. "normal": a free draw (Free 1, one a day)
		/// or FriendTimes draws (BtnNo 0 one, else two when FriendTimes is 0) for friend points each;
		/// "gem": BtnNo 0 one draw, else the eleven draw (held until GachaFix, one re-draw); "select": two
		/// candidates (held until GachaFix keeps one, one re-draw); "gold"/"silver"/"bronze": one draw
		/// for tickets (the first ticket of the pair, else the second). Reply: GachaId, Stock (re-draws
		/// left), Num, ResultList[{UniqueId, MonsterId, MonsterLevel}].
		/// </summary>
		private Rec GachaPlay(Ctx c)
		{
			User u = c.U;
			GachaDef g = C.GachaById(c.L(0));
			if (g == null || g.Pool.Count == 0) throw new ServerError(Code.GachaNotFound);
			if (u.Gacha != null) throw new ServerError(Code.GachaBadRequest, "a summon waits to be fixed");
			long free = c.L(1), btn = c.L(2), times = c.L(3);
			long n = 1;
			bool held = false;
			Action pay = null;
			switch (g.Type) {
			case "normal":
				if (free == 1) {
					if (u.FreeFriendGachaNum <= 0) throw new ServerError(Code.GachaNoFriend);
					pay = () => u.FreeFriendGachaNum--;
				}
				else {
					n = times > 0 ? times : (btn == 0 ? 1 : 2);
					long cost = Cost(g, 2) * n;
					if (u.FriendPoints < cost) throw new ServerError(Code.GachaNoFriend);
					pay = () => u.FriendPoints -= cost;
				}
				break;
			case "gem":
			case "select": {
					bool multi = g.Type == "select" || btn != 0;
					n = g.Type == "select" ? 2 : multi ? 11 : 1;
					held = multi;
					long cost = Cost(g, multi ? 1 : 0);
					if (Gems(u) < cost) throw new ServerError(Code.GachaNoGem);
					pay = () => SpendGems(u, cost);
					break;
				}
			case "gold":
			case "silver":
			case "bronze": {
					int pair = g.Type == "gold" ? 0 : g.Type == "silver" ? 2 : 4;
					int slot = u.Tickets[pair] >= Math.Max(1, Cost(g, 3 + pair)) ? pair : pair + 1;
					long cost = Math.Max(1, Cost(g, 3 + slot));
					if (u.Tickets[slot] < cost) throw new ServerError(g.Type == "gold" ? Code.GachaNoGold : g.Type == "silver" ? Code.GachaNoSilver : Code.GachaNoBronze);
					pay = () => u.Tickets[slot] -= cost;
					break;
				}
			default:
				throw new ServerError(Code.GachaNotFound);
			}
			long kept = held && g.Type == "select" ? 1 : n;
			if (u.Box.Count + kept > u.HolderMax) throw new ServerError(Code.HolderMax);
			pay();
			List<MonsterRec> got = Rolls(g, n);
			long stock = 0;
			if (held) {
				u.Gacha = new PendingGacha { GachaId = g.Id, Type = g.Type, ReplaysLeft = 1, Results = got };
				stock = 1;
			}
			else {
				foreach (MonsterRec m in got) Keep(u, m);
			}
			return R(g.Id, stock, got.Count, List(got, m => R(m.UniqueId, m.MonsterId, m.Level)));
		}

		private void RegisterGacha()
		{
			On("/quiz/gacha/list", c => R(List(C.Gacha.Where(g => g.EndTime == 0 || g.EndTime > c.Now).OrderBy(g => g.DispOrder),
				g => R(g.Id, g.Name, g.Balloon, FreeFlag(c.U, g), g.EndTime, g.EndTimeEnable, g.EndTimeDisp, g.DispOrder, g.BgType,
					g.TextureId, g.MenuText, g.Comment))));

			On("/quiz/gacha/detail", c => {
				GachaDef g = C.GachaById(c.L(0));
				if (g == null) throw new ServerError(Code.GachaNotFound);
				List<long> costs = Enumerable.Range(0, Math.Max(9, g.CostList.Count)).Select(i => Cost(g, i)).ToList();
				long friendTimes = Cost(g, 2) > 0 ? c.U.FriendPoints / Cost(g, 2) : 0;
				return R(g.Id, g.Name, g.Type, List(costs, x => (object)x), friendTimes, FreeFlag(c.U, g), g.EndTime, g.EndTimeEnable,
					g.EndTimeDisp, g.DispOrder, g.BgType, g.TextureId, g.MenuText, g.Comment);
			});

			On("/quiz/gacha/play", GachaPlay);

			// The one re-draw of a held summon (free): new results replace the held ones.
			On("/quiz/gacha/replay", c => {
				User u = c.U;
				PendingGacha p = u.Gacha;
				GachaDef g = C.GachaById(c.L(0));
				if (p == null || g == null || p.GachaId != g.Id || p.ReplaysLeft <= 0) throw new ServerError(Code.GachaBadRequest);
				p.ReplaysLeft--;
				p.Replayed = 1;
				p.Results = Rolls(g, p.Results.Count);
				return R(g.Id, p.ReplaysLeft, p.Results.Count, List(p.Results, m => R(m.UniqueId, m.MonsterId, m.Level)));
			});

			// Confirms a held summon: the select draw keeps the chosen UniqueId, the eleven draw keeps all.
			// Draws that were never held are already in the box: nothing to do.
			On("/quiz/gacha/fix", c => {
				User u = c.U;
				PendingGacha p = u.Gacha;
				if (p == null) return R();
				if (p.GachaId != c.L(0)) throw new ServerError(Code.GachaBadRequest);
				if (p.Type == "select") {
					// A redisplayed draw has no unique ids on the client (gacha/redisplay sends none): it names
					// the candidate by its monster id.
					MonsterRec m = p.Results.FirstOrDefault(x => x.UniqueId == c.L(1)) ?? p.Results.FirstOrDefault(x => x.MonsterId == c.L(1));
					if (m == null) throw new ServerError(Code.GachaBadRequest, "not one of the candidates");
					Keep(u, m);
				}
				else {
					foreach (MonsterRec m in p.Results) Keep(u, m);
				}
				u.Gacha = null;
				return R();
			});

			// The held summon after a restart: a list of draws, each a list of {GachaId, MonsterId,
			// MonsterLevel, Fixed (1 when the re-draw is used)}.
			On("/quiz/gacha/redisplay", c => {
				PendingGacha p = c.U.Gacha;
				Rec draws = new Rec();
				if (p != null) draws.Add(List(p.Results, m => R(p.GachaId, m.MonsterId, m.Level, p.Replayed)));
				return R(draws);
			});

			// ---------------------------------------------------------- items
			On("/quiz/item/top", c => {
				User u = c.U;
				Rec list = new Rec();
				foreach (KeyValuePair<long, long> p in u.Items.Where(p => p.Value > 0).OrderBy(p => p.Key)) {
					ItemDef d = C.Settings.Items.FirstOrDefault(i => i.Id == p.Key);
					list.Add(R(2L, p.Key, p.Value, d?.DispOrder ?? 100 + p.Key));
				}
				// Tickets and keys as resources (type 3): ids 5..10 the tickets 00, 03, 01, 04, 02, 05; 11, 12 the keys.
				for (int id = 5; id <= 12; id++) {
					long have = id <= 10 ? u.Tickets[TicketSlot[id - 5]] : u.Keys[id - 11];
					if (have > 0) list.Add(R(3L, (long)id, have, 200L + id));
				}
				return R(list);
			});

			// ---------------------------------------------------------- presents
			On("/quiz/present_box/show", c => {
				List<Present> all = LivePresents(c.U, c.Now);
				return R(List(Page(all, p => p.PresentId, c.L(0), c.L(1)), p => PresentRec(p, c.Now)), all.Count);
			});

			// Take one present (GetId) or all (GetId 0). Monsters need room in the box. Reply: the list
			// again up to LastId, how many are left, how many were taken.
			On("/quiz/present_box/get", c => {
				User u = c.U;
				List<Present> all = LivePresents(u, c.Now);
				long getId = c.L(0), lastId = c.L(1);
				List<Present> want = getId == 0 ? all : all.Where(p => p.PresentId == getId).ToList();
				if (want.Count == 0) throw new ServerError(Code.RequestIllegal, "no such present");
				long taken = 0, left = 0;
				foreach (Present p in want) {
					if (p.Kind == 1 && u.Box.Count + Math.Max(1, p.Num) > u.HolderMax) { left++; continue; }
					Grant(u, new Reward { Kind = p.Kind, Id = p.ItemId, Num = p.Num }, p.Text, c.Now);
					u.Presents.Remove(p);
					taken++;
				}
				if (taken == 0) throw new ServerError(getId == 0 ? Code.AllPresentOverGetAll : Code.AllPresentOver);
				List<Present> rest = LivePresents(u, c.Now);
				int upTo = lastId == 0 ? -1 : rest.FindLastIndex(p => p.PresentId <= lastId);
				List<Present> shown = upTo >= 0 ? rest.Take(upTo + 1).ToList() : rest.Take((int)C.Settings.PageSize).ToList();
				return R(List(shown, p => PresentRec(p, c.Now)), rest.Count, taken);
			});

			// ---------------------------------------------------------- shop
			On("/quiz/shop/show", c => R(List(C.Shop, s => R(s.ID, s.Jems, s.Status))));

			On("/quiz/shop/trxstart", c => {
				if (!C.Shop.Any(s => s.ID == c.S(0))) throw new ServerError(Code.RequestIllegal, "no such product");
				string id = "TX" + c.U.UserId + "-" + NewSession().Substring(0, 12);
				S.Transactions[id] = c.U.UserId;
				return R(id);
			});

			On("/quiz/shop/trxcancel", c => { S.Transactions.Remove(c.S(0)); return R(); });

			// A receipt is only good with a valid store signature, which needs the store's key: none
			// here, so no receipt is accepted and nothing is credited.
			On("/quiz/shop/purchase", c => throw new ServerError(Code.PurchaseImproper, "receipt signature can't be verified"));
			On("/quiz/shop/deficient", c => throw new ServerError(Code.PurchaseImproper, "receipt signature can't be verified"));

			// MP back to full for gems.
			On("/quiz/shop/recovery", c => {
				User u = c.U;
				if (Mp(u, c.Now) >= u.MpMax) throw new ServerError(Code.MpMax);
				if (!SpendGems(u, C.Settings.RecoveryGems)) throw new ServerError(Code.NoGem);
				SetMp(u, c.Now, u.MpMax);
				return R();
			});

			// A bigger monster box for gems.
			On("/quiz/shop/holder_up", c => {
				User u = c.U;
				if (u.HolderMax + C.Settings.HolderUpStep > C.Settings.HolderMaxLimit) throw new ServerError(Code.HolderMax);
				if (!SpendGems(u, C.Settings.HolderUpGems)) throw new ServerError(Code.NoGem);
				u.HolderMax += C.Settings.HolderUpStep;
				return R();
			});
		}

		private long FreeFlag(User u, GachaDef g) { return g.Type == "normal" && u.FreeFriendGachaNum > 0 ? 1 : 0; }

		/// <summary>Presents not yet expired, oldest first (expired ones are dropped).</summary>
		private List<Present> LivePresents(User u, long now)
		{
			u.Presents.RemoveAll(p => p.Expire != 0 && p.Expire <= now);
			return u.Presents.OrderBy(p => p.PresentId).ToList();
		}

		/// <summary>{PresentId, PresentKind, ItemId, ItemNum, Text, RemainingTime (seconds)}</summary>
		private static Rec PresentRec(Present p, long now) { return R(p.PresentId, p.Kind, p.ItemId, p.Num, p.Text, Math.Max(0, p.Expire - now)); }
	}
}
