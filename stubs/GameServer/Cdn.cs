// Stand-in for the game's asset CDN: sum.bytes and the .xab bundles, each built on request from a
// folder Assets/Bundles/<bundle>/ as a ZIP of the folder's files (entry names relative, with '/'),
// followed by the 14-byte .xab trailer. No scramble: the bytes are the plain ZIP.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;

namespace LandeLor.Server
{
	public sealed class Cdn
	{
		private sealed class Built
		{
			public string Stamp;
			public byte[] Data;
			public uint Sum, Hash, ExtractLength;
		}

		private readonly string root;
		private readonly object gate = new object();
		private readonly Dictionary<string, Built> cache = new Dictionary<string, Built>(StringComparer.Ordinal);

		/// <summary>Trailer layout version, the first (unscrambled) byte after the seed.</summary>
		public const byte TrailerVersion = 14;
		public const int TrailerSize = 14;

		public Cdn(string bundlesRoot) { root = bundlesRoot; }

		public string Root { get { return root; } }

		/// <summary>The bundle names (folder names) that can be served.</summary>
		public List<string> Names()
		{
			if (root == null || !Directory.Exists(root)) return new List<string>();
			return Directory.GetDirectories(root).Select(Path.GetFileName)
				.Where(n => n.Length > 0 && !n.StartsWith(".") && n.IndexOfAny(new[] { ' ', '\t', '/', '\\' }) < 0)
				.OrderBy(n => n, StringComparer.Ordinal).ToList();
		}

		/// <summary>
		/// One line per bundle, as DataCacheControler reads it (five fields split on blanks):
		/// hash (hex), sum (hex, CRC-32 of the bundle before its trailer), length (with the trailer),
		/// extract length (the files' total size), name.xab.
		/// </summary>
		public byte[] SumBytes()
		{
			StringBuilder sb = new StringBuilder();
			foreach (string name in Names()) {
				Built b = Build(name);
				if (b == null) continue;
				sb.Append(b.Hash.ToString("x")).Append(' ').Append(b.Sum.ToString("x")).Append(' ')
					.Append(b.Data.Length).Append(' ').Append(b.ExtractLength).Append(' ').Append(name).Append(".xab\n");
			}
			return Encoding.ASCII.GetBytes(sb.ToString());
		}

		/// <summary>The .xab file for "name.xab", or null when there is no such folder.</summary>
		public byte[] Bundle(string fileName)
		{
			if (!fileName.EndsWith(".xab", StringComparison.Ordinal)) return null;
			string name = fileName.Substring(0, fileName.Length - 4);
			if (!Names().Contains(name)) return null;
			return Build(name)?.Data;
		}

		private Built Build(string name)
		{
			string dir = Path.Combine(root, name);
			List<string> files = Directory.GetFiles(dir, "*", SearchOption.AllDirectories)
				.Select(f => Path.GetRelativePath(dir, f).Replace('\\', '/'))
				.Where(r => !r.Split('/').Any(p => p.StartsWith(".")))
				.OrderBy(r => r, StringComparer.Ordinal).ToList();
			StringBuilder stamp = new StringBuilder();
			foreach (string r in files) {
				FileInfo fi = new FileInfo(Path.Combine(dir, r));
				stamp.Append(r).Append('|').Append(fi.Length).Append('|').Append(fi.LastWriteTimeUtc.Ticks).Append('\n');
			}
			lock (gate) {
				Built b;
				if (cache.TryGetValue(name, out b) && b.Stamp == stamp.ToString()) return b;
				b = new Built { Stamp = stamp.ToString() };
				uint hash = 0;
				long extract = 0;
				byte[] zip;
				using (MemoryStream ms = new MemoryStream()) {
					using (ZipArchive za = new ZipArchive(ms, ZipArchiveMode.Create, true)) {
						foreach (string r in files) {
							byte[] content = File.ReadAllBytes(Path.Combine(dir, r));
							byte[] rn = Encoding.UTF8.GetBytes(r + "\0");
							hash = Wire.Crc32(rn, 0, rn.Length, hash);
							hash = Wire.Crc32(content, 0, content.Length, hash);
							extract += content.Length;
							ZipArchiveEntry e = za.CreateEntry(r, CompressionLevel.Optimal);
							// A fixed time keeps the bytes (and the sum) the same while the files are.
							e.LastWriteTime = new DateTimeOffset(2000, 1, 1, 0, 0, 0, TimeSpan.Zero);
							using (Stream s = e.Open()) s.Write(content, 0, content.Length);
						}
					}
					zip = ms.ToArray();
				}
				b.Sum = Wire.Crc32(zip, 0, zip.Length);
				b.Hash = hash;
				b.ExtractLength = (uint)extract;
				b.Data = WithTrailer(zip, b.Sum, b.Hash, b.ExtractLength);
				cache[name] = b;
				return b;
			}
		}

		/// <summary>
		/// The .xab form (DataObfuscation): the data, a seed byte, then {version 14, sum, hash, extract
		/// length}, little-endian. DataObfuscation scrambles neither the data nor these 13 bytes (its
		/// Encrypt/Decrypt pass bytes through), so they are written plain; seed 0.
		/// </summary>
		public static byte[] WithTrailer(byte[] data, uint sum, uint hash, uint extractLength)
		{
			byte[] r = new byte[data.Length + TrailerSize];
			Buffer.BlockCopy(data, 0, r, 0, data.Length);
			int i = data.Length;
			r[i++] = 0;
			r[i++] = TrailerVersion;
			foreach (uint v in new[] { sum, hash, extractLength }) {
				r[i++] = (byte)v; r[i++] = (byte)(v >> 8); r[i++] = (byte)(v >> 16); r[i++] = (byte)(v >> 24);
			}
			return r;
		}
	}
}
