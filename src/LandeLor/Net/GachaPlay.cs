/*
 * Runs a gacha draw. The request packs the gacha ID, the free-play value, the button number and
 * the friend-draw count, in that order, after the sub-URL. On a non-negative result code the
 * response reads the gacha ID, the remaining stock and the loop count, then one GachaResult per
 * list entry, with three fields each. A negative code stops parsing right after the code, so every
 * number stays 0 and ResultList stays empty.
 */
using System;
using System.Collections.Generic;


namespace LandeLor.Net
{
	/// <summary>
	/// モンスターを確率を使って抽選を行う
	/// </summary>
	public class GachaPlay
		: CommandBase<GachaPlay, GachaPlay.Request, GachaPlay.Response>
	{
		public GachaPlay()
		{
			SubUrl = "/quiz/gacha/play";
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
			/// 無料で引く回数
			/// </summary>
			public Int64 FriendTimes;


			public Request()
			{
			}

			public override List<object> GetPreMessagePack(string SubUrl)
			{
				var Packer	= new PreMessagePacker(SubUrl);
				// Values are added by position with no key, so this call order is the order the
				// server receives.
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

				Unpacker.Get(ref GachaId);
				Unpacker.Get(ref Stock);
				Unpacker.Get(ref Num);
				 Dictionary<object, object> TargetList27 = null;
				// Each entry is its own dictionary, read with a fresh unpacker in UniqueId,
				// MonsterId, MonsterLevel order. Entries are looked up by a boxed Int64 index from
				// 0 to Count-1.
				if(Unpacker.Get(ref TargetList27))
				{
					for(Int64 i = 0;i < TargetList27.Count;i++)
					{
						GachaResult TargetGachaResult27	= new GachaResult();
						var Element27	= new PostMessageUnpacker(TargetList27[i] as Dictionary<object, object>);
						Element27.Get(ref TargetGachaResult27.UniqueId);
						Element27.Get(ref TargetGachaResult27.MonsterId);
						Element27.Get(ref TargetGachaResult27.MonsterLevel);
						ResultList.Add(TargetGachaResult27);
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
