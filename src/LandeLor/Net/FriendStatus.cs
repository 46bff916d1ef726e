namespace LandeLor.Net
{
	/// <summary>
	/// フレンドプロフィール取得
	/// </summary>
	public class FriendStatus : CommandBase<FriendStatus, FriendStatus.Request, FriendStatus.Response>
	{

		/// <summary>
		/// Binds this command to the friend profile endpoint.
		/// </summary>
		public FriendStatus()
		{
			SubUrl = "/quiz/friend/status";
		}

		
		/// <summary>
		/// リクエストパラメータ
		/// </summary>
		public class Request : RequestBase
		{
			/// <summary>
			/// 対象ユーザーID
			/// </summary>
			public long	UserId;

			/// <summary>
			/// パケット取得
			/// </summary>
			public Request()
			{
			}

			/// <summary>
			/// パケットデータのSend用Post処理
			/// </summary>
			/// <param name="SubUrl">リクエストパス</param>
			/// <returns>MessagePack用データ</returns>
			public override System.Collections.Generic.List<System.Object> GetPreMessagePack(System.String SubUrl)
			{
				PreMessagePacker Pack = new PreMessagePacker(SubUrl);
				Pack.Add(UserId);
				return Pack.Get();
			}
		}
		

		/// <summary>
		/// レスポンスパラメータ
		/// </summary>
		public class Response : ResponseBase
		{
			/// <summary>
			/// ユーザー名
			/// </summary>
			public string								Name;

			/// <summary>
			/// 申請状態
			/// </summary>
			public long								FollowFlag;

			/// <summary>
			/// 申請された状態
			/// </summary>
			public long								FollowerFlag;

			/// <summary>
			/// ブロック状態
			/// </summary>
			public long	BlockFlag;

			/// <summary>
			/// パケット取得
			/// </summary>
			public Response()
			{
			}
			
			/// <summary>
			/// パケットデータのRecv用Post処理
			/// </summary>
			/// <param name="objs">MessagePackオブジェクト</param>
			public override void SetPostMessageUnpack(System.Collections.Generic.Dictionary<System.Object, System.Object> objs)
			{
				ResponseBase.PostMessageUnpacker Unpacker = new ResponseBase.PostMessageUnpacker(objs);
				Unpacker.Get(ref ResponseCode);

				// On a negative code, Name stays null and all three flags stay 0.
				if( (long)ResponseCode < 0L )
				{
					Unpacker.Terminate();
					return;
				}
				// The name is read first, then the three flags in a fixed order.
				Unpacker.Get(ref Name);
				Unpacker.Get(ref FollowFlag);
				Unpacker.Get(ref FollowerFlag);
				Unpacker.Get(ref BlockFlag);

				// Trailing data beyond the known fields goes to the base class.
				ExtraData(Unpacker);

				Unpacker.Terminate();
			}
		}
	}

}
