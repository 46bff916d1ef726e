/*
 * Lifts a block through /quiz/user_forum/unblock, sending UserId as the only array element. The
 * reply carries only the code at key 0 and, when that code is not negative, the player status at
 * key 1.
 */
using System.Collections.Generic;

namespace LandeLor.Net
{
	/// <summary> ブロック解除 </summary>
	public class UserForumUnblock : CommandBase<UserForumUnblock, UserForumUnblock.Request, UserForumUnblock.Response>
	{
		/// <summary>
		/// Lifts the block on the user given by UserId.
		/// </summary>
		public UserForumUnblock()
		{
			SubUrl = "/quiz/user_forum/unblock";
		}

		public class Request : RequestBase
		{
			public long UserId;

			public Request()
			{
			}

			public override List<object> GetPreMessagePack(string SubUrl)
			{
				var Packer = new RequestBase.PreMessagePacker(SubUrl);
				Packer.Add(UserId);

				return Packer.Get();
			}
		}

		public class Response : ResponseBase
		{
			public Response()
			{
			}

			public override void SetPostMessageUnpack(Dictionary<object, object> objs)
			{
				var Unpacker = new PostMessageUnpacker(objs);

				Unpacker.Get(ref ResponseCode);
				// On a negative code the status is not read, so the player's values stay as they
				// were.
				if (ResponseCode < 0)
				{
					Unpacker.Terminate();
					return;
				}

				ExtraData(Unpacker);

				Unpacker.Terminate();
			}
		}
	}
}
