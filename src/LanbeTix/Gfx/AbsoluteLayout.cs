using System;
using System.Collections.Generic;
using UnityEngine;

namespace LanbeTix.Gfx
{
	/// <summary>
	/// A view holding child views at absolute places relative to its own. Children draw in list
	/// order (later ones on top) and are touched in reverse order (the topmost first).
	///
	/// Two child lists: m_List holds every child (drawn, updated, touched), m_XmlList only the
	/// children the layout file created. Look-ups by id search the file's children only, so a
	/// panel connected into this layout (AddView of another layout's Root) keeps its own ids.
	/// </summary>
	public class AbsoluteLayout : ViewBase
	{
		protected List<ViewBase> m_List = new List<ViewBase>();
		protected List<ViewBase> m_XmlList = new List<ViewBase>();

		/// <summary>Origin of the children inside this layout.</summary>
		public float BaseX;
		public float BaseY;
		/// <summary>Children take this layout's colour (rgb) on top of its alpha.</summary>
		public bool IsApplyColor = false;
		/// <summary>Kept alive by its panel while set (the panel skips its Delete).</summary>
		public bool InhibiteDelete = false;

		/// <summary>Shown only between a panel's In and Off (layout attribute inlayout="1").</summary>
		public bool IsInLayout = false;
		/// <summary>State this layout loops on its own from In on (layout attribute animelayout).</summary>
		public string AnimeLayoutState = null;

		protected bool m_IsTouchCheck = true;
		/// <summary>Only this layout's own rect is tested; children are never asked.</summary>
		protected bool m_IsTouchSimple = false;

		public AbsoluteLayout()
			: base()
		{
		}

		public ViewBase this[int index]
		{
			get { return m_List[index]; }
		}

		public int viewCount
		{
			get { return m_List.Count; }
		}

		public int GetChildNum()
		{
			return m_List.Count;
		}

		public bool IsTouchSimple
		{
			get { return m_IsTouchSimple; }
			set { m_IsTouchSimple = value; }
		}

		/// <summary>
		/// Touch is checked when this layout and every layout above it allow it.
		/// </summary>
		public bool IsTouchCheck
		{
			get
			{
				if (!m_IsTouchCheck)
				{
					return false;
				}
				return (m_Parent == null) ? true : m_Parent.IsTouchCheck;
			}
		}

		public void EnableTouchCheck(bool flag)
		{
			m_IsTouchCheck = flag;
		}

		public bool GetSettingIsTouchCheck()
		{
			return m_IsTouchCheck;
		}

		public virtual void AddView(ViewBase child)
		{
			if (child == null)
			{
				return;
			}
			if (child.Parent != null && child.Parent != this)
			{
				child.Parent.RemoveView(child);
			}
			m_List.Remove(child);
			m_List.Add(child);
			child.Parent = this;
		}

		public virtual void InsertView(int index, ViewBase child)
		{
			if (child == null)
			{
				return;
			}
			if (child.Parent != null && child.Parent != this)
			{
				child.Parent.RemoveView(child);
			}
			m_List.Remove(child);
			if (index < 0)
			{
				index = 0;
			}
			if (index > m_List.Count)
			{
				index = m_List.Count;
			}
			m_List.Insert(index, child);
			child.Parent = this;
		}

		public void RemoveView(ViewBase child)
		{
			if (child == null)
			{
				return;
			}
			if (m_List.Remove(child))
			{
				child.Parent = null;
			}
			m_XmlList.Remove(child);
			if (child.MaskView == this)
			{
				SetViewMask(null, child);
			}
		}

		/// <summary>
		/// Puts view in the place of old (same index, same stacking and mask), e.g. when a
		/// connected panel's tree is rebuilt after its file has loaded.
		/// </summary>
		public void ReplaceView(ViewBase old, ViewBase view)
		{
			int idx = m_List.IndexOf(old);
			if (idx < 0 || view == null)
			{
				AddView(view);
				return;
			}
			if (view.Parent != null && view.Parent != this)
			{
				view.Parent.RemoveView(view);
			}
			m_List.Remove(view);
			idx = m_List.IndexOf(old);
			m_List[idx] = view;
			int xi = m_XmlList.IndexOf(old);
			if (xi >= 0)
			{
				m_XmlList[xi] = view;
			}
			view.Parent = this;
			old.Parent = null;
			view.InScrollView = old.InScrollView;
			view.Diff_W = old.Diff_W;
			view.Diff_H = old.Diff_H;
			SetViewMask(old.MaskView, view);
		}

		/// <summary>
		/// Registers a child the layout file created (AddView must have run too).
		/// </summary>
		public void AddXmlChildView(ViewBase child)
		{
			if (child != null && !m_XmlList.Contains(child))
			{
				m_XmlList.Add(child);
			}
		}

