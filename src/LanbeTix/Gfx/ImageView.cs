using System;
using UnityEngine;

namespace LanbeTix.Gfx
{
	/// <summary>
	/// Shows one part of a texture pack (a uvlist entry) in its rect.
	/// </summary>
	public class ImageView : ViewBase
	{
		/// <summary>Name of the uv part to show (layout attribute image).</summary>
		public string ImageName;
		public bool IsFlipX;
		public bool IsFlipY;
		/// <summary>false: kept in the tree and touchable but not drawn.</summary>
		public bool IsRender = true;
		/// <summary>Clipped by its mask (kept for the layout; clipping always follows the mask).</summary>
		public bool IsMask = false;
		/// <summary>Order group among views of one layer (higher draws later).</summary>
		public int DrawGroup = 0;

		protected TexUVList m_UVList;
		protected TexUVData m_UVData;

		public ImageView()
			: base()
		{
		}

		public TexUVList UVList { get { return m_UVList; } }
		public TexUVData UVData { get { return m_UVData; } }

		/// <summary>
		/// Shows the part data of the pack list; the image name follows the part.
		/// </summary>
		public void SetTexture(TexUVList list, TexUVData data)
		{
			m_UVList = list;
			m_UVData = data;
			if (data != null)
			{
				ImageName = data.name;
			}
		}

		/// <summary>
		/// Looks up ImageName (and any part an animation asks for) in the manager's packs.
		/// </summary>
		public virtual void SettingTexture(TexUVListManager man)
		{
			if (man == null || string.IsNullOrEmpty(ImageName))
			{
				return;
			}
			TexUVList list;
			TexUVData data = man.GetTextureData(ImageName, out list);
			if (data != null)
			{
				m_UVList = list;
				m_UVData = data;
			}
			m_Manager = man;
		}

		private TexUVListManager m_Manager;

		/// <summary>Part shown now: the animation's image if it names one, else ImageName.</summary>
		public string CurrentImageName
		{
			get { return (Anim.Image != null) ? Anim.Image : ImageName; }
		}

		public bool IsHit(float x, float y)
		{
			return IsHitPoint(x, y);
		}

		public override void Draw()
		{
			if (!IsRender || !IsDrawn())
			{
				return;
			}
			string name = CurrentImageName;
			if (string.IsNullOrEmpty(name))
			{
				return;
			}
			string pack = null;
			if (m_UVList != null)
			{
				pack = m_UVList.Name;
			}
			else if (m_Manager != null)
			{
				TexUVList list;
				if (m_Manager.GetTextureData(name, out list) != null && list != null)
				{
					pack = list.Name;
				}
			}
			PostRenderManager.AddView(this, DrawLayer, GetVisibleRect(), null, name, pack, m_CurrentColor);
		}

		public override void CopyTo(ViewBase view)
		{
			base.CopyTo(view);
			ImageView v = (ImageView)view;
			v.ImageName = ImageName;
			v.IsFlipX = IsFlipX;
			v.IsFlipY = IsFlipY;
			v.IsRender = IsRender;
			v.IsMask = IsMask;
			v.DrawGroup = DrawGroup;
			v.m_UVList = m_UVList;
			v.m_UVData = m_UVData;
			v.m_Manager = m_Manager;
		}

		public override ViewBase DeepClone()
		{
			ImageView clone = new ImageView();
			CopyTo(clone);
			return clone;
		}
	}
}
