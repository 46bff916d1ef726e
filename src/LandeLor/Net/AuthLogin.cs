/*
 * Sends a login request to /quiz/auth/login and reads back the session data. The nested Request
 * packs the two version numbers, the auth id, the OS code, the push token, the device name and the
 * OS version into one list in a fixed order. The nested Response reads the reply by position into
 * session, user, version and flag fields. On success the command stores the sent push token in the
 * shared save data singleton, writes that save data out, and passes itself to the NetGameSession
 * singleton.
 */
using System.Collections.Generic;

namespace LandeLor.Net
{
	public class AuthLogin
		: CommandBase<AuthLogin, AuthLogin.Request, AuthLogin.Response>
	{
		//=========================================================================
		// オーバーライド.
		//=========================================================================
		// コンストラクタ.
		public AuthLogin() : base() {
			SubUrl = "/quiz/auth/login";
			return;
		}

		// 行動実行された (成功時).
		public override void Success() {
			// The token is copied only when the request carried a non-empty one; with an empty
			// token, the token already in the save data stays as it was.
			if(request_.PushToken != string.Empty) {
				// プッシュ通知トークンをローカルセーブへ保存する.
				LanbeTix.Singleton<LandeLor.Game.clSaveData>.Instance.PushToken = request_.PushToken;
			}
			// 正常に通信が終了したら現在のユーザーデータを書き込んでおく.
			LanbeTix.Singleton<LandeLor.Game.clSaveData>.Instance.Export();
			// This runs after Export, so the save data is already written when the session is
			// given this command.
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
				// No keys are given, so only the order of these seven calls tells the values
				// apart: the two versions come first and OsVersion comes last.
				packer.Add<long>(AplicationVersion);
				packer.Add<long>(DataVersion);
				packer.Add<string>(AuthId);
				packer.Add<int>(Os);
				packer.Add<string>(PushToken);
				packer.Add<string>(DeviceName);
				packer.Add<string>(OsVersion);
				return packer.Get();
			}

			//=========================================================================
			public string AuthId;
			public int Os;
			/// <summary>
			/// Both version fields start at 100 and are sent with that value unless the caller sets
			/// them.
			/// </summary>
			public long AplicationVersion = 100;
			public long DataVersion = 100;
			public string PushToken = string.Empty;
			public string DeviceName = string.Empty;
			public string OsVersion = string.Empty;
			//=========================================================================
		}

		/// レスポンス.
		public class Response : ResponseBase
		{
			//=========================================================================
			public class LoginBonus
			{
				public long BonusId;
				public long ItemId;
				public long Count;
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
				// A negative code ends parsing here. The unpacker is closed, and every data field
				// keeps its default: null for SessionId and 0 for each long.
				if((long)this.ResponseCode < 0) {
					unpacker.Terminate();
					return;
				}
				// The ten Get calls carry no names, so their order must match the order of values
				// in the reply. For example, swapping the UserId and DataVersion calls would store
				// each value in the other field.
				unpacker.Get<string>(ref this.SessionId);
				unpacker.Get<long>(ref this.UserId);
				unpacker.Get<long>(ref this.DataVersion);
				unpacker.Get<long>(ref this.AgreementVersion);
				unpacker.Get<long>(ref this.InformationPageNumber);
				unpacker.Get<long>(ref this.GachaPendingFlag);
				unpacker.Get<long>(ref this.FriendSummonPrice);
				unpacker.Get<long>(ref this.QuestResetFlag);
				unpacker.Get<long>(ref this.QuestResumeFlag);
				unpacker.Get<long>(ref this.NewAppVersion);
				// ExtraData gets the unpacker only after all named fields are read, and Terminate
				// closes it afterwards.
				this.ExtraData(unpacker);
				unpacker.Terminate();
				return;
			}

			//=========================================================================
			public string SessionId;
			public long UserId;
			public long DataVersion;
			public long AgreementVersion;
			public long InformationPageNumber;
			public long GachaPendingFlag;
			public long FriendSummonPrice;
			public long QuestResetFlag;
			public long QuestResumeFlag;
			public long NewAppVersion;
			//=========================================================================
		}
	}
}
