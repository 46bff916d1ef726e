/*
 * Lists the users who have sent requests to this account, one page at a time. Request packs a
 * direction value and a base follower id in that order. Response reads the response code and, on
 * success, a list of entries, each with follower id, user id, name, mutual flag, level, leader
 * monster id and self-introduction, then passes the unpacker to ExtraData and terminates it.
 */
using System.Collections.Generic;

namespace LandeLor.Net
{
	/// <summary>
	/// 申請された一覧取得
	/// </summary>
	public class FriendFollowerList : CommandBase<FriendFollowerList, FriendFollowerList.Request, FriendFollowerList.Response>
	{

		public FriendFollowerList()
		{
			SubUrl = "/quiz/friend/follower_list";
		}

		
		/// <summary>
		/// リクエストパラメータ
		/// </summary>
		public class Request : RequestBase
		{
			/// <summary>
			/// 取得方向
			/// </summary>
			public long	GetDir;

			/// <summary>
			/// 基点申請ID
			/// </summary>
			public long	BaseFollowerId;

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
				// GetDir precedes BaseFollowerId; both are long and unchecked, so their position
				// is all that distinguishes them on the wire.
				Pack.Add(GetDir);
				Pack.Add(BaseFollowerId);
				return Pack.Get();
			}
		}
		

		/// <summary>
		/// レスポンスパラメータ
		/// </summary>
		public class Response : ResponseBase
		{
			/// <summary>
			/// 申請ユーザー情報リスト
			/// </summary>
			public System.Collections.Generic.List<FollowerUserInfo>	FollowerUserInfoLst = new System.Collections.Generic.List<FollowerUserInfo>();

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

				// A negative code returns at once and the entry list stays empty.
				if( (long)ResponseCode < 0L )
				{
					Unpacker.Terminate();
					return;
				}

				System.Collections.Generic.Dictionary<System.Object, System.Object> FollowerUserInfoLstMessageArray =  null;
				// When Get returns false no entries are added.
				if (Unpacker.Get(ref FollowerUserInfoLstMessageArray))
				{
					// Entries must sit under Int64 keys 0 to Count-1 and keep that order; a
					// missing key makes the indexer throw KeyNotFoundException.
					for(System.Int64 i = 0; i < FollowerUserInfoLstMessageArray.Count; ++i)
					{
						FollowerUserInfo Val = new FollowerUserInfo();

						ResponseBase.PostMessageUnpacker FollowerUserInfoLstPack = new ResponseBase.PostMessageUnpacker(FollowerUserInfoLstMessageArray[i] as System.Collections.Generic.Dictionary<System.Object, System.Object>);
						// FollowerId leads each entry, followed by six user values, all read in
						// this fixed sequence.
						FollowerUserInfoLstPack.Get(ref Val.FollowerId);
						FollowerUserInfoLstPack.Get(ref Val.UserId);
						FollowerUserInfoLstPack.Get(ref Val.UserName);
						// EachFollowFlag is kept as the raw long received.
						FollowerUserInfoLstPack.Get(ref Val.EachFollowFlag);
						FollowerUserInfoLstPack.Get(ref Val.UserLevel);
						FollowerUserInfoLstPack.Get(ref Val.LeaderMonstId);
						FollowerUserInfoLstPack.Get(ref Val.SelfIntroduction);

						FollowerUserInfoLst.Add(Val);
					}
				}

				// ExtraData runs after every declared field, so any new field must be read above
				// it.
				ExtraData(Unpacker);

				Unpacker.Terminate();
			}
		}
	}

}
