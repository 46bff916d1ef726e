using UnityEngine;

namespace LandeLor.Core
{
	/// <summary>
	/// Helpers for the debug IMGUI screens.
	/// </summary>
	public static class GUIUtil
	{
		/// <summary>
		/// A rectangle given in percent of the screen: (10, 20, 50, 5) on a 1080x1920 screen is
		/// x 108, y 384, 540 wide and 96 high.
		/// </summary>
		public static Rect PercentageRect(float x, float y, float width, float height)
		{
			float w = Screen.width / 100.0f;
			float h = Screen.height / 100.0f;
			return new Rect(x * w, y * h, width * w, height * h);
		}
	}
}
