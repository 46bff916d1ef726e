namespace LandeLor.Net
{
	/// <summary>
	/// フレンド申請
	/// </summary>
	public class FriendFollow : CommandBase<FriendFollow, FriendFollow.Request, FriendFollow.Response>
	{

		/// <summary>
		/// Binds this command to the friend request endpoint.
		/// </summary>
		public FriendFollow()
		{
			SubUrl = "/quiz/friend/follow";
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
			/// 申請数
			/// </summary>
			public long	FollowNum;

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

				// On a negative code, FollowNum stays 0.
				if( (long)ResponseCode < 0L )
				{
					Unpacker.Terminate();
					return;
				}
				// The request count returned here comes from the server's reply to this call.
				Unpacker.Get(ref FollowNum);

				ExtraData(Unpacker);

				Unpacker.Terminate();
			}
		}
	}

}
