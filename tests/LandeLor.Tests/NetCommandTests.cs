using System.Collections.Generic;
using System.Linq;
using System.Text;
using LanbeTix;
using LanbeTix.Net;
using LandeLor.Game;
using LandeLor.Net;
using UnityEngine;
using Xunit;

namespace LandeLor.Tests
{
	/// <summary>
	/// Commands sent through NetGameSession to the server stand-in, after a start as the title
	/// scene does it.
	/// </summary>
	public class NetCommandTests
	{
		AuthStart start;

		public NetCommandTests()
		{
			TestGame.NewEngine();
			BelratorGlobal global = Singleton<BelratorGlobal>.Instance;
			start = TestGame.Run(NetGameSession.Instance.CreateAuthStart(NetGameSession.MakeUniqueId(string.Empty), global.AppVer, global.DataVer, false));
			Assert.Equal(ResponseCode.Ok, start.GetResponseCode());
			start.Success();
		}

		[Fact]
		public void PartyListHoldsWhatWasSaved()
		{
			List<long> box = TestGame.Run(new PartyFormList()).response_.PartyInfoList[0].PosInfoList.Select(p => p.UniqueId).ToList();
			PartySave save = new PartySave();
			save.request_.No = 2;
			save.request_.PosInfoList.Add(new PartySave.Request.PosInfo { Pos = 3, SupNo = 0, UniqueId = box[0] });
			save.request_.PosInfoList.Add(new PartySave.Request.PosInfo { Pos = 3, SupNo = 2, UniqueId = box[1] });
			Assert.Equal(ResponseCode.Ok, TestGame.Run(save).GetResponseCode());

			PartyFormList list = TestGame.Run(new PartyFormList());
			Assert.Equal(ResponseCode.Ok, list.GetResponseCode());
			PartyFormList.Response.PartyInfo party = list.response_.PartyInfoList.Single(p => p.No == 2);
			Assert.Equal(new[] { 3L, 3L }, party.PosInfoList.Select(p => p.Pos));
			Assert.Equal(new[] { 0L, 2L }, party.PosInfoList.Select(p => p.SupNo));
			Assert.Equal(new[] { box[0], box[1] }, party.PosInfoList.Select(p => p.UniqueId));
			Assert.Equal(1L, party.PosInfoList[0].MonsterId);
			Assert.True(party.PosInfoList[1].Hp > 0);
		}

		[Fact]
		public void SaleLeavesTheListAndAddsCoinsAndASecondSaleIsRefusedUnread()
		{
			List<long> box = TestGame.Run(new PartyFormList()).response_.PartyInfoList[0].PosInfoList.Select(p => p.UniqueId).ToList();
			PartySave save = new PartySave();
			save.request_.No = 1;
			save.request_.PosInfoList.Add(new PartySave.Request.PosInfo { Pos = 1, SupNo = 0, UniqueId = box[0] });
			TestGame.Run(save);
			clPlayerInfo player = Singleton<BelratorGlobal>.Instance.PlayerInfo;
			int coins = player.Coin;
			Assert.True(coins > 0);

			MonsterSell sell = new MonsterSell();
			sell.request_.UniqueIds.Add(box[1]);
			Assert.Equal(ResponseCode.Ok, TestGame.Run(sell).GetResponseCode());
			Assert.True(sell.response_.SellCoins > 0);
			Assert.Equal(coins + sell.response_.SellCoins, sell.response_.UserCoins);
			Assert.Equal(coins + sell.response_.SellCoins, player.Coin);
			coins = player.Coin;

			MonsterSellTop top = TestGame.Run(new MonsterSellTop());
			Assert.Equal(2L, top.response_.MonsterSum);
			Assert.Equal(new[] { box[0], box[2] }, top.response_.MonsterSellList.Select(m => m.UniqueId).OrderBy(x => x));

			// The same command again: the monster is gone, the reply is an error and reads nothing.
			sell.Send();
			Assert.True(EngineHost.RunUntil(() => sell.GetResponseCode() != ResponseCode.Nil, 300));
			Assert.Equal(ResponseCode.ERROR_MONSTER_ENHANCE_MATERIAL_IS_EMPTY, sell.GetResponseCode());
			Assert.Equal(0L, sell.response_.SellCoins);
			Assert.Equal(0L, sell.response_.UserCoins);
			Assert.Equal(coins, player.Coin);
			// The session holds a refused command for its notice: it never finishes as a success.
			EngineHost.RunFrames(5);
			Assert.True(sell.IsRun());
		}

