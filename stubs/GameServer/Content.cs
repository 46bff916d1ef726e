// Stand-in for the game's server: its master data, read from the plain JSON files in Content/
// (settings, monsters, maps with quests and waves, quiz questions, gacha, shop, login bonuses,
// achievements, the sample users).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace LandeLor.Server
{
	/// <summary>A thing that can be given: Kind 1 monster (Id = monster id), 2 item, 3 resource.</summary>
	public class Reward
	{
		public long Kind;
		public long Id;
		public long Num;
	}

	public class Settings
	{
		public long DataVersion = 1;
		public long AgreementVersion = 1;
		public long InformationPageNumber = 1;
		public long NewAppVersion;
		public long FriendSummonPrice = 200;
		public long FreeFriendGachaPerDay = 1;
		public long StartCoin, StartFreeJems, StartFriendPoints, StartMpMax = 10, StartHolderMax = 30, StartCostMax = 20;
		public List<long> StartMonsters = new List<long>();
		public List<long> StarterChoices = new List<long>();
		public long MpRecoverSec = 300;
		public long MaxPlayerLevel = 99;
		public long PlayerExpBase = 20, PlayerExpPerLevel = 10;
		public long MonsterExpBase = 30, MonsterExpPerLevel = 20;
		public long LevelUpMp = 1, LevelUpCost = 2, LevelUpFollow = 1;
		public List<Reward> LevelUpRewards = new List<Reward>();
		public long HolderMaxLimit = 300, HolderUpStep = 5, HolderUpGems = 5;
		public long RecoveryGems = 5, ContinueGems = 5;
		public long GreatRatePercent = 10;
		/// <summary>Power-up by material rarity (row rarity-1), the values of the client's RarityRate table.</summary>
		public List<RarityRateDef> RarityRates = new List<RarityRateDef>();
		public long FollowMaxBase = 20, FollowerMax = 100, BlockMax = 50;
		public long InviteRewardLimit = 10;
		public List<Reward> InviteRewards = new List<Reward>();
		public List<Reward> AtidRewards = new List<Reward>();
		public List<Reward> ReviewRewards = new List<Reward>();
		public long PageSize = 30, QuizPackSize = 20, PresentDays = 30, KeyOpenSeconds = 3600, CommentMax = 100;
		public List<string> NgWords = new List<string>();
		public List<SerialCode> SerialCodes = new List<SerialCode>();
		public List<Information> Information = new List<Information>();
		public List<BannerDef> Banners = new List<BannerDef>();
		public List<ItemDef> Items = new List<ItemDef>();
		public TournamentDef Tournament = new TournamentDef();
		public List<EventDef> Events = new List<EventDef>();
	}

	/// <summary>ExpRate in ten-thousandths (10000 = x1), Coin per material.</summary>
	public class RarityRateDef { public long ExpRate = 10000, Coin = 100; }
	public class SerialCode { public string Code; public List<Reward> Rewards = new List<Reward>(); }
	public class Information { public long Id, Type, Time; public string Subject = "", Body = ""; }
	public class BannerDef { public long TextureId, SubId, StartTime, EndTime, DispOrder; public string Type = ""; }
	public class ItemDef { public long Id, DispOrder; public string Name = ""; }

	public class TournamentDef
	{
		public long QuestId, Cost;
		public List<long> RankPoints = new List<long>();
		public List<TournamentRank> Ranks = new List<TournamentRank>();
	}

	public class TournamentRank
	{
		public long Rank, NeedPoint;
		public string Name = "";
		public List<Reward> Rewards1 = new List<Reward>(), Rewards2 = new List<Reward>(), Rewards3 = new List<Reward>();
	}

	/// <summary>An event: Kind "subjugation", "endless" or "sagelympics", played through QuestId.</summary>
	public class EventDef
	{
		public string Kind = "";
		public long QuestId, TextureId, EndTime, EnemyRank;
		public List<CountReward> ClearRewards = new List<CountReward>();
		public List<OrderReward> DailyRewards = new List<OrderReward>(), AllRewards = new List<OrderReward>();
	}

	public class CountReward { public long Count; public List<Reward> Items = new List<Reward>(); }
	public class OrderReward { public long StartOrder, EndOrder; public List<Reward> Items = new List<Reward>(); }

	public class MonsterDef
	{
		public long Id, Element, Rarity, Cost, MaxLv, Hp1, HpMax, Atk1, AtkMax, Sell, FeedExp, AbilityId;
		public string Name = "";
		public long EvolveTo, EvolvePrice;
		public List<Reward> EvolveItems = new List<Reward>();
	}

	public class MapDef { public long MapId; public string Name = ""; public List<AreaDef> Areas = new List<AreaDef>(); }
	public class AreaDef { public long AreaId; public string Name = ""; public List<QuestDef> Quests = new List<QuestDef>(); }

	public class QuestDef
	{
		public long QuestId, QuestType = 1, EventType, UseMP, Exp, Coin, Battlefield = 1, OpenKeyType;
		public string Name = "", Text = "";
		public List<WaveDef> Waves = new List<WaveDef>();
		public List<Reward> ClearReward = new List<Reward>(), FirstClearReward = new List<Reward>();
	}

	/// <summary>Type 1 battle, 2 treasure, 3 story.</summary>
	public class WaveDef
	{
		public long Type = 1, Boss, StoryId;
		public List<EnemyDef> Enemies = new List<EnemyDef>();
		public List<Reward> Treasures = new List<Reward>();
	}

	public class EnemyDef
	{
		public long Id, HP, Atk, AtkArea, Target, Act1 = 1, Act2 = 2, Skill, Skill1, Skill2;
		public DropDef Drop;
	}

	public class DropDef { public long Kind, Id, Num = 1, Rate = 100; }

	public class QuizDef
	{
		public long Id, CategoryId, AnswerNo, ColorNum = 1;
		public string Question = "";
		public List<string> Answers = new List<string>();
	}

	public class QuizBank { public List<QuizDef> Pack4 = new List<QuizDef>(), Pack2 = new List<QuizDef>(); }

	/// <summary>
	/// Type: "normal" (friend points), "gem", "select", "gold", "silver", "bronze" (tickets).
	/// CostList has nine slots, as the client reads them: 0 gem single, 1 gem multi (eleven / select),
	/// 2 friend points per draw, 3..8 tickets 00, 01, 02, 03, 04, 05.
	/// </summary>
	public class GachaDef
	{
		public long Id, Balloon, EndTime, EndTimeEnable, EndTimeDisp, DispOrder, BgType, TextureId;
		public string Name = "", Type = "", MenuText = "", Comment = "";
		public List<long> CostList = new List<long>();
		public List<PoolEntry> Pool = new List<PoolEntry>();
	}

	public class PoolEntry { public long MonsterId, Weight = 1, Level = 1; }
	public class ShopItem { public string ID = ""; public long Jems, Status = 1; }
	public class LoginBonusDef { public List<Reward> Daily = new List<Reward>(); public List<AccumBonus> Accumulation = new List<AccumBonus>(); }
	public class AccumBonus { public long Times, Kind, Id, Num; }

	/// <summary>Kind: "monsters" (kinds ever owned), "follow", "follower", "level", "clear" (quests cleared).</summary>
	public class AchievementDef { public long Id, Proviso, ItemType, ItemId, ItemNum; public string Name = "", Kind = ""; }

	public class SampleUser
	{
		public string Name = "", Comment = "";
		public long Level = 1;
		public List<Reward> Monsters = new List<Reward>();
		/// <summary>Quiz record per category: [answered, right].</summary>
		public Dictionary<long, long[]> Quiz = new Dictionary<long, long[]>();
	}

	public class Content
	{
		public Settings Settings = new Settings();
		public List<MonsterDef> Monsters = new List<MonsterDef>();
		public List<MapDef> Maps = new List<MapDef>();
		public List<QuestDef> SpecialQuests = new List<QuestDef>();
		public QuizBank Quiz = new QuizBank();
		public List<GachaDef> Gacha = new List<GachaDef>();
		public List<ShopItem> Shop = new List<ShopItem>();
		public LoginBonusDef LoginBonus = new LoginBonusDef();
		public List<AchievementDef> Achievements = new List<AchievementDef>();
		public List<SampleUser> Users = new List<SampleUser>();

		private Dictionary<long, MonsterDef> monsterById;
		private Dictionary<long, QuestDef> questById;

		public static readonly JsonSerializerOptions Json = new JsonSerializerOptions {
			IncludeFields = true,
			PropertyNameCaseInsensitive = true,
			ReadCommentHandling = JsonCommentHandling.Skip,
			AllowTrailingCommas = true,
			WriteIndented = true,
		};

		private class MapsFile { public List<MapDef> Maps = new List<MapDef>(); public List<QuestDef> SpecialQuests = new List<QuestDef>(); }

		public static Content Load(string dir)
		{
			Content c = new Content();
			c.Settings = Read<Settings>(dir, "settings.json") ?? c.Settings;
			c.Monsters = Read<List<MonsterDef>>(dir, "monsters.json") ?? c.Monsters;
			MapsFile maps = Read<MapsFile>(dir, "maps.json");
			if (maps != null) { c.Maps = maps.Maps; c.SpecialQuests = maps.SpecialQuests; }
			c.Quiz = Read<QuizBank>(dir, "quiz.json") ?? c.Quiz;
			c.Gacha = Read<List<GachaDef>>(dir, "gacha.json") ?? c.Gacha;
			c.Shop = Read<List<ShopItem>>(dir, "shop.json") ?? c.Shop;
			c.LoginBonus = Read<LoginBonusDef>(dir, "login_bonus.json") ?? c.LoginBonus;
			c.Achievements = Read<List<AchievementDef>>(dir, "achievements.json") ?? c.Achievements;
			c.Users = Read<List<SampleUser>>(dir, "users.json") ?? c.Users;
			c.monsterById = c.Monsters.ToDictionary(m => m.Id);
			c.questById = new Dictionary<long, QuestDef>();
			foreach (QuestDef q in c.AllQuests()) c.questById[q.QuestId] = q;
			return c;
		}

		private static T Read<T>(string dir, string name) where T : class
		{
			string path = Path.Combine(dir, name);
			if (!File.Exists(path)) return null;
			return JsonSerializer.Deserialize<T>(File.ReadAllText(path), Json);
		}

		public IEnumerable<QuestDef> AllQuests()
		{
			foreach (MapDef m in Maps) foreach (AreaDef a in m.Areas) foreach (QuestDef q in a.Quests) yield return q;
			foreach (QuestDef q in SpecialQuests) yield return q;
		}

		public MonsterDef Monster(long id) { MonsterDef m; return monsterById.TryGetValue(id, out m) ? m : null; }
		public QuestDef Quest(long id) { QuestDef q; return questById.TryGetValue(id, out q) ? q : null; }
		public GachaDef GachaById(long id) { return Gacha.FirstOrDefault(g => g.Id == id); }

		/// <summary>Exp a player needs to go from level lv to lv + 1 (0 at the top level).</summary>
		public long PlayerNeed(long lv) { return lv >= Settings.MaxPlayerLevel ? 0 : Settings.PlayerExpBase + Settings.PlayerExpPerLevel * lv; }

		public long MonsterNeed(MonsterDef m, long lv) { return lv >= m.MaxLv ? 0 : Settings.MonsterExpBase + Settings.MonsterExpPerLevel * lv; }

		/// <summary>HP and attack grow in a straight line from level 1 to the top level.</summary>
		public long Hp(MonsterDef m, long lv) { return Lerp(m.Hp1, m.HpMax, m, lv); }
		public long Atk(MonsterDef m, long lv) { return Lerp(m.Atk1, m.AtkMax, m, lv); }

		private static long Lerp(long a, long b, MonsterDef m, long lv)
		{
			if (m.MaxLv <= 1) return b;
			lv = Math.Max(1, Math.Min(lv, m.MaxLv));
			return a + (b - a) * (lv - 1) / (m.MaxLv - 1);
		}
	}
}
