/*
 * Sends a single Index to /quiz/auth/monster and reads back a selected monster id plus a list of
 * monster ids. The reply's list arrives as a map whose entries are fetched by position. Each entry
 * is cast to long and appended to MonsterIdList in index order.
 */
using System;
using System.Collections.Generic;

namespace LandeLor.Net
{
	public class AuthMonster
		: CommandBase<AuthMonster, AuthMonster.Request, AuthMonster.Response>
	{
		//=========================================================================
		// オーバーライド.
		//=========================================================================
		// コンストラクタ.
		public AuthMonster() : base() {
			SubUrl = "/quiz/auth/monster";
			return;
		}

		//=========================================================================
		/// リクエスト.
		public class Request : RequestBase
		{
			//-------------------------------------------------------------------------
			// コンストラクタ.
			public Request() : base() {
				return;
			}

			// メッセージパッカー作成.
			public override List<object> GetPreMessagePack(string SubUrl)
			{
				RequestBase.PreMessagePacker packer = new RequestBase.PreMessagePacker(SubUrl);
				packer.Add<long>(Index);
				return packer.Get();
			}

			//=========================================================================
			public long Index;
			//=========================================================================
		}

		/// レスポンス.
		public class Response : ResponseBase
		{
			//=========================================================================
			// コンストラクタ.
			public Response() : base() {
				return;
			}

			/// ポスト受信.
			public override void SetPostMessageUnpack(Dictionary<object, object> objs)
			{
				ResponseBase.PostMessageUnpacker unpacker = new ResponseBase.PostMessageUnpacker(objs);
				unpacker.Get<ResponseCode>(ref this.ResponseCode);
				if((long)this.ResponseCode < 0) {
					unpacker.Terminate();
					return;
				}
				unpacker.Get<long>(ref this.SelectMonsterId);
				Dictionary<object, object> packedDict = null;
				// Get reports whether a map was read. When it was not, MonsterIdList stays empty
				// rather than null.
				if (unpacker.Get<Dictionary<object, object>>(ref packedDict)) {
					// Entries are looked up with boxed long keys from 0 to Count-1, so the map
					// must hold exactly those keys. For example, a map of three ids is read at
					// keys 0, 1 and 2.
					for (long i = 0; i < packedDict.Count; ++i) {
						// The unboxing cast succeeds only when the stored value is a boxed long; a
						// boxed int here would throw InvalidCastException.
						this.MonsterIdList.Add((long)packedDict[i]);
					}
				}
				this.ExtraData(unpacker);
				unpacker.Terminate();
				return;
			}

			//=========================================================================
			public long SelectMonsterId;
			/// <summary>
			/// The list is created up front, so callers can iterate it even after a negative code
			/// or a missing list.
			/// </summary>
			public List<long> MonsterIdList = new List<long>();
			//=========================================================================
		}
	}
}
