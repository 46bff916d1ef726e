/*
 * Sends a Code and a RedirectUri to /quiz/auth/migration and reads back a TutorialBit value and
 * the Invate string. The Request packs the two strings in that order, and both are empty unless
 * set. The Response reads the result code first and goes on to the data only when that code is not
 * negative.
 */
using System.Collections.Generic;

namespace LandeLor.Net
{
	public class AuthMigration
		: CommandBase<AuthMigration, AuthMigration.Request, AuthMigration.Response>
	{
		//=========================================================================
		// オーバーライド.
		//=========================================================================
		// コンストラクタ.
		public AuthMigration() : base() {
			SubUrl = "/quiz/auth/migration";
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
				// Code goes before RedirectUri; with no keys, their order is the only thing that
				// tells the two strings apart.
				packer.Add<string>(Code);
				packer.Add<string>(RedirectUri);
				return packer.Get();
			}

			//=========================================================================
			public string Code = string.Empty;
			public string RedirectUri = string.Empty;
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
				// On a negative code, TutorialBit stays 0 and Invate stays null, because the
				// unpacker is closed before either value is read.
				if((long)this.ResponseCode < 0) {
					unpacker.Terminate();
					return;
				}
				unpacker.Get<long>(ref this.TutorialBit);
				unpacker.Get<string>(ref this.Invate);
				this.ExtraData(unpacker);
				unpacker.Terminate();
				return;
			}

			//=========================================================================
			public long TutorialBit;
			public string Invate;
			//=========================================================================
		}
	}
}
