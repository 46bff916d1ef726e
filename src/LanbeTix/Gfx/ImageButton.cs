using System;
using UnityEngine;

namespace LanbeTix.Gfx
{
	/// <summary>
	/// Image with a pressed look. The pressed state shows the part "&lt;ImageName&gt;_on" when the
	/// pack has one, else the same part.
	/// </summary>
	public class ImageButton : ImageView
	{
		public enum State
		{
			untouch = 0,
			touch,
		}

		private State m_State = State.untouch;

		public ImageButton()
			: base()
		{
		}

		public State CurrentState
		{
			get { return m_State; }
		}

		public void SetState(State state)
		{
			m_State = state;
		}

		public override void Draw()
		{
			if (m_State == State.touch && Anim.Image == null && !string.IsNullOrEmpty(ImageName))
			{
				string baseName = ImageName;
				TexUVList list = m_UVList;
				TexUVData data = m_UVData;
				if (list != null && list.GetUVData(baseName + "_on") != null)
				{
					ImageName = baseName + "_on";
					m_UVData = list.GetUVData(ImageName);
				}
				base.Draw();
				ImageName = baseName;
				m_UVData = data;
				return;
			}
			base.Draw();
		}

		public override void CopyTo(ViewBase view)
		{
			base.CopyTo(view);
			((ImageButton)view).m_State = m_State;
		}

		public override ViewBase DeepClone()
		{
			ImageButton clone = new ImageButton();
			CopyTo(clone);
			return clone;
		}
	}
}
