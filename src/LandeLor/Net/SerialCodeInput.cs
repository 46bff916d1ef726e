/*
 * Sends the string Code to "/quiz/serialcode/input" and reads back a response code. When the code
 * is not negative, the remaining data goes to ExtraData before Terminate; on a negative code,
 * Terminate is called at once.
 */
using System.Collections.Generic;

namespace LandeLor.Net
{
	public class SerialCodeInput : CommandBase<SerialCodeInput, SerialCodeInput.Request, SerialCodeInput.Response>
	{
		public SerialCodeInput() { SubUrl = "/quiz/serialcode/input"; }
		// -----------------------------------------------------
		public class Request : RequestBase
		{
			public string Code;
			public Request() { }
			public override List<object> GetPreMessagePack(string SubUrl)
			{
				RequestBase.PreMessagePacker packer = new RequestBase.PreMessagePacker(SubUrl);

				// Code has no initializer, so a request whose Code was never set packs null.
				packer.Add(Code);

				return packer.Get();
			}
		}

		// -----------------------------------------------------
		public class Response : ResponseBase
		{
			public Response() { }
			public override void SetPostMessageUnpack(Dictionary<object, object> objs)
			{
				ResponseBase.PostMessageUnpacker unpack = new ResponseBase.PostMessageUnpacker(objs);

				unpack.Get(ref ResponseCode);

				if (ResponseCode < 0)
				{
					unpack.Terminate();
					return;
				}

				ExtraData(unpack);

				unpack.Terminate();
			}
		}
	}
}
