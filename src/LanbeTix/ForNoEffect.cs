using System.Diagnostics;

namespace LanbeTix {
	public static class ForNoEffect {
		public delegate void CallBack();

		/// <summary>
		/// Same call pattern as For.Debug, but cb is never invoked, even with LANBETIX_DEBUG
		/// defined.
		/// </summary>
		[Conditional("LANBETIX_DEBUG")]
		public static void Debug(CallBack cb) {
		}
	}
}
