/*
 * Fetches the list of gachas with a request that carries nothing beyond the sub-URL. The response
 * turns each list entry into a GachaInfo by reading twelve fields in a fixed order. SortDispOrder
 * can then order the result by DispOrder. When the result code is negative, parsing stops right
 * after the code and the list stays empty.
 */
using System;
using System.Collections.Generic;


namespace LandeLor.Net
{
	/// <summary>
	/// ガチャ一覧
	/// </summary>
	public class GachaList
		: CommandBase<GachaList, GachaList.Request, GachaList.Response>
	{
		public GachaList()
		{
			SubUrl = "/quiz/gacha/list";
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
			/// <summary>
			/// ガチャの情報
			/// </summary>
			public List<GachaInfo> GachaInfoList	= new	List<GachaInfo>();


			public Response()
			{
			}

			/// <summary>
			/// 表示順でソートする
			/// </summary>
			public void SortDispOrder()
			{
				// GachaInfoList starts non-null, but it is a public field, so a caller can replace
				// it with null.
				if(GachaInfoList == null)
				{
					return;
				}

				GachaInfoList.Sort(
					new Comparison<GachaInfo>(
						(GachaInfo x,GachaInfo y) =>
						{
							// Sorts ascending by DispOrder: for x=3 and y=1 the difference 2 is
							// positive, so x goes after y.
							return (int)(x.DispOrder - y.DispOrder);
						}
						)
					);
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
				 Dictionary<object, object> TargetList155 = null;
				// The list arrives as a dictionary keyed by position. When Get returns false,
				// GachaInfoList stays empty.
				if(Unpacker.Get(ref TargetList155))
				{
					for(Int64 i = 0;i < TargetList155.Count;i++)
					{
						GachaInfo TargetGachaInfo155	= new GachaInfo();
						var Element155	= new PostMessageUnpacker(TargetList155[i] as Dictionary<object, object>);
						Element155.Get(ref TargetGachaInfo155.Id);
						Element155.Get(ref TargetGachaInfo155.Name);
						Element155.Get(ref TargetGachaInfo155.Balloon);
						Element155.Get(ref TargetGachaInfo155.Free);
						Element155.Get(ref TargetGachaInfo155.EndTime);
						Element155.Get(ref TargetGachaInfo155.EndTimeEnable);
						Element155.Get(ref TargetGachaInfo155.EndTimeDisp);
						Element155.Get(ref TargetGachaInfo155.DispOrder);
						Element155.Get(ref TargetGachaInfo155.BgType);
						Element155.Get(ref TargetGachaInfo155.TextureId);
						Element155.Get(ref TargetGachaInfo155.MenuText);
						Element155.Get(ref TargetGachaInfo155.Comment);
						GachaInfoList.Add(TargetGachaInfo155);
					}
				}

				ExtraData(Unpacker);

				Unpacker.Terminate();
			}
		}
	}
}
