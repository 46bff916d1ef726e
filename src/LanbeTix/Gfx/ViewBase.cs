using System;
using System.Collections.Generic;
using UnityEngine;

namespace LanbeTix.Gfx
{
	/// <summary>
	/// One node of a layout: id and ex-id, place, size, colour, visibility, animation and touch.
	///
	/// Coordinates are layout units ("render space": the screen spans 0..ScreenSize *
	/// PostRenderManager.renderingScale, the base screen sits at PostRenderManager.offset). A view
	/// is placed at (X + MoveX + anim x, Y + MoveY + anim y) in its parent, scaled by ScaleX/Y,
	/// rotated by Rot degrees around that point; its rect starts CenterX/CenterY before that point
	/// and is Width x Height.
	///
	/// Update only computes this view's own matrix and colour; the tree walk that feeds each child
	/// its parent's matrix is AbsoluteLayout.UpdateAllView, so subclasses that replace Update
	/// (MaskView, AutoScrollView) keep their children updated.
	/// </summary>
	public class ViewBase : View
	{
		public enum EAlignH
		{
			left = 0,
			center,
			right,
			fit,
		}

		public enum EAlignV
		{
			top = 0,
			center,
			bottom,
			fit,
		}

		public enum EBlendType
		{
			normal = 0,
			add,
			mul,
			monochrome,
		}

		/// <summary>
		/// Place and scale this view was last updated with, in its parent's space.
		/// </summary>
		public class TransformData
		{
			public Vector2 Pos = Vector2.zero;
			public Vector2 Scale = Vector2.one;
		}

		public string ID;
		public string EXID;
		public string AnimID;
		public string Label;

		public float X;
		public float Y;
		public float Width;
		public float Height;
		public float MoveX;
		public float MoveY;
		public float CenterX;
		public float CenterY;
		public float Rot;
		public float ScaleX = 1.0f;
		public float ScaleY = 1.0f;

		/// <summary>Colour the layout authored.</summary>
		public Color col = Color.white;
		/// <summary>Colour the view shows now, before the parent's colour and the anim alpha.</summary>
		public Color currentCol = Color.white;

		public Color Col
		{
			get { return currentCol; }
			set { currentCol = value; }
		}

		public EAlignH AlignH = EAlignH.left;
		public EAlignV AlignV = EAlignV.top;
		public EBlendType BlendType = EBlendType.normal;

		/// <summary>false: the view and its subtree are neither updated, drawn nor touched.</summary>
		public bool enabled = true;
		/// <summary>false: the view and its subtree are not drawn (still updated).</summary>
		public bool Show = true;
		/// <summary>Drawn even when its rect lies outside the screen.</summary>
		public bool IsOverSizeDraw = false;

		/// <summary>Stacking inside a scroll view: 0 free, 1 stacked vertically, 2 horizontally.</summary>
		public int InScrollView = 0;
		/// <summary>Gaps after this view when stacked in a scroll view.</summary>
		public float Diff_W = 0.0f;
		public float Diff_H = 0.0f;

		public bool UseParentDrawLayer = false;
		private int m_DrawLayer = -1;

		protected AbsoluteLayout m_Parent;
		protected ViewBase m_MaskView;
		protected bool m_IsInScreen = true;

		protected Matrix23 m_Mtx = new Matrix23(1.0f);
		protected Matrix23 m_CurrentMtx = new Matrix23(1.0f);
		protected Rect m_GUIRect = new Rect(0, 0, 0, 0);
		protected Color m_Color = Color.white;
		protected Color m_CurrentColor = Color.white;
		protected TransformData m_transformData = new TransformData();

		/// <summary>The animation states of this view and the one playing.</summary>
		public ViewAnimPlayer Anim = new ViewAnimPlayer();

		public ViewBase()
		{
		}

		public AbsoluteLayout Parent
		{
			get { return m_Parent; }
			set { m_Parent = value; }
		}

		public bool IsInScreen { get { return m_IsInScreen; } }
		public Rect GUIRect { get { return m_GUIRect; } }
		public Color CurrentColor { get { return m_CurrentColor; } }

		public Matrix23 CurrentMtx
		{
			get { return m_CurrentMtx; }
			set { m_CurrentMtx = value; }
		}

		/// <summary>
		/// A view with no layer of its own draws on its parent's layer; a root takes its parent's
		/// layer only when UseParentDrawLayer is set (a panel connected into another panel).
		/// </summary>
		public virtual int DrawLayer
		{
			get
			{
				if (m_Parent != null && (m_DrawLayer < 0 || UseParentDrawLayer))
				{
					return m_Parent.DrawLayer;
				}
				return (m_DrawLayer < 0) ? (int)PostRenderManager.emGuiLayer.DEFAULT : m_DrawLayer;
			}
			set { m_DrawLayer = value; }
		}

