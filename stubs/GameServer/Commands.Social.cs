// Stand-in for the game's server: follows, profiles, blocks, the user forums (a board on each
// profile), the monster forums (a board per monster) and achievements.
using System;
using System.Collections.Generic;
using System.Linq;
using static LandeLor.Server.Wire;

namespace LandeLor.Server
{
	public sealed partial class Game
	{
		private bool Follows(User a, User b) { return S.Follows.Any(f => f.From == a.UserId && f.To == b.UserId); }
		private bool Blocked(User a, User b) { return S.Blocks.Any(x => x.From == a.UserId && x.To == b.UserId); }
		private long FollowCount(User u) { return S.Follows.Count(f => f.From == u.UserId); }
		private long FollowerCount(User u) { return S.Follows.Count(f => f.To == u.UserId); }
		private long FollowMax(User u) { return C.Settings.FollowMaxBase + C.Settings.LevelUpFollow * (u.Level - 1); }

		/// <summary>0 not followed, 1 followed by the player, 2 both ways.</summary>
		private long FollowKind(User me, User other)
		{
			if (!Follows(me, other)) return 0;
			return Follows(other, me) ? 2 : 1;
		}

		/// <summary>{UserId, UserName, UserLevel, LeaderMonstId, SelfIntroduction}</summary>
		private Rec UserRec(User x) { return R(x.UserId, x.Name, x.Level, Leader(x)?.MonsterId ?? 0, x.Comment); }

		private User Other(Ctx c, int i)
		{
			User x = FindUser(c.L(i));
			if (x == null) throw new ServerError(Code.UserNotFound);
			return x;
		}

		/// <summary>{CommentId, WriteUserId, WriteUserName, WriteDate, Comment, LikeNum}</summary>
		private Rec MonsterCommentRec(Comment m) { return R(m.CommentId, m.WriterId, FindUser(m.WriterId)?.Name ?? "", m.Date, m.Text, (long)m.LikedBy.Count); }

		private void CheckComment(string text, long tooLong, long ng)
		{
			if (text.Trim().Length == 0 || text.Length > C.Settings.CommentMax) throw new ServerError(tooLong);
			if (HasNgWord(text)) throw new ServerError(ng);
		}

