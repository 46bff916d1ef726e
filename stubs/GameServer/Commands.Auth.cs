// Stand-in for the game's server: start and login, registration, account link and takeover,
// options, tutorial, invite and serial codes, notices, the review campaign.
using System;
using System.Collections.Generic;
using System.Linq;
using static LandeLor.Server.Wire;

namespace LandeLor.Server
{
	public sealed partial class Game
	{
		private void RegisterAuth()
		{
			// Start: a new user with a new session. The body (AuthId and versions) is RSA-encrypted
			// and unread unless it arrives plain.
			On("/quiz/auth/start", c => {
				User u = NewUser(c.Now);
				u.SessionId = NewSession();
				string authId = c.A != null ? S(c.A, 2) : "";
				if (authId.Length > 0) S.AuthIds[authId] = u.UserId;
				c.U = u;
				Settings st = C.Settings;
				return R(u.SessionId, u.UserId, 0L, st.DataVersion, st.AgreementVersion, st.InformationPageNumber, st.NewAppVersion);
			});

			// Login: the caller is found by (in order) the user id of the signature line, the AuthId of
			// a plain body, the signature hash of an earlier login (the same install sends the same
			// encrypted-over plaintext, so the same hash), or else the user seen last. A login nobody
			// matches makes a new user.
			On("/quiz/auth/login", c => {
				User u = c.U;
				string authId = c.A != null ? S(c.A, 2) : "";
				if (u == null && authId.Length > 0 && S.AuthIds.TryGetValue(authId, out long byAuth)) u = FindUser(byAuth);
				if (u == null && c.Hash.Length > 0 && S.LoginKeys.TryGetValue(c.Hash, out long byKey)) u = FindUser(byKey);
				if (u == null) u = FindUser(S.LastActiveUser);
				if (u == null || u.Sample) u = NewUser(c.Now);
				if (c.Hash.Length > 0) S.LoginKeys[c.Hash] = u.UserId;
				if (authId.Length > 0) S.AuthIds[authId] = u.UserId;
				u.SessionId = NewSession();
				c.U = u;
				Settings st = C.Settings;
				long resume = u.Quest != null ? 1 : 0;
				long pending = u.Gacha != null ? 1 : 0;
				return R(u.SessionId, u.UserId, st.DataVersion, st.AgreementVersion, st.InformationPageNumber, pending,
					st.FriendSummonPrice, 0L, resume, st.NewAppVersion);
			});

			On("/quiz/auth/agreement", c => { c.U.AgreementVersion = C.Settings.AgreementVersion; return R(); });

			On("/quiz/auth/regist", c => {
				string name = c.S(0).Trim();
				if (name.Length == 0 || name.Length > 12 || HasNgWord(name)) throw new ServerError(Code.NgWord);
				c.U.Name = name;
				return R(c.U.InviteCode, C.Settings.FriendSummonPrice);
			});

			// Account link: the code the ID service handed to the app names the account here.
			On("/quiz/auth/atid_reg", c => {
				string code = c.S(0);
				if (code.Length == 0) throw new ServerError(Code.AtidNotLinked);
				foreach (User other in S.Users.Where(x => x.AtidCode == code)) other.AtidCode = "";
				c.U.AtidCode = code;
				return R();
			});

			// Takeover: the account linked with this code becomes this install's user; later logins
			// from this install land on it.
			On("/quiz/auth/migration", c => {
				string code = c.S(0);
				User target = code.Length == 0 ? null : S.Users.FirstOrDefault(x => !x.Sample && x.AtidCode == code);
				if (target == null) throw new ServerError(Code.AtidNotLinked);
				foreach (string k in S.LoginKeys.Where(p => p.Value == c.U.UserId).Select(p => p.Key).ToList()) S.LoginKeys[k] = target.UserId;
				foreach (string k in S.AuthIds.Where(p => p.Value == c.U.UserId).Select(p => p.Key).ToList()) S.AuthIds[k] = target.UserId;
				target.SessionId = c.U.SessionId;
				c.U = target;
				return R(target.TutorialBit, target.InviteCode);
			});

			On("/quiz/auth/atid_item", c => {
				if (c.U.AtidCode.Length == 0) throw new ServerError(Code.AtidNotLinked);
				if (!c.U.AtidRewarded) {
					c.U.AtidRewarded = true;
					foreach (Reward r in C.Settings.AtidRewards) AddPresent(c.U, r, "Account link", c.Now);
				}
				return R();
			});

			On("/quiz/auth/push_opt", c => { c.U.PushOpt = c.L(0); return R(); });

			// Starter pick: Index 0..n-1 chooses one of the candidates (once); any other index only lists them.
			On("/quiz/auth/monster", c => {
				List<long> choices = C.Settings.StarterChoices;
				long index = c.L(0, -1);
				if (c.U.StarterPicked == 0 && index >= 0 && index < choices.Count) {
					if (c.U.Box.Count >= c.U.HolderMax) throw new ServerError(Code.HolderMax);
					AddMonster(c.U, choices[(int)index], 1);
					c.U.StarterPicked = choices[(int)index];
				}
				return R(c.U.StarterPicked, List(choices, x => (object)x));
			});

			On("/quiz/tutorial/save", c => { c.U.TutorialBit |= c.L(0); return R(); });

			// Invite code of another player: both get the invite reward (the inviter up to the limit).
			On("/quiz/invite/input", c => {
				string code = c.S(0).Trim().ToUpperInvariant();
				User from = S.Users.FirstOrDefault(x => !x.Sample && x.InviteCode == code);
				if (from == null || from == c.U || c.U.InvitedBy != 0) throw new ServerError(Code.InviteCodeIllegal);
				c.U.InvitedBy = from.UserId;
				foreach (Reward r in C.Settings.InviteRewards) AddPresent(c.U, r, "Invitation", c.Now);
				if (InvitedCount(from) <= C.Settings.InviteRewardLimit) {
					foreach (Reward r in C.Settings.InviteRewards) AddPresent(from, r, "Invitation", c.Now);
				}
				return R();
			});

			// A refused serial code has the invite code's error: the game knows one code for both.
			On("/quiz/serialcode/input", c => {
				string code = c.S(0).Trim().ToUpperInvariant();
				SerialCode sc = C.Settings.SerialCodes.FirstOrDefault(x => x.Code.ToUpperInvariant() == code);
				if (sc == null || c.U.UsedSerials.Contains(sc.Code)) throw new ServerError(Code.InviteCodeIllegal);
				c.U.UsedSerials.Add(sc.Code);
				foreach (Reward r in sc.Rewards) AddPresent(c.U, r, "Serial code", c.Now);
				return R();
			});

			// Notices, newest first; reading a page marks it read.
			On("/quiz/information/list", c => {
				List<Information> all = C.Settings.Information.OrderByDescending(i => i.Id).ToList();
				List<Information> page = Page(all, i => i.Id, c.L(0), c.L(1));
				if (page.Count > 0) c.U.ReadInfoId = Math.Max(c.U.ReadInfoId, page.Max(i => i.Id));
				bool more = page.Count > 0 && all.IndexOf(page[page.Count - 1]) < all.Count - 1;
				return R(List(page, i => R(i.Id, i.Type, i.Subject, i.Body, i.Time)), more ? 1L : 0L);
			});

			On("/quiz/information/my_menu", c => R(UnreadInfo(c.U), C.Settings.InformationPageNumber));

			// The store-review campaign: its reward once.
			On("/quiz/campaign/review", c => {
				if (!c.U.ReviewRewarded) {
					c.U.ReviewRewarded = true;
					foreach (Reward r in C.Settings.ReviewRewards) AddPresent(c.U, r, "Review campaign", c.Now);
				}
				return R();
			});
		}

		private long InvitedCount(User u) { return S.Users.Count(x => x.InvitedBy == u.UserId); }
		private long UnreadInfo(User u) { return C.Settings.Information.Count(i => i.Id > u.ReadInfoId); }
	}
}
