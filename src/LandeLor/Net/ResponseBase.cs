using System.Collections;
using System.Collections.Generic;

namespace LandeLor.Net
{
	/// <summary>
	/// Base of every response. A reply is a MessagePack map {0: ResponseCode, 1..n: fields} with
	/// integer keys; a list is a map keyed 0..n-1 and a record inside a list is a map read in key
	/// order the same way. After its own fields every successful reply may carry one more element,
	/// the player's status (see ExtraData).
	/// </summary>
	public abstract class ResponseBase
	{
		/// <summary>Nil until a reply is read.</summary>
		public ResponseCode ResponseCode = ResponseCode.Nil;

		public ResponseBase()
		{
		}

		public abstract void SetPostMessageUnpack(Dictionary<object, object> objs);

		/// <summary>
		/// Reads the player's status, the element that follows the command's own fields, and
		/// puts it into BelratorGlobal.PlayerInfo. It is a map read in key order:
		///  0 UserId, 1 UserName (string), 2 Level, 3 Exp, 4 NextLvExp, 5 Coin, 6 FriendPoints,
		///  7 MpNow, 8 MpMax, 9 MpRecoverSec (seconds until the next MP point, 0 when full),
		///  10 HolderMax, 11 CostMax, 12 FreeJems, 13 ChargeJems (Jems = free + charged),
		///  14..19 tickets 0..5, 20 key 1, 21 key 2, 22 TourRank, 23 TourPoint,
		///  24 FriendGachaPrice, 25 FreeFriendGachaNum.
		/// The element may be absent (nothing changes) and may stop early (the later values keep
		/// what they were).
		/// </summary>
		public void ExtraData(PostMessageUnpacker unpacker)
		{
			Dictionary<object, object> status = null;
			if(!unpacker.Get(ref status)) {
				return;
			}
			PostMessageUnpacker u = new PostMessageUnpacker(status);
			long[] num = new long[ExtraDataNum];
			bool[] has = new bool[ExtraDataNum];
			string name = null;
			for(int i = 0; i < ExtraDataNum; ++i) {
				if(i == ExtraUserName) {
					has[i] = u.Get(ref name);
				}
				else {
					has[i] = u.Get(ref num[i]);
				}
			}
			u.Terminate();

			LandeLor.Game.BelratorGlobal global = LanbeTix.Singleton<LandeLor.Game.BelratorGlobal>.Instance;
			if(global == null || global.PlayerInfo == null) {
				return;
			}
			LandeLor.Game.clPlayerInfo info = global.PlayerInfo;
			if(has[0]) info.m_user_id = num[0];
			if(has[ExtraUserName]) info.UserName = name;
			if(has[2]) info.Level = (int)num[2];
			if(has[4]) info.NextLvExp = (int)num[4];
			if(has[3]) info.Exp = (int)num[3];
			if(has[5]) info.Coin = (int)num[5];
			// The friend summon price and free count go first: FriendPoints shows the count of
			// summons from them.
			if(has[24]) info.m_friend_gacha_price = (int)num[24];
			if(has[25]) info.m_free_friend_gacha_num = (int)num[25];
			if(has[6]) info.FriendPoints = (int)num[6];
			// MpNow is clamped to MpMax, so the maximum goes first.
			if(has[8]) info.MpMax = (int)num[8];
			if(has[7]) info.MpNow = (int)num[7];
			if(has[9] && num[9] > 0 && !info.IsMpFull()) {
				info.MpTimerStart(System.TimeSpan.FromSeconds(num[9]));
			}
			if(has[10]) info.HolderMax = (int)num[10];
			if(has[11]) info.CostMax = (int)num[11];
			if(has[12]) info.FreeJems = (int)num[12];
			if(has[13]) info.ChargeJems = (int)num[13];
			if(has[12] || has[13]) info.Jems = info.FreeJems + info.ChargeJems;
			if(has[14]) info.m_ticket_00 = (int)num[14];
			if(has[15]) info.m_ticket_01 = (int)num[15];
			if(has[16]) info.m_ticket_02 = (int)num[16];
			if(has[17]) info.m_ticket_03 = (int)num[17];
			if(has[18]) info.m_ticket_04 = (int)num[18];
			if(has[19]) info.m_ticket_05 = (int)num[19];
			if(has[20]) info.m_key_01 = (int)num[20];
			if(has[21]) info.m_key_02 = (int)num[21];
			if(has[22]) info.m_tour_rank = (int)num[22];
			if(has[23]) info.m_tour_point = (int)num[23];
		}

