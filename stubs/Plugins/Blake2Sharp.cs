// Stand-in for the part of the Blake2Sharp library (BLAKE2b) that src/Blake2Sharp/Blake2B.cs
// calls but the sources do not carry: Blake2BConfig, Hasher and Blake2BHasher, written over the
// Konscious.Security.Cryptography.Blake2 package (unkeyed BLAKE2b, digest of 1 to 64 bytes).
using System;
using Konscious.Security.Cryptography;

namespace Blake2Sharp
{
	public sealed class Blake2BConfig
	{
		/// <summary>Digest length in bytes, 1 to 64 (default 64).</summary>
		public int OutputSizeInBytes { get; set; }

		public Blake2BConfig()
		{
			OutputSizeInBytes = 64;
		}
	}

	public abstract class Hasher
	{
		public abstract void Init();
		public abstract void Update(byte[] data, int start, int count);
		public abstract byte[] Finish();

		public void Update(byte[] data)
		{
			Update(data, 0, data.Length);
		}
	}

	/// <summary>Incremental BLAKE2b. A null config means the default (64-byte digest).</summary>
	public sealed class Blake2BHasher : Hasher
	{
		private readonly int mOutputSize;
		private HMACBlake2B mCore;

		public Blake2BHasher(Blake2BConfig config)
		{
			mOutputSize = config == null ? 64 : config.OutputSizeInBytes;
			if (mOutputSize < 1 || mOutputSize > 64) {
				throw new ArgumentOutOfRangeException("config", "OutputSizeInBytes must be 1 to 64");
			}
			Init();
		}

		public override void Init()
		{
			mCore = new HMACBlake2B(mOutputSize * 8);
			mCore.Initialize();
		}

		public override void Update(byte[] data, int start, int count)
		{
			mCore.TransformBlock(data, start, count, null, 0);
		}

		/// <summary>Returns the digest; the hasher starts over afterwards.</summary>
		public override byte[] Finish()
		{
			mCore.TransformFinalBlock(new byte[0], 0, 0);
			byte[] hash = mCore.Hash;
			mCore.Dispose();
			Init();
			return hash;
		}
	}
}
