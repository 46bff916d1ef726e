/*
 * Reports a finished quest to /quiz/quest/result and reads back the rewards. The Request packs six
 * longs about the quest and its outcome, then three arrays: the Result_4 results, the Result_2
 * results and the ghost entries. Each array item is packed by its own packer and added as a list
 * of values. The Response reads the experience total and per-entry experience, three point gains,
 * the first-clear and rank-up reward lists, and an optional SuppressionInfo block that holds its
 * own nested reward list.
 */
using System.Collections.Generic;

namespace LandeLor.Net
{
	public class QuestResult
		: CommandBase<QuestResult, QuestResult.Request, QuestResult.Response>
	{
		//=========================================================================
		// オーバーライド.
		//=========================================================================
		// コンストラクタ.
		public QuestResult() : base() {
			SubUrl = "/quiz/quest/result";
			return;
		}

		//=========================================================================
		/// リクエスト.
		public class Request : RequestBase
		{
			//=========================================================================
			public class QuizResult
			{
				public long ID;
				public long Category;
				public long correct;
			}
			public class GhostData
			{
				public long rank;
				public string ghostData;
			}
			//=========================================================================
			// コンストラクタ.
			public Request() : base() {
				return;
			}

			// メッセージパッカー作成.
			public override List<object> GetPreMessagePack(string SubUrl)
			{
				RequestBase.PreMessagePacker packer = new RequestBase.PreMessagePacker(SubUrl);
				// The six scalar values lead the message in this order and the three arrays
				// follow; the order of the Add calls is the only thing that separates them.
				packer.Add<long>(QuestId);
				packer.Add<long>(QuestType);
				packer.Add<long>(EventType);
				packer.Add<long>(ResultBit);
				packer.Add<long>(TurnNum);
				packer.Add<long>(TotalTime);

				// Each quiz result becomes an inner list of ID, Category and correct. For example,
				// two results give a list of two three-value lists.
				List<List<object>> resultData = new List<List<object>>();
				foreach( var data in Result_4 )
				{
					// Item packers are started with string.Empty, not SubUrl; only the outer
					// packer gets the path.
					RequestBase.PreMessagePacker dataPack = new RequestBase.PreMessagePacker(string.Empty);
					dataPack.Add<long>(data.ID);
					dataPack.Add<long>(data.Category);
					dataPack.Add<long>(data.correct);
					resultData.Add(dataPack.Get());
				}
				// An empty Result_4 is still added, as an empty list, so the arrays after it keep
				// their positions.
				packer.Add<List<List<object>>>(resultData);

				List<List<object>> resultData_2 = new List<List<object>>();
				// Result_2 is packed the same way as Result_4 and takes the next position.
				foreach( var data in Result_2 )
				{
					RequestBase.PreMessagePacker dataPack = new RequestBase.PreMessagePacker(string.Empty);
					dataPack.Add<long>(data.ID);
					dataPack.Add<long>(data.Category);
					dataPack.Add<long>(data.correct);
					resultData_2.Add(dataPack.Get());
				}
				packer.Add<List<List<object>>>(resultData_2);

				List<List<object>> ghostDataArray = new List<List<object>>();
				// Each ghost entry packs rank first, then its ghostData string.
				foreach(var data in GhostList)
				{
					RequestBase.PreMessagePacker dataPack = new RequestBase.PreMessagePacker(string.Empty);
					dataPack.Add<long>(data.rank);
					dataPack.Add<string>(data.ghostData);
					ghostDataArray.Add(dataPack.Get());
				}
				packer.Add<List<List<object>>>(ghostDataArray);

				return packer.Get();
			}

			//=========================================================================
			public long QuestId;
			public long QuestType;
			public long EventType;
			public long ResultBit;
			public long TurnNum;
			public long TotalTime;
			/// <summary>
			/// All three lists start empty, so an unset list is sent as an empty array rather than
			/// skipped.
			/// </summary>
			public List<QuizResult> Result_4 = new List<QuizResult>();
			public List<QuizResult> Result_2 = new List<QuizResult>();
			public List<GhostData> GhostList = new List<GhostData>();
			//=========================================================================
		}

		/// レスポンス.
		public class Response : ResponseBase
		{
			//=========================================================================
			public class ExpInfo
			{
				public long BeforeLv;
				public long Before;
				public long Result;
				public long Need;
			}
			/// <summary>
			/// ClearReward, RankupReward and SuppressionReward share the same three fields but are
			/// separate types, each filled from its own reply list.
			/// </summary>
			public class ClearReward
			{
				public long ItemKind;
				public long ItemID;
				public long ItemNum;
			}
			public class RankupReward
			{
				public long ItemKind;
				public long ItemID;
				public long ItemNum;
			}
			public class SuppressionReward
			{
				public long ItemKind;
				public long ItemID;
				public long ItemNum;
			}
			public class SuppressionInfo
			{
				public long ClearNum;
				public List<SuppressionReward> RewardList = new List<SuppressionReward>();
				public long RankFlag;
				public long DailyRank;
				public long AllRank;
				public long EventRemainTime;
			}
			//=========================================================================
			// コンストラクタ.
			public Response() : base() {
				return;
			}

			/// ポスト受信.
			public override void SetPostMessageUnpack(Dictionary<object, object> objs)
			{
				ResponseBase.PostMessageUnpacker unpacker = new ResponseBase.PostMessageUnpacker(objs);
				unpacker.Get<ResponseCode>(ref this.ResponseCode);
				if((long)this.ResponseCode < 0) {
					unpacker.Terminate();
					return;
				}
				// Exp is read before the per-entry experience list, as its own value.
				unpacker.Get<long>(ref this.Exp);
				// 獲得した経験値 (配列).
				Dictionary<object, object> packedExpInfoDict = null;
				if (unpacker.Get<Dictionary<object, object>>(ref packedExpInfoDict)) {
					for (long i = 0; i < packedExpInfoDict.Count; ++i) {
						var expInfo = new ExpInfo();
						// Each experience entry holds BeforeLv, Before, Result and Need, in that
						// order.
						var unpacker1 = new ResponseBase.PostMessageUnpacker(packedExpInfoDict[i] as Dictionary<object, object>);
						unpacker1.Get<long>(ref expInfo.BeforeLv);
						unpacker1.Get<long>(ref expInfo.Before);
						unpacker1.Get<long>(ref expInfo.Result);
						unpacker1.Get<long>(ref expInfo.Need);
						this.ExpInfoList.Add(expInfo);
					}
				}
				
				// 増加したミラージュポイント.
				unpacker.Get<long>(ref this.MpUp);
				// 増加したデッキポイント.
				unpacker.Get<long>(ref this.DeckUp);
				// 増加したフレンドポイント.
				unpacker.Get<long>(ref this.FollowUp);

				// 初回クリア時の報酬 (配列).
				Dictionary<object, object> packedClearRewardDict = null;
				if (unpacker.Get<Dictionary<object, object>>(ref packedClearRewardDict)) {
					for (long i = 0; i < packedClearRewardDict.Count; ++i) {
						var clearReward = new ClearReward();
						var unpacker1 = new ResponseBase.PostMessageUnpacker(packedClearRewardDict[i] as Dictionary<object, object>);
						unpacker1.Get<long>(ref clearReward.ItemKind);
						unpacker1.Get<long>(ref clearReward.ItemID);
						unpacker1.Get<long>(ref clearReward.ItemNum);
						this.ClearRewardList.Add(clearReward);
					}
				}

				// 称号の報酬 (配列).
				Dictionary<object, object> packedRankupRewardDict = null;
				if (unpacker.Get<Dictionary<object, object>>(ref packedRankupRewardDict)) {
					for (long i = 0; i < packedRankupRewardDict.Count; ++i) {
						var rankupReward = new RankupReward();
						var unpacker1 = new ResponseBase.PostMessageUnpacker(packedRankupRewardDict[i] as Dictionary<object, object>);
						unpacker1.Get<long>(ref rankupReward.ItemKind);
						unpacker1.Get<long>(ref rankupReward.ItemID);
						unpacker1.Get<long>(ref rankupReward.ItemNum);
						this.RankupRewardList.Add(rankupReward);
					}
				}

				// 精霊杯.
				Dictionary<object, object> packedSuppressionInfoDict = null;
				// The block is taken only when a map is read and holds at least one value. An
				// empty map leaves SuppressionInfoList empty, so the list ends with either zero
				// entries or one.
				if (unpacker.Get<Dictionary<object, object>>(ref packedSuppressionInfoDict)
					&& packedSuppressionInfoDict.Count != 0) {
					var suppressionInfo = new SuppressionInfo();
					// The block's map is unpacked directly rather than indexed, because it is a
					// single record and not a list.
					var unpacker1 = new ResponseBase.PostMessageUnpacker(packedSuppressionInfoDict);
					// 討伐数.
					unpacker1.Get<long>(ref suppressionInfo.ClearNum);
					// 精霊杯の討伐数報酬 (配列).
					Dictionary<object, object> packedRewardDict = null;
					// The reward list sits between ClearNum and RankFlag, so the inner unpacker
					// reads it at this point.
					if (unpacker1.Get<Dictionary<object, object>>(ref packedRewardDict)) {
						for (long i = 0; i < packedRewardDict.Count; ++i) {
							var reward = new SuppressionReward();
							// A third, nested unpacker reads each reward's ItemKind, ItemID and
							// ItemNum.
							var unpacker2 = new ResponseBase.PostMessageUnpacker(packedRewardDict[i] as Dictionary<object, object>);
							unpacker2.Get<long>(ref reward.ItemKind);
							unpacker2.Get<long>(ref reward.ItemID);
							unpacker2.Get<long>(ref reward.ItemNum);
							suppressionInfo.RewardList.Add(reward);
						}
					}
					// 精霊杯の報酬/ピックアップ対象フラグ.
					unpacker1.Get<long>(ref suppressionInfo.RankFlag);
					// 精霊杯の本日の順位.
					unpacker1.Get<long>(ref suppressionInfo.DailyRank);
					// 精霊杯の累計の順位.
					unpacker1.Get<long>(ref suppressionInfo.AllRank);
					// 精霊杯終了までの残り時間.
					unpacker1.Get<long>(ref suppressionInfo.EventRemainTime);
					this.SuppressionInfoList.Add(suppressionInfo);
				}
				this.ExtraData(unpacker);
				unpacker.Terminate();
				return;
			}

			//=========================================================================
			public long Exp;
			public List<ExpInfo> ExpInfoList = new List<ExpInfo>();
			public long MpUp;
			public long DeckUp;
			public long FollowUp;
			public List<ClearReward> ClearRewardList = new List<ClearReward>();
			public List<RankupReward> RankupRewardList = new List<RankupReward>();
			public List<SuppressionInfo> SuppressionInfoList = new List<SuppressionInfo>();
			//=========================================================================
		}
	}
}
