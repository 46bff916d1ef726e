/*
 * Checks that Blake2Sharp, set to a 16-byte output, gives the known 128-bit BLAKE2b digest of the
 * ASCII bytes of "abc".
 */
using System.Text;
using Blake2Sharp;
using Xunit;

namespace LandeLor.Tests
{
	/// <summary>
	/// The 16-byte BLAKE2b that signs every request.
	/// </summary>
	public class Blake2BTests
	{
		[Fact]
		public void SixteenByteDigestMatchesBlake2b128()
		{
			var config = new Blake2BConfig();
			config.OutputSizeInBytes = 16;
			var hash = Blake2B.ComputeHash(Encoding.ASCII.GetBytes("abc"), config);
			Assert.Equal("cf4ab791c62b8d2b2109c90275287816", System.Convert.ToHexString(hash).ToLowerInvariant());
		}
	}
}
