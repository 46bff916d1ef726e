/*
 * Fetches the quests of one map area from /quiz/quest/show. The Request sends MapId, then AreaId.
 * The Response reads a list of quests; each quest is a map of ten values, unpacked in a fixed
 * order into a QuestInfo and appended to QuestInfoLst in index order.
 */
using System.Collections.Generic;

namespace LandeLor.Net
{
	public class QuestShow
		: CommandBase<QuestShow, QuestShow.Request, QuestShow.Response>
	{
		//=========================================================================
		// オーバーライド.
		//=========================================================================
		// コンストラクタ.
		public QuestShow() : base() {
			SubUrl = "/quiz/quest/show";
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
				RequestBase.PreMessagePacker packer = new RequestBase.PreMessagePacker(SubUrl);
				// MapId must come before AreaId. Both are plain longs, so a swapped order would
				// not be caught here.
				packer.Add<long>(MapId);
				packer.Add<long>(AreaId);
				return packer.Get();
			}

			//=========================================================================
			public long MapId;
			public long AreaId;
			//=========================================================================
		}

		/// レスポンス.
		public class Response : ResponseBase
		{
			//=========================================================================
			public class QuestInfo
			{
				/// <summary>
				/// DispNo is read first, but the list keeps the reply's index order, not DispNo
				/// order.
				/// </summary>
				public long DispNo;
				public long QuestId;
				public long QuestType;
				public long EventType;
				public string QuestName;
				public string Text;
				public long UseMP;
				public long State;
				public long QuestRemainTime;
				public long OpenKeyType;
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
				Dictionary<object, object> packedQuestDict = null;
				// When no quest map is read, QuestInfoLst stays empty; a negative response code
				// also leaves it empty.
				if (unpacker.Get<Dictionary<object, object>>(ref packedQuestDict)) {
					// Quests are fetched at boxed long keys from 0 to Count-1. For example, a map
					// of four quests yields QuestInfoLst[0] to [3] in that order.
					for (long i = 0; i < packedQuestDict.Count; ++i) {
						var questInfo = new QuestInfo();
						var unpacker1 = new ResponseBase.PostMessageUnpacker(packedQuestDict[i] as Dictionary<object, object>);
						// There are ten reads per quest: four longs, two strings, then four more
						// longs. This order must match each quest map.
						unpacker1.Get<long>(ref questInfo.DispNo);
						unpacker1.Get<long>(ref questInfo.QuestId);
						unpacker1.Get<long>(ref questInfo.QuestType);
						unpacker1.Get<long>(ref questInfo.EventType);
						unpacker1.Get<string>(ref questInfo.QuestName);
						unpacker1.Get<string>(ref questInfo.Text);
						unpacker1.Get<long>(ref questInfo.UseMP);
						unpacker1.Get<long>(ref questInfo.State);
						unpacker1.Get<long>(ref questInfo.QuestRemainTime);
						unpacker1.Get<long>(ref questInfo.OpenKeyType);
						this.QuestInfoLst.Add(questInfo);
					}
				}
				this.ExtraData(unpacker);
				unpacker.Terminate();
				return;
			}

			//=========================================================================
			public List<QuestInfo> QuestInfoLst = new List<QuestInfo>();
			//=========================================================================
		}
	}
}
