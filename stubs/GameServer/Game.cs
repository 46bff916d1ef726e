// Stand-in for the game's server: the command dispatcher and the rules shared by the commands
// (users and sessions, the status block that follows every reply, giving rewards, MP, exp and
// levels, gems).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using static LandeLor.Server.Wire;

namespace LandeLor.Server
{
	/// <summary>The response codes this server answers (ResponseCode in src/Alrivel/Alrivel.cs).</summary>
	public static class Code
	{
		public const long Ok = 0, ServerError = -2, SessionNotFound = -10, ClientStamina = -105, RequestNotFound = -2000, RequestIllegal = -2001;
		public const long InviteCodeIllegal = -10000, NgWord = -20000, AuthAccount = -20001, AtidNotLinked = -20005;
		public const long FollowAlready = -30000, FollowMax = -30002, FollowUserFollowerMax = -30003, UnfollowNotFollow = -30004;
		public const long NoGem = -40000, HolderMax = -40001, MpMax = -40002, PurchaseImproper = -40003;
		public const long AllPresentOver = -50000, SomePresentOver = -50001, AllPresentOverGetAll = -50002;
		public const long BlockMax = -60000, BlockAlready = -60001, BlockNotBlocked = -60002, ForumBlocked = -60003,
			ForumLength = -60004, ForumCannotDelete = -60005, ForumNoComment = -60006, UserNotFound = -60007;
		public const long MForumLength = -80000, MForumNgWord = -80001, MForumCannotDelete = -80002,
			MForumLikeSelf = -80003, MForumAlreadyLike = -80004;
		public const long GachaNotFound = -90000, GachaBadRequest = -90001, GachaNoGem = -90002, GachaNoFriend = -90003,
			GachaNoGold = -90004, GachaNoSilver = -90006, GachaNoBronze = -90008, GachaPlayFailed = -90010;
		public const long EnhanceMaxLevel = -100000, EnhanceFavorite = -100001, EnhanceCoin = -100002, EnhanceEmpty = -100003;
		public const long PartyNoCost = -110000, PartyNotMaxLv = -110004;
	}

	public sealed class ServerError : Exception
	{
		public readonly long Code;
		public ServerError(long code, string why = null) : base(why ?? ("code " + code)) { Code = code; }
	}

	/// <summary>One command call: the caller, its positional arguments, the time.</summary>
	public sealed class Ctx
	{
		public User U;
		public List<object> A;
		public long Now;
		public string Path = "", Hash = "";
		public long L(int i, long def = 0) { return Wire.L(A, i, def); }
		public string S(int i) { return Wire.S(A, i); }
		public List<long> LL(int i) { return LongList(A, i); }
		public List<object> Arr(int i) { return Wire.A(A, i); }
	}

	public sealed partial class Game
	{
		public readonly Content C;
		public State S;
		private readonly string statePath;
		private readonly Random rnd = new Random();
		private readonly object gate = new object();
		private readonly Dictionary<string, Func<Ctx, Rec>> commands = new Dictionary<string, Func<Ctx, Rec>>();
		/// <summary>Commands answered without a session (the two login calls read no session).</summary>
		private readonly HashSet<string> noSession = new HashSet<string> { "/quiz/auth/start", "/quiz/auth/login" };

		/// <summary>Writes one line per command to this (null = quiet).</summary>
		public Action<string> Log;

		public Game(Content content, string statePath)
		{
			C = content;
			this.statePath = statePath;
			S = State.Load(statePath) ?? new State();
			if (!S.Users.Any(u => u.Sample)) {
				foreach (SampleUser su in C.Users) MakeSampleUser(su);
			}
			RegisterAuth();
			RegisterQuest();
			RegisterMonster();
			RegisterGacha();
			RegisterSocial();
		}

		public static long UnixNow() { return DateTimeOffset.UtcNow.ToUnixTimeSeconds(); }

		/// <summary>The UTC date as yyyymmdd.</summary>
		public static long Day(long t)
		{
			DateTime d = DateTimeOffset.FromUnixTimeSeconds(t).UtcDateTime;
			return d.Year * 10000 + d.Month * 100 + d.Day;
		}

