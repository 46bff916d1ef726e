using System;

namespace LanbeTix.Gfx
{
	/// <summary>
	/// One slice (named part) of a Swf animation, as SwfBase hands it out and takes it back.
	/// </summary>
	public class SwfSliceData
	{
		public string Name;
	}
}
