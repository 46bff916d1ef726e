/*
 * Fetches one user's status by UserId and decodes the profile scalars, a list of per-category quiz
 * results, and three trailing counters. Reads are positional: Level through MonsterAtk, the
 * QuizResult list, then Follow, Follower and Block, then ExtraData and Terminate.
 */
using System.Collections.Generic;

namespace LandeLor.Net
{
	public class StatusShow : CommandBase<StatusShow, StatusShow.Request, StatusShow.Response>
	{	
		public StatusShow()
		{
			SubUrl = "/quiz/status/show";
		}

		public class Request : RequestBase
		{
			public long UserId;

			public Request()
			{
			}

			public override List<object> GetPreMessagePack(string SubUrl)
			{
				var Packer = new RequestBase.PreMessagePacker(SubUrl);
				Packer.Add(UserId);

				return Packer.Get();
			}
		}

		public class Response : ResponseBase
		{
			public class QuizResult
			{
				public long CategoryNo;
				public long Percentage;

				public QuizResult()
				{
				}

				/// <summary>
				/// A convenience constructor; decoding uses the parameterless one and fills the
				/// fields by ref.
				/// </summary>
				public QuizResult(long no, long per)
				{
					this.CategoryNo = no;
					this.Percentage = per;
				}
			}

			public long Level;
			public string Name;
			public string Code;
			public string Comment;
			public long MonsterId;
			public long MonsterLevel;
			public long MonsterHp;
			public long MonsterAtk;
			public List<QuizResult> QuizResultList = new List<QuizResult>();
			public long Follow;
			public long Follower;
			public long Block;

			public Response()
			{
			}

			public override void SetPostMessageUnpack(Dictionary<object, object> objs)
			{
				var Unpacker = new PostMessageUnpacker(objs);

				// ResponseCode.
				Unpacker.Get(ref ResponseCode);
				// On a negative code the strings stay null, the numbers stay 0, and QuizResultList
				// stays empty.
				if (ResponseCode < 0)
				{
					Unpacker.Terminate();
					return;
				}

				Unpacker.Get(ref Level);
				Unpacker.Get(ref Name);
				Unpacker.Get(ref Code);
				Unpacker.Get(ref Comment);
				Unpacker.Get(ref MonsterId);
				Unpacker.Get(ref MonsterLevel);
				Unpacker.Get(ref MonsterHp);
				Unpacker.Get(ref MonsterAtk);
				// The list sits between MonsterAtk and Follow, so the counters after it are read
				// whether or not this Get succeeds.
				Dictionary<object, object> DataArray = null;
				if (Unpacker.Get(ref DataArray) == true)
				{
					// Position-keyed lookup: a Count of 4 reads keys 0 to 3 and gives four
					// QuizResult entries, each with CategoryNo then Percentage.
					for (long i = 0; i < DataArray.Count; i++)
					{
						var Data = new QuizResult();

						var DataUnpacker = new PostMessageUnpacker(DataArray[i] as Dictionary<object, object>);
						DataUnpacker.Get(ref Data.CategoryNo);
						DataUnpacker.Get(ref Data.Percentage);

						QuizResultList.Add(Data);
					}
				}
				Unpacker.Get(ref Follow);
				Unpacker.Get(ref Follower);
				Unpacker.Get(ref Block);

				ExtraData(Unpacker);

				// UNPACKER.
				Unpacker.Terminate();
			}
		}
	}
}
