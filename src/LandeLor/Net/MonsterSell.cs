/*
 * Sells the monsters listed in UniqueIds through "/quiz/monster/sell"; a success reply gives
 * SellCoins and then UserCoins, read in that order.
 */
using System.Collections.Generic;
using MsgPack;

namespace LandeLor.Net
{
	public class MonsterSell : CommandBase<MonsterSell, MonsterSell.Request, MonsterSell.Response>
	{
		public MonsterSell() : base()
		{
			SubUrl = "/quiz/monster/sell";
		}


		public class Request : RequestBase
		{
			public List<long> UniqueIds = new List<long>();

			public Request() : base()
			{}


			public override List<object> GetPreMessagePack(string SubUrl)
			{
				var packer = new PreMessagePacker(SubUrl);

				packer.Add(UniqueIds);

				return packer.Get();
			}
		}

		public class Response : ResponseBase
		{
			public long SellCoins;
			public long UserCoins;

			public Response() : base()
			{}


			public override void SetPostMessageUnpack(Dictionary<object,object> objs)
			{
				var unpacker = new PostMessageUnpacker(objs);

				unpacker.Get(ref ResponseCode);

				// On a negative code both coin fields stay 0, so a real zero can be told apart
				// only by checking ResponseCode.
				if (ResponseCode < 0)
				{
					unpacker.Terminate();
					return;
				}

				unpacker.Get(ref SellCoins);
				unpacker.Get(ref UserCoins);

				ExtraData(unpacker);
				unpacker.Terminate();
			}
		}
	}
}
