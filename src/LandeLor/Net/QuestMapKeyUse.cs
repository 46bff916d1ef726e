/*
 * Sends a QuestId to /quiz/quest/key_use and reads back a single KeyRemainTime. The Request packs
 * only QuestId after the packer is started from SubUrl. The Response reads the result code and,
 * when that code is zero or more, the remaining time; it then passes the unpacker to ExtraData and
 * closes it.
 */
using System.Collections.Generic;

namespace LandeLor.Net
{
	public class QuestMapKeyUse
		: CommandBase<QuestMapKeyUse, QuestMapKeyUse.Request, QuestMapKeyUse.Response>
	{
		//=========================================================================
		// オーバーライド.
		//=========================================================================
		// コンストラクタ.
		public QuestMapKeyUse() : base() {
			SubUrl = "/quiz/quest/key_use";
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
				packer.Add<long>(QuestId);
				return packer.Get();
			}

			//=========================================================================
			public long QuestId;
			//=========================================================================
		}

		/// レスポンス.
		public class Response : ResponseBase
		{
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
				// A negative code leaves KeyRemainTime at 0, so a zero here means a real value
				// only when ResponseCode is not negative.
				if((long)this.ResponseCode < 0) {
					unpacker.Terminate();
					return;
				}
				unpacker.Get<long>(ref this.KeyRemainTime);
				this.ExtraData(unpacker);
				unpacker.Terminate();
				return;
			}

			//=========================================================================
			public long KeyRemainTime;
			//=========================================================================
		}
	}
}
