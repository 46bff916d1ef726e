using System;
using System.Collections.Generic;
using UnityEngine;

namespace LanbeTix.Gfx
{
	/// <summary>
	/// A layout whose children (the contents) slide under a fixed frame. The frame (Width x
	/// Height at the view's place, m_DispMtx) masks the contents; the contents' matrix
	/// (m_CurrentMtx) is shifted by minus the scroll position.
	///
	/// Contents added with AddViewInContentsY stack downwards, with AddViewInContentsX sideways;
	/// WrapContent &gt; 1 puts that many per row (or column). A finger that drags more than
	/// InputManager.slideDistance scrolls (Movement turns true), and the scroll goes on by
	/// inertia after the release.
	/// </summary>
	public class ScrollView : AbsoluteLayout
	{
		public static class WRAP_ANIME_MODE
		{
			/// <summary>One item per row.</summary>
			public const int NONE = 0;
			/// <summary>Two items per row, filled left to right.</summary>
			public const int FORWARD = 2;
		}

		protected RectTransform rt = null;
		protected Matrix23 m_DispMtx = new Matrix23(1.0f);
		protected Vector2 m_ScrollPos = Vector2.zero;
		protected bool m_IsTouch = false;
		protected ScrollBar m_ScrollBarV;
		protected ScrollBar m_ScrollBarH;

		public float ContentWidth;
		public float ContentHeight;
		/// <summary>Items per row (vertical stacking) or per column (sideways); 0 or 1: one.</summary>
		public int WrapContent = 0;
		/// <summary>Keeps scrolling and updating while off screen.</summary>
		public bool AlwaysUpdate = false;

		private Vector2 m_LastTouch;
		private Vector2 m_TouchStart;
		private bool m_Dragging = false;
		private Vector2 m_Velocity = Vector2.zero;
		private int m_TouchFrame = -1;
		private const float INERTIA_DECAY = 0.85f;
		private const float INERTIA_STOP = 5.0f;

		public ScrollView()
			: base()
		{
			m_ScrollBarV = new ScrollBar(this);
			m_ScrollBarH = new ScrollBar(this);
			m_ScrollBarH.IsHorizon = true;
		}

		public Matrix23 dispMtx { get { return m_DispMtx; } }
		public ScrollBar ScrollBarV { get { return m_ScrollBarV; } }
		public ScrollBar ScrollBarH { get { return m_ScrollBarH; } }

		public float ScrollPosX
		{
			get { return m_ScrollPos.x; }
			set { m_ScrollPos.x = value; }
		}

		public float ScrollPosY
		{
			get { return m_ScrollPos.y; }
			set { m_ScrollPos.y = value; }
		}

		public Vector2 ContentSize
		{
			get { return new Vector2(ContentWidth, ContentHeight); }
			set
			{
				ContentWidth = value.x;
				ContentHeight = value.y;
			}
		}

		/// <summary>Dragged or still gliding.</summary>
		public bool Movement
		{
			get { return m_Dragging || m_Velocity.x != 0.0f || m_Velocity.y != 0.0f; }
		}

		/// <summary>The contents are longer than the frame and scrolled to their lower end.</summary>
		public bool LimitLower
		{
			get
			{
				if (ContentHeight > Height)
				{
					return m_ScrollPos.y >= ContentHeight - Height - 1.0f;
				}
				if (ContentWidth > Width)
				{
					return m_ScrollPos.x >= ContentWidth - Width - 1.0f;
				}
				return false;
			}
		}

		public override void AddView(ViewBase child)
		{
			base.AddView(child);
			SetViewMask(this, child);
		}

		public void AddViewInContentsX(ViewBase child)
		{
			if (child == null)
			{
				return;
			}
			child.InScrollView = 2;
			AddView(child);
			CalcContentMemberPosition();
		}

		public void AddViewInContentsY(ViewBase child)
		{
			if (child == null)
			{
				return;
			}
			child.InScrollView = 1;
			AddView(child);
			CalcContentMemberPosition();
		}

		public void RemoveViewFromContents(ViewBase child)
		{
			RemoveView(child);
			if (child != null)
			{
				child.InScrollView = 0;
			}
			CalcContentMemberPosition();
			ClampScroll();
		}

		public void StopInertia()
		{
			m_Velocity = Vector2.zero;
			m_Dragging = false;
		}

