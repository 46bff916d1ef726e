using System.Diagnostics;

namespace LanbeTix {
	public static class For {
		public delegate void CallBack();

		/// <summary>
		/// When LANBETIX_DEBUG is undefined, the call and its delegate argument are dropped, so cb
		/// never runs.
		/// </summary>
		[Conditional("LANBETIX_DEBUG")]
		public static void Debug(CallBack cb) {
			cb();
		}
	}
}
