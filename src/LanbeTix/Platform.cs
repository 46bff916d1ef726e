namespace LanbeTix {
	/// <summary>
	/// Static access to the running platform's services. The implementation is chosen at build
	/// time (Android, otherwise the plain web player one) and initialised on first use.
	/// </summary>
	public static class Platform {
		private static PlatformImpl mImpl;

		private static PlatformImpl Impl {
			get {
				if (mImpl == null) {
#if UNITY_ANDROID
					mImpl = new PlatformAndroid();
#else
					mImpl = new PlatformWebPlayer();
#endif
					mImpl.Initialize();
				}
				return mImpl;
			}
		}

		/// <summary>
		/// "android", "webplayer", ...
		/// </summary>
		public static string name {
			get { return Impl.name; }
		}

		public static string GetDeviceName() {
			return Impl.GetDeviceName();
		}

		public static string GetOsVersion() {
			return Impl.GetOsVersion();
		}

		public static string GetGcmRegisterId() {
			return Impl.GetGcmRegisterId();
		}
	}
}
