using UnityEngine;

namespace LanbeTix {
	/// <summary>
	/// Immediate-mode GUI whose rectangles are given in base screen units and scaled to the real
	/// screen (see SystemManager).
	/// </summary>
	public static class ScaleGUI {
		private static Rect Scale(Rect r) {
			Vector2 s = SystemManager.AdjustScale;
			return new Rect(r.x * s.x, r.y * s.y, r.width * s.x, r.height * s.y);
		}

		public static bool Button(Rect position, string text) {
			return GUI.Button(Scale(position), text);
		}

		public static bool RepeatButton(Rect position, string text) {
			return GUI.RepeatButton(Scale(position), text);
		}

		public static void Label(Rect position, string text) {
			GUI.Label(Scale(position), text);
		}

		public static void Box(Rect position, string text) {
			GUI.Box(Scale(position), text);
		}

		/// <summary>
		/// The scroll position stays in screen pixels, as GUI keeps it.
		/// </summary>
		public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect) {
			return GUI.BeginScrollView(Scale(position), scrollPosition, Scale(viewRect));
		}

		public static void EndScrollView() {
			GUI.EndScrollView();
		}
	}
}
