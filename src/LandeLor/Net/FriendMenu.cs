namespace LandeLor.Net
{
	/// <summary>
	/// フレンドトップ画面
	/// </summary>
	public class FriendMenu : CommandBase<FriendMenu, FriendMenu.Request, FriendMenu.Response>
	{

		/// <summary>
		/// Binds this command to the friend menu endpoint.
		/// </summary>
		public FriendMenu()
		{
			SubUrl = "/quiz/friend/menu";
		}

		
		/// <summary>
		/// リクエストパラメータ
		/// </summary>
		public class Request : RequestBase
		{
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
				return Pack.Get();
			}
		}
		

		/// <summary>
		/// レスポンスパラメータ
		/// </summary>
		public class Response : ResponseBase
		{
			/// <summary>
			/// 現在の申請数
			/// </summary>
			public long	FollowNum;

			/// <summary>
			/// 最大申請数
			/// </summary>
			public long	FollowMax;

			/// <summary>
			/// 現在の申請された数
			/// </summary>
			public long	FollowerNum;

			/// <summary>
			/// 最大申請された数
			/// </summary>
			public long	FollowerMax;

			/// <summary>
			/// 招待数上限
			/// </summary>
			public long	InvateRewardLimit;

			/// <summary>
			/// 現在の招待数
			/// </summary>
			public long	InvateNum;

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

				// On a negative code, all six counts stay 0.
				if( (long)ResponseCode < 0L )
				{
					Unpacker.Terminate();
					return;
				}
				// Counts arrive as current and maximum pairs, and the reads must follow that order
				// exactly.
				Unpacker.Get(ref FollowNum);
				Unpacker.Get(ref FollowMax);
				Unpacker.Get(ref FollowerNum);
				Unpacker.Get(ref FollowerMax);
				Unpacker.Get(ref InvateRewardLimit);
				Unpacker.Get(ref InvateNum);

				// Trailing data beyond the known fields goes to the base class.
				ExtraData(Unpacker);

				Unpacker.Terminate();
			}
		}
	}

}
