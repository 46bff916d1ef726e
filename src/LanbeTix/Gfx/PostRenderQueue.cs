using System;

namespace LanbeTix.Gfx
{
	/// <summary>
	/// Pass a draw belongs to within its layer.
	/// </summary>
	public enum PostRenderQueue
	{
		/// <summary>Sprites and images.</summary>
		SpriteDraw = 0,
		/// <summary>Texts.</summary>
		TextDraw,
		/// <summary>Elements drawing themselves.</summary>
		UserDraw,
	}
}
