using System;

namespace LanbeTix.Gfx
{
	/// <summary>
	/// Constants shared by the draw side and the touch side.
	/// </summary>
	public static class DrawManager
	{
		/// <summary>
		/// Which touch (InputManager.GetTouchInfo index) each touch layer reads.
		/// </summary>
		public static class touchLayerLayer
		{
			/// <summary>The GUI edge reads the first touch.</summary>
			public const int GUI_EDGE = 0;
		}
	}
}
