using System;
using UnityEngine;

namespace LanbeTix.Gfx
{
	/// <summary>
	/// Scroll bar of a scroll view: a track (ImageName) and a thumb (BarImageName) whose length
	/// is ContentSize / (ValueMax - ValueMin) of the track and whose place follows Value. X, Y,
	/// Width and Height are in the owner's parent space, like the owner's own X and Y.
	/// </summary>
	public class ScrollBar
	{
		public bool enabled = false;
		public bool IsHorizon = false;
		public float X;
		public float Y;
		public float Width = 8.0f;
		public float Height = 8.0f;
		public float ContentSize;
		public float Value;
		public float ValueMin;
		public float ValueMax;
		public string ImageName;
		public string BarImageName;

		private ViewBase m_Owner;
		private Matrix23 m_ParentMtx = new Matrix23(1.0f);
		private Color m_Color = Color.white;
		private int m_DrawnFrame = -1;

		public ScrollBar(ViewBase owner)
		{
			m_Owner = owner;
		}

		public void Update(Matrix23 parentMat, Color parentCol)
		{
			m_ParentMtx = parentMat;
			m_Color = parentCol;
		}

		/// <summary>Screen rect of the track.</summary>
		public Rect GetTrackRect()
		{
			return ViewBase.RectOf(m_ParentMtx, X, Y, Width, Height);
		}

		/// <summary>Screen rect of the thumb.</summary>
		public Rect GetThumbRect()
		{
			float range = ValueMax - ValueMin;
			float len = IsHorizon ? Width : Height;
			float thumb = (range > 0) ? len * Math.Min(1.0f, ContentSize / range) : len;
			float pos = (range > 0) ? (len) * ((Value - ValueMin) / range) : 0.0f;
			pos = Math.Max(0.0f, Math.Min(len - thumb, pos));
			if (IsHorizon)
			{
				return ViewBase.RectOf(m_ParentMtx, X + pos, Y, thumb, Height);
			}
			return ViewBase.RectOf(m_ParentMtx, X, Y + pos, Width, thumb);
		}

		public void Draw()
		{
			if (!enabled || m_Owner == null || !m_Owner.IsVisible)
			{
				return;
			}
			// Once a frame, however many draw passes ask (a subclass may draw the bars again).
			if (m_DrawnFrame == TimeWrapper.frameCount)
			{
				return;
			}
			m_DrawnFrame = TimeWrapper.frameCount;
			if (!string.IsNullOrEmpty(ImageName))
			{
				PostRenderManager.AddView(m_Owner, m_Owner.DrawLayer, GetTrackRect(), null, ImageName, null, m_Color);
			}
			if (!string.IsNullOrEmpty(BarImageName))
			{
				PostRenderManager.AddView(m_Owner, m_Owner.DrawLayer, GetThumbRect(), null, BarImageName, null, m_Color);
			}
		}

		public void CopyTo(ScrollBar bar)
		{
			bar.enabled = enabled;
			bar.IsHorizon = IsHorizon;
			bar.X = X;
			bar.Y = Y;
			bar.Width = Width;
			bar.Height = Height;
			bar.ContentSize = ContentSize;
			bar.Value = Value;
			bar.ValueMin = ValueMin;
			bar.ValueMax = ValueMax;
			bar.ImageName = ImageName;
			bar.BarImageName = BarImageName;
		}
	}
}
