/*
 * Pages through announcements. The request sends a direction and a base ID. The response returns a
 * page of InformationData plus IsNext, the flag for whether another page can be fetched. Each item
 * carries ID, type, subject, body and time, read in that order. On a negative result code nothing
 * past the code is read.
 */
using System;
using System.Collections.Generic;


namespace LandeLor.Net
{
	/// <summary>
	/// お知らせ情報の取得
	/// </summary>
	public class InfomationList
		: CommandBase<InfomationList, InfomationList.Request, InfomationList.Response>
	{
		public InfomationList()
		{
			SubUrl = "/quiz/information/list";
		}

		public class Request
			: RequestBase
		{
			/// <summary>
			/// 取得方向
			/// </summary>
			public Int64 GetDir;
			/// <summary>
			/// 基準ID
			/// </summary>
			public Int64 BaseId;


			public Request()
			{
			}

			public override List<object> GetPreMessagePack(string SubUrl)
			{
				var Packer	= new PreMessagePacker(SubUrl);
				// GetDir goes before BaseId, because values are placed by call order.
				Packer.Add(GetDir);
				Packer.Add(BaseId);
				return Packer.Get();
			}
		}

		public class Response
			: ResponseBase
		{
			/// <summary>
			///  次のページを取得できるかどうか
			/// </summary>
			public Int64 IsNext;
			/// <summary>
			/// お知らせ情報
			/// </summary>
			public List<InformationData>	InformationDataList		= new List<InformationData>();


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
				 Dictionary<object, object> TargetList36 = null;
				// The item list is read before IsNext, even though IsNext is declared first. The
				// read order, not the declaration order, decides which value lands in which field.
				if(Unpacker.Get(ref TargetList36))
				{
					for(Int64 i = 0;i < TargetList36.Count;i++)
					{
						InformationData TargetInformationData36	= new InformationData();
						var Element36	= new PostMessageUnpacker(TargetList36[i] as Dictionary<object, object>);
						Element36.Get(ref TargetInformationData36.Id);
						Element36.Get(ref TargetInformationData36.Type);
						Element36.Get(ref TargetInformationData36.Subject);
						Element36.Get(ref TargetInformationData36.Body);
						Element36.Get(ref TargetInformationData36.Time);
						InformationDataList.Add(TargetInformationData36);
					}
				}
				// When the result code is negative this line is never reached, so IsNext stays 0.
				Unpacker.Get(ref IsNext);

				ExtraData(Unpacker);

				Unpacker.Terminate();
			}

			/// <summary>
			/// インフォメーションリストデータ
			/// </summary>
			public class InformationData
			{
				public Int64 Id;
				public Int64 Type;
				public string Subject;
				public string Body;
				public Int64 Time;

				public InformationData()
				{
				}

				public InformationData(Int64 id,Int64 type,string sub,string body,Int64 time)
				{
					Id = id;
					Type = type;
					Subject = sub;
					Body = body;
					Time = time;
				}
			}
		}
	}
}
