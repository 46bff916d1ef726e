using System;
using UnityEngine;

namespace LanbeTix.Gfx
{
	/// <summary>
	/// Plays a Swf animation (named by SwfId) in its rect. Without a player the draw list
	/// shows the animation's name as the image.
	/// </summary>
	public class SwfView : ViewBase
	{
		public string SwfId;

		public SwfView()
			: base()
		{
		}

		public override void Draw()
		{
			if (!IsDrawn() || string.IsNullOrEmpty(SwfId))
			{
				return;
			}
			PostRenderManager.AddView(this, DrawLayer, GetVisibleRect(), null, "swf:" + SwfId, null, m_CurrentColor);
		}

		public override void CopyTo(ViewBase view)
		{
			base.CopyTo(view);
			((SwfView)view).SwfId = SwfId;
		}

		public override ViewBase DeepClone()
		{
			SwfView clone = new SwfView();
			CopyTo(clone);
			return clone;
		}
	}
}
