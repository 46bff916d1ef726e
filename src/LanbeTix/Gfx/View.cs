using System;

namespace LanbeTix.Gfx
{
	/// <summary>
	/// Root of every on-screen element. Holds only what any element answers, whatever it draws;
	/// ViewBase adds the place, colour, animation and touch of a layout node.
	/// </summary>
	public abstract class View
	{
		/// <summary>
		/// When set, the element keeps updating and drawing while its rect lies outside the
		/// screen. Off by default: an element outside the screen is left out of the draw list.
		/// </summary>
		public bool IsOutScreenUpdate = false;
	}
}
