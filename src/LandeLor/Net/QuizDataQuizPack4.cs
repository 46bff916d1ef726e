/*
 * Fetches quiz questions with four answer texts each from "/quiz/quiz_data/quiz_pack4", sending
 * tournament_flag and then quest_id. The Response reads the response code and, if it is not
 * negative, fills QuestPackList from a nested dictionary. It reads ten fields per question in a
 * fixed order, then passes the rest to ExtraData before Terminate.
 */
using System;
using System.Collections.Generic;

namespace LandeLor.Net
{
	public class QuizDataQuizPack4 : CommandBase<QuizDataQuizPack4, QuizDataQuizPack4.Request, QuizDataQuizPack4.Response>
	{
		public QuizDataQuizPack4()
		{
			SubUrl = "/quiz/quiz_data/quiz_pack4";
		}
		// -----------------------------------------------------
		public class Request : RequestBase
		{
			public long tournament_flag;
			public long quest_id;
			public Request()
			{}
			public override List<object> GetPreMessagePack(string SubUrl)
			{
				RequestBase.PreMessagePacker packer = new RequestBase.PreMessagePacker(SubUrl);

				// tournament_flag goes before quest_id; the server matches the pair by position.
				packer.Add(tournament_flag);
				packer.Add(quest_id);

				return packer.Get();
			}
		}

		// -----------------------------------------------------
		public class Response : ResponseBase
		{
			public List<QuestPack4> QuestPackList = new List<QuestPack4>();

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
					// Questions are looked up by long index 0 to Count-1, or the indexer throws.
					for (long i = 0; i < quest_list.Count; ++i)
					{
						QuestPack4 info = new QuestPack4();

						ResponseBase.PostMessageUnpacker quest_info_unpack = new ResponseBase.PostMessageUnpacker(quest_list[i] as Dictionary<object, object>);

						quest_info_unpack.Get(ref info.Id);
						quest_info_unpack.Get(ref info.CategoryId);
						quest_info_unpack.Get(ref info.Question);
						// The four answer strings are read in order 1 to 4, before AnswerNo,
						// AnsRate and ColorNum.
						quest_info_unpack.Get(ref info.Answer1);
						quest_info_unpack.Get(ref info.Answer2);
						quest_info_unpack.Get(ref info.Answer3);
						quest_info_unpack.Get(ref info.Answer4);
						quest_info_unpack.Get(ref info.AnswerNo);
						quest_info_unpack.Get(ref info.AnsRate);
						quest_info_unpack.Get(ref info.ColorNum);

						QuestPackList.Add(info);
					}
				}

				ExtraData(unpack);

				unpack.Terminate();
			}
			/// <summary>
			/// Field order here matches the read order, but only the Get calls decide which value
			/// each field gets.
			/// </summary>
			public class QuestPack4
			{
				public long Id;
				public long CategoryId;
				public String Question;
				public String Answer1;
				public String Answer2;
				public String Answer3;
				public String Answer4;
				public long AnswerNo;
				public long AnsRate;
				public long ColorNum;
			}
		}

	}
}
