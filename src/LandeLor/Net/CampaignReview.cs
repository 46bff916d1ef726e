using System.Collections.Generic;

namespace LandeLor.Net
{
	/// <summary> レビューキャンペーン </summary>
	public class CampaignReview : CommandBase<CampaignReview, CampaignReview.Request, CampaignReview.Response>
	{
		/// <summary>
		/// Tells the server the player went to the store review page (review campaign); the
		/// reward, if any, reaches the player through the present box.
		/// </summary>
		public CampaignReview()
		{
			SubUrl = "/quiz/campaign/review";
		}

		public class Request : RequestBase
		{
			public Request()
			{
			}

			public override List<object> GetPreMessagePack(string SubUrl)
			{
				var Packer = new RequestBase.PreMessagePacker(SubUrl);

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
