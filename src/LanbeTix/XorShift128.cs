using System;

namespace LanbeTix {
	/// <summary>
	/// Marsaglia's xorshift128 generator (period 2^128 - 1). Not for security use.
	/// </summary>
	public class XorShift128 {
		private uint x = 123456789;
		private uint y = 362436069;
		private uint z = 521288629;
		private uint w = 88675123;

		/// <summary>
		/// Seeded from the clock, so two generators made at different times give different
		/// sequences.
		/// </summary>
		public XorShift128() {
			long ticks = DateTime.Now.Ticks;
			w ^= (uint)ticks;
			z ^= (uint)(ticks >> 32);
			// The state must not be all zero; x alone keeps it from being so.
			for (int i = 0; i < 16; ++i) {
				Next();
			}
		}

		/// <summary>
		/// The next 32 random bits.
		/// </summary>
		public int Next() {
			uint t = x ^ (x << 11);
			x = y;
			y = z;
			z = w;
			w = (w ^ (w >> 19)) ^ (t ^ (t >> 8));
			return unchecked((int)w);
		}
	}
}
