/*
 * Looks up users by an invite code. Request packs the path and the code string. Response reads the
 * response code and then, on success, a list of user entries, each with id, name, level, leader
 * monster id and self-introduction, before handing the unpacker to ExtraData and terminating it.
 */
namespace LandeLor.Net
{
	/// <summary>
	/// 招待コード検索
	/// </summary>
	public class FriendFindInviteCode : CommandBase<FriendFindInviteCode, FriendFindInviteCode.Request, FriendFindInviteCode.Response>
	{

		public FriendFindInviteCode()
		{
			SubUrl = "/quiz/friend/find_invitecode";
		}

		
		/// <summary>
		/// リクエストパラメータ
		/// </summary>
		public class Request : RequestBase
		{
			/// <summary>
			/// 相手の招待コード
			/// </summary>
			public string	InviteCode;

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
				// The code string is packed without any null or empty check, so the caller decides
				// what is sent.
				Pack.Add(InviteCode);
				return Pack.Get();
			}
		}
		

		/// <summary>
		/// レスポンスパラメータ
		/// </summary>
		public class Response : ResponseBase
		{
			/// <summary>
			/// ユーザー情報リスト
			/// </summary>
			public System.Collections.Generic.List<ProtComFineUserInfo>	UserInfoList = new System.Collections.Generic.List<ProtComFineUserInfo>();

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

				// A negative code returns here and leaves UserInfoList empty.
				if( (long)ResponseCode < 0L )
				{
					Unpacker.Terminate();
					return;
				}

				System.Collections.Generic.Dictionary<System.Object, System.Object> UserInfoListMessageArray =  null;
				// When Get returns false no users are added and the list stays empty.
				if (Unpacker.Get(ref UserInfoListMessageArray))
				{
					// Entries must sit under Int64 keys 0 to Count-1; a single match is read from
					// key 0, and a missing key throws KeyNotFoundException.
					for(System.Int64 i = 0; i < UserInfoListMessageArray.Count; ++i)
					{
						ProtComFineUserInfo Val = new ProtComFineUserInfo();

						ResponseBase.PostMessageUnpacker UserInfoListPack = new ResponseBase.PostMessageUnpacker(UserInfoListMessageArray[i] as System.Collections.Generic.Dictionary<System.Object, System.Object>);
						// Five values per user in this fixed order; the unpacker has no keys, so
						// the sequence is what places each value.
						UserInfoListPack.Get(ref Val.UserId);
						UserInfoListPack.Get(ref Val.UserName);
						UserInfoListPack.Get(ref Val.UserLevel);
						UserInfoListPack.Get(ref Val.LeaderMonstId);
						UserInfoListPack.Get(ref Val.SelfIntroduction);

						UserInfoList.Add(Val);
					}
				}

				// ExtraData runs once all declared fields are read, with the same unpacker.
				ExtraData(Unpacker);

				Unpacker.Terminate();
			}
		}
	}

}
