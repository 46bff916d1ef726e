/*
 * Feeds monsters to one base monster as experience. The request packs the base unique ID, then the
 * whole list of sacrificed IDs as one value. The response reads, in order, the great-success flag,
 * a list of before, after and needed experience entries, the HP and attack gains, and the coin
 * totals. A negative result code stops parsing right after the code.
 */
using System;
using System.Collections.Generic;


namespace LandeLor.Net
{
	/// <summary>
	/// モンスター強化（経験値付与）
	/// </summary>
	public class MonsterEnhance
		: CommandBase<MonsterEnhance, MonsterEnhance.Request, MonsterEnhance.Response>
	{
		public MonsterEnhance()
		{
			SubUrl = "/quiz/monster/enhance";
		}

		public class Request
			: RequestBase
		{
			/// <summary>
			/// 強化対象のモンスター
			/// </summary>
			public Int64 BaseUniqueId;
			/// <summary>
			/// 経験値として使用するモンスターのリスト
			/// </summary>
			public List<Int64>	SacrificeIds	= new	List<Int64>();


			public Request()
			{
			}

			public override List<object> GetPreMessagePack(string SubUrl)
			{
				var Packer	= new PreMessagePacker(SubUrl);
				Packer.Add(BaseUniqueId);
				// The list is packed as one value rather than one value per ID, and an empty list
				// is still packed.
				Packer.Add(SacrificeIds);
				return Packer.Get();
			}
		}

		public class Response
			: ResponseBase
		{
			/// <summary>
			/// 大成功判定
			/// </summary>
			public Int64 IsGreat;
			/// <summary>
			/// 強化前後のステータス情報
			/// </summary>
			public List<ExpInfo>	ExpInfoList		= new List<ExpInfo>();
			/// <summary>
			/// HPの上昇値
			/// </summary>
			public Int64 HpUpValue;
			/// <summary>
			/// 攻撃力の上昇値
			/// </summary>
			public Int64 AtkUpValue;
			/// <summary>
			/// 現在の所持ゴールドコイン
			/// </summary>
			public Int64 HaveCoins;
			/// <summary>
			/// 返却されたゴールドコイン
			/// </summary>
			public Int64 ReturnCoins;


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

				Unpacker.Get(ref IsGreat);
				 Dictionary<object, object> TargetList39 = null;
				// The experience list sits between IsGreat and HpUpValue. Reads go by position, so
				// moving it shifts every later field.
				if(Unpacker.Get(ref TargetList39))
				{
					for(Int64 i = 0;i < TargetList39.Count;i++)
					{
						ExpInfo TargetExpInfo39	= new ExpInfo();
						var Element39	= new PostMessageUnpacker(TargetList39[i] as Dictionary<object, object>);
						// Each entry is read as BeforeExp, AfterExp, NeedExp, the same order the
						// three-argument constructor takes.
						Element39.Get(ref TargetExpInfo39.BeforeExp);
						Element39.Get(ref TargetExpInfo39.AfterExp);
						Element39.Get(ref TargetExpInfo39.NeedExp);
						ExpInfoList.Add(TargetExpInfo39);
					}
				}
				Unpacker.Get(ref HpUpValue);
				Unpacker.Get(ref AtkUpValue);
				Unpacker.Get(ref HaveCoins);
				Unpacker.Get(ref ReturnCoins);

				ExtraData(Unpacker);

				Unpacker.Terminate();
			}

			/// <summary>
			/// 経験値情報
			/// </summary>
			public class ExpInfo
			{
				public Int64 BeforeExp;
				public Int64 AfterExp;
				public Int64 NeedExp;

				public ExpInfo()
				{
				}

				public ExpInfo(Int64 bexp,Int64 aexp,Int64 nexp)
				{
					BeforeExp = bexp;
					AfterExp = aexp;
					NeedExp = nexp;
				}
			}
		}
	}
}
