using System;
using UnityEngine;

namespace LanbeTix.Gfx
{
	/// <summary>
	/// A text that scrolls through its rect when it does not fit: sideways (IsXScroll) for one
	/// long line, upwards otherwise, ScrollSpeed layout units a second, starting over after it
	/// has passed.
	/// </summary>
	public class ScrollText : TextView
	{
		public bool IsXScroll = true;
		public float ScrollSpeed = 60.0f;
		private float m_ScrollOffset = 0.0f;

		public ScrollText()
			: base()
		{
		}

		/// <summary>How far the text has scrolled (layout units).</summary>
		public float ScrollOffset
		{
			get { return m_ScrollOffset; }
		}

		public override void UpdateAnimation(float dt)
		{
			base.UpdateAnimation(dt);
			float size = (TextSize > 0) ? TextSize : 20.0f;
			float length;
			float room;
			if (IsXScroll)
			{
				length = TextView.StripTags(Text).Length * size * 0.75f;
				room = Width;
			}
			else
			{
				length = GetTextLineNum() * (size + Spacing);
				room = Height;
			}
			if (length <= room)
			{
				m_ScrollOffset = 0.0f;
				return;
			}
			m_ScrollOffset += ScrollSpeed * dt;
			if (m_ScrollOffset > length)
			{
				m_ScrollOffset = -room;
			}
		}

		public override void CopyTo(ViewBase view)
		{
			base.CopyTo(view);
			ScrollText v = (ScrollText)view;
			v.IsXScroll = IsXScroll;
			v.ScrollSpeed = ScrollSpeed;
		}

		public override ViewBase DeepClone()
		{
			ScrollText clone = new ScrollText();
			CopyTo(clone);
			return clone;
		}
	}
}
