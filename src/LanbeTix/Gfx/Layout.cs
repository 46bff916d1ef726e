using System;
using System.Collections.Generic;
using UnityEngine;

namespace LanbeTix.Gfx
{
	/// <summary>
	/// The view tree of one panel: built from a layout file (LayoutXml describes the format),
	/// given its texture packs and its animation files (ViewAnimParser describes that format),
	/// then updated, drawn and touched once a frame by its panel.
	///
	/// LoadFromXmlName(name) takes the file's bytes from the panels' cache
	/// (LandeLor.clQGuiBase.layoutXmlCache, filled from Resources or from a bundle) and, when the
	/// name is not there, from Resources (a TextAsset at that path). A file is parsed once;
	/// every panel that loads it gets its own views.
	/// </summary>
	public class Layout
	{
		/// <summary>Animation frames per second.</summary>
		public static float FrameRate = 30.0f;
		/// <summary>Seconds a touch is held before it counts as a long press.</summary>
		public static float LongPressTime = 0.5f;

		private static Dictionary<string, KeyValuePair<byte[], LayoutXml.Node>> s_Parsed = new Dictionary<string, KeyValuePair<byte[], LayoutXml.Node>>();

		private AbsoluteLayout m_Root = new AbsoluteLayout();
		private int m_DrawLayer = (int)PostRenderManager.emGuiLayer.DEFAULT;
		private bool m_UseParentDrawLayer = false;
		private List<Dictionary<string, ViewAnimSet>> m_Anims = new List<Dictionary<string, ViewAnimSet>>();
		private TexUVListManager m_UVManager;

		public FontInfo fontInfo;
		/// <summary>Name of the layout file loaded last.</summary>
		public string Name;

		public Layout()
		{
			m_Root.SetDrawLayer(m_DrawLayer);
		}

		public AbsoluteLayout Root
		{
			get { return m_Root; }
		}

		/// <summary>Id a touch reports for a view: its id, else its ex-id, else "".</summary>
		public static string TouchIdOf(ViewBase view)
		{
			if (view == null)
			{
				return string.Empty;
			}
			if (!string.IsNullOrEmpty(view.ID))
			{
				return view.ID;
			}
			return (view.EXID != null) ? view.EXID : string.Empty;
		}

		/// <summary>Bytes of a layout or animation file by name (see the class comment).</summary>
		public static byte[] FindFile(string name)
		{
			if (name == null)
			{
				return null;
			}
			byte[] data;
			if (LandeLor.clQGuiBase.layoutXmlCache.TryGetValue(name, out data) && data != null)
			{
				return data;
			}
			TextAsset ta = Resources.Load(name) as TextAsset;
			if (ta != null)
			{
				return ta.bytes;
			}
			return null;
		}

		/// <summary>
		/// Replaces the tree by a new one built from the named layout file. The draw layer, the
		/// delete guard, the switches, the offset (MoveX/Y) and the place in a parent carry over;
		/// animations and packs already set are applied again.
		/// </summary>
		public void LoadFromXmlName(string name)
		{
			if (name == null)
			{
				Log.Error("layout name is null");
				return;
			}
			byte[] data = FindFile(name);
			if (data == null)
			{
				Log.Error("layout not found: " + name);
				return;
			}
			// Parsed once per file contents.
			LayoutXml.Node node;
			KeyValuePair<byte[], LayoutXml.Node> parsed;
			if (s_Parsed.TryGetValue(name, out parsed) && parsed.Key == data)
			{
				node = parsed.Value;
			}
			else
			{
				try
				{
					node = LayoutXml.Parse(data, fontInfo);
				}
				catch (Exception e)
				{
					Log.Error("layout " + name + ": " + e.Message);
					return;
				}
				s_Parsed[name] = new KeyValuePair<byte[], LayoutXml.Node>(data, node);
			}
			AbsoluteLayout old = m_Root;
			AbsoluteLayout root = (AbsoluteLayout)LayoutXml.Build(node, null);
			root.SetDrawLayer(m_DrawLayer);
			root.UseParentDrawLayer = m_UseParentDrawLayer;
			root.InhibiteDelete = old.InhibiteDelete;
			if (Name == null)
			{
				// What the panel set on the empty tree before the first file came.
				root.enabled = old.enabled;
				root.Show = old.Show;
				root.MoveX += old.MoveX;
				root.MoveY += old.MoveY;
				if (!old.GetSettingIsTouchCheck())
				{
					root.EnableTouchCheck(false);
				}
			}
			if (fontInfo != null)
			{
				List<ViewBase> views = new List<ViewBase>();
				root.CollectViews(views);
				for (int i = 0; i < views.Count; i++)
				{
					TextView tv = views[i] as TextView;
					if (tv != null)
					{
						tv.InitFont(fontInfo);
					}
				}
			}
			AbsoluteLayout parent = old.Parent;
			if (parent != null)
			{
				parent.ReplaceView(old, root);
			}
			m_Root = root;
			Name = name;
			for (int i = 0; i < m_Anims.Count; i++)
			{
				ApplyAnimation(m_Anims[i]);
			}
			if (m_UVManager != null)
			{
				SettingTexture(m_UVManager);
			}
		}

