/*
 * Reads and writes a 14-byte trailer appended to stored asset files. FilePartEncrypt reads a
 * source file, takes a CRC32 of its content and picks a seed from 0 to 255. It passes the data and
 * the trailer block through Encrypt, then writes content, seed byte and block to the destination.
 * The Stat readers walk this layout back into a Stat record that the cache compares with its
 * manifest.
 */
using System;
using System.IO;
using System.Threading;

using Ionic.Crc;

public partial class DataObfuscation
{
	public const byte Version = 14;
	/// <summary>
	/// Trailer size: one seed byte plus a 13-byte block holding the version, then sum, hash and
	/// extract length, each in four little-endian bytes.
	/// </summary>
	public const int StatSize = 14;
	private const int BucketSize = 4 * 2;

#region XOR Seed

	// Placeholder: the real seed table must be supplied here.
	private static readonly UInt64[] Seeds = new UInt64[]
	{
		0x0000000000000000ul,
	};

#endregion

	/// The scramble is not part of this build: the data pass through unchanged.
	public static void Encrypt(int seed, ref byte[] data, int start, int len)
	{
	}

	public static void Decrypt(int seed, ref byte[] data, int start, int len)
	{
	}

	private static bool IsLittleEndian
	{
		get
		{
			return true;
		}
	}
	
	/// @brief 本体のファイルを抽出しデータを復号する.
	/// @detail
	/// DataObfuscation#FilePartEncrypt()で暗号化されたデータから本体を抽出して復号する
	/// @param[in,out] data 復号化するデータ.復号化した結果はこの配列に上書きされる
	/// @return 復号化の成否.データが暗号化データでないときはfalse
	public static bool StatChopPartDecrypt(ref byte[] data)
	{
		if (data.Length <= StatSize)
		{
			return false;
		}
		// The seed is the first trailer byte, for example index 1000 of a 1014-byte array.
		byte seed = data[data.Length - StatSize];
		DataObfuscation.Decrypt(seed, ref data, start:0, len:32);
		return true;
	}

	public static DataCacheControler.Stat FilePartEncrypt(string source, string dest, uint hash, uint exlen)
	{
		// Prefixing ./ lets LastIndexOf find a slash even for a bare name, so the name is always
		// the part after the last slash.
		string name = "./"+dest;
		name = name.Substring(name.LastIndexOf("/") + 1);
		int retry = 0;
		byte[] data;
		// A read failing with IOException is tried up to three times, one second apart, and the
		// third failure is rethrown.
		while (true)
		{
			try
			{
				data = File.ReadAllBytes(source);
				break;
			}
			catch (IOException e)
			{
				if (++retry < 3)
				{
					Thread.Sleep(1000);
					continue;
				}
				throw e;
			}
		}
		uint sum;
		{
			CRC32 crc32 = new CRC32();
			crc32.SlurpBlock(data, 0, data.Length);
			// The sum covers the content before Encrypt is applied.
			sum = (uint)crc32.Crc32Result;
		}
		int seed;
		{
			var random = new LanbeTix.XorShift128();
			seed = random.Next() & 0xff;
		}
		Encrypt(seed, ref data, start: 0, len: 32);
		// The first byte holds StatSize as the version, followed by sum, hash and exlen from low
		// byte to high.
		byte[] stat = new byte[]
		{
			(byte)StatSize,
			(byte)sum,
			(byte)(sum >> 8),
			(byte)(sum >> 16),
			(byte)(sum >> 24),
			(byte)hash,
			(byte)(hash >> 8),
			(byte)(hash >> 16),
			(byte)(hash >> 24),
			(byte)exlen,
			(byte)(exlen >> 8),
			(byte)(exlen >> 16),
			(byte)(exlen >> 24),
		};
		Encrypt(seed, ref stat, start: 0, len: 0);
		using (FileStream fs = File.Open(dest, FileMode.Create))
		{
			fs.Write(data, 0, data.Length);
			fs.WriteByte((byte)seed);
			fs.Write(stat, 0, stat.Length);
		}
		// Length counts the written file as content plus trailer, so 1000 content bytes give 1014.
		DataCacheControler.Stat _stat = new DataCacheControler.Stat()
		{
			Name = name,
			Length = (uint)(data.Length + StatSize),
			ExtractLength = exlen,
			Sum = sum,
			Hash = hash,
			Version = StatSize,
			Seed = (byte)seed,
		};
		return _stat;
	}

	public static DataCacheControler.Stat Stat(ref byte[] data, string name = null)
	{
		// data must hold at least StatSize bytes: the seed sits 14 bytes from the end and the
		// block is the last 13 bytes.
		byte seed = data[data.Length - StatSize];
		var block = new byte[StatSize - 1];
		Array.Copy(data, data.Length - block.Length, block, 0, block.Length);
		Decrypt(seed, ref block, start: 0, len: 0);
		int i = 0;
		byte version = block[i++];
		UInt32 sum = 0;
		sum |= block[i++];
		sum |= (uint)block[i++] << 8;
		sum |= (uint)block[i++] << 16;
		sum |= (uint)block[i++] << 24;
		UInt32 hash = 0;
		hash |= block[i++];
		hash |= (uint)block[i++] << 8;
		hash |= (uint)block[i++] << 16;
		hash |= (uint)block[i++] << 24;
		UInt32 exLength = 0;
		exLength |= block[i++];
		exLength |= (uint)block[i++] << 8;
		exLength |= (uint)block[i++] << 16;
		exLength |= (uint)block[i++] << 24;
		DataCacheControler.Stat stat = new DataCacheControler.Stat()
		{
			Name = name,
			Length = (uint)data.Length,
			ExtractLength = exLength,
			Sum = sum,
			Hash = hash,
			Version = version,
			Seed = seed,
		};
		return stat;
	}

	public static DataCacheControler.Stat Stat(string path)
	{
		string name = "./"+path;
		name = name.Substring(name.LastIndexOf("/") + 1);
		FileInfo info = new FileInfo(path);
		if (!info.Exists)
		{
			return null;
		}
		// A file of 14 bytes or fewer has no content before the trailer and gives null.
		if (info.Length <= StatSize)
		{
			return null;
		}
		byte[] data = new byte[StatSize];
		using (FileStream fs = File.Open(path, FileMode.Open, FileAccess.Read))
		{
			int readed = 0;
			do
			{
				// overreadは考慮されない
				fs.Seek(info.Length - StatSize, SeekOrigin.Begin);
				int read = fs.Read(data, readed, data.Length - readed);
				if (read < 0)
				{
					return null;
				}
				readed += read;
			}
			while (readed < data.Length);
		}
		DataCacheControler.Stat stat = Stat(ref data, name);
		if (stat == null)
		{
			return null;
		}
		stat.Length = (uint)info.Length;
		return stat;
	}
}