		private void On(string path, Func<Ctx, Rec> f) { commands[path] = f; }

		public bool Knows(string path) { return commands.ContainsKey(path); }

		/// <summary>
		/// Answers one /quiz/... request: the signature line fields and the body after it. The reply is
		/// a MessagePack map {0: code, 1..n: fields, n+1: status block} or {0: code} on an error.
		/// </summary>
		public byte[] Handle(string path, long uid, string sid, string count, string hash, byte[] raw, int off, int len)
		{
			lock (gate) {
				long now = UnixNow();
				Rec reply;
				try {
					reply = Dispatch(path, uid, sid, count, hash, raw, off, len, now);
				}
				catch (ServerError e) {
					reply = R(e.Code);
				}
				catch (Exception e) {
					// A fault of this server: ERROR_SERVER_ERROR, and the reason in the log.
					Log?.Invoke(path + " failed: " + e);
					reply = R(Code.ServerError);
				}
				Log?.Invoke(path + " user " + uid + " -> " + reply[0]);
				try {
					S.Save(statePath);
				}
				catch (Exception e) {
					Log?.Invoke("state not saved: " + e.Message);
				}
				return Pack(reply);
			}
		}

		private Rec Dispatch(string path, long uid, string sid, string count, string hash, byte[] raw, int off, int len, long now)
		{
			Func<Ctx, Rec> f;
			if (!commands.TryGetValue(path, out f)) throw new ServerError(Code.RequestNotFound);
			Ctx c = new Ctx { Now = now, Path = path, Hash = hash ?? "" };
			bool plain = hash != null && SignatureHash(raw, off, len, count ?? "") == hash;
			if (noSession.Contains(path)) {
				// The start and login bodies are RSA-encrypted with a key this server does not have;
				// they are read only when they arrive plain (their hash then matches the body).
				c.A = plain ? ReadArgs(raw, off, len, path) : null;
				c.U = uid != 0 ? FindUser(uid) : null;
			}
			else {
				if (!plain) throw new ServerError(Code.RequestIllegal, "signature hash does not match the body");
				User u = FindUser(uid);
				if (u == null || u.Sample || u.SessionId != sid) throw new ServerError(Code.SessionNotFound);
				c.U = u;
				c.A = ReadArgs(raw, off, len, path);
			}
			Rec fields = f(c);
			User who = c.U;
			if (who != null) {
				who.LastSeen = now;
				S.LastActiveUser = who.UserId;
			}
			Rec reply = R(Code.Ok);
			reply.AddRange(fields);
			if (who != null) reply.Add(Status(who, now));
			return reply;
		}

		private static List<object> ReadArgs(byte[] raw, int off, int len, string path)
		{
			object v;
			try {
				v = len == 0 ? new List<object>() : Unpack(raw, off, len);
			}
			catch (Exception) {
				throw new ServerError(Code.RequestIllegal, "body is not MessagePack");
			}
			List<object> a = v as List<object>;
			if (a == null) throw new ServerError(Code.RequestIllegal, "body is not an array");
			// A client that puts its path first is accepted too.
			if (a.Count > 0 && a[0] is string s && (s == path || s.StartsWith("/quiz/"))) a.RemoveAt(0);
			return a;
		}

		// ------------------------------------------------------------------ users

		public User FindUser(long id) { return S.Users.FirstOrDefault(u => u.UserId == id); }

		private User NewUser(long now)
		{
			Settings st = C.Settings;
			User u = new User {
				UserId = S.NextUserId++, Created = now, LastSeen = now,
				Coin = st.StartCoin, FreeJems = st.StartFreeJems, FriendPoints = st.StartFriendPoints,
				MpMax = st.StartMpMax, Mp = st.StartMpMax, MpAt = now, HolderMax = st.StartHolderMax, CostMax = st.StartCostMax,
			};
			u.InviteCode = MakeInviteCode(u.UserId);
			for (int i = 1; i <= 5; i++) u.Parties.Add(new Party { No = i });
			S.Users.Add(u);
			long pos = 1;
			foreach (long mid in st.StartMonsters) {
				MonsterRec m = AddMonster(u, mid, 1);
				if (m != null && pos <= 4) u.Parties[0].Slots.Add(new PartySlot { Pos = pos++, SupNo = 0, UniqueId = m.UniqueId });
			}
			return u;
		}

