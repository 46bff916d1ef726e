/*
 * Fetches the parties offered for selection from "/quiz/party/select_list", with a request
 * carrying only the sub-URL. For each party, the Response reads a number, then a nested dictionary
 * of positions with eight fields each, then an IsCostOver value that comes after the positions. A
 * negative response code returns early, leaving PartyInfoList empty.
 */
using System.Collections.Generic;

namespace LandeLor.Net
{
	public class PartySelectList : CommandBase<PartySelectList, PartySelectList.Request, PartySelectList.Response>
	{
		public PartySelectList()
		{
			SubUrl = "/quiz/party/select_list";
		}

		// -------------------------------------------------------------
		public class Request : RequestBase
		{
			public Request() { }
			public override List<object> GetPreMessagePack(string SubUrl)
			{
				RequestBase.PreMessagePacker packer = new RequestBase.PreMessagePacker(SubUrl);

				return packer.Get();
			}
		}
		// -------------------------------------------------------------
		public class Response : ResponseBase
		{
			public List<SelectPartyInfo> PartyInfoList = new List<SelectPartyInfo>();

			public Response() {}
			public override void SetPostMessageUnpack(Dictionary<object, object> objs)
			{
				ResponseBase.PostMessageUnpacker unpack = new ResponseBase.PostMessageUnpacker(objs);

				unpack.Get(ref ResponseCode);

				if (ResponseCode < 0)
				{
					unpack.Terminate();
					return;
				}

				// party_set_list
				Dictionary<object, object> party_list_dic = null;
				if (unpack.Get(ref party_list_dic))
				{
					// Parties are looked up by long index 0 to Count-1; a missing index throws
					// KeyNotFoundException.
					for (long i = 0; i < party_list_dic.Count; ++i)
					{
						SelectPartyInfo info = new SelectPartyInfo();

						ResponseBase.PostMessageUnpacker unpack_party_set = new ResponseBase.PostMessageUnpacker(party_list_dic[i] as Dictionary<object, object>);

						unpack_party_set.Get(ref info.No);

						// poslist
						Dictionary<object, object> poslist_dic = null;
						// If the positions entry can't be read, the position loop is skipped, but
						// IsCostOver is still read afterwards from the same party unpacker.
						if (unpack_party_set.Get(ref poslist_dic))
						{
							for (long j = 0; j < poslist_dic.Count; ++j)
							{
								PosInfo p = new PosInfo();

								ResponseBase.PostMessageUnpacker unpack_pos = new ResponseBase.PostMessageUnpacker(poslist_dic[j] as Dictionary<object, object>);

								// The eight position fields are read in this order, from Pos
								// through ability_1.
								unpack_pos.Get(ref p.Pos);
								unpack_pos.Get(ref p.SupNo);
								unpack_pos.Get(ref p.UniqueId);
								unpack_pos.Get(ref p.MonsterId);
								unpack_pos.Get(ref p.Lv);
								unpack_pos.Get(ref p.Hp);
								unpack_pos.Get(ref p.Atc);
								unpack_pos.Get(ref p.ability_1);

								info.PosInfoList.Add(p);
							}
						}
						// IsCostOver follows the position list inside each party's data, so this
						// read must stay after the loop.
						unpack_party_set.Get(ref info.IsCostOver);

						PartyInfoList.Add(info);
					}
				}

				ExtraData(unpack);

				unpack.Terminate();
			}
		}
	}
}