		/// <summary>
		/// Lays out the stacked contents and sizes the content area. Free children (added with
		/// AddView) only widen the content area to their far edges.
		/// </summary>
		protected virtual void CalcContentMemberPosition()
		{
			int wrap = (WrapContent > 1) ? WrapContent : 1;
			float w = 0.0f;
			float h = 0.0f;
			float lineY = 0.0f;
			float lineH = 0.0f;
			int colV = 0;
			float lineX = 0.0f;
			float lineW = 0.0f;
			int rowH = 0;
			for (int i = 0; i < m_List.Count; i++)
			{
				ViewBase obj = m_List[i];
				if (obj.InScrollView == 1)
				{
					obj.MoveX = colV * (obj.Width + obj.Diff_W);
					obj.MoveY = lineY;
					lineH = Math.Max(lineH, obj.Height + obj.Diff_H);
					w = Math.Max(w, obj.MoveX + obj.X + obj.Width);
					h = Math.Max(h, lineY + obj.Y + obj.Height);
					colV++;
					if (colV >= wrap)
					{
						colV = 0;
						lineY += lineH;
						lineH = 0.0f;
					}
				}
				else if (obj.InScrollView == 2)
				{
					obj.MoveX = lineX;
					obj.MoveY = rowH * (obj.Height + obj.Diff_H);
					lineW = Math.Max(lineW, obj.Width + obj.Diff_W);
					w = Math.Max(w, lineX + obj.X + obj.Width);
					h = Math.Max(h, obj.MoveY + obj.Y + obj.Height);
					rowH++;
					if (rowH >= wrap)
					{
						rowH = 0;
						lineX += lineW;
						lineW = 0.0f;
					}
				}
				else
				{
					w = Math.Max(w, obj.X + obj.MoveX + obj.Width);
					h = Math.Max(h, obj.Y + obj.MoveY + obj.Height);
				}
			}
			ContentWidth = w;
			ContentHeight = h;
		}

		/// <summary>Keeps the scroll inside the contents; gliding stops at an end.</summary>
		private void ClampScroll()
		{
			float maxX = Math.Max(0.0f, ContentWidth - Width);
			float maxY = Math.Max(0.0f, ContentHeight - Height);
			float x = Math.Max(0.0f, Math.Min(maxX, m_ScrollPos.x));
			float y = Math.Max(0.0f, Math.Min(maxY, m_ScrollPos.y));
			if (x != m_ScrollPos.x)
			{
				m_Velocity.x = 0.0f;
			}
			if (y != m_ScrollPos.y)
			{
				m_Velocity.y = 0.0f;
			}
			m_ScrollPos.x = x;
			m_ScrollPos.y = y;
		}

		public override void Update(Matrix23 parentMat, Color parentCol, bool isApplyParentColor)
		{
			if (!enabled)
			{
				return;
			}
			CalcContentMemberPosition();
			if (m_IsTouch && TimeWrapper.frameCount - m_TouchFrame > 1)
			{
				// No touch reached this view since the last frame: the finger is gone.
				m_IsTouch = false;
				m_Dragging = false;
			}
			if (!m_Dragging && (m_Velocity.x != 0.0f || m_Velocity.y != 0.0f))
			{
				float dt = TimeWrapper.deltaTime;
				m_ScrollPos.x += m_Velocity.x * dt;
				m_ScrollPos.y += m_Velocity.y * dt;
				m_Velocity.x *= INERTIA_DECAY;
				m_Velocity.y *= INERTIA_DECAY;
				if (Math.Abs(m_Velocity.x) < INERTIA_STOP && Math.Abs(m_Velocity.y) < INERTIA_STOP)
				{
					m_Velocity = Vector2.zero;
				}
			}
			ClampScroll();

			m_transformData.Pos = new Vector2(X + MoveX + Anim.Offset.x, Y + MoveY + Anim.Offset.y);
			m_transformData.Scale = new Vector2(ScaleX * Anim.Scale.x, ScaleY * Anim.Scale.y);
			m_Mtx.Identity();
			m_Mtx.TransRotScale(m_transformData.Pos - m_ScrollPos, Rot + Anim.Rot, m_transformData.Scale);
			m_CurrentMtx = m_Mtx * parentMat;
			m_DispMtx.Identity();
			m_DispMtx.TransRotScale(m_transformData.Pos, Rot + Anim.Rot, m_transformData.Scale);
			m_DispMtx = m_DispMtx * parentMat;

			for (int i = 0; i < m_List.Count; i++)
			{
				SetViewMask(this, m_List[i]);
			}

			m_GUIRect.x = m_DispMtx._02;
			m_GUIRect.y = m_DispMtx._12;
			m_GUIRect.width = Width;
			m_GUIRect.height = Height;
			UpdateColor(parentCol, isApplyParentColor);
			m_IsInScreen = AlwaysUpdate || IsOutScreenUpdate || PostRenderManager.IsOnScreen(RectOf(m_DispMtx, 0, 0, Width, Height));

			m_ScrollBarV.IsHorizon = false;
			m_ScrollBarV.Height = Height;
			m_ScrollBarV.X = Width - m_ScrollBarV.Width + X + MoveX;
			m_ScrollBarV.Y = Y + MoveY;
			m_ScrollBarV.ContentSize = Height;
			m_ScrollBarV.ValueMin = 0.0f;
			m_ScrollBarV.ValueMax = Math.Max(ContentHeight, Height);
			m_ScrollBarV.Value = m_ScrollPos.y;
			m_ScrollBarV.enabled = ContentHeight > Height;

			m_ScrollBarH.IsHorizon = true;
			m_ScrollBarH.Width = Width;
			m_ScrollBarH.X = X + MoveX;
			m_ScrollBarH.Y = Height - m_ScrollBarH.Height + Y + MoveY;
			m_ScrollBarH.ContentSize = Width;
			m_ScrollBarH.ValueMin = 0.0f;
			m_ScrollBarH.ValueMax = Math.Max(ContentWidth, Width);
			m_ScrollBarH.Value = m_ScrollPos.x;
			m_ScrollBarH.enabled = ContentWidth > Width;

			m_ScrollBarV.Update(parentMat, m_CurrentColor);
			m_ScrollBarH.Update(parentMat, m_CurrentColor);
		}