		private void MakeSampleUser(SampleUser su)
		{
			User u = NewUser(UnixNow());
			u.Sample = true;
			u.Name = su.Name;
			u.Comment = su.Comment;
			u.Level = su.Level;
			foreach (KeyValuePair<long, long[]> q in su.Quiz) u.CategoryStats[q.Key] = q.Value;
			u.Box.Clear();
			u.Parties[0].Slots.Clear();
			long pos = 1;
			foreach (Reward r in su.Monsters) {
				MonsterRec m = AddMonster(u, r.Id, Math.Max(1, r.Num));
				if (m != null && pos <= 4) u.Parties[0].Slots.Add(new PartySlot { Pos = pos++, UniqueId = m.UniqueId });
			}
		}

		private static string MakeInviteCode(long id)
		{
			// Base-32 of a scrambled id: distinct for distinct ids, 9 letters/digits (the client's code
			// input takes 9 characters as an invite code, 11 as a serial code).
			const string al = "ABCDEFGHJKLMNPQRSTUVWXYZ23456789";
			ulong x = (ulong)id * 2654435761UL % 1099511627776UL;
			StringBuilder sb = new StringBuilder();
			for (int i = 0; i < 9; i++) { sb.Append(al[(int)(x % 32)]); x /= 32; }
			return sb.ToString();
		}

		private string NewSession()
		{
			byte[] b = new byte[16];
			rnd.NextBytes(b);
			return Convert.ToHexString(b).ToLowerInvariant();
		}

		private bool HasNgWord(string s)
		{
			return C.Settings.NgWords.Any(w => w.Length > 0 && s.IndexOf(w, StringComparison.OrdinalIgnoreCase) >= 0);
		}

		// ------------------------------------------------------------------ status block

		/// <summary>
		/// The player's status, sent after the fields of every successful reply (read by
		/// ResponseBase.ExtraData): 0 UserId, 1 UserName, 2 Level, 3 Exp (into the level), 4 NextLvExp
		/// (the level's need), 5 Coin, 6 FriendPoints, 7 MpNow, 8 MpMax, 9 seconds to the next MP point
		/// (0 when full), 10 HolderMax, 11 CostMax, 12 FreeJems, 13 ChargeJems, 14..19 tickets 0..5,
		/// 20 key 1, 21 key 2, 22 TourRank, 23 TourPoint, 24 FriendGachaPrice, 25 FreeFriendGachaNum.
		/// </summary>
		public Rec Status(User u, long now)
		{
			long mp = Mp(u, now);
			long wait = 0;
			if (mp < u.MpMax) {
				long per = Math.Max(1, C.Settings.MpRecoverSec);
				wait = per - (now - u.MpAt) % per;
			}
			Rec r = R(u.UserId, u.Name, u.Level, u.Exp, C.PlayerNeed(u.Level), u.Coin, u.FriendPoints, mp, u.MpMax, wait,
				u.HolderMax, u.CostMax, u.FreeJems, u.ChargeJems);
			foreach (long t in u.Tickets) r.Add(t);
			r.Add(u.Keys[0]);
			r.Add(u.Keys[1]);
			r.Add(u.TourRank);
			r.Add(u.TourPoint);
			r.Add(C.Settings.FriendSummonPrice);
			r.Add(u.FreeFriendGachaNum);
			return r;
		}

		// ------------------------------------------------------------------ MP, gems, exp

		/// <summary>MP now: one point back every MpRecoverSec since MpAt, up to MpMax.</summary>
		public long Mp(User u, long now)
		{
			if (u.Mp >= u.MpMax) { u.MpAt = now; return u.Mp; }
			long per = Math.Max(1, C.Settings.MpRecoverSec);
			long gained = (now - u.MpAt) / per;
			if (gained > 0) {
				u.Mp = Math.Min(u.MpMax, u.Mp + gained);
				u.MpAt += gained * per;
				if (u.Mp >= u.MpMax) u.MpAt = now;
			}
			return u.Mp;
		}