		public virtual void SetDrawLayer(int layer)
		{
			m_DrawLayer = layer;
		}

		/// <summary>The mask (scroll view or mask view) that clips this view, or null.</summary>
		public ViewBase MaskView
		{
			get { return m_MaskView; }
			set { m_MaskView = value; }
		}

		/// <summary>
		/// Shown now: enabled, Show set and not hidden by its animation.
		/// </summary>
		public bool IsVisible
		{
			get { return enabled && Show && Anim.Show != "0"; }
		}

		public virtual void Update(Matrix23 parentMat, Color parentCol, bool isApplyParentColor)
		{
			if (!enabled)
			{
				return;
			}
			UpdateTransform(parentMat);
			UpdateColor(parentCol, isApplyParentColor);
			m_GUIRect.x = m_CurrentMtx._02;
			m_GUIRect.y = m_CurrentMtx._12;
			m_GUIRect.width = Width;
			m_GUIRect.height = Height;
			m_IsInScreen = IsOutScreenUpdate || IsOverSizeDraw || PostRenderManager.IsOnScreen(GetScreenRect());
		}

		protected void UpdateTransform(Matrix23 parentMat)
		{
			m_transformData.Pos = new Vector2(X + MoveX + Anim.Offset.x, Y + MoveY + Anim.Offset.y);
			m_transformData.Scale = new Vector2(ScaleX * Anim.Scale.x, ScaleY * Anim.Scale.y);
			m_Mtx.Identity();
			m_Mtx.TransRotScale(m_transformData.Pos, Rot + Anim.Rot, m_transformData.Scale);
			m_CurrentMtx = m_Mtx * parentMat;
		}

		protected void UpdateColor(Color parentCol, bool isApplyParentColor)
		{
			m_Color = Col;
			m_CurrentColor = m_Color;
			m_CurrentColor.a *= Anim.Alpha * parentCol.a;
			if (isApplyParentColor)
			{
				m_CurrentColor.r *= parentCol.r;
				m_CurrentColor.g *= parentCol.g;
				m_CurrentColor.b *= parentCol.b;
			}
		}

		/// <summary>
		/// Axis-aligned rect of this view on the screen (render space) from its last update.
		/// </summary>
		public virtual Rect GetScreenRect()
		{
			return RectOf(m_CurrentMtx, -CenterX, -CenterY, Width, Height);
		}

		/// <summary>
		/// Rect covered by the local rect (lx, ly, w, h) under m; a negative scale flips it, so
		/// the corners are ordered again.
		/// </summary>
		public static Rect RectOf(Matrix23 m, float lx, float ly, float w, float h)
		{
			float x0 = m._00 * lx + m._02;
			float y0 = m._11 * ly + m._12;
			float x1 = m._00 * (lx + w) + m._02;
			float y1 = m._11 * (ly + h) + m._12;
			return MakeRect(x0, y0, x1, y1);
		}

		/// <summary>Rect between two corners given in any order.</summary>
		public static Rect MakeRect(float x0, float y0, float x1, float y1)
		{
			float l = Math.Min(x0, x1);
			float t = Math.Min(y0, y1);
			return new Rect(l, t, Math.Max(x0, x1) - l, Math.Max(y0, y1) - t);
		}

		/// <summary>Point inside r; edges count.</summary>
		public static bool RectHas(Rect r, float x, float y)
		{
			return r.x <= x && x <= r.x + r.width && r.y <= y && y <= r.y + r.height;
		}

		/// <summary>
		/// Screen rect a mask clips its children to: the fixed frame of a scroll or mask view,
		/// the rect of any other view.
		/// </summary>
		public static Rect FrameRectOf(ViewBase mask)
		{
			MaskView mv = mask as MaskView;
			if (mv != null)
			{
				return RectOf(mv.dispMtx, 0, 0, mv.Width, mv.Height);
			}
			ScrollView sv = mask as ScrollView;
			if (sv != null)
			{
				return RectOf(sv.dispMtx, 0, 0, sv.Width, sv.Height);
			}
			return mask.GetScreenRect();
		}

		/// <summary>
		/// Point (render space) inside every mask around this view; true without a mask.
		/// </summary>
		public bool IsInMask(float x, float y)
		{
			ViewBase m = m_MaskView;
			int guard = 0;
			while (m != null && guard < 64)
			{
				if (!RectHas(FrameRectOf(m), x, y))
				{
					return false;
				}
				m = m.m_MaskView;
				guard++;
			}
			return true;
		}

