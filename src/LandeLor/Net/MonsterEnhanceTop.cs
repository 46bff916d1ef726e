/*
 * Loads the monster enhance screen. The request packs the filter list and then the sort value, the
 * reverse of their declaration order. The response reads a result code into its own ResponseCode
 * field and copies it to the base one. It then reads the monster total, a list of MonsterData with
 * ten fields each, and a list of CampaignInfo with five fields each. A negative code stops parsing
 * after the copy, leaving both lists empty and MonsterSum at 0.
 */
using System;
using System.Collections.Generic;


namespace LandeLor.Net
{
	/// <summary>
	/// モンスター強化（経験値付与）トップ
	/// </summary>
	public class MonsterEnhanceTop
		: CommandBase<MonsterEnhanceTop, MonsterEnhanceTop.Request, MonsterEnhanceTop.Response>
	{
		public MonsterEnhanceTop()
		{
			SubUrl = "/quiz/monster/enhance_top";
		}

		public class Request
			: RequestBase
		{
			/// <summary>
			/// ソート情報
			/// </summary>
			public Int64 Sort;
			/// <summary>
			/// 絞込情報
			/// </summary>
			public List<Int64>	Select	= new	List<Int64>();


			public Request()
			{
			}

			public override List<object> GetPreMessagePack(string SubUrl)
			{
				var Packer	= new PreMessagePacker(SubUrl);
				// Select goes first and Sort second. The packer places values by call order, so
				// this order, not the field layout, is what is sent.
				Packer.Add(Select);
				Packer.Add(Sort);
				return Packer.Get();
			}
		}

		public class Response
			: ResponseBase
		{
			/// <summary>
			/// レスポンスコード
			/// </summary>
			public ResponseCode ResponseCode;
			/// <summary>
			/// モンスター総数
			/// </summary>
			public Int64 MonsterSum;
			/// <summary>
			/// モンスター詳細リスト
			/// </summary>
			public List<MonsterData>	MonsterDataList	= new List<MonsterData>();
			/// <summary>
			/// キャンペーン情報リスト
			/// </summary>
			public List<CampaignInfo>	CampaignInfoList	= new List<CampaignInfo>();


			public Response()
			{
			}

			public override void SetPostMessageUnpack(Dictionary<object, object> objs)
			{
				var Unpacker	= new PostMessageUnpacker(objs);
				Unpacker.Get(ref ResponseCode);
				// Without this copy, base.ResponseCode would not receive the value read here. The
				// copy keeps the two fields equal.
				base.ResponseCode = ResponseCode;
				if(ResponseCode < 0)
				{
					Unpacker.Terminate();
					return;
				}
				Unpacker.Get(ref MonsterSum);
				 Dictionary<object, object> TargetList50 = null;
				// Monster entries come before campaign entries. Each entry is a dictionary read by
				// its own unpacker at a boxed Int64 index.
				if(Unpacker.Get(ref TargetList50))
				{
					for(Int64 i = 0;i < TargetList50.Count;i++)
					{
						MonsterData TargetMonsterData50	= new MonsterData();
						var Element50	= new PostMessageUnpacker(TargetList50[i] as Dictionary<object, object>);
						// Ten values are read per monster, in the same order the ten-argument
						// constructor takes them.
						Element50.Get(ref TargetMonsterData50.UniqueId);
						Element50.Get(ref TargetMonsterData50.MonsterId);
						Element50.Get(ref TargetMonsterData50.Level);
						Element50.Get(ref TargetMonsterData50.Exp);
						Element50.Get(ref TargetMonsterData50.Favorite);
						Element50.Get(ref TargetMonsterData50.InParty);
						Element50.Get(ref TargetMonsterData50.Hp);
						Element50.Get(ref TargetMonsterData50.Atk);
						Element50.Get(ref TargetMonsterData50.ToNextExp);
						Element50.Get(ref TargetMonsterData50.ToMaxExp);
						MonsterDataList.Add(TargetMonsterData50);
					}
				}
				 Dictionary<object, object> TargetList55 = null;
				if(Unpacker.Get(ref TargetList55))
				{
					for(Int64 i = 0;i < TargetList55.Count;i++)
					{
						CampaignInfo TargetCampaignInfo55	= new CampaignInfo();
						var Element55	= new PostMessageUnpacker(TargetList55[i] as Dictionary<object, object>);
						// Five values are read per campaign, in declaration order, with EndTime
						// last.
						Element55.Get(ref TargetCampaignInfo55.CoinRate);
						Element55.Get(ref TargetCampaignInfo55.ExpRate);
						Element55.Get(ref TargetCampaignInfo55.BeGreatRate);
						Element55.Get(ref TargetCampaignInfo55.GreatExpRate);
						Element55.Get(ref TargetCampaignInfo55.EndTime);
						CampaignInfoList.Add(TargetCampaignInfo55);
					}
				}

				ExtraData(Unpacker);

				Unpacker.Terminate();
			}

			public class MonsterData
			{
				public Int64 UniqueId;
				public Int64 MonsterId;
				public Int64 Level;
				public Int64 Exp;
				public Int64 Favorite;
				public Int64 InParty;
				public Int64 Hp;
				public Int64 Atk;
				public Int64 ToNextExp;
				public Int64 ToMaxExp;

				public MonsterData()
				{
				}

				public MonsterData(Int64 uid,Int64 mid,Int64 level,Int64 exp,Int64 favorite,Int64 inparty,Int64 hp,Int64 atk,Int64 to_next_exp,Int64 to_max_exp)
				{
					UniqueId = uid;
					MonsterId = mid;
					Level = level;
					Exp = exp;
					Favorite = favorite;
					InParty = inparty;
					Hp = hp;
					Atk = atk;
					ToNextExp = to_next_exp;
					ToMaxExp = to_max_exp;
				}
			}

			public class CampaignInfo
			{
				/// <summary>
				/// ゴールドコイン獲得倍率
				/// </summary>
				public Int64 CoinRate;
				/// <summary>
				/// 経験値獲得倍率
				/// </summary>
				public Int64 ExpRate;
				/// <summary>
				/// 大成功倍率
				/// </summary>
				public Int64 BeGreatRate;
				/// <summary>
				/// 大成功で得られる経験値倍率
				/// </summary>
				public Int64 GreatExpRate;
				/// <summary>
				/// キャンペーン終了時刻（秒）※そのタイミングで終了
				/// </summary>
				public Int64 EndTime;

				public CampaignInfo()
				{
				}
			}
		}
	}
}