		private void SetMp(User u, long now, long value)
		{
			Mp(u, now);
			bool wasFull = u.Mp >= u.MpMax;
			u.Mp = Math.Max(0, value);
			if (wasFull || u.Mp >= u.MpMax) u.MpAt = now;
		}

		public long Gems(User u) { return u.FreeJems + u.ChargeJems; }

		/// <summary>Spends free gems first, then bought ones; false (nothing spent) when short.</summary>
		private bool SpendGems(User u, long n)
		{
			if (Gems(u) < n) return false;
			long free = Math.Min(u.FreeJems, n);
			u.FreeJems -= free;
			u.ChargeJems -= n - free;
			return true;
		}

		/// <summary>One level's part of an exp gain: level, exp into it before and after, its need.</summary>
		public struct ExpStep { public long Lv, Before, After, Need; }

		/// <summary>Adds player exp; returns one step per level touched and applies level-up gains.</summary>
		private List<ExpStep> AddPlayerExp(User u, long exp, long now, out long mpUp, out long deckUp, out long followUp, List<Reward> rankup)
		{
			mpUp = deckUp = followUp = 0;
			List<ExpStep> steps = new List<ExpStep>();
			long left = exp;
			while (true) {
				long need = C.PlayerNeed(u.Level);
				ExpStep s = new ExpStep { Lv = u.Level, Before = u.Exp, Need = need };
				if (need == 0) { s.After = u.Exp; steps.Add(s); break; }
				if (u.Exp + left < need) { u.Exp += left; s.After = u.Exp; steps.Add(s); break; }
				left -= need - u.Exp;
				s.After = need;
				steps.Add(s);
				u.Level++;
				u.Exp = 0;
				Settings st = C.Settings;
				u.MpMax += st.LevelUpMp;
				u.CostMax += st.LevelUpCost;
				mpUp += st.LevelUpMp;
				deckUp += st.LevelUpCost;
				followUp += st.LevelUpFollow;
				SetMp(u, now, u.MpMax);
				foreach (Reward r in st.LevelUpRewards) { Grant(u, r, "Level up", now); rankup.Add(r); }
			}
			return steps;
		}

		/// <summary>Adds monster exp; returns one step per level touched.</summary>
		private List<ExpStep> AddMonsterExp(MonsterRec m, long exp)
		{
			MonsterDef d = C.Monster(m.MonsterId);
			List<ExpStep> steps = new List<ExpStep>();
			long left = exp;
			while (true) {
				long need = d == null ? 0 : C.MonsterNeed(d, m.Level);
				ExpStep s = new ExpStep { Lv = m.Level, Before = m.Exp, Need = need };
				if (need == 0) { m.Exp = 0; s.Before = s.After = 0; steps.Add(s); break; }
				if (m.Exp + left < need) { m.Exp += left; s.After = m.Exp; steps.Add(s); break; }
				left -= need - m.Exp;
				s.After = need;
				steps.Add(s);
				m.Level++;
				m.Exp = 0;
			}
			return steps;
		}

		// ------------------------------------------------------------------ monsters and rewards

		private MonsterRec AddMonster(User u, long monsterId, long level)
		{
			MonsterDef d = C.Monster(monsterId);
			if (d == null) return null;
			MonsterRec m = new MonsterRec { UniqueId = S.NextUnique++, MonsterId = monsterId, Level = Math.Max(1, Math.Min(level, d.MaxLv)) };
			u.Box.Add(m);
			if (!u.Book.Contains(monsterId)) u.Book.Add(monsterId);
			return m;
		}

		private MonsterRec NewMonsterRec(long monsterId, long level)
		{
			return new MonsterRec { UniqueId = S.NextUnique++, MonsterId = monsterId, Level = Math.Max(1, level) };
		}

