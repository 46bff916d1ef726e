/*
 * Registers through /quiz/auth/regist by sending a name, a device name and an OS version, and
 * reads back the Invate string and a FriendSummonPrice. The Request fields start as empty strings,
 * so an unset field is still sent as an empty string rather than left out. The Response reads its
 * two values only when the result code is not negative.
 */
using System.Collections.Generic;

namespace LandeLor.Net
{
	public class AuthRegist
		: CommandBase<AuthRegist, AuthRegist.Request, AuthRegist.Response>
	{
		//=========================================================================
		// オーバーライド.
		//=========================================================================
		// コンストラクタ.
		public AuthRegist() : base() {
			SubUrl = "/quiz/auth/regist";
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
				// The three strings are told apart only by position: Name first, then DeviceName,
				// then OsVersion.
				packer.Add<string>(Name);
				packer.Add<string>(DeviceName);
				packer.Add<string>(OsVersion);
				return packer.Get();
			}

			//=========================================================================
			public string Name = string.Empty;
			public string DeviceName = string.Empty;
			public string OsVersion = string.Empty;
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
				if((long)this.ResponseCode < 0) {
					unpacker.Terminate();
					return;
				}
				// Invate is read before FriendSummonPrice, and this order must match the order of
				// values in the reply.
				unpacker.Get<string>(ref this.Invate);
				unpacker.Get<long>(ref this.FriendSummonPrice);
				this.ExtraData(unpacker);
				unpacker.Terminate();
				return;
			}

			//=========================================================================
			public string Invate;
			public long FriendSummonPrice;
			//=========================================================================
		}
	}
}
