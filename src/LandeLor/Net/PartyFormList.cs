/*
 * Sends a request to the "/quiz/party/form_list" endpoint that carries nothing but the sub-URL,
 * then unpacks the reply into a deck cost and a list of parties, each with its own list of
 * positions. The Response reads a response code first. A negative code stops the read there, so
 * DeckCost stays 0 and PartyInfoList stays empty. Otherwise it reads DeckCost, walks a nested
 * dictionary of parties and, inside each party, a nested dictionary of positions, then hands the
 * remaining data to ExtraData and calls Terminate.
 */
using System;
using System.Collections.Generic;

namespace LandeLor.Net
{
	public class PartyFormList : CommandBase<PartyFormList, PartyFormList.Request, PartyFormList.Response>
	{
		public PartyFormList()
		{
			SubUrl = "/quiz/party/form_list";
		}

		// -------------------------------------------------------------
		public class Request : RequestBase
		{
			public Request()
			{
			}

			public override List<object> GetPreMessagePack(string SubUrl)
			{
				RequestBase.PreMessagePacker packer = new RequestBase.PreMessagePacker(SubUrl);
				return packer.Get();
			}
		}

		// -------------------------------------------------------------
		public class Response : ResponseBase
		{
			public long DeckCost;
			public List<PartyInfo> PartyInfoList = new List<PartyInfo>();

			public Response()
			{}
			public override void SetPostMessageUnpack(Dictionary<object, object> objs)
			{
				ResponseBase.PostMessageUnpacker unpack = new ResponseBase.PostMessageUnpacker(objs);

				// Get takes no key, so each value lands in a field purely by call order; moving
				// any Get changes which value from the message fills which field.
				unpack.Get(ref ResponseCode);

				if (ResponseCode < 0)
				{
					unpack.Terminate();
					return;
				}

				unpack.Get(ref DeckCost);

				// partyinfo_list
				Dictionary<object, object> partyinfo_dic = null;
				if (unpack.Get(ref partyinfo_dic))
				{
					// The parties arrive as a dictionary keyed by long indices 0 to Count-1. A
					// boxed int key never equals a boxed long, so an entry stored under an int
					// key, or any gap in the range, makes the indexer throw KeyNotFoundException.
					for (long i = 0; i < partyinfo_dic.Count; ++i)
					{
						PartyInfo p = new PartyInfo();

						ResponseBase.PostMessageUnpacker unpack_party_set = new ResponseBase.PostMessageUnpacker(partyinfo_dic[i] as Dictionary<object, object>);

						unpack_party_set.Get(ref p.No);

						// poslist
						Dictionary<object, object> poslist_dic = null;
						// If the position list can't be read, the party is still added, with No
						// set and an empty PosInfoList.
						if (unpack_party_set.Get(ref poslist_dic))
						{
							for (long j = 0; j < poslist_dic.Count; ++j)
							{
								PosInfo info = new PosInfo();

								ResponseBase.PostMessageUnpacker unpack_pos = new ResponseBase.PostMessageUnpacker(poslist_dic[j] as Dictionary<object, object>);

								// Each position is read as eight longs in this fixed order, from
								// Pos through Atk.
								unpack_pos.Get(ref info.Pos);
								unpack_pos.Get(ref info.SupNo);
								unpack_pos.Get(ref info.UniqueId);
								unpack_pos.Get(ref info.MonsterId);
								unpack_pos.Get(ref info.Level);
								unpack_pos.Get(ref info.Favorite);
								unpack_pos.Get(ref info.Hp);
								unpack_pos.Get(ref info.Atk);

								p.PosInfoList.Add(info);
							}
						}


						PartyInfoList.Add(p);
					}
				}

				ExtraData(unpack);

				unpack.Terminate();
			}

			public class PartyInfo
			{
				public Int64 No;
				public List<PosInfo> PosInfoList = new List<PosInfo>();
				public PartyInfo() { }
			}

			public class PosInfo
			{
				public Int64 Pos;
				public Int64 SupNo;
				public Int64 UniqueId;
				public Int64 MonsterId;
				public Int64 Level;
				public Int64 Favorite;
				public Int64 Hp;
				public Int64 Atk;
				public PosInfo() {}

			}
		}
	}
}