		/// <summary>
		/// Rect (render space) that stays visible after every mask around this view; empty when
		/// a mask hides it completely.
		/// </summary>
		public Rect GetVisibleRect()
		{
			Rect r = GetScreenRect();
			ViewBase m = m_MaskView;
			int guard = 0;
			while (m != null && guard < 64)
			{
				Rect f = FrameRectOf(m);
				float x0 = Math.Max(r.x, f.x);
				float y0 = Math.Max(r.y, f.y);
				float x1 = Math.Min(r.x + r.width, f.x + f.width);
				float y1 = Math.Min(r.y + r.height, f.y + f.height);
				if (x1 < x0 || y1 < y0)
				{
					return new Rect(r.x, r.y, 0, 0);
				}
				r = new Rect(x0, y0, x1 - x0, y1 - y0);
				m = m.m_MaskView;
				guard++;
			}
			return r;
		}

		/// <summary>
		/// Point (render space) inside this view's rect; edges count as hits.
		/// </summary>
		public virtual bool LayoutHitCheck(float x, float y)
		{
			return RectHas(GetScreenRect(), x, y);
		}

		/// <summary>
		/// Touch target test: visible, inside its rect and inside every mask around it.
		/// </summary>
		public virtual bool IsHitPoint(float x, float y)
		{
			return IsVisible && LayoutHitCheck(x, y) && IsInMask(x, y);
		}

		/// <summary>
		/// Adds what this view shows to this frame's draw list. Plain views show nothing.
		/// </summary>
		public virtual void Draw()
		{
		}

		/// <summary>
		/// Immediate-mode pass (OnGUI). Plain views have none.
		/// </summary>
		public virtual void GUIDraw()
		{
		}

		public virtual void StartGameObject()
		{
		}

		public virtual void RemoveGameObject()
		{
		}

		public virtual void SetActiveGameObject(bool flag)
		{
		}

		/// <summary>Advances this view's animation by dt seconds.</summary>
		public virtual void UpdateAnimation(float dt)
		{
			Anim.Update(dt * Layout.FrameRate);
		}

		public virtual bool IsAnimation()
		{
			return Anim.IsPlaying;
		}

		/// <summary>
		/// Whether a draw of this view is wanted now: visible, with some alpha, on screen and not
		/// completely masked.
		/// </summary>
		protected bool IsDrawn()
		{
			if (!IsVisible || !m_IsInScreen || m_CurrentColor.a <= 0.0f)
			{
				return false;
			}
			Rect r = GetVisibleRect();
			return (r.width > 0 || Width == 0) && (r.height > 0 || Height == 0);
		}

		public virtual void CopyTo(ViewBase view)
		{
			view.ID = ID;
			view.EXID = EXID;
			view.AnimID = AnimID;
			view.Label = Label;
			view.X = X;
			view.Y = Y;
			view.Width = Width;
			view.Height = Height;
			view.MoveX = MoveX;
			view.MoveY = MoveY;
			view.CenterX = CenterX;
			view.CenterY = CenterY;
			view.Rot = Rot;
			view.ScaleX = ScaleX;
			view.ScaleY = ScaleY;
			view.col = col;
			view.currentCol = currentCol;
			view.AlignH = AlignH;
			view.AlignV = AlignV;
			view.BlendType = BlendType;
			view.enabled = enabled;
			view.Show = Show;
			view.IsOverSizeDraw = IsOverSizeDraw;
			view.IsOutScreenUpdate = IsOutScreenUpdate;
			view.InScrollView = InScrollView;
			view.Diff_W = Diff_W;
			view.Diff_H = Diff_H;
			view.UseParentDrawLayer = UseParentDrawLayer;
			view.m_DrawLayer = m_DrawLayer;
			view.m_CurrentColor = m_CurrentColor;
			view.m_Color = m_Color;
			view.m_GUIRect = m_GUIRect;
			view.m_IsInScreen = m_IsInScreen;
			view.m_CurrentMtx.Copy(m_CurrentMtx);
			view.m_Mtx.Copy(m_Mtx);
			view.m_transformData.Pos = m_transformData.Pos;
			view.m_transformData.Scale = m_transformData.Scale;
			Anim.CopyTo(view.Anim);
		}

		public virtual ViewBase DeepClone()
		{
			ViewBase clone = new ViewBase();
			CopyTo(clone);
			return clone;
		}

		/// <summary>
		/// Parses "#RRGGBB", "#RRGGBBAA", "r,g,b[,a]" (0..255 each) or "r,g,b[,a]" in 0..1 floats
		/// (any value with a dot); sets both the authored and the current colour.
		/// </summary>
		public void SetColorFromString(string str)
		{
			Color c;
			if (LayoutXml.TryParseColor(str, out c))
			{
				col = c;
				currentCol = c;
			}
		}

		public override string ToString()
		{
			return GetType().Name + "(id=" + ID + " exid=" + EXID + ")";
		}
	}
}
