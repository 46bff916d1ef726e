using System;
using System.Collections.Generic;


namespace LandeLor.Net
{
	/// <summary>
	/// 詳細説明
	/// </summary>
	public class GachaDetail
		: CommandBase<GachaDetail, GachaDetail.Request, GachaDetail.Response>
	{
		public GachaDetail()
		{
			// Details are fetched for one draw at a time, chosen by GachaId.
			SubUrl = "/quiz/gacha/detail";
		}

		public class Request
			: RequestBase
		{
			/// <summary>
			/// ガチャID
			/// </summary>
			public Int64 GachaId;

			public Request()
			{
			}

			public override List<object> GetPreMessagePack(string SubUrl)
			{
				var Packer	= new PreMessagePacker(SubUrl);
				Packer.Add(GachaId);
				return Packer.Get();
			}
		}

		public class Response
			: ResponseBase
		{
			/// <summary>
			/// ガチャID
			/// </summary>
			public Int64 Id;
			/// <summary>
			/// 名前
			/// </summary>
			public string Name;
			/// <summary>
			/// タイプ
			/// </summary>
			public string Type;
			/// <summary>
			/// 無料でプレイ可能な回数
			/// </summary>
			public Int64 FriendPtTimes;
			/// <summary>
			/// ループ回数
			/// </summary>
			public Int64 Free;
			/// <summary>
			/// 終了時間
			/// </summary>
			public Int64 EndTimeStamp;
			/// <summary>
			/// 終了時間　完全終了
			/// </summary>
			public Int64 EndTimeEnable;
			/// <summary>
			/// 終了時間　終了告知段階
			/// </summary>
			public Int64 EndTimeDisp;
			/// <summary>
			/// 並び
			/// </summary>
			public Int64 DispOrder;
			/// <summary>
			/// 背景種別
			/// </summary>
			public Int64 BgType;
			/// <summary>
			/// シートID
			/// </summary>
			public Int64 TextureId;
			/// <summary>
			/// メニューテキスト
			/// </summary>
			public string MenuText;
			/// <summary>
			/// 注意書き種別
			/// </summary>
			public string Comment;
			/// <summary>
			/// 消費
			/// </summary>
			public List<Int64> CostList			= new List<Int64>();


			public Response()
			{
			}

			/// <summary>
			/// The reply is read by position, so each Get must stay in this exact order, whatever
			/// order the fields are declared in.
			/// </summary>
			public override void SetPostMessageUnpack(Dictionary<object, object> objs)
			{
				var Unpacker	= new PostMessageUnpacker(objs);
				Unpacker.Get(ref base.ResponseCode);
				// On a negative code every field below keeps its default and CostList stays empty.
				if(base.ResponseCode < 0)
				{
					Unpacker.Terminate();
					return;
				}

				Unpacker.Get(ref Id);
				Unpacker.Get(ref Name);
				Unpacker.Get(ref Type);
				 // CostList arrives third, after Type and before FriendPtTimes, unlike its place
				 // among the declarations.
				 Dictionary<object, object> TargetList19 = null;
				// If the list is absent, CostList stays empty and reading continues with the next
				// field.
				if(Unpacker.Get(ref TargetList19))
				{
					// Entries are looked up by position key from 0 to Count-1 and cast straight to
					// Int64.
					for(Int64 i = 0;i < TargetList19.Count;i++)
					{
						CostList.Add((Int64)TargetList19[i]);
					}
				}
				Unpacker.Get(ref FriendPtTimes);
				Unpacker.Get(ref Free);
				Unpacker.Get(ref EndTimeStamp);
				Unpacker.Get(ref EndTimeEnable);
				Unpacker.Get(ref EndTimeDisp);
				Unpacker.Get(ref DispOrder);
				Unpacker.Get(ref BgType);
				Unpacker.Get(ref TextureId);
				Unpacker.Get(ref MenuText);
				Unpacker.Get(ref Comment);

				ExtraData(Unpacker);

				Unpacker.Terminate();
			}
		}
	}
}
