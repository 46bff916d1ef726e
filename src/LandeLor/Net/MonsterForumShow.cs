/*
 * Loads the comment view of "/quiz/monster_forum/show" for a user id, starting from a base comment
 * id. A successful response fills two lists of the same CommentData shape: Top3List first, then
 * CommentList. Both collections are read from the same top-level unpacker in that order, each
 * element through its own unpacker. On a negative ResponseCode both lists stay empty.
 */
using System.Collections.Generic;
using MsgPack;

namespace LandeLor.Net
{
	public class MonsterForumShow : CommandBase<MonsterForumShow, MonsterForumShow.Request, MonsterForumShow.Response>
	{
		public MonsterForumShow() : base()
		{
			SubUrl = "/quiz/monster_forum/show";
		}


		public class Request : RequestBase
		{
			public long UserId;
			public long BaseCommentId;

			public Request() : base()
			{}


			public override List<object> GetPreMessagePack(string SubUrl)
			{
				var packer = new PreMessagePacker(SubUrl);

				packer.Add(UserId);
				packer.Add(BaseCommentId);

				return packer.Get();
			}
		}

		public class Response : ResponseBase
		{
			/// <summary>
			/// Nothing here limits its size; it holds every element of the first collection.
			/// </summary>
			public List<CommentData> Top3List = new List<CommentData>();
			public List<CommentData> CommentList = new List<CommentData>();

			/// <summary>
			/// Filled positionally: id, writer id, writer name, date, text and like count;
			/// WriteDate stays a raw long with no conversion here.
			/// </summary>
			public class CommentData
			{
				public long CommentId;
				public long WriteUserId;
				public string WriteUserName;
				public long WriteDate;
				public string Comment;
				public long LikeNum;

				public CommentData() : base()
				{}
			}

			public Response() : base()
			{}


			public override void SetPostMessageUnpack(Dictionary<object,object> objs)
			{
				var unpacker = new PostMessageUnpacker(objs);

				unpacker.Get(ref ResponseCode);

				if (ResponseCode < 0)
				{
					unpacker.Terminate();
					return;
				}

				{
					Dictionary<object,object> Top3List_array = null;
					// When Get finds no collection, Top3List stays empty and parsing moves on to
					// CommentList.
					var result_CommentData = unpacker.Get(ref Top3List_array);
					if (result_CommentData)
					for (long i = 0; i < Top3List_array.Count; i++)
					{
						var Top3List_elem = new CommentData();
						var unpacker_CommentData = new PostMessageUnpacker(Top3List_array[i] as Dictionary<object,object>);

						unpacker_CommentData.Get(ref Top3List_elem.CommentId);
						unpacker_CommentData.Get(ref Top3List_elem.WriteUserId);
						unpacker_CommentData.Get(ref Top3List_elem.WriteUserName);
						unpacker_CommentData.Get(ref Top3List_elem.WriteDate);
						unpacker_CommentData.Get(ref Top3List_elem.Comment);
						unpacker_CommentData.Get(ref Top3List_elem.LikeNum);

						Top3List.Add(Top3List_elem);
					}
				}
				{
					Dictionary<object,object> CommentList_array = null;
					// Same element layout as Top3List; the name result_CommentData can be reused
					// because each block has its own scope.
					var result_CommentData = unpacker.Get(ref CommentList_array);
					if (result_CommentData)
					for (long i = 0; i < CommentList_array.Count; i++)
					{
						var CommentList_elem = new CommentData();
						var unpacker_CommentData = new PostMessageUnpacker(CommentList_array[i] as Dictionary<object,object>);

						unpacker_CommentData.Get(ref CommentList_elem.CommentId);
						unpacker_CommentData.Get(ref CommentList_elem.WriteUserId);
						unpacker_CommentData.Get(ref CommentList_elem.WriteUserName);
						unpacker_CommentData.Get(ref CommentList_elem.WriteDate);
						unpacker_CommentData.Get(ref CommentList_elem.Comment);
						unpacker_CommentData.Get(ref CommentList_elem.LikeNum);

						CommentList.Add(CommentList_elem);
					}
				}

				ExtraData(unpacker);
				unpacker.Terminate();
			}
		}
	}
}
