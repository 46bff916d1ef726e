/*
 * Clips its child views to a rectangle on a Unity canvas by keeping a mask GameObject, loaded from
 * the Layout/ScrollMask resource, in step with the view's own transform. StartGameObject must run
 * first: it creates the mask inactive under the canvas for the view's draw layer and keeps its
 * RectTransform. Update then moves and resizes that RectTransform each frame from the display
 * matrix. Children receive the mask through SetViewMask when added or inserted and again on each
 * Update, and LayoutHitCheck tests points against the same transformed rectangle.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace LanbeTix.Gfx
{
	public class MaskView : AbsoluteLayout
		, UnDrawAble
	{
		private bool isUpdateMask = false;
		protected GameObject prefab1 = null;
		protected GameObject obj = null;
		protected RectTransform rt = null;
		protected Canvas canv;

		/// <summary>
		/// Full transform to screen space, rebuilt in Update from this view's position, rotation
		/// and scale multiplied by the parent matrix; LayoutHitCheck and CopyTo read it too.
		/// </summary>
		protected Matrix23 m_DispMtx = new Matrix23(0);
		public Matrix23 dispMtx { get { return m_DispMtx; } }

		/// <summary>
		/// Scratch values refilled on each Update before being written to the mask's RectTransform.
		/// </summary>
		private Rect renRect = new Rect();
		private Vector2 anchorPos = new Vector2();

		public MaskView()
			: base()
		{
		}

		public override void AddView(ViewBase child)
		{
			base.AddView(child);
			SetViewMask(this, child);
			// View上に置いてあるから、Pos=(0,0)は本当のLeft,Topではなく、マスクの縦横サイズの半分になる
			child.MoveX = (0.5f * Width);
			child.MoveY = (0.5f * Height);
		}

		public void RemoveViewFromContents(ViewBase child)
		{
			RemoveView(child);
			// Besides detaching the child from the list, its GameObjects are deactivated so it
			// stops showing.
			child.SetActiveGameObject(false);
		}

		public override void InsertView(int index, ViewBase child)
		{
			base.InsertView(index, child);
			SetViewMask(this, child);
		}

		public override void Update(Matrix23 parentMat, Color parentCol, bool isApplyParentColor)
		{
			if (enabled)
			{
				m_Mtx.Identity();
				m_Mtx.TransRotScale(m_transformData.Pos, this.Rot, m_transformData.Scale);
				m_CurrentMtx = m_Mtx * parentMat;

				// Built the same way as m_Mtx; m_CurrentMtx feeds the GUI rect, while m_DispMtx
				// drives the mask rectangle and the hit test.
				m_DispMtx.Identity();
				m_DispMtx.TransRotScale(m_transformData.Pos, this.Rot, m_transformData.Scale);
				m_DispMtx = m_DispMtx * parentMat;
				// 子供はフル座標で計算
				for (int i = 0; i < m_List.Count; i++)
				{
					ViewBase v = m_List[i];
					// Children are not updated here; only their link to this mask is refreshed
					// each frame.
					SetViewMask(this, v);
				}
				m_GUIRect.x = m_CurrentMtx._02;
				m_GUIRect.y = m_CurrentMtx._12;
				m_GUIRect.width = Width;
				m_GUIRect.height = Height;

				m_CurrentColor = m_Color = Col;
				// Only alpha is inherited from the parent; RGB stays this view's own colour, and
				// isApplyParentColor is not consulted.
				m_CurrentColor.a = m_CurrentColor.a * parentCol.a;

				// rt stays null until StartGameObject has run, so the mask is not positioned
				// before then.
				if (rt != null)
				{
					PostRenderManager.MakeScreenRect(m_DispMtx._02, m_DispMtx._12, Width * m_DispMtx._00, Height * m_DispMtx._11, ref renRect);
					// The y is negated for anchoredPosition, so a larger layout y moves the mask
					// further down the canvas.
					anchorPos.Set(renRect.x, -1f * renRect.y);
					rt.anchoredPosition = anchorPos;
					rt.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, renRect.width);
					rt.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, renRect.height);
				}
			}
		}
		public override void Draw()
		{
			if (enabled && m_IsInScreen)
			{
				base.Draw();
			}
		}

		public override void GUIDraw()
		{
		}

		public override bool LayoutHitCheck(float x, float y)
		{
			bool res = false;
			float sx = m_DispMtx._02;
			float sy = m_DispMtx._12;
			float ex = sx + Width * m_DispMtx._00;
			float ey = sy + Height * m_DispMtx._11;
			// A negative scale puts the end before the start, so edges are swapped. For example,
			// sx=100, Width=50 and _00=-1 give ex=50, and the tested range becomes 50 to 100,
			// inclusive at both ends.
			if (sx > ex)
			{
				float t = ex;
				ex = sx;
				sx = t;
			}
			if (sy > ey)
			{
				float t = ey;
				ey = sy;
				sy = t;
			}
			if (sx <= x && ex >= x && sy <= y && ey >= y)
			{
				res = true;
			}
			
			return res;
		}

		public override void CopyTo(ViewBase view)
		{
			base.CopyTo(view);
			MaskView v = (MaskView)(view);
			// Beyond the base state only the display matrix is copied; the clone has no mask
			// object until StartGameObject runs on it.
			v.dispMtx.Copy(m_DispMtx);
		}
		public override ViewBase DeepClone()
		{
			MaskView clone = new MaskView();
			this.CopyTo(clone);
			return clone;
		}

		public GameObject GetMask()
		{
			return obj;
		}

		public override void StartGameObject()
		{
			if (prefab1 == null)
			{
				// The loaded prefab stays in the field, so later calls on this instance skip
				// Resources.Load.
				prefab1 = (GameObject)Resources.Load("Layout/ScrollMask");
			}
			obj = GameObject.Instantiate(prefab1) as GameObject;
			// 非アクティブ状態で生成
			obj.SetActive(false);

			//canvasにたいしてMaskを設定
			canv = PostRenderManager.GetCanvas(this.DrawLayer);
			if (Parent.IsInScreen)
			{
			}
			// Passing false keeps the prefab's local layout relative to the canvas instead of
			// preserving its world position.
			obj.transform.SetParent(canv.transform, false);
			rt = obj.GetComponent<Image>().GetComponent<RectTransform>();
		}
		public override void RemoveGameObject()
		{
			if (obj != null)
			{
				GameObject.Destroy(obj);
				// Clearing obj makes GetMask return null and AddChildGameObject do nothing after
				// the mask is destroyed.
				obj = null;
			}
		}
		public override void SetActiveGameObject(bool flag)
		{
			if (obj != null)
			{
				obj.SetActive(flag);
			}
			base.SetActiveGameObject(flag);
		}

		public void AddChildGameObject(GameObject child)
		{
			if (obj != null && child != null)
			{
				// Does nothing until StartGameObject has created the mask; false keeps the child's
				// local layout under it.
				child.transform.SetParent(obj.transform, false);
			}
		}
	}
}
