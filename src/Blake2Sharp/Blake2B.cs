/*
 * Static entry points for BLAKE2b hashing. Create returns a Blake2BHasher built from a config,
 * using a new Blake2BConfig when none is given. Each ComputeHash overload feeds one byte range
 * through a fresh hasher with Update, then Finish. The overloads without a config pass null rather
 * than a new Blake2BConfig.
 */
namespace Blake2Sharp
{
    public static class Blake2B
    {
        public static Hasher Create()
        {
            return Create (new Blake2BConfig ());
        }

        public static Hasher Create (Blake2BConfig config)
        {
            return new Blake2BHasher (config);
        }

        public static byte[] ComputeHash (byte[] data, int start, int count)
        {
            return ComputeHash (data, start, count, null);
        }

        public static byte[] ComputeHash (byte[] data)
        {
            return ComputeHash (data, 0, data.Length, null);
        }

        public static byte[] ComputeHash (byte[] data, Blake2BConfig config)
        {
            return ComputeHash (data, 0, data.Length, config);
        }

        public static byte[] ComputeHash (byte[] data, int start, int count, Blake2BConfig config)
        {
            var hasher = Create (config);
            hasher.Update (data, start, count);
            return hasher.Finish ();
        }
    }
}
