/*
 * Fixes a draw result by sending the gacha ID and the chosen monster's unique ID. The reply
 * carries only a result code and whatever the base ExtraData step reads.
 */
using System;
using System.Collections.Generic;


namespace LandeLor.Net
{
	/// <summary>
	/// モンスターの抽選結果を確定させる
	/// </summary>
	public class GachaFix
		: CommandBase<GachaFix, GachaFix.Request, GachaFix.Response>
	{
		public GachaFix()
		{
			SubUrl = "/quiz/gacha/fix";
		}

		public class Request
			: RequestBase
		{
			/// <summary>
			/// ガチャID
			/// </summary>
			public Int64 Id;
			/// <summary>
			/// 指定したモンスター
			/// </summary>
			public Int64 UniqueId;

			public Request()
			{
			}

			public override List<object> GetPreMessagePack(string SubUrl)
			{
				var Packer	= new PreMessagePacker(SubUrl);
				// Id is packed before UniqueId. Add takes no key, so values go out in call order,
				// and swapping these lines swaps them on the wire.
				Packer.Add(Id);
				Packer.Add(UniqueId);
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