		private const int ExtraDataNum = 26;
		private const int ExtraUserName = 1;

		/// <summary>
		/// Brings an unpacked reply to the one form the unpackers read: every integer a long,
		/// every float a double, every array a map keyed 0..n-1 (long keys).
		/// </summary>
		public static object Normalize(object value)
		{
			if(value == null || value is string || value is byte[] || value is bool || value is double || value is long) {
				return value;
			}
			if(value is float) {
				return (double)(float)value;
			}
			if(value is int || value is short || value is sbyte || value is uint || value is ushort || value is byte) {
				return System.Convert.ToInt64(value);
			}
			if(value is ulong) {
				return unchecked((long)(ulong)value);
			}
			if(value is IDictionary) {
				Dictionary<object, object> map = new Dictionary<object, object>();
				foreach(DictionaryEntry entry in (IDictionary)value) {
					object key = Normalize(entry.Key);
					if(key != null) {
						map[key] = Normalize(entry.Value);
					}
				}
				return map;
			}
			if(value is IList) {
				Dictionary<object, object> map = new Dictionary<object, object>();
				long index = 0;
				foreach(object elem in (IList)value) {
					map[index++] = Normalize(elem);
				}
				return map;
			}
			return value;
		}

		/// <summary>
		/// Reads a map's values one after another, by key 0, 1, 2, ... . Get gives false for a
		/// key that is absent or nil (the target keeps its value) and for a value of the wrong
		/// kind, which is also counted in TypeMissCount (the command then reports
		/// NET_ERR_RESPONSE_DATA). A null map reads as empty.
		/// </summary>
		public class PostMessageUnpacker
		{
			/// <summary>Wrong-kind values met since NetBase last reset it.</summary>
			public static int TypeMissCount = 0;

			private Dictionary<object, object> objs_;
			private long index_ = 0;

			public PostMessageUnpacker(Dictionary<object, object> objs)
			{
				objs_ = objs;
			}

			public bool Get<T>(ref T value)
			{
				if(objs_ == null) {
					return false;
				}
				object raw;
				long key = index_++;
				if(!objs_.TryGetValue(key, out raw) || raw == null) {
					return false;
				}
				object converted;
				if(!Convert(raw, typeof(T), out converted)) {
					UnityEngine.Debug.LogWarning("PostMessageUnpacker: element " + key + " is " + raw.GetType().Name + ", wanted " + typeof(T).Name);
					TypeMissCount++;
					return false;
				}
				value = (T)converted;
				return true;
			}

			/// <summary>Number of entries in the map.</summary>
			public int GetObjCount()
			{
				return (objs_ == null) ? 0 : objs_.Count;
			}

			public void Terminate()
			{
				objs_ = null;
			}

			private static bool Convert(object raw, System.Type type, out object converted)
			{
				converted = raw;
				if(type == typeof(object) || type.IsInstanceOfType(raw)) {
					return true;
				}
				if(raw is long) {
					long num = (long)raw;
					if(type.IsEnum) {
						converted = System.Enum.ToObject(type, num);
						return true;
					}
					if(type == typeof(int) || type == typeof(short) || type == typeof(double) || type == typeof(float)
						|| type == typeof(uint) || type == typeof(ulong) || type == typeof(byte)) {
						converted = System.Convert.ChangeType(num, type);
						return true;
					}
					if(type == typeof(bool)) {
						converted = (num != 0);
						return true;
					}
				}
				if(raw is double && type == typeof(float)) {
					converted = (float)(double)raw;
					return true;
				}
				if(raw is byte[] && type == typeof(string)) {
					converted = System.Text.Encoding.UTF8.GetString((byte[])raw);
					return true;
				}
				return false;
			}
		}
	}
}
