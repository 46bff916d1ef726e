/*
 * Fetches the monster book. The response holds the owned monster count and a list of Int64 words
 * whose bits flag which monsters have been obtained. The request sends only the sub-URL.
 */
using System;
using System.Collections.Generic;


namespace LandeLor.Net
{
	/// <summary>
	/// モンスター図鑑
	/// </summary>
	public class MonsterBook
		: CommandBase<MonsterBook, MonsterBook.Request, MonsterBook.Response>
	{
		public MonsterBook()
		{
			SubUrl = "/quiz/monster/book";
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
			/// 所持しているモンスター数
			/// </summary>
			public Int64 GetMonsterNum;
			/// <summary>
			/// モンスターが取得済みかのフラグを立てたビット
			/// </summary>
			public List<Int64>	BitList		= new List<Int64>();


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
				 Dictionary<object, object> TargetList33 = null;
				if(Unpacker.Get(ref TargetList33))
				{
					for(Int64 i = 0;i < TargetList33.Count;i++)
					{
						// Each entry is cast straight to Int64, so the value under each index must
						// be a boxed Int64 or the cast throws.
						BitList.Add((Int64)TargetList33[i]);
					}
				}
				// The count is read after the bit list, not before it.
				Unpacker.Get(ref GetMonsterNum);

				ExtraData(Unpacker);

				Unpacker.Terminate();
			}
		}
	}
}
