/*
 * Fetches the draw results kept for rerolling; the request sends nothing past the sub-URL. The
 * response is a list of groups, and each group is a list of GachaResult holding gacha ID, monster
 * ID, level and a fixed flag. ResultList is therefore nested two levels deep.
 */
using System;
using System.Collections.Generic;


namespace LandeLor.Net
{
	/// <summary>
	/// リロール用の抽選結果一覧の取得
	/// </summary>
	public class GachaRedisplay
		: CommandBase<GachaRedisplay, GachaRedisplay.Request, GachaRedisplay.Response>
	{
		public GachaRedisplay()
		{
			SubUrl = "/quiz/gacha/redisplay";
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
			/// ガチャ結果
			/// </summary>
			public List<List<GachaResult>>	ResultList		= new List<List<GachaResult>>();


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
				 Dictionary<object, object> TargetList56 = null;
				if(Unpacker.Get(ref TargetList56))
				{
					// The outer loop builds one group per entry. A group is added even when none
					// of its items parse, so an inner list can be empty.
					for(Int64 i = 0;i < TargetList56.Count;i++)
					{
						 List<GachaResult> TargetList57 = new List<GachaResult>();
						var Element57	= new PostMessageUnpacker(TargetList56[i] as Dictionary<object, object>);
						// GetObjCount is checked on every pass, and items are read by repeated Get
						// calls rather than by j. For a group of 3 results this runs j = 0, 1, 2
						// and adds up to 3 items, skipping any whose Get returns false.
						for(Int32 j = 0;j < Element57.GetObjCount();j++)
						{
							Dictionary<object, object> ResultA = null;
							if(Element57.Get(ref ResultA))
							{
								GachaResult TargetGachaResult57	= new GachaResult();
								var Element57A	= new PostMessageUnpacker(ResultA);
								Element57A.Get(ref TargetGachaResult57.GachaId);
								Element57A.Get(ref TargetGachaResult57.MonsterId);
								Element57A.Get(ref TargetGachaResult57.MonsterLevel);
								Element57A.Get(ref TargetGachaResult57.Fixed);
								TargetList57.Add(TargetGachaResult57);
							}
						}
						ResultList.Add(TargetList57);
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
				public Int64 GachaId;
				public Int64 MonsterId;
				public Int64 MonsterLevel;
				public Int64 Fixed;

				public GachaResult()
				{
				}

				public GachaResult(Int64 gid,Int64 mid,Int64 level,Int64 fix)
				{
					GachaId = gid;
					MonsterId = mid;
					MonsterLevel = level;
					Fixed = fix;
				}
			}
		}
	}
}
