using System;

namespace LanbeTix.Gfx
{
	/// <summary>
	/// Marks a view that draws nothing of its own (a mask only clips its children).
	/// </summary>
	public interface UnDrawAble
	{
	}
}
