/*
 * Fetches figures for the announcement menu. The request carries only the sub-URL, and on success
 * the response reads MessageNum, then InformationPageNumber.
 */
using System.Collections.Generic;


namespace LandeLor.Net
{
	/// <summary>
	/// お知らせメニューの情報取得
	/// </summary>
	public class InformationMymenu
		: CommandBase<InformationMymenu, InformationMymenu.Request, InformationMymenu.Response>
	{
		public InformationMymenu()
		{
			SubUrl = "/quiz/information/my_menu";
		}

		public class Request
			: RequestBase
		{
			public Request()
			{
			}

			public override List<object> GetPreMessagePack(string SubUrl)
			{
				var Packer	= new PreMessagePacker(SubUrl);
				return Packer.Get();
			}
		}

		public class Response
			: ResponseBase
		{
			public long MessageNum;
			public long InformationPageNumber;


			public Response()
			{
			}

			public override void SetPostMessageUnpack(Dictionary<object, object> objs)
			{
				var Unpacker	= new PostMessageUnpacker(objs);
				// A negative result code skips both reads, leaving both counts at 0.
				Unpacker.Get(ref base.ResponseCode);
				if(base.ResponseCode < 0)
				{
					Unpacker.Terminate();
					return;
				}

				// Read order matches field order here; swapping these lines would swap the two
				// counts.
				Unpacker.Get(ref MessageNum);
				Unpacker.Get(ref InformationPageNumber);

				ExtraData(Unpacker);

				Unpacker.Terminate();
			}
		}
	}
}
