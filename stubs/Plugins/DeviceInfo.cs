// Stand-in for the native device-info plugin (NativePlugin.DeviceInfo): fixed answers of a plain
// portrait phone, as the game's 750-pixel-wide base screen expects.
using UnityEngine;

namespace NativePlugin
{
	public static class DeviceInfo
	{
		/// <summary>Status bar height in base-screen pixels (a 20-point bar at 2x).</summary>
		public const float StatusBarHeight = 40f;
		public const float StatusBarWidth = 750f;

		/// <summary>Place and size of the system status bar, top left at 0,0.</summary>
		public static Rect GetStatusBarSize()
		{
			return new Rect(0f, 0f, StatusBarWidth, StatusBarHeight);
		}
	}
}
