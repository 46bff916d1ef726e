// Stand-in for MiniMessagePack (a small object <-> MessagePack codec for Unity), written over the
// MessagePack package's reader and writer. Also declares the namespace MsgPack, which sources
// import (`using MsgPack;`) without using anything from it.
using System;
using System.Buffers;
using System.Collections;
using System.Collections.Generic;
using MessagePack;

namespace MiniMessagePack
{
	/// <summary>
	/// Pack: null, bool, every integer type, enums (as their number), float (float32), double
	/// (float64), string (UTF-8), byte[] (bin), IDictionary (map), IList / arrays (array).
	/// Unpack: nil -> null, bool, every integer -> boxed long, float32/64 -> double, str -> string,
	/// bin -> byte[], array -> List&lt;object&gt;, map -> Dictionary&lt;object, object&gt;.
	/// </summary>
	public class MiniMessagePacker
	{
		public byte[] Pack(object o)
		{
			ArrayBufferWriter<byte> buffer = new ArrayBufferWriter<byte>();
			MessagePackWriter writer = new MessagePackWriter(buffer);
			Write(ref writer, o);
			writer.Flush();
			return buffer.WrittenSpan.ToArray();
		}

		public object Unpack(byte[] data)
		{
			MessagePackReader reader = new MessagePackReader(new ReadOnlyMemory<byte>(data));
			return Read(ref reader);
		}

		private static void Write(ref MessagePackWriter w, object o)
		{
			if (o == null) {
				w.WriteNil();
				return;
			}
			if (o is Enum) {
				o = Convert.ChangeType(o, Enum.GetUnderlyingType(o.GetType()));
			}
			switch (o) {
			case bool b: w.Write(b); return;
			case sbyte v: w.Write(v); return;
			case byte v: w.Write(v); return;
			case short v: w.Write(v); return;
			case ushort v: w.Write(v); return;
			case int v: w.Write(v); return;
			case uint v: w.Write(v); return;
			case long v: w.Write(v); return;
			case ulong v: w.Write(v); return;
			case char v: w.Write((ushort)v); return;
			case float v: w.Write(v); return;
			case double v: w.Write(v); return;
			case string s: w.Write(s); return;
			case byte[] bin: w.Write(bin); return;
			case IDictionary map:
				w.WriteMapHeader(map.Count);
				foreach (DictionaryEntry e in map) {
					Write(ref w, e.Key);
					Write(ref w, e.Value);
				}
				return;
			case IList list:
				w.WriteArrayHeader(list.Count);
				foreach (object e in list) {
					Write(ref w, e);
				}
				return;
			}
			throw new NotSupportedException("MiniMessagePacker cannot pack " + o.GetType().FullName);
		}

		private static object Read(ref MessagePackReader r)
		{
			switch (r.NextMessagePackType) {
			case MessagePackType.Nil:
				r.ReadNil();
				return null;
			case MessagePackType.Boolean:
				return r.ReadBoolean();
			case MessagePackType.Integer:
				if (r.NextCode == MessagePackCode.UInt64) {
					return unchecked((long)r.ReadUInt64());
				}
				return r.ReadInt64();
			case MessagePackType.Float:
				return r.ReadDouble();
			case MessagePackType.String:
				return r.ReadString();
			case MessagePackType.Binary:
				return r.ReadBytes()?.ToArray();
			case MessagePackType.Array: {
					int n = r.ReadArrayHeader();
					List<object> list = new List<object>(n);
					for (int i = 0; i < n; i++) {
						list.Add(Read(ref r));
					}
					return list;
				}
			case MessagePackType.Map: {
					int n = r.ReadMapHeader();
					Dictionary<object, object> map = new Dictionary<object, object>(n);
					for (int i = 0; i < n; i++) {
						object key = Read(ref r);
						map[key] = Read(ref r);
					}
					return map;
				}
			}
			throw new NotSupportedException("MiniMessagePacker cannot unpack type " + r.NextMessagePackType);
		}
	}
}

namespace MsgPack
{
	/// <summary>Makes the namespace exist: the sources import it but use nothing from it.</summary>
	internal static class NamespaceAnchor
	{
	}
}