		/// <summary>
		/// Sets the clipping mask of a child and of everything under it, down to the next mask
		/// (a scroll or mask view sets its own children's mask).
		/// </summary>
		public void SetViewMask(ViewBase mask, ViewBase child)
		{
			if (child == null)
			{
				return;
			}
			child.MaskView = mask;
			AbsoluteLayout al = child as AbsoluteLayout;
			if (al != null && !(al is ScrollView) && !(al is MaskView))
			{
				for (int i = 0; i < al.m_List.Count; i++)
				{
					SetViewMask(mask, al.m_List[i]);
				}
			}
		}

		public ViewBase FindViewById(string id)
		{
			if (id == null)
			{
				return null;
			}
			for (int i = 0; i < m_XmlList.Count; i++)
			{
				ViewBase v = m_XmlList[i];
				if (v.ID == id)
				{
					return v;
				}
			}
			for (int i = 0; i < m_XmlList.Count; i++)
			{
				AbsoluteLayout al = m_XmlList[i] as AbsoluteLayout;
				if (al != null)
				{
					ViewBase v = al.FindViewById(id);
					if (v != null)
					{
						return v;
					}
				}
			}
			return null;
		}

		public ViewBase FindViewByExId(string exid)
		{
			if (exid == null)
			{
				return null;
			}
			for (int i = 0; i < m_XmlList.Count; i++)
			{
				ViewBase v = m_XmlList[i];
				if (v.EXID == exid)
				{
					return v;
				}
			}
			for (int i = 0; i < m_XmlList.Count; i++)
			{
				AbsoluteLayout al = m_XmlList[i] as AbsoluteLayout;
				if (al != null)
				{
					ViewBase v = al.FindViewByExId(exid);
					if (v != null)
					{
						return v;
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Every view of this subtree (this one first, then depth first in list order).
		/// </summary>
		public void CollectViews(List<ViewBase> list)
		{
			list.Add(this);
			for (int i = 0; i < m_List.Count; i++)
			{
				AbsoluteLayout al = m_List[i] as AbsoluteLayout;
				if (al != null)
				{
					al.CollectViews(list);
				}
				else
				{
					list.Add(m_List[i]);
				}
			}
		}

		public override void Update(Matrix23 parentMat, Color parentCol, bool isApplyParentColor)
		{
			base.Update(parentMat, parentCol, isApplyParentColor);
			// A layout's own rect is often empty; its children decide what is on screen.
			m_IsInScreen = true;
		}

		/// <summary>
		/// Updates this layout, then every child with this layout's matrix (shifted by BaseX/Y)
		/// and colour, down the whole tree. Disabled subtrees are skipped.
		/// </summary>
		public void UpdateAllView(Matrix23 parentMat, Color parentCol, bool isApplyParentColor)
		{
			Update(parentMat, parentCol, isApplyParentColor);
			if (!enabled)
			{
				return;
			}
			Matrix23 childMat = m_CurrentMtx;
			if (BaseX != 0.0f || BaseY != 0.0f)
			{
				Matrix23 baseMat = new Matrix23(1.0f);
				baseMat.Identity();
				baseMat.TransRotScale(new Vector2(BaseX, BaseY), 0.0f, Vector2.one);
				childMat = baseMat * m_CurrentMtx;
			}
			for (int i = 0; i < m_List.Count; i++)
			{
				ViewBase v = m_List[i];
				AbsoluteLayout al = v as AbsoluteLayout;
				if (al != null)
				{
					al.UpdateAllView(childMat, m_CurrentColor, IsApplyColor);
				}
				else
				{
					v.Update(childMat, m_CurrentColor, IsApplyColor);
				}
			}
		}

		public override void UpdateAnimation(float dt)
		{
			base.UpdateAnimation(dt);
			for (int i = 0; i < m_List.Count; i++)
			{
				m_List[i].UpdateAnimation(dt);
			}
		}

		public override void Draw()
		{
			if (!IsVisible)
			{
				return;
			}
			for (int i = 0; i < m_List.Count; i++)
			{
				m_List[i].Draw();
			}
		}

		public override void GUIDraw()
		{
			if (!IsVisible)
			{
				return;
			}
			for (int i = 0; i < m_List.Count; i++)
			{
				m_List[i].GUIDraw();
			}
		}

		public override void SetDrawLayer(int layer)
		{
			base.SetDrawLayer(layer);
		}

		/// <summary>
		/// Returns the view that takes the touch, or null: the topmost visible image (with an id)
		/// under the point, searching child layouts depth first. In simple mode only this
		/// layout's own rect counts.
		/// </summary>
		public virtual ViewBase TouchUpdate(TouchInfo info)
		{
			if (info == null || !IsVisible || !IsTouchCheck)
			{
				return null;
			}
			float px = info.renderPosition.x;
			float py = info.renderPosition.y;
			if (m_IsTouchSimple)
			{
				return IsHitPoint(px, py) ? this : null;
			}
			return TouchChildren(info, px, py);
		}

		protected ViewBase TouchChildren(TouchInfo info, float px, float py)
		{
			for (int i = m_List.Count - 1; i >= 0; i--)
			{
				ViewBase obj = m_List[i];
				if (!obj.IsVisible)
				{
					continue;
				}
				AbsoluteLayout al = obj as AbsoluteLayout;
				if (al != null)
				{
					ViewBase hit = al.TouchUpdate(info);
					if (hit != null)
					{
						return hit;
					}
					if (al.HoldsTouch)
					{
						// A scroll view the finger is on takes the touch from what lies below.
						return null;
					}
				}
				else if (obj is ImageView)
				{
					if (!string.IsNullOrEmpty(obj.ID) && ((ImageView)obj).IsHit(px, py))
					{
						return obj;
					}
				}
			}
			return null;
		}

		/// <summary>
		/// The finger is on this view and it keeps the touch from the views below (scroll views).
		/// </summary>
		public virtual bool HoldsTouch
		{
			get { return false; }
		}

		/// <summary>
		/// Id of the view under the touch, or string.Empty. is_detail turns true when the touch
		/// has been held on it for LongPressTime seconds (a long press asks for details).
		/// </summary>
		public string TouchUpdate(TouchInfo info, ref bool is_detail)
		{
			ViewBase hit = TouchUpdate(info);
			if (hit == null)
			{
				return string.Empty;
			}
			if (info.state != TouchState.ENDED && TimeWrapper.time - info.startTime >= Layout.LongPressTime)
			{
				is_detail = true;
			}
			return Layout.TouchIdOf(hit);
		}

		/// <summary>
		/// No finger down: every layout below forgets its touch.
		/// </summary>
		public virtual void UntouchUpdate()
		{
			for (int i = 0; i < m_List.Count; i++)
			{
				AbsoluteLayout al = m_List[i] as AbsoluteLayout;
				if (al != null)
				{
					al.UntouchUpdate();
				}
			}
		}

		/// <summary>
		/// Part of this layout's rect is inside its mask (true without a mask).
		/// </summary>
		public bool CheckInMaskView()
		{
			if (m_MaskView == null)
			{
				return true;
			}
			Rect r = GetVisibleRect();
			return (r.width > 0 || Width == 0) && (r.height > 0 || Height == 0);
		}

		// ---- animation over the subtree ----

		/// <summary>
		/// true while any view of the subtree plays a go-stop state (loops do not count).
		/// </summary>
		public bool CheckAnimation()
		{
			if (Anim.IsRunning)
			{
				return true;
			}
			for (int i = 0; i < m_List.Count; i++)
			{
				ViewBase v = m_List[i];
				AbsoluteLayout al = v as AbsoluteLayout;
				if (al != null)
				{
					if (al.CheckAnimation())
					{
						return true;
					}
				}
				else if (v.Anim.IsRunning)
				{
					return true;
				}
			}
			return false;
		}

		public override bool IsAnimation()
		{
			if (Anim.IsPlaying)
			{
				return true;
			}
			for (int i = 0; i < m_List.Count; i++)
			{
				if (m_List[i].IsAnimation())
				{
					return true;
				}
			}
			return false;
		}

		private void ForEachView(Action<ViewBase> act)
		{
			List<ViewBase> list = new List<ViewBase>();
			CollectViews(list);
			for (int i = 0; i < list.Count; i++)
			{
				act(list[i]);
			}
		}

		/// <summary>Every view that has the state plays it once and holds its last frame.</summary>
		public void StartAllAnimGoStop(string state)
		{
			ForEachView(v => v.Anim.PlayGoStop(state));
		}

		/// <summary>Every view plays its states from "from" to "to" in timeline order.</summary>
		public void StartAllAnimGoStop(string from, string to)
		{
			ForEachView(v => v.Anim.PlaySequence(from, to));
		}

		/// <summary>
		/// Every view plays its timeline from frame start to frame stop and holds it (the same
		/// frame twice shows that one frame).
		/// </summary>
		public void StartAllAnimGoStop(int start, int stop)
		{
			ForEachView(v => v.Anim.PlayFrames(start, stop));
		}

		public void StartAllAnimInverseGoStop(string state)
		{
			ForEachView(v => v.Anim.PlayInverse(state));
		}

		public void StartAllAnimLoop(string state)
		{
			ForEachView(v => v.Anim.PlayLoop(state));
		}

		/// <summary>Loops the idle state "lo_".</summary>
		public void StartAllAnimLoop()
		{
			StartAllAnimLoop("lo_");
		}

		/// <summary>
		/// Plays the state once on the view with the ex-id and on everything under it.
		/// </summary>
		public void StartViewAnimGoStop(string state, string exid)
		{
			ViewBase v = FindViewByExId(exid);
			if (v == null)
			{
				v = FindViewById(exid);
			}
			if (v == null)
			{
				return;
			}
			AbsoluteLayout al = v as AbsoluteLayout;
			if (al != null)
			{
				al.StartAllAnimGoStop(state);
			}
			else
			{
				v.Anim.PlayGoStop(state);
			}
		}

		public void StopAllAnim()
		{
			ForEachView(v => v.Anim.Stop());
		}

		/// <summary>Shows or hides the whole subtree.</summary>
		public void SetShowAllAnimation(bool flag)
		{
			ForEachView(v => v.Show = flag);
		}

		/// <summary>
		/// Shows (true) or hides (false) the layouts marked inlayout in the subtree.
		/// </summary>
		public void DoInLayout(bool flag)
		{
			ForEachView(v =>
			{
				AbsoluteLayout al = v as AbsoluteLayout;
				if (al != null && al.IsInLayout)
				{
					al.enabled = flag;
				}
			});
		}

		/// <summary>
		/// Layouts marked animelayout loop their state: restarted from its first frame when
		/// first is set, otherwise started only if not already playing.
		/// </summary>
		public void DoAnimeLayout(bool first)
		{
			ForEachView(v =>
			{
				AbsoluteLayout al = v as AbsoluteLayout;
				if (al != null && !string.IsNullOrEmpty(al.AnimeLayoutState))
				{
					if (first || !al.Anim.IsPlaying)
					{
						al.Anim.PlayLoop(al.AnimeLayoutState);
					}
				}
			});
		}

		public void SetOutScreenUpdate(bool flag)
		{
			ForEachView(v => v.IsOutScreenUpdate = flag);
		}

		public void SetIsOverSizeDraw(bool flag)
		{
			ForEachView(v => v.IsOverSizeDraw = flag);
		}

		public void TextFadeIn(float t, Color col)
		{
			ForEachView(v =>
			{
				TextView tv = v as TextView;
				if (tv != null)
				{
					tv.FadeIn(t, col);
				}
			});
		}

		public void TextFadeOut(float t, Color col)
		{
			ForEachView(v =>
			{
				TextView tv = v as TextView;
				if (tv != null)
				{
					tv.FadeOut(t, col);
				}
			});
		}

		public void TextFadeReset(Color col)
		{
			ForEachView(v =>
			{
				TextView tv = v as TextView;
				if (tv != null)
				{
					tv.FadeReset(col);
				}
			});
		}

		// ---- game objects (uGUI parts of mask views) ----

		public override void StartGameObject()
		{
			for (int i = 0; i < m_List.Count; i++)
			{
				m_List[i].StartGameObject();
			}
		}

		public override void RemoveGameObject()
		{
			for (int i = 0; i < m_List.Count; i++)
			{
				m_List[i].RemoveGameObject();
			}
		}

		public override void SetActiveGameObject(bool flag)
		{
			for (int i = 0; i < m_List.Count; i++)
			{
				m_List[i].SetActiveGameObject(flag);
			}
		}

		/// <summary>
		/// Copies the settings and a deep clone of every child; the file's children stay
		/// marked as such in the copy.
		/// </summary>
		public override void CopyTo(ViewBase view)
		{
			base.CopyTo(view);
			AbsoluteLayout target = (AbsoluteLayout)view;
			target.BaseX = BaseX;
			target.BaseY = BaseY;
			target.IsApplyColor = IsApplyColor;
			target.InhibiteDelete = InhibiteDelete;
			target.IsInLayout = IsInLayout;
			target.AnimeLayoutState = AnimeLayoutState;
			target.m_IsTouchCheck = m_IsTouchCheck;
			target.m_IsTouchSimple = m_IsTouchSimple;
			for (int i = 0; i < m_List.Count; i++)
			{
				ViewBase clone = m_List[i].DeepClone();
				target.AddView(clone);
				if (m_XmlList.Contains(m_List[i]))
				{
					target.AddXmlChildView(clone);
				}
			}
		}

		public override ViewBase DeepClone()
		{
			AbsoluteLayout clone = new AbsoluteLayout();
			CopyTo(clone);
			return clone;
		}
	}
}