		public override Rect GetScreenRect()
		{
			return RectOf(m_DispMtx, 0, 0, Width, Height);
		}

		public override bool LayoutHitCheck(float x, float y)
		{
			return RectHas(RectOf(m_DispMtx, 0, 0, Width, Height), x, y);
		}

		public override void Draw()
		{
			if (!IsVisible || !m_IsInScreen)
			{
				return;
			}
			base.Draw();
			m_ScrollBarV.Draw();
			m_ScrollBarH.Draw();
		}

		/// <summary>
		/// Resolves the bar images in the manager's packs (kept by name; nothing to load).
		/// </summary>
		public void SettingTexture(TexUVListManager man)
		{
			m_UVManager = man;
		}

		private TexUVListManager m_UVManager;

		/// <summary>
		/// Drags the contents with the finger and returns the content view under it (null while
		/// dragging, so a drag never presses a button).
		/// </summary>
		public override ViewBase TouchUpdate(TouchInfo info)
		{
			if (info == null || !IsVisible || !IsTouchCheck)
			{
				return null;
			}
			float px = info.renderPosition.x;
			float py = info.renderPosition.y;
			Vector2 p = new Vector2(px, py);
			m_TouchFrame = TimeWrapper.frameCount;
			if (m_IsTouchSimple)
			{
				return (LayoutHitCheck(px, py) && IsInMask(px, py)) ? this : null;
			}
			switch (info.state)
			{
				case TouchState.BEGAN:
					m_IsTouch = LayoutHitCheck(px, py) && IsInMask(px, py);
					m_Dragging = false;
					m_TouchStart = p;
					m_LastTouch = p;
					if (m_IsTouch)
					{
						m_Velocity = Vector2.zero;
					}
					break;
				case TouchState.MOVED:
					if (m_IsTouch)
					{
						float dx = p.x - m_TouchStart.x;
						float dy = p.y - m_TouchStart.y;
						if (!m_Dragging && Math.Sqrt(dx * dx + dy * dy) > InputManager.slideDistance)
						{
							m_Dragging = true;
						}
						if (m_Dragging)
						{
							float mx = (ContentWidth > Width) ? p.x - m_LastTouch.x : 0.0f;
							float my = (ContentHeight > Height) ? p.y - m_LastTouch.y : 0.0f;
							m_ScrollPos.x -= mx;
							m_ScrollPos.y -= my;
							float dt = TimeWrapper.deltaTime;
							if (dt > 0.0f)
							{
								m_Velocity = new Vector2(-mx / dt, -my / dt);
							}
							ClampScroll();
						}
					}
					m_LastTouch = p;
					break;
				case TouchState.ENDED:
					bool wasDragging = m_Dragging;
					m_IsTouch = false;
					m_Dragging = false;
					if (wasDragging)
					{
						return null;
					}
					break;
			}
			if (m_Dragging)
			{
				return null;
			}
			if (!(LayoutHitCheck(px, py) && IsInMask(px, py)))
			{
				return null;
			}
			return TouchChildren(info, px, py);
		}

		public override bool HoldsTouch
		{
			get { return m_IsTouch; }
		}

		public override void UntouchUpdate()
		{
			base.UntouchUpdate();
			m_IsTouch = false;
			m_Dragging = false;
		}

		public override void CopyTo(ViewBase view)
		{
			base.CopyTo(view);
			ScrollView v = (ScrollView)view;
			v.ContentWidth = ContentWidth;
			v.ContentHeight = ContentHeight;
			v.WrapContent = WrapContent;
			v.AlwaysUpdate = AlwaysUpdate;
			v.m_ScrollPos = m_ScrollPos;
			v.m_DispMtx.Copy(m_DispMtx);
			m_ScrollBarV.CopyTo(v.m_ScrollBarV);
			m_ScrollBarH.CopyTo(v.m_ScrollBarH);
			v.m_UVManager = m_UVManager;
		}

		public override ViewBase DeepClone()
		{
			ScrollView clone = new ScrollView();
			CopyTo(clone);
			return clone;
		}
	}
}
