/*
 * Starts a quest through /quiz/quest/start. The request sends seven longs as a positional array.
 * The reply map is read in key order into the battlefield number, the party list, the list of
 * waves with their enemies and treasures, and the ghost list. Each list arrives as a map keyed
 * 0..n-1 whose entries are positional maps, each read with its own PostMessageUnpacker. The player
 * status that follows the ghosts goes to ExtraData, and NetBase.Parse catches anything this
 * unpacking throws.
 */
using System;
using System.Collections.Generic;

namespace LandeLor.Net
{
	/// <summary>
	/// Starts a quest: sends the quest, the party and the chosen helper, and gets back the battle
	/// field, the party's monsters as they fight, the waves (battle, treasure or story) and the
	/// ghosts (entry 0 is the player's own).
	/// </summary>
	public class QuestStart
		: CommandBase<QuestStart, QuestStart.Request, QuestStart.Response>
	{
		//=========================================================================
		// オーバーライド.
		//=========================================================================
		// コンストラクタ.
		public QuestStart() : base() {
			// SubUrl both routes the request and names it in the packer's and the parser's log
			// lines.
			SubUrl = "/quiz/quest/start";
			return;
		}

		//=========================================================================
		/// リクエスト.
		public class Request : RequestBase
		{
			//-------------------------------------------------------------------------
			// コンストラクタ.
			public Request() : base() {
				return;
			}

			// メッセージパッカー作成.
			public override List<object> GetPreMessagePack(string SubUrl)
			{
				// The Add order is the body array's order, element 0 QuestId through element 6
				// HelperFollowKind; the server reads by position, so moving or inserting a field
				// shifts every later value.
				RequestBase.PreMessagePacker packer = new RequestBase.PreMessagePacker(SubUrl);
				packer.Add<long>(QuestId);
				packer.Add<long>(QuestType);
				packer.Add<long>(EventId);
				packer.Add<long>(PartyNo);
				packer.Add<long>(HelperUniqueId);
				packer.Add<long>(HelperUserId);
				packer.Add<long>(HelperFollowKind);
				return packer.Get();
			}

			//=========================================================================
			public long QuestId;
			public long QuestType;
			public long EventId;
			public long PartyNo;
			public long HelperUniqueId;
			public long HelperUserId;
			public long HelperFollowKind;
			//=========================================================================
		}

		/// レスポンス.
		public class Response : ResponseBase
		{
			//=========================================================================
			/// Pos 1-4 the party, 5 the helper; SupMonstId 0 = empty support slot.
			public class PartyMonsterInfo
			{
				public long Pos;
				public long MonsterId;
				public long Lv;
				public long Hp;
				public long Atc;
				public long SupMonstId1;
				public long SupMonstId2;
			}
			/// AtkArea 0 one target / else all; ItemId 0 = no drop.
			public class EnemyInfo
			{
				public long Id;
				public long HP;
				public long Atk;
				public long AtkArea;
				public long Target;
				public long ActCounter1;
				public long ActCounter2;
				public long SkilId;
				public long SkilCounter1;
				public long SkilCounter2;
				public long ItemId;
				public long ItemNum;
				public long ItemKind;
			}
			public class TreasureInfo
			{
				public long Id;
				public long Num;
				public long Kind;
			}
			/// Type 1 battle (Boss 0/1, EnemyList), 2 treasure (treasureList), 3 story (StoryId).
			public class QuestInfo
			{
				public long Type;
				public long Boss;
				public List<EnemyInfo> EnemyList = new List<EnemyInfo>();
				public List<TreasureInfo> treasureList = new List<TreasureInfo>();
				public long StoryId;
			}
			/// Data is the base64 ghost record ("GS00...").
			public class GhostInfo
			{
				public string Name = string.Empty;
				public long Level;
				public string ProfileText = string.Empty;
				public long CharaId;
				public long CharaLevel;
				public string Data = string.Empty;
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
				// Key 0 is turned into the enum by Enum.ToObject, so an unlisted code value still
				// converts. A negative code stops the read: every list stays empty and the player
				// status is left unchanged.
				unpacker.Get<ResponseCode>(ref this.ResponseCode);
				if((long)this.ResponseCode < 0) {
					unpacker.Terminate();
					return;
				}
				// バトルフィールドNo.
				unpacker.Get<long>(ref this.Battlefield);

				// パーティーモンスター.
				Dictionary<object, object> packedPartyDict = null;
				// Get moves to the next key even when the entry is absent or nil, so a missing
				// party list leaves PartyMonsterList empty without shifting the keys of the later
				// lists.
				if (unpacker.Get<Dictionary<object, object>>(ref packedPartyDict)) {
					for (long i = 0; i < packedPartyDict.Count; ++i) {
						var pmonst = new PartyMonsterInfo();
						// Records are looked up by long index 0..Count-1, the keys Normalize gives
						// to arrays. An entry that is not a map gives a null-backed unpacker that
						// reads as empty, so the record keeps zero defaults. A missing index
						// throws, and NetBase.Parse then marks the reply as not fitting.
						var unpacker1 = new ResponseBase.PostMessageUnpacker(packedPartyDict[i] as Dictionary<object, object>);
						unpacker1.Get<long>(ref pmonst.Pos);
						unpacker1.Get<long>(ref pmonst.MonsterId);
						unpacker1.Get<long>(ref pmonst.Lv);
						unpacker1.Get<long>(ref pmonst.Hp);
						unpacker1.Get<long>(ref pmonst.Atc);
						unpacker1.Get<long>(ref pmonst.SupMonstId1);
						unpacker1.Get<long>(ref pmonst.SupMonstId2);
						this.PartyMonsterList.Add(pmonst);
					}
				}

				// 戦闘情報.
				Dictionary<object, object> packedQuestDict = null;
				if (unpacker.Get<Dictionary<object, object>>(ref packedQuestDict)) {
					for (long i = 0; i < packedQuestDict.Count; ++i) {
						var questInfo = new QuestInfo();
						var unpacker1 = new ResponseBase.PostMessageUnpacker(packedQuestDict[i] as Dictionary<object, object>);
						// Wave keys are 0 Type, 1 Boss, 2 enemy map, 3 treasure map, 4 StoryId.
						// All five are consumed whatever the Type, so StoryId stays at key 4 even
						// when both lists are absent.
						unpacker1.Get<long>(ref questInfo.Type);
						unpacker1.Get<long>(ref questInfo.Boss);
						Dictionary<object, object> packedEnemyDict = null;
						if (unpacker1.Get<Dictionary<object, object>>(ref packedEnemyDict)) {
							for (long j = 0; j < packedEnemyDict.Count; ++j) {
								var ei = new EnemyInfo();
								var unpacker2 = new ResponseBase.PostMessageUnpacker(packedEnemyDict[j] as Dictionary<object, object>);
								// Enemy records hold 13 values at keys 0..12, in the order read
								// below.
								unpacker2.Get<long>(ref ei.Id);
								unpacker2.Get<long>(ref ei.HP);
								unpacker2.Get<long>(ref ei.Atk);
								unpacker2.Get<long>(ref ei.AtkArea);
								unpacker2.Get<long>(ref ei.Target);
								unpacker2.Get<long>(ref ei.ActCounter1);
								unpacker2.Get<long>(ref ei.ActCounter2);
								unpacker2.Get<long>(ref ei.SkilId);
								unpacker2.Get<long>(ref ei.SkilCounter1);
								unpacker2.Get<long>(ref ei.SkilCounter2);
								unpacker2.Get<long>(ref ei.ItemId);
								unpacker2.Get<long>(ref ei.ItemNum);
								unpacker2.Get<long>(ref ei.ItemKind);
								questInfo.EnemyList.Add(ei);
							}
						}
						Dictionary<object, object> packedTreasureDict = null;
						if (unpacker1.Get<Dictionary<object, object>>(ref packedTreasureDict)) {
							for (long j = 0; j < packedTreasureDict.Count; ++j) {
								var ti = new TreasureInfo();
								var unpacker2 = new ResponseBase.PostMessageUnpacker(packedTreasureDict[j] as Dictionary<object, object>);
								unpacker2.Get<long>(ref ti.Id);
								unpacker2.Get<long>(ref ti.Num);
								unpacker2.Get<long>(ref ti.Kind);
								questInfo.treasureList.Add(ti);
							}
						}
						unpacker1.Get<long>(ref questInfo.StoryId);
						this.QuestInfoList.Add(questInfo);
					}
				}

				// ゴースト情報.
				Dictionary<object, object> packedGhostDict = null;
				if (unpacker.Get<Dictionary<object, object>>(ref packedGhostDict)) {
					for (long i = 0; i < packedGhostDict.Count; ++i) {
						var ghostInfo = new GhostInfo();
						var unpacker1 = new ResponseBase.PostMessageUnpacker(packedGhostDict[i] as Dictionary<object, object>);
						// A string may also arrive as raw bytes, which Convert decodes as UTF-8. A
						// value of another kind only raises TypeMissCount and leaves the empty
						// default.
						unpacker1.Get<string>(ref ghostInfo.Name);
						unpacker1.Get<long>(ref ghostInfo.Level);
						unpacker1.Get<string>(ref ghostInfo.ProfileText);
						unpacker1.Get<long>(ref ghostInfo.CharaId);
						unpacker1.Get<long>(ref ghostInfo.CharaLevel);
						unpacker1.Get<string>(ref ghostInfo.Data);
						this.GhostInfoList.Add(ghostInfo);
					}
				}
				// ExtraData reads the unpacker's next key, 5 here, so it must come after the last
				// field of the command's own.
				this.ExtraData(unpacker);
				// Dropping the map makes any later Get on this unpacker return false.
				unpacker.Terminate();
				return;
			}

			//=========================================================================
			public long Battlefield;
			public List<PartyMonsterInfo> PartyMonsterList = new List<PartyMonsterInfo>();
			public List<QuestInfo> QuestInfoList = new List<QuestInfo>();
			public List<GhostInfo> GhostInfoList = new List<GhostInfo>();
			//=========================================================================
		}
	}
}
