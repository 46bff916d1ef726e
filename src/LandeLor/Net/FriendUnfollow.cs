/*
 * Wraps the friend unfollow call: the request packs one user ID after the sub-URL, and the
 * response reads a result code and, on success, the follow count.
 */
using System;
using System.Collections.Generic;


namespace LandeLor.Net
{
	/// <summary>
	/// 友達解除
	/// </summary>
	public class FriendUnfollow
		: CommandBase<FriendUnfollow, FriendUnfollow.Request, FriendUnfollow.Response>
	{
		public FriendUnfollow()
		{
			SubUrl = "/quiz/friend/unfollow";
		}

		public class Request
			: RequestBase
		{
			/// <summary>
			/// プレイヤーID
			/// </summary>
			public Int64 UserId;

			public Request()
			{
			}

			public override List<object> GetPreMessagePack(string SubUrl)
			{
				var Packer	= new PreMessagePacker(SubUrl);
				Packer.Add(UserId);
				return Packer.Get();
			}
		}

		public class Response
			: ResponseBase
		{
			/// <summary>
			/// フォロー人数
			/// </summary>
			public long FollowNum;


			public Response()
			{
			}

			public override void SetPostMessageUnpack(Dictionary<object, object> objs)
			{
				var Unpacker	= new PostMessageUnpacker(objs);
				// The result code is read first. A negative code ends parsing at once, so
				// FollowNum keeps its default of 0.
				Unpacker.Get(ref base.ResponseCode);
				if(base.ResponseCode < 0)
				{
					Unpacker.Terminate();
					return;
				}

				Unpacker.Get(ref FollowNum);

				ExtraData(Unpacker);

				Unpacker.Terminate();
			}
		}
	}
}
