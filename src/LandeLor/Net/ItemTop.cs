/*
 * Loads the item screen. The request carries only the sub-URL, and the response fills ItemInfoList
 * with one ItemInfo per list entry, each read as type, ID, count and display order. A negative
 * result code leaves the list empty.
 */
using System;
using System.Collections.Generic;


namespace LandeLor.Net
{
	/// <summary>
	/// アイテムトップ
	/// </summary>
	public class ItemTop
		: CommandBase<ItemTop, ItemTop.Request, ItemTop.Response>
	{
		public ItemTop()
		{
			SubUrl = "/quiz/item/top";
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
			/// アイテム情報一覧
			/// </summary>
			public List<ItemInfo>	ItemInfoList		= new List<ItemInfo>();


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
				 Dictionary<object, object> TargetList42 = null;
				// Get returns false when no list is present, which also leaves ItemInfoList empty.
				// Callers therefore cannot tell an absent list from an empty one.
				if(Unpacker.Get(ref TargetList42))
				{
					for(Int64 i = 0;i < TargetList42.Count;i++)
					{
						ItemInfo TargetItemInfo42	= new ItemInfo();
						// Each entry is itself a dictionary wrapped in a new unpacker, and it is
						// looked up with a boxed Int64 index.
						var Element42	= new PostMessageUnpacker(TargetList42[i] as Dictionary<object, object>);
						Element42.Get(ref TargetItemInfo42.ItemType);
						Element42.Get(ref TargetItemInfo42.ItemId);
						Element42.Get(ref TargetItemInfo42.ItemNum);
						Element42.Get(ref TargetItemInfo42.DispOrder);
						ItemInfoList.Add(TargetItemInfo42);
					}
				}

				ExtraData(Unpacker);

				Unpacker.Terminate();
			}

			/// <summary>
			/// アイテム情報
			/// </summary>
			public class ItemInfo
			{
				/// <summary>
				/// アイテムタイプ
				/// </summary>
				public Int64 ItemType;
				/// <summary>
				/// アイテムID
				/// </summary>
				public Int64 ItemId;
				/// <summary>
				/// アイテム所持数
				/// </summary>
				public Int64 ItemNum;
				/// <summary>
				/// 表示順
				/// </summary>
				public Int64 DispOrder;

				public ItemInfo()
				{
				}
			}
		}
	}
}
