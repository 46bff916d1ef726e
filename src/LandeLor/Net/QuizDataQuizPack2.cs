/*
 * Fetches quiz questions from "/quiz/quiz_data/quiz_pack2" for one quest_id. The Response reads
 * the response code and, if it is not negative, fills QuestPackList from a nested dictionary. Each
 * entry gives Id, CategoryId, Question and AnswerNo, in that order. Any remaining data goes to
 * ExtraData before Terminate.
 */
using System;
using System.Collections.Generic;

namespace LandeLor.Net
{
	public class QuizDataQuizPack2 : CommandBase<QuizDataQuizPack2, QuizDataQuizPack2.Request, QuizDataQuizPack2.Response>
	{
		public QuizDataQuizPack2()
		{
			SubUrl = "/quiz/quiz_data/quiz_pack2";
		}
		// -----------------------------------------------------
		public class Request : RequestBase
		{
			public long quest_id;
			public Request()
			{}
			public override List<object> GetPreMessagePack(string SubUrl)
			{
				RequestBase.PreMessagePacker packer = new RequestBase.PreMessagePacker(SubUrl);

				packer.Add(quest_id);

				return packer.Get();
			}
		}

		// -----------------------------------------------------
		public class Response : ResponseBase
		{
			public List<QuestPack2> QuestPackList = new List<QuestPack2>();

			public Response()
			{}
			public override void SetPostMessageUnpack(Dictionary<object, object> objs)
			{
				ResponseBase.PostMessageUnpacker unpack = new ResponseBase.PostMessageUnpacker(objs);

				unpack.Get(ref ResponseCode);

				if (ResponseCode < 0)
				{
					unpack.Terminate();
					return;
				}

				Dictionary<object, object> quest_list = null;
				if (unpack.Get(ref quest_list))
				{
					// Questions are looked up by long index 0 to Count-1; a gap or an int-typed
					// key makes the indexer throw.
					for (long i = 0; i < quest_list.Count; ++i)
					{
						QuestPack2 info = new QuestPack2();

						ResponseBase.PostMessageUnpacker quest_info_unpack = new ResponseBase.PostMessageUnpacker(quest_list[i] as Dictionary<object, object>);

						quest_info_unpack.Get(ref info.Id);
						quest_info_unpack.Get(ref info.CategoryId);
						// Question is read into a String between two longs; its place in the call
						// order decides which value it receives.
						quest_info_unpack.Get(ref info.Question);
						quest_info_unpack.Get(ref info.AnswerNo);

						QuestPackList.Add(info);
					}
				}

				ExtraData(unpack);

				unpack.Terminate();
			}
			/// <summary>
			/// One question as unpacked. Unlike QuestPack4, it carries no answer texts, only
			/// AnswerNo.
			/// </summary>
			public class QuestPack2
			{
				public long Id;
				public long CategoryId;
				public String Question;
				public long AnswerNo;
			}
		}

	}
}
