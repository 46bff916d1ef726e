/*
 * Sends one long Flag to /quiz/auth/push_opt and reads back only the result code. The Response has
 * no data fields of its own. After a non-negative code it hands the unpacker to ExtraData and then
 * closes it; after a negative code it closes it at once.
 */
using System.Collections.Generic;

namespace LandeLor.Net
{
	public class AuthPushOpt
		: CommandBase<AuthPushOpt, AuthPushOpt.Request, AuthPushOpt.Response>
	{
		//=========================================================================
		// オーバーライド.
		//=========================================================================
		// コンストラクタ.
		public AuthPushOpt() : base() {
			SubUrl = "/quiz/auth/push_opt";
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
				// Flag is the only value added after the packer is started from SubUrl.
				packer.Add<long>(Flag);
				return packer.Get();
			}

			//=========================================================================
			public long Flag;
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
				// Both branches end in Terminate; the only difference is whether ExtraData sees
				// the unpacker first.
				if((long)this.ResponseCode < 0) {
					unpacker.Terminate();
					return;
				}
				this.ExtraData(unpacker);
				unpacker.Terminate();
				return;
			}

			//=========================================================================
		}
	}
}
