using System.Collections.Generic;

namespace LanbeTix {
	/// <summary>
	/// Named log groups a module registers, so debug output can be filtered by group.
	/// </summary>
	public static class DebugLog {
		private static HashSet<string> mGroups = new HashSet<string>();

		/// <summary>
		/// Registering the same group twice keeps one entry.
		/// </summary>
		public static void AddGroup(string group) {
			if (group != null) {
				mGroups.Add(group);
			}
		}
	}
}
