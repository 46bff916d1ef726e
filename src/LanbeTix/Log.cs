using UnityEngine;

namespace LanbeTix {
	/// <summary>
	/// Framework log. Errors go to the engine's error log.
	/// </summary>
	public static class Log {
		public static void Error(string message) {
			Debug.LogError(message);
		}
	}
}
