/*
 * Runs a gacha redraw with the same request shape as a normal draw: gacha ID, free-play value,
 * button number and friend-draw count, packed in that order after the sub-URL. The response also
 * matches the draw reply: gacha ID, remaining stock and loop count, then a list of results with
 * unique ID, monster ID and level. A negative result code ends parsing before any of these, so
 * they stay 0 and the list stays empty.
 */
using System;
using System.Collections.Generic;


namespace LandeLor.Net
{
	/// <summary>
	/// モンスターを確率を使って再抽選を行う
	/// </summary>
	public class GachaReplay
		: CommandBase<GachaReplay, GachaReplay.Request, GachaReplay.Response>
	{
		public GachaReplay()
		{
			SubUrl = "/quiz/gacha/replay";
		}

		public class Request
			: RequestBase
		{
			/// <summary>
			/// ガチャID
			/// </summary>
			public Int64 Id;
			/// <summary>
			/// 無料回数プレイ
			/// </summary>
			public Int64 Free;
			/// <summary>
			/// 消費タイプ
			/// </summary>
			public Int64 BtnNo;
			/// <summary>
			/// Sent as the fourth request value, after BtnNo.
			/// </summary>
			public Int64 FriendTimes;


			public Request()
			{
			}

			public override List<object> GetPreMessagePack(string SubUrl)
			{
				var Packer	= new PreMessagePacker(SubUrl);
				Packer.Add(Id);
				Packer.Add(Free);
				Packer.Add(BtnNo);
				Packer.Add(FriendTimes);
				return Packer.Get();
			}
		}

		public class Response
			: ResponseBase
		{
			/// <summary>
			/// ガチャID
			/// </summary>
			public Int64 GachaId;
			/// <summary>
			/// 残り回数
			/// </summary>
			public Int64 Stock;
			/// <summary>
			/// ループした際の回数
			/// </summary>
			public Int64 Num;
			/// <summary>
			/// ガチャ結果
			/// </summary>
			public List<GachaResult>	ResultList		= new List<GachaResult>();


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

				// These three scalars come before the result list. Get takes no key, so moving a
				// line changes which value each field receives.
				Unpacker.Get(ref GachaId);
				Unpacker.Get(ref Stock);
				Unpacker.Get(ref Num);
				 Dictionary<object, object> TargetList35 = null;
				// Each entry gets its own unpacker. Entries are looked up by a boxed Int64 index
				// from 0 to Count-1.
				if(Unpacker.Get(ref TargetList35))
				{
					for(Int64 i = 0;i < TargetList35.Count;i++)
					{
						GachaResult TargetGachaResult35	= new GachaResult();
						var Element35	= new PostMessageUnpacker(TargetList35[i] as Dictionary<object, object>);
						Element35.Get(ref TargetGachaResult35.UniqueId);
						Element35.Get(ref TargetGachaResult35.MonsterId);
						Element35.Get(ref TargetGachaResult35.MonsterLevel);
						ResultList.Add(TargetGachaResult35);
					}
				}

				ExtraData(Unpacker);

				Unpacker.Terminate();
			}

			/// <summary>
			/// ガチャ結果
			/// </summary>
			public class GachaResult
			{
				public Int64 UniqueId;
				public Int64 MonsterId;
				public Int64 MonsterLevel;

				public GachaResult()
				{
				}

				public GachaResult(Int64 uid,Int64 mid,Int64 level)
				{
					UniqueId = uid;
					MonsterId = mid;
					MonsterLevel = level;
				}
			}
		}
	}
}
