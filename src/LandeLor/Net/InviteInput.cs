/*
 * Submits a friend invite code string. The reply holds only a result code and whatever the base
 * ExtraData reads, so success or failure is known from ResponseCode alone.
 */
using System.Collections.Generic;


namespace LandeLor.Net
{
	/// <summary>
	/// 友達招待コード入力
	/// </summary>
	public class InviteInput
		: CommandBase<InviteInput, InviteInput.Request, InviteInput.Response>
	{
		public InviteInput()
		{
			SubUrl = "/quiz/invite/input";
		}

		public class Request
			: RequestBase
		{
			/// <summary>
			/// 招待コード
			/// </summary>
			public string Code;

			public Request()
			{
			}

			public override List<object> GetPreMessagePack(string SubUrl)
			{
				var Packer	= new PreMessagePacker(SubUrl);
				// The code is the only value packed after the sub-URL, and a null Code is handed
				// to the packer unchanged.
				Packer.Add(Code);
				return Packer.Get();
			}
		}

		public class Response
			: ResponseBase
		{
			public Response()
			{
			}

			public override void SetPostMessageUnpack(Dictionary<object, object> objs)
			{
				var Unpacker	= new PostMessageUnpacker(objs);
				Unpacker.Get(ref base.ResponseCode);
				if(base.ResponseCode < 0)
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