		[Fact]
		public void RacePrizeIsPaidOnceAndABountyRecordIsNewOnlyWhenBetter()
		{
			clPlayerInfo player = Singleton<BelratorGlobal>.Instance.PlayerInfo;
			int gems = player.FreeJems;
			QuestResult race = Finish(9001, 1);   // first place: the rank's first prize, 3 gems
			Assert.Equal(ResponseCode.Ok, race.GetResponseCode());
			Assert.Contains(race.response_.ClearRewardList, r => r.ItemKind == 3 && r.ItemID == 1 && r.ItemNum == 3);
			Assert.True(player.FreeJems >= gems + 3);   // with a level-up's gem, if any
			gems = player.FreeJems;
			QuestResult again = new QuestResult();   // the same result once more: no race in play, nothing paid
			again.request_.QuestId = 9001;
			again.request_.ResultBit = 1;
			again.request_.GhostList.Add(new QuestResult.Request.GhostData { rank = 1, ghostData = "" });
			TestGame.Run(again);
			Assert.Empty(again.response_.ClearRewardList);
			Assert.Equal(gems, player.FreeJems);

			Assert.Equal(1L, Finish(9101, 0).response_.SuppressionInfoList[0].RankFlag);   // a first place held for the first time
			Assert.Equal(0L, Finish(9101, 0).response_.SuppressionInfoList[0].RankFlag);   // still first: no new record
			// The race sent here carries no answers (ghostData ""), as no client's does: it is no rival for the job tests' races.
			TestGame.Server.Game.S.Ghosts.RemoveAll(g => g.Data == "");
		}

		/// <summary>Starts the quest with party 1 and sends it won (wave 1), with a place for a race.</summary>
		static QuestResult Finish(long questId, long place)
		{
			QuestStart quest = new QuestStart();
			quest.request_.QuestId = questId;
			quest.request_.PartyNo = 1;
			Assert.Equal(ResponseCode.Ok, TestGame.Run(quest).GetResponseCode());
			QuestResult result = new QuestResult();
			result.request_.QuestId = questId;
			result.request_.ResultBit = 1;
			if (place > 0) result.request_.GhostList.Add(new QuestResult.Request.GhostData { rank = place, ghostData = "" });
			return TestGame.Run(result);
		}

		[Fact]
		public void SessionSignatureIsAcceptedAndAnAlteredHashIsRefused()
		{
			Assert.Equal(ResponseCode.Ok, TestGame.Run(new PartyFormList()).GetResponseCode());

			byte[] body = new MiniMessagePack.MiniMessagePacker().Pack(new PartyFormList().GetPreMessagePack());
			byte[] line = Encoding.ASCII.GetBytes("//belrator:" + start.response_.UserId + ":" + start.response_.SessionId + ":3:" + new string('0', 32) + "\r\n");
			UrlRequestRawHandler raw = UrlRequestRaw.Create(AppEnvAlt.ActBaseUrl_product_jp + "/quiz/party/form_list", line.Concat(body).ToArray(), new Dictionary<string, string>());
			Assert.True(EngineHost.RunUntil(() => raw.IsDone(), 300));
			Dictionary<object, object> reply = (Dictionary<object, object>)new MiniMessagePack.MiniMessagePacker().Unpack(raw.data_);
			Assert.Equal((long)ResponseCode.ERROR_REQUEST_ILLEGAL, reply[0L]);
		}
	}
}
