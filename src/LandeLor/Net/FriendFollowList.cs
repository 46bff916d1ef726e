/*
 * Lists the users this account has sent requests to, one page at a time. Request packs a direction
 * value and a base follow id in that order. Response reads the response code and, on success, a
 * list of entries, each carrying its follow id, user id, name, a mutual flag, level, leader
 * monster id and self-introduction. The unpacker is then passed to ExtraData and terminated.
 */
using System.Collections.Generic;

namespace LandeLor.Net
{
	/// <summary>
	/// 申請済み一覧取得
	/// </summary>
	public class FriendFollowList : CommandBase<FriendFollowList, FriendFollowList.Request, FriendFollowList.Response>
	{

		public FriendFollowList()
		{
			SubUrl = "/quiz/friend/follow_list";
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
			public long	BaseFollowId;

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
				// GetDir is packed before BaseFollowId; both are long and are sent as set, so only
				// this order tells the server which is which.
				Pack.Add(GetDir);
				Pack.Add(BaseFollowId);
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
			public System.Collections.Generic.List<FollowUserInfo>	FollowUserInfoLst = new System.Collections.Generic.List<FollowUserInfo>();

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

				// A negative code returns here with the entry list left empty.
				if( (long)ResponseCode < 0L )
				{
					Unpacker.Terminate();
					return;
				}

				System.Collections.Generic.Dictionary<System.Object, System.Object> FollowUserInfoLstMessageArray =  null;
				// If Get returns false the loop is skipped and the list stays empty.
				if (Unpacker.Get(ref FollowUserInfoLstMessageArray))
				{
					// Entries are read from Int64 keys 0 to Count-1 in that order; two entries
					// come from keys 0 and 1, and a missing key throws KeyNotFoundException.
					for(System.Int64 i = 0; i < FollowUserInfoLstMessageArray.Count; ++i)
					{
						FollowUserInfo Val = new FollowUserInfo();

						ResponseBase.PostMessageUnpacker FollowUserInfoLstPack = new ResponseBase.PostMessageUnpacker(FollowUserInfoLstMessageArray[i] as System.Collections.Generic.Dictionary<System.Object, System.Object>);
						// FollowId comes first, ahead of the user fields; seven values per entry
						// are read in this exact order.
						FollowUserInfoLstPack.Get(ref Val.FollowId);
						FollowUserInfoLstPack.Get(ref Val.UserId);
						FollowUserInfoLstPack.Get(ref Val.UserName);
						// EachFollowFlag is stored as a raw long; no interpretation happens here.
						FollowUserInfoLstPack.Get(ref Val.EachFollowFlag);
						FollowUserInfoLstPack.Get(ref Val.UserLevel);
						FollowUserInfoLstPack.Get(ref Val.LeaderMonstId);
						FollowUserInfoLstPack.Get(ref Val.SelfIntroduction);

						FollowUserInfoLst.Add(Val);
					}
				}

				// ExtraData is given the unpacker only after the last declared field.
				ExtraData(Unpacker);

				Unpacker.Terminate();
			}
		}
	}

}
