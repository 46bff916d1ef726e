/*
 * Sends a single Comment string to the status edit endpoint and reads back only the response code
 * and ExtraData. A negative code ends decoding before ExtraData.
 */
using System.Collections.Generic;

namespace LandeLor.Net
{
	public class StatusEdit : CommandBase<StatusEdit, StatusEdit.Request, StatusEdit.Response>
	{	
		public StatusEdit()
		{
			SubUrl = "/quiz/status/edit";
		}

		public class Request : RequestBase
		{
			/// <summary>
			/// Has no initializer, so an unset Comment is packed as null, unlike the empty-string
			/// defaults in the shop requests.
			/// </summary>
			public string Comment;

			public Request()
			{
			}

			public override List<object> GetPreMessagePack(string subUrl)
			{
				var Packer = new RequestBase.PreMessagePacker(subUrl);
				Packer.Add(Comment);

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

				// ResponseCode.
				Unpacker.Get(ref ResponseCode);
				if (ResponseCode < 0)
				{
					Unpacker.Terminate();
					return;
				}

				ExtraData(Unpacker);

				// UNPACKER.
				Unpacker.Terminate();
			}
		}
	}
}
