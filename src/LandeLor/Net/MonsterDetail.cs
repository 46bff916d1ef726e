/*
 * Fetches one monster's details. The request names a player, the monster's unique ID and the party
 * it sits in. The response reads the favorite flag, level, max level, current and next-level
 * experience, HP, attack and two support monster IDs. These nine values are read in declaration
 * order after the result code.
 */
using System;
using System.Collections.Generic;


namespace LandeLor.Net
{
	/// <summary>
	/// モンスター詳細
	/// </summary>
	public class MonsterDetail
		: CommandBase<MonsterDetail, MonsterDetail.Request, MonsterDetail.Response>
	{
		public MonsterDetail()
		{
			SubUrl = "/quiz/monster/detail";
		}

		public class Request
			: RequestBase
		{
			/// <summary>
			/// プレイヤーＩＤ
			/// </summary>
			public Int64 UserId;
			/// <summary>
			/// 詳細を取得したいモンスター
			/// </summary>
			public Int64 UniqueId;
			/// <summary>
			/// モンスターがいるパーティ
			/// </summary>
			public Int64 PartyNo;


			public Request()
			{
			}

			public override List<object> GetPreMessagePack(string SubUrl)
			{
				var Packer	= new PreMessagePacker(SubUrl);
				// Packed as UserId, UniqueId, PartyNo. The packer has no keys, so this order is
				// the wire order.
				Packer.Add(UserId);
				Packer.Add(UniqueId);
				Packer.Add(PartyNo);
				return Packer.Get();
			}
		}

		public class Response
			: ResponseBase
		{
			/// <summary>
			/// お気に入りフラグ
			/// </summary>
			public Int64 Favorite;
			/// <summary>
			/// 現在のレベル
			/// </summary>
			public Int64 NowLevel;
			/// <summary>
			/// レベルのマックス
			/// </summary>
			public Int64 MaxLevel;
			/// <summary>
			/// 現在の経験値
			/// </summary>
			public Int64 NowExp;
			/// <summary>
			/// 次のレベルアップに必要な経験値
			/// </summary>
			public Int64 NextExp;
			/// <summary>
			/// HPの値（下限）
			/// </summary>
			public Int64 Hp;
			/// <summary>
			/// 攻撃力の値（下限）
			/// </summary>
			public Int64 Atk;
			/// <summary>
			/// サポートモンスター１ID
			/// </summary>
			public Int64 SupportId_1;
			/// <summary>
			/// サポートモンスター２ID
			/// </summary>
			public Int64 SupportId_2;


			public Response()
			{
			}

			public override void SetPostMessageUnpack(Dictionary<object, object> objs)
			{
				var Unpacker	= new PostMessageUnpacker(objs);
				Unpacker.Get(ref base.ResponseCode);
				// A negative code returns before any stat is read, so every field stays 0. Check
				// ResponseCode before using these values.
				if(base.ResponseCode < 0)
				{
					Unpacker.Terminate();
					return;
				}

				Unpacker.Get(ref Favorite);
				Unpacker.Get(ref NowLevel);
				Unpacker.Get(ref MaxLevel);
				Unpacker.Get(ref NowExp);
				Unpacker.Get(ref NextExp);
				Unpacker.Get(ref Hp);
				Unpacker.Get(ref Atk);
				Unpacker.Get(ref SupportId_1);
				Unpacker.Get(ref SupportId_2);

				ExtraData(Unpacker);

				Unpacker.Terminate();
			}
		}
	}
}