		/// <summary>Adds the states of an animation file to the views they target.</summary>
		public void SettingAnimation(byte[] data)
		{
			Dictionary<string, ViewAnimSet> lib;
			try
			{
				lib = ViewAnimParser.Parse(data);
			}
			catch (Exception e)
			{
				Log.Error("layout anim: " + e.Message);
				return;
			}
			m_Anims.Add(lib);
			ApplyAnimation(lib);
		}

		private void ApplyAnimation(Dictionary<string, ViewAnimSet> lib)
		{
			List<ViewBase> views = new List<ViewBase>();
			m_Root.CollectViews(views);
			for (int i = 0; i < views.Count; i++)
			{
				ViewBase v = views[i];
				ViewAnimSet set = null;
				if (v == m_Root && lib.TryGetValue(string.Empty, out set))
				{
					Merge(v, set);
				}
				if ((!string.IsNullOrEmpty(v.AnimID) && lib.TryGetValue(v.AnimID, out set))
				    || (!string.IsNullOrEmpty(v.ID) && lib.TryGetValue(v.ID, out set))
				    || (!string.IsNullOrEmpty(v.EXID) && lib.TryGetValue(v.EXID, out set)))
				{
					Merge(v, set);
				}
			}
		}

		private static void Merge(ViewBase v, ViewAnimSet set)
		{
			if (v.Anim.Set == null)
			{
				v.Anim.Set = new ViewAnimSet();
			}
			for (int i = 0; i < set.States.Count; i++)
			{
				v.Anim.Set.Add(set.States[i]);
			}
		}

		/// <summary>Gives every image its part from the manager's packs.</summary>
		public void SettingTexture(TexUVListManager man)
		{
			m_UVManager = man;
			List<ViewBase> views = new List<ViewBase>();
			m_Root.CollectViews(views);
			for (int i = 0; i < views.Count; i++)
			{
				ImageView iv = views[i] as ImageView;
				if (iv != null)
				{
					iv.SettingTexture(man);
				}
				ScrollView sv = views[i] as ScrollView;
				if (sv != null)
				{
					sv.SettingTexture(man);
				}
			}
		}

		public void SetDrawLayer(int layer)
		{
			m_DrawLayer = layer;
			m_Root.SetDrawLayer(layer);
		}

		/// <summary>When connected into another panel, draw on that panel's layer.</summary>
		public void SetUseParentDrawLayer(bool flag)
		{
			m_UseParentDrawLayer = flag;
			m_Root.UseParentDrawLayer = flag;
		}

		public ViewBase FindViewById(string id)
		{
			if (id != null && m_Root.ID == id)
			{
				return m_Root;
			}
			return m_Root.FindViewById(id);
		}

		public ViewBase FindViewByExId(string exid)
		{
			if (exid != null && m_Root.EXID == exid)
			{
				return m_Root;
			}
			return m_Root.FindViewByExId(exid);
		}

		/// <summary>Id of the view under the touch, or string.Empty.</summary>
		public string TouchUpdate(TouchInfo info)
		{
			if (info == null || !m_Root.enabled)
			{
				return string.Empty;
			}
			// A root connected into a hidden part of another panel is not touched.
			for (AbsoluteLayout p = m_Root.Parent; p != null; p = p.Parent)
			{
				if (!p.IsVisible)
				{
					return string.Empty;
				}
			}
			return TouchIdOf(m_Root.TouchUpdate(info));
		}

		public void UntouchUpdate()
		{
			m_Root.UntouchUpdate();
		}

		/// <summary>Advances every animation and fade of the tree by dt seconds.</summary>
		public void UpdateAllAnimation(float dt)
		{
			m_Root.UpdateAnimation(dt);
		}

		/// <summary>
		/// Places the whole tree. A root connected into another panel is placed by that panel.
		/// </summary>
		public void UpdateAll()
		{
			AbsoluteLayout parent = m_Root.Parent;
			if (parent != null)
			{
				m_Root.UpdateAllView(parent.CurrentMtx, parent.CurrentColor, parent.IsApplyColor);
				return;
			}
			Matrix23 ident = new Matrix23(1.0f);
			ident.Identity();
			m_Root.UpdateAllView(ident, Color.white, false);
		}

		/// <summary>
		/// Adds the tree to this frame's draw list (a connected root is drawn by its parent).
		/// </summary>
		public void Draw()
		{
			if (m_Root.Parent != null)
			{
				return;
			}
			m_Root.Draw();
		}

		/// <summary>Immediate-mode pass of the texts (edit fields take their input here).</summary>
		public void GUITextDraw()
		{
			if (m_Root.Parent != null)
			{
				return;
			}
			m_Root.GUIDraw();
		}

		/// <summary>Immediate-mode pass of the images: nothing to do without a renderer.</summary>
		public void GUIDraw()
		{
		}

		public void StartGameObject()
		{
			m_Root.StartGameObject();
		}

		public void RemoveGameObject()
		{
			m_Root.RemoveGameObject();
		}

		/// <summary>Drops the tree, its animations and packs; the layout is empty again.</summary>
		public void Clear()
		{
			AbsoluteLayout parent = m_Root.Parent;
			if (parent != null)
			{
				parent.RemoveView(m_Root);
			}
			m_Root = new AbsoluteLayout();
			m_Root.SetDrawLayer(m_DrawLayer);
			m_Root.UseParentDrawLayer = m_UseParentDrawLayer;
			m_Anims.Clear();
			m_UVManager = null;
			Name = null;
		}
	}
}
