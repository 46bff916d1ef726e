// Stand-in for the game's server: what it remembers. Every user (the players and the sample users
// from Content/users.json), their monster box, parties, items, presents, progress, and the shared
// social data. Kept in memory; saved as JSON when a state directory is set.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace LandeLor.Server
{
	public class MonsterRec
	{
		public long UniqueId, MonsterId, Level = 1, Exp, Favorite;
	}

	/// <summary>Pos 1..4, SupNo 0 main, 1 and 2 supports.</summary>
	public class PartySlot
	{
		public long Pos, SupNo, UniqueId;
	}

	public class Party
	{
		public long No;
		public List<PartySlot> Slots = new List<PartySlot>();
	}

	public class Present
	{
		public long PresentId, Kind, ItemId, Num, Expire;
		public string Text = "";
	}

	/// <summary>A draw waiting for GachaFix (the eleven draw and the select draw).</summary>
	public class PendingGacha
	{
		public long GachaId, ReplaysLeft, Replayed;
		public string Type = "";
		public List<MonsterRec> Results = new List<MonsterRec>();
	}

	/// <summary>A quest between QuestStart and QuestResult; the drops were rolled at the start.</summary>
	public class PendingQuest
	{
		public long QuestId, QuestType, EventType, Started, Waves, HelperUserId;
		/// <summary>An endless run: the rounds before this one and the waves they had (all won).</summary>
		public long Round, WavesBefore;
		public List<List<Reward>> Drops = new List<List<Reward>>();
	}

	public class User
	{
		public long UserId;
		public string SessionId = "", Name = "", InviteCode = "", Comment = "";
		public bool Sample;
		public long Created, LastSeen;
		public long Level = 1, Exp, Coin, FriendPoints, Mp, MpAt, MpMax, HolderMax, CostMax, FreeJems, ChargeJems;
		public long[] Tickets = new long[6];
		public long[] Keys = new long[2];
		public Dictionary<long, long> Items = new Dictionary<long, long>();
		public long TourRank = 1, TourPoint, NumWin1, NumWin2, NumWin3, FreeFriendGachaNum;
		public long AgreementVersion, TutorialBit, PushOpt = 1, InvitedBy, StarterPicked;
		public string AtidCode = "";
		public bool AtidRewarded, ReviewRewarded;
		public List<MonsterRec> Box = new List<MonsterRec>();
		public List<long> Book = new List<long>();
		public List<Party> Parties = new List<Party>();
		public List<Present> Presents = new List<Present>();
		public List<long> Cleared = new List<long>();
		public Dictionary<long, long> ClearCounts = new Dictionary<long, long>();
		public Dictionary<long, long> DailyClears = new Dictionary<long, long>();
		/// <summary>Quest -> most waves won in one play (the endless dungeon's record).</summary>
		public Dictionary<long, long> BestWave = new Dictionary<long, long>();
		/// <summary>Quest -> most waves won in one play on DailyClearsDay.</summary>
		public Dictionary<long, long> DailyBestWave = new Dictionary<long, long>();
		/// <summary>Quest -> the best overall place the player has held (the bounty's record).</summary>
		public Dictionary<long, long> BestOrder = new Dictionary<long, long>();
		public long DailyClearsDay;
		public Dictionary<long, long> KeyOpenUntil = new Dictionary<long, long>();
		public PendingGacha Gacha;
		public PendingQuest Quest;
		public long LastLoginDay, LoginDays, DailyIndex = -1, Loop;
		public List<long> Achieved = new List<long>();
		public List<long> NewAchievements = new List<long>();
		/// <summary>Quiz category -> [answered, correct].</summary>
		public Dictionary<long, long[]> CategoryStats = new Dictionary<long, long[]>();
		public long ReadInfoId, ForumReadMark;
		public List<string> UsedSerials = new List<string>();
	}

	public class Follow { public long FollowId, From, To; }
	public class Block { public long BlockId, From, To; }

	/// <summary>A forum comment. Board = the user whose forum it is, or the monster id.</summary>
	public class Comment
	{
		public long CommentId, Board, WriterId, Date;
		public string Text = "";
		public List<long> LikedBy = new List<long>();
	}

	public class Ghost { public long UserId, QuestId, Rank, Time; public string Data = ""; }

	public class State
	{
		public long NextUserId = 1001, NextUnique = 1, NextPresent = 1, NextFollow = 1, NextBlock = 1, NextComment = 1;
		public List<User> Users = new List<User>();
		public List<Follow> Follows = new List<Follow>();
		public List<Block> Blocks = new List<Block>();
		public List<Comment> UserForum = new List<Comment>();
		public List<Comment> MonsterForum = new List<Comment>();
		public List<Ghost> Ghosts = new List<Ghost>();
		/// <summary>Login signature hash -> user (an RSA login body can't be read; its hash repeats).</summary>
		public Dictionary<string, long> LoginKeys = new Dictionary<string, long>();
		/// <summary>AuthId -> user, for logins whose body arrives plain.</summary>
		public Dictionary<string, long> AuthIds = new Dictionary<string, long>();
		public long LastActiveUser;
		/// <summary>Quiz question id -> [answered, correct], over every user.</summary>
		public Dictionary<long, long[]> QuizStats = new Dictionary<long, long[]>();
		/// <summary>Open purchase transactions: id -> user.</summary>
		public Dictionary<string, long> Transactions = new Dictionary<string, long>();

		public static State Load(string path)
		{
			if (path == null || !File.Exists(path)) return null;
			return JsonSerializer.Deserialize<State>(File.ReadAllText(path), Content.Json);
		}

		public void Save(string path)
		{
			if (path == null) return;
			Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(path)));
			string tmp = path + ".tmp";
			File.WriteAllText(tmp, JsonSerializer.Serialize(this, Content.Json));
			File.Move(tmp, path, true);
		}
	}
}
