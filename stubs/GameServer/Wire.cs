// Stand-in for the game's server: the wire helpers. MessagePack in and out (over the MessagePack
// package's reader and writer), the BLAKE2b request signature, and CRC-32.
using System;
using System.Buffers;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using Konscious.Security.Cryptography;
using MessagePack;

namespace LandeLor.Server
{
	/// <summary>
	/// A reply value the client reads in order: written as a MessagePack map keyed 0..n-1 (ints).
	/// A record and a list of records are both a Rec: the client reads lists as index-keyed maps.
	/// </summary>
	public sealed class Rec : List<object>
	{
		public Rec() { }
		public Rec(IEnumerable<object> items) : base(items) { }
	}

	public static class Wire
	{
		public static Rec R(params object[] fields) { return new Rec(fields); }

		/// <summary>A list of records (or of scalars) as an index-keyed map.</summary>
		public static Rec List<T>(IEnumerable<T> items, Func<T, object> map)
		{
			Rec r = new Rec();
			foreach (T x in items) r.Add(map(x));
			return r;
		}

		public static byte[] Pack(object value)
		{
			ArrayBufferWriter<byte> buf = new ArrayBufferWriter<byte>();
			MessagePackWriter w = new MessagePackWriter(buf);
			Write(ref w, value);
			w.Flush();
			return buf.WrittenSpan.ToArray();
		}

		private static void Write(ref MessagePackWriter w, object o)
		{
			switch (o) {
			case null: w.WriteNil(); return;
			case string s: w.Write(s); return;
			case bool b: w.Write(b ? 1L : 0L); return;
			case Enum e: w.Write(Convert.ToInt64(e)); return;
			case long v: w.Write(v); return;
			case int v: w.Write((long)v); return;
			case uint v: w.Write((long)v); return;
			case short v: w.Write((long)v); return;
			case byte v: w.Write((long)v); return;
			case double v: w.Write(v); return;
			case byte[] bin: w.Write(bin); return;
			case IDictionary map:
				w.WriteMapHeader(map.Count);
				foreach (DictionaryEntry e in map) { Write(ref w, e.Key); Write(ref w, e.Value); }
				return;
			case IList list:
				// Every list goes out as a map keyed 0..n-1, as the client reads it.
				w.WriteMapHeader(list.Count);
				for (int i = 0; i < list.Count; i++) { w.Write((long)i); Write(ref w, list[i]); }
				return;
			}
			throw new NotSupportedException("cannot pack " + o.GetType().FullName);
		}

		/// <summary>
		/// Reads one MessagePack value: nil -> null, integers -> long, floats -> double, str -> string,
		/// bin -> byte[], array -> List&lt;object&gt;, map -> Dictionary&lt;object, object&gt;.
		/// </summary>
		public static object Unpack(byte[] data, int offset, int count)
		{
			MessagePackReader r = new MessagePackReader(new ReadOnlyMemory<byte>(data, offset, count));
			object v = Read(ref r);
			if (!r.End) throw new FormatException("trailing bytes after the MessagePack body");
			return v;
		}

		private static object Read(ref MessagePackReader r)
		{
			switch (r.NextMessagePackType) {
			case MessagePackType.Nil: r.ReadNil(); return null;
			case MessagePackType.Boolean: return r.ReadBoolean() ? 1L : 0L;
			case MessagePackType.Integer:
				if (r.NextCode == MessagePackCode.UInt64) return unchecked((long)r.ReadUInt64());
				return r.ReadInt64();
			case MessagePackType.Float: return r.ReadDouble();
			case MessagePackType.String: return r.ReadString();
			case MessagePackType.Binary: return r.ReadBytes()?.ToArray();
			case MessagePackType.Array: {
					int n = r.ReadArrayHeader();
					List<object> list = new List<object>(n);
					for (int i = 0; i < n; i++) list.Add(Read(ref r));
					return list;
				}
			case MessagePackType.Map: {
					int n = r.ReadMapHeader();
					Dictionary<object, object> map = new Dictionary<object, object>(n);
					for (int i = 0; i < n; i++) { object k = Read(ref r); map[k ?? ""] = Read(ref r); }
					return map;
				}
			}
			throw new FormatException("unsupported MessagePack type " + r.NextMessagePackType);
		}

		/// <summary>
		/// The request hash: unkeyed BLAKE2b with a 16-byte digest over the plain body followed by the
		/// ASCII decimal request count, as lower-case hex.
		/// </summary>
		public static string SignatureHash(byte[] body, int offset, int count, string requestCount)
		{
			byte[] tail = Encoding.ASCII.GetBytes(requestCount);
			byte[] data = new byte[count + tail.Length];
			Buffer.BlockCopy(body, offset, data, 0, count);
			Buffer.BlockCopy(tail, 0, data, count, tail.Length);
			using (HMACBlake2B h = new HMACBlake2B(16 * 8)) {
				h.Initialize();
				byte[] hash = h.ComputeHash(data);
				StringBuilder sb = new StringBuilder(32);
				foreach (byte b in hash) sb.Append(b.ToString("x2"));
				return sb.ToString();
			}
		}

		private static readonly uint[] CrcTable = MakeCrcTable();

		private static uint[] MakeCrcTable()
		{
			uint[] t = new uint[256];
			for (uint n = 0; n < 256; n++) {
				uint c = n;
				for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
				t[n] = c;
			}
			return t;
		}

		/// <summary>The usual CRC-32 (reflected, polynomial 0xEDB88320), as Ionic.Crc.CRC32 computes it.</summary>
		public static uint Crc32(byte[] data, int offset, int count, uint seed = 0)
		{
			uint c = ~seed;
			for (int i = offset; i < offset + count; i++) c = CrcTable[(c ^ data[i]) & 0xff] ^ (c >> 8);
			return ~c;
		}

		// --- reading request arguments (a positional array) ---

		public static long L(List<object> a, int i, long def = 0)
		{
			if (a == null || i >= a.Count || a[i] == null) return def;
			switch (a[i]) {
			case long v: return v;
			case double d: return (long)d;
			case string s: long p; return long.TryParse(s, out p) ? p : def;
			}
			return def;
		}

		public static string S(List<object> a, int i, string def = "")
		{
			if (a == null || i >= a.Count || a[i] == null) return def;
			if (a[i] is string s) return s;
			if (a[i] is byte[] b) return Encoding.UTF8.GetString(b);
			return Convert.ToString(a[i], System.Globalization.CultureInfo.InvariantCulture);
		}

		public static List<object> A(List<object> a, int i)
		{
			if (a == null || i >= a.Count) return new List<object>();
			if (a[i] is List<object> l) return l;
			if (a[i] is Dictionary<object, object> m) {
				// An index-keyed map is accepted as a list too.
				List<object> r = new List<object>();
				for (long k = 0; m.ContainsKey(k); k++) r.Add(m[k]);
				return r;
			}
			return new List<object>();
		}

		public static List<long> LongList(List<object> a, int i)
		{
			List<long> r = new List<long>();
			List<object> src = A(a, i);
			for (int k = 0; k < src.Count; k++) r.Add(L(src, k));
			return r;
		}
	}
}
