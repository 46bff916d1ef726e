/*
 * Starts an authenticated session through /quiz/auth/start. The Request packs the application and
 * data versions, the auth id, the OS code, the push token and a ResetMarathon int, in that order.
 * The Response reads the session id, the user id, a first-time flow state, and version and page
 * numbers. On success the command writes the sent auth id, plus any non-empty push token, into the
 * save data singleton, exports that save data, and passes itself to the NetGameSession singleton.
 */
using System.Collections.Generic;

namespace LandeLor.Net
{
	public class AuthStart
		: CommandBase<AuthStart, AuthStart.Request, AuthStart.Response>
	{
		//=========================================================================
		// オーバーライド.
		//=========================================================================
		// コンストラクタ.
		public AuthStart() : base() {
			SubUrl = "/quiz/auth/start";
			return;
		}

		// 行動実行された (成功時).
		public override void Success() {
			// ローカルに保存されている認証用キーを更新する.
			LanbeTix.Singleton<LandeLor.Game.clSaveData>.Instance.AuthId = this.request_.AuthId;
			// The AuthId just above is stored without a check, but the token replaces the saved
			// one only when the request carried a non-empty value.
			if(this.request_.PushToken != string.Empty) {
				// プッシュ通知トークンをローカルセーブへ保存する.
				LanbeTix.Singleton<LandeLor.Game.clSaveData>.Instance.PushToken = this.request_.PushToken;
			}
			// 正常に通信が終了したら現在のユーザーデータを書き込んでおく.
			LanbeTix.Singleton<LandeLor.Game.clSaveData>.Instance.Export();
			// This comes after Export, so the new auth id is already written out when the session
			// is given this command.
			LanbeTix.SingletonMonoBehaviour<NetGameSession>.Instance.SetResponse(this);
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
				packer.Add<long>(ApplicationVersion);
				packer.Add<long>(DataVersion);
				packer.Add<string>(AuthId);
				packer.Add<int>(Os);
				packer.Add<string>(PushToken);
				packer.Add<int>(ResetMarathon);
				return packer.Get();
			}

			//=========================================================================
			public string AuthId;
			public int Os;
			public int ResetMarathon;
			/// <summary>
			/// This field is spelled ApplicationVersion here, unlike the AplicationVersion field of
			/// the login request; both start at 100.
			/// </summary>
			public long ApplicationVersion = 100;
			public long DataVersion = 100;
			public string PushToken = string.Empty;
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
				unpacker.Get<string>(ref this.SessionId);
				unpacker.Get<long>(ref this.UserId);
				// FirstTimeFlowState sits between UserId and DataVersion in the reply. Moving this
				// call would shift every later field by one position.
				unpacker.Get<long>(ref this.FirstTimeFlowState);
				unpacker.Get<long>(ref this.DataVersion);
				unpacker.Get<long>(ref this.AgreementVersion);
				unpacker.Get<long>(ref this.InformationPageNumber);
				unpacker.Get<long>(ref this.NewAppVersion);
				this.ExtraData(unpacker);
				unpacker.Terminate();
				return;
			}

			//=========================================================================
			public string SessionId;
			public long UserId;
			public long FirstTimeFlowState;
			public long DataVersion;
			public long AgreementVersion;
			public long InformationPageNumber;
			public long NewAppVersion;
			//=========================================================================
		}
	}
}