		private void RegisterSocial()
		{
			On("/quiz/friend/menu", c => R(FollowCount(c.U), FollowMax(c.U), FollowerCount(c.U), C.Settings.FollowerMax,
				C.Settings.InviteRewardLimit, InvitedCount(c.U)));

			On("/quiz/friend/follow", c => {
				User u = c.U, x = Other(c, 0);
				if (x == u) throw new ServerError(Code.UnfollowNotFollow, "self");
				if (Follows(u, x)) throw new ServerError(Code.FollowAlready);
				if (FollowCount(u) >= FollowMax(u)) throw new ServerError(Code.FollowMax);
				if (FollowerCount(x) >= C.Settings.FollowerMax) throw new ServerError(Code.FollowUserFollowerMax);
				S.Follows.Add(new Follow { FollowId = S.NextFollow++, From = u.UserId, To = x.UserId });
				CheckAchievements(u, c.Now);
				CheckAchievements(x, c.Now);
				return R(FollowCount(u));
			});

			On("/quiz/friend/unfollow", c => {
				User u = c.U, x = Other(c, 0);
				if (S.Follows.RemoveAll(f => f.From == u.UserId && f.To == x.UserId) == 0) throw new ServerError(Code.UnfollowNotFollow);
				return R(FollowCount(u));
			});

			// {FollowId, UserId, UserName, EachFollowFlag, UserLevel, LeaderMonstId, SelfIntroduction}, newest first.
			On("/quiz/friend/follow_list", c => {
				List<Follow> all = S.Follows.Where(f => f.From == c.U.UserId).OrderByDescending(f => f.FollowId).ToList();
				return R(List(Page(all, f => f.FollowId, c.L(0), c.L(1)), f => {
					User x = FindUser(f.To);
					return (object)R(f.FollowId, x.UserId, x.Name, Follows(x, c.U) ? 1L : 0L, x.Level, Leader(x)?.MonsterId ?? 0, x.Comment);
				}));
			});

			On("/quiz/friend/follower_list", c => {
				List<Follow> all = S.Follows.Where(f => f.To == c.U.UserId).OrderByDescending(f => f.FollowId).ToList();
				return R(List(Page(all, f => f.FollowId, c.L(0), c.L(1)), f => {
					User x = FindUser(f.From);
					return (object)R(f.FollowId, x.UserId, x.Name, Follows(c.U, x) ? 1L : 0L, x.Level, Leader(x)?.MonsterId ?? 0, x.Comment);
				}));
			});

			// Players not yet followed nor blocked, the nearest in level first.
			On("/quiz/friend/find_recommendation", c => R(List(S.Users
				.Where(x => x != c.U && x.Name.Length > 0 && !Follows(c.U, x) && !Blocked(c.U, x))
				.OrderBy(x => Math.Abs(x.Level - c.U.Level)).ThenByDescending(x => x.LastSeen).Take(10), x => UserRec(x))));

			On("/quiz/friend/find_username", c => {
				string q = c.S(0).Trim();
				return R(List(S.Users.Where(x => x != c.U && q.Length > 0 && x.Name.IndexOf(q, StringComparison.OrdinalIgnoreCase) >= 0)
					.OrderBy(x => x.Name).Take(20), x => UserRec(x)));
			});

			On("/quiz/friend/find_invitecode", c => {
				string q = c.S(0).Trim().ToUpperInvariant();
				return R(List(S.Users.Where(x => x != c.U && x.InviteCode == q), x => UserRec(x)));
			});

			On("/quiz/friend/status", c => {
				User x = Other(c, 0);
				return R(x.Name, Follows(c.U, x) ? 1L : 0L, Follows(x, c.U) ? 1L : 0L, Blocked(c.U, x) ? 1L : 0L);
			});

			// A profile: the leader monster, quiz results per category (percent right), and the
			// player's follow / follower / block marks towards it.
			On("/quiz/status/show", c => {
				User x = c.L(0) == 0 ? c.U : Other(c, 0);
				MonsterRec m = Leader(x);
				Rec quiz = List(x.CategoryStats.OrderBy(p => p.Key), p => R(p.Key, p.Value[0] > 0 ? p.Value[1] * 100 / p.Value[0] : 0));
				return R(x.Level, x.Name, x.InviteCode, x.Comment, m?.MonsterId ?? 0, m?.Level ?? 0, m == null ? 0 : Hp(m), m == null ? 0 : Atk(m),
					quiz, Follows(c.U, x) ? 1L : 0L, Follows(x, c.U) ? 1L : 0L, Blocked(c.U, x) ? 1L : 0L);
			});

			On("/quiz/status/edit", c => {
				string text = c.S(0);
				if (text.Length > C.Settings.CommentMax) throw new ServerError(Code.ForumLength);
				if (HasNgWord(text)) throw new ServerError(Code.NgWord);
				c.U.Comment = text;
				return R();
			});

			// ---------------------------------------------------------- blocks
			On("/quiz/user_forum/block", c => {
				User u = c.U, x = Other(c, 0);
				if (x == u || Blocked(u, x)) throw new ServerError(Code.BlockAlready);
				if (S.Blocks.Count(b => b.From == u.UserId) >= C.Settings.BlockMax) throw new ServerError(Code.BlockMax);
				S.Blocks.Add(new Block { BlockId = S.NextBlock++, From = u.UserId, To = x.UserId });
				return R();
			});

			On("/quiz/user_forum/unblock", c => {
				if (S.Blocks.RemoveAll(b => b.From == c.U.UserId && b.To == c.L(0)) == 0) throw new ServerError(Code.BlockNotBlocked);
				return R();
			});

			// BlockNum, BlockMax, [{BlockId, UserId, UserName, UserLevel, LeaderMonstId, SelfIntroduction}], newest first.
			On("/quiz/user_forum/block_list", c => {
				List<Block> all = S.Blocks.Where(b => b.From == c.U.UserId).OrderByDescending(b => b.BlockId).ToList();
				return R((long)all.Count, C.Settings.BlockMax, List(Page(all, b => b.BlockId, c.L(0), c.L(1)), b => {
					User x = FindUser(b.To);
					return (object)R(b.BlockId, x.UserId, x.Name, x.Level, Leader(x)?.MonsterId ?? 0, x.Comment);
				}));
			});

			// ---------------------------------------------------------- user forums
			// Request: UserId (whose board, 0 = the player's), BaseCommentId (0 = newest page, else the
			// comments older than it). Reply: ReadMarkMaxId (the newest comment the owner had seen before
			// this look), UserName (the owner), [{CommentId, UserId, Comment, UserName, WriteDate}], newest first.
			On("/quiz/user_forum/show", c => {
				User owner = c.L(0) == 0 ? c.U : Other(c, 0);
				List<Comment> all = S.UserForum.Where(m => m.Board == owner.UserId).OrderByDescending(m => m.CommentId).ToList();
				long baseId = c.L(1);
				List<Comment> page = all.Where(m => baseId == 0 || m.CommentId < baseId).Take((int)C.Settings.PageSize).ToList();
				long mark = owner.ForumReadMark;
				if (owner == c.U && all.Count > 0) owner.ForumReadMark = Math.Max(owner.ForumReadMark, all[0].CommentId);
				return R(mark, owner.Name, List(page, m => R(m.CommentId, m.WriterId, m.Text, FindUser(m.WriterId)?.Name ?? "", m.Date)));
			});

			// Request: UserId (whose board), Comment. Someone the owner blocked can't write there.
			On("/quiz/user_forum/write", c => {
				User owner = c.L(0) == 0 ? c.U : Other(c, 0);
				if (Blocked(owner, c.U)) throw new ServerError(Code.ForumBlocked);
				string text = c.S(1);
				CheckComment(text, Code.ForumLength, Code.NgWord);
				S.UserForum.Add(new Comment { CommentId = S.NextComment++, Board = owner.UserId, WriterId = c.U.UserId, Date = c.Now, Text = text });
				return R();
			});

			// Request: UserId (whose board), CommentId. The board's owner or the writer may delete.
			On("/quiz/user_forum/delete", c => {
				Comment m = S.UserForum.FirstOrDefault(x => x.CommentId == c.L(1) && (c.L(0) == 0 || x.Board == c.L(0)));
				if (m == null) throw new ServerError(Code.ForumNoComment);
				if (m.Board != c.U.UserId && m.WriterId != c.U.UserId) throw new ServerError(Code.ForumCannotDelete);
				S.UserForum.Remove(m);
				return R();
			});

			// ---------------------------------------------------------- monster forums
			// Request: the monster id (in the field named UserId), BaseCommentId. Reply: the three most
			// liked, then a page of comments newest first (older than BaseCommentId when it's not 0).
			On("/quiz/monster_forum/show", c => {
				long board = c.L(0), baseId = c.L(1);
				List<Comment> all = S.MonsterForum.Where(m => m.Board == board).ToList();
				List<Comment> top = all.Where(m => m.LikedBy.Count > 0).OrderByDescending(m => m.LikedBy.Count).ThenByDescending(m => m.CommentId).Take(3).ToList();
				List<Comment> page = all.Where(m => baseId == 0 || m.CommentId < baseId).OrderByDescending(m => m.CommentId)
					.Take((int)C.Settings.PageSize).ToList();
				return R(List(top, m => MonsterCommentRec(m)), List(page, m => MonsterCommentRec(m)));
			});

			On("/quiz/monster_forum/write", c => {
				string text = c.S(1);
				CheckComment(text, Code.MForumLength, Code.MForumNgWord);
				S.MonsterForum.Add(new Comment { CommentId = S.NextComment++, Board = c.L(0), WriterId = c.U.UserId, Date = c.Now, Text = text });
				return R();
			});

			On("/quiz/monster_forum/delete", c => {
				Comment m = S.MonsterForum.FirstOrDefault(x => x.CommentId == c.L(1) && x.Board == c.L(0));
				if (m == null || m.WriterId != c.U.UserId) throw new ServerError(Code.MForumCannotDelete);
				S.MonsterForum.Remove(m);
				return R();
			});

			On("/quiz/monster_forum/like", c => {
				Comment m = S.MonsterForum.FirstOrDefault(x => x.CommentId == c.L(0));
				if (m == null) throw new ServerError(Code.MForumCannotDelete, "no such comment");
				if (m.WriterId == c.U.UserId) throw new ServerError(Code.MForumLikeSelf);
				if (m.LikedBy.Contains(c.U.UserId)) throw new ServerError(Code.MForumAlreadyLike);
				m.LikedBy.Add(c.U.UserId);
				return R();
			});

			// ---------------------------------------------------------- achievements
			// [{Achieve (1 reached), ItemType, ItemId, ItemNum, Proviso_1 (the goal), Name}],
			// HaveMonstNum (kinds ever owned), FollowNum, FollowerNum.
			On("/quiz/achievement/top", c => {
				User u = c.U;
				CheckAchievements(u, c.Now);
				return R(List(C.Achievements, a => R(u.Achieved.Contains(a.Id) ? 1L : 0L, a.ItemType, a.ItemId, a.ItemNum, a.Proviso, a.Name)),
					(long)u.Book.Count, FollowCount(u), FollowerCount(u));
			});
		}

		/// <summary>Marks newly reached achievements: their reward goes to the present box and their id
		/// to the next map reply's AchieveIdList.</summary>
		private void CheckAchievements(User u, long now)
		{
			if (u.Sample) return;
			foreach (AchievementDef a in C.Achievements) {
				if (u.Achieved.Contains(a.Id)) continue;
				long have;
				switch (a.Kind) {
				case "monsters": have = u.Book.Count; break;
				case "follow": have = FollowCount(u); break;
				case "follower": have = FollowerCount(u); break;
				case "level": have = u.Level; break;
				case "clear": have = u.Cleared.Count; break;
				default: continue;
				}
				if (have < a.Proviso) continue;
				u.Achieved.Add(a.Id);
				u.NewAchievements.Add(a.Id);
				if (a.ItemType != 0) AddPresent(u, new Reward { Kind = a.ItemType, Id = a.ItemId, Num = a.ItemNum }, a.Name, now);
			}
		}
	}
}