		private void AddPresent(User u, Reward r, string text, long now)
		{
			u.Presents.Add(new Present {
				PresentId = S.NextPresent++, Kind = r.Kind, ItemId = r.Id, Num = r.Num, Text = text,
				Expire = now + C.Settings.PresentDays * 86400,
			});
		}

		/// <summary>
		/// Gives a reward now. Kind 1 monster (Num of them; any that don't fit the box go to the present
		/// box), 2 item, 3 resource: Id 1 free gems, 2 bought gems, 3 coins, 4 friend points, 5..10 the
		/// tickets 00, 03, 01, 04, 02, 05, 11 key 1, 12 key 2.
		/// </summary>
		private void Grant(User u, Reward r, string text, long now)
		{
			switch (r.Kind) {
			case 1:
				for (long i = 0; i < Math.Max(1, r.Num); i++) {
					if (u.Box.Count < u.HolderMax) AddMonster(u, r.Id, 1);
					else AddPresent(u, new Reward { Kind = 1, Id = r.Id, Num = 1 }, text, now);
				}
				break;
			case 2:
				u.Items[r.Id] = (u.Items.TryGetValue(r.Id, out long have) ? have : 0) + r.Num;
				break;
			case 3:
				AddResource(u, r.Id, r.Num);
				break;
			}
		}

		private static readonly int[] TicketSlot = { 0, 3, 1, 4, 2, 5 };

		private void AddResource(User u, long id, long n)
		{
			if (id == 1) u.FreeJems += n;
			else if (id == 2) u.ChargeJems += n;
			else if (id == 3) u.Coin += n;
			else if (id == 4) u.FriendPoints += n;
			else if (id >= 5 && id <= 10) u.Tickets[TicketSlot[id - 5]] += n;
			else if (id == 11) u.Keys[0] += n;
			else if (id == 12) u.Keys[1] += n;
		}

		private static Rec RewardRec(Reward r) { return R(r.Kind, r.Id, r.Num); }
		private static Rec Rewards(IEnumerable<Reward> rs) { return List(rs, r => RewardRec(r)); }

		private bool InAnyParty(User u, long uniqueId)
		{
			return u.Parties.Any(p => p.Slots.Any(s => s.UniqueId == uniqueId));
		}

		private MonsterRec Own(User u, long uniqueId)
		{
			return u.Box.FirstOrDefault(m => m.UniqueId == uniqueId);
		}

		private long Hp(MonsterRec m) { MonsterDef d = C.Monster(m.MonsterId); return d == null ? 0 : C.Hp(d, m.Level); }
		private long Atk(MonsterRec m) { MonsterDef d = C.Monster(m.MonsterId); return d == null ? 0 : C.Atk(d, m.Level); }

		/// <summary>The user's leader: the main monster at the lowest position of party 1.</summary>
		private MonsterRec Leader(User u)
		{
			Party p = u.Parties.FirstOrDefault(x => x.Slots.Count > 0);
			PartySlot s = p?.Slots.Where(x => x.SupNo == 0).OrderBy(x => x.Pos).FirstOrDefault();
			MonsterRec m = s == null ? null : Own(u, s.UniqueId);
			return m ?? u.Box.OrderByDescending(x => x.Level).FirstOrDefault();
		}

		/// <summary>A page of a list: GetDir 0 the items after base, 1 the items before it. The base is the
		/// id of an item (when one has it) or else a count of items already held.</summary>
		private List<T> Page<T>(List<T> all, Func<T, long> id, long dir, long baseId)
		{
			int size = (int)Math.Max(1, C.Settings.PageSize);
			int at = baseId == 0 ? -1 : all.FindIndex(x => id(x) == baseId);
			if (dir == 1) {
				int end = at >= 0 ? at : (int)Math.Min(baseId, all.Count);
				int start = Math.Max(0, end - size);
				return all.GetRange(start, end - start);
			}
			int from = baseId == 0 ? 0 : at >= 0 ? at + 1 : (int)Math.Min(baseId, all.Count);
			return all.Skip(from).Take(size).ToList();
		}
	}
}
