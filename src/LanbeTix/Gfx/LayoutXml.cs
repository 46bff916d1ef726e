using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Xml;
using UnityEngine;

namespace LanbeTix.Gfx
{
	/// <summary>
	/// Parser of the layout file (the bytes Layout.LoadFromXmlName finds under a layout name).
	///
	/// Format: UTF-8 XML. The root element is &lt;layout&gt; (an AbsoluteLayout); every other
	/// element is one view, named by its kind, with its children inside:
	///
	///   &lt;layout w="640" h="960"&gt;
	///     &lt;ImageView id="bg" x="0" y="0" w="640" h="960" image="bg_part"/&gt;
	///     &lt;AbsoluteLayout id="btn" exid="sw_btn" x="100" y="800" w="200" h="80" anim="btn"&gt;
	///       &lt;ImageButton id="ok" w="200" h="80" image="btn_ok"/&gt;
	///       &lt;TextView exid="sw_btn_txt" w="200" h="80" size="24" talign="center" tvalign="center" text="OK"/&gt;
	///     &lt;/AbsoluteLayout&gt;
	///   &lt;/layout&gt;
	///
	/// Kinds: AbsoluteLayout, ImageView, ImageButton, TextView, ScrollText, EditTextView,
	/// ScrollView, AutoScrollView, MaskView, ModelView, SwfView (also written
	/// &lt;view type="Kind"&gt;). Unknown kinds are read as AbsoluteLayout.
	///
	/// Attributes (all optional; numbers use '.' decimals):
	/// - every view: id, exid, anim (AnimID: which anim target it plays; default its id), label,
	///   x, y (place in the parent, layout units), w, h (size), movex, movey, cx, cy (pivot: the
	///   rect starts at x - cx, y - cy), rot (degrees), sx, sy (scale, default 1),
	///   color (#RRGGBB, #RRGGBBAA or r,g,b[,a]; default white), alignh (left|center|right|fit),
	///   alignv (top|center|bottom|fit), blend (normal|add|mul|monochrome), visible="0" (hidden),
	///   enabled="0" (switched off), outscreen="1" (kept drawn while off screen),
	///   diffw, diffh (gaps when stacked in a scroll view).
	/// - layouts: basex, basey (origin of the children), applycolor="1" (children take its
	///   colour), inlayout="1" (shown only between In and Off), animelayout="state" (loops that
	///   state from In on), touch="0" (no touch check), touchsimple="1" (only its own rect is a
	///   touch target).
	/// - ImageView, ImageButton: image (uv part name), flipx, flipy, render="0" (not drawn).
	/// - TextView and kin: text, textid, size (text size), talign (left|center|right|fit),
	///   tvalign (top|center|bottom|fit), spacing, wrap="1"; ScrollText: xscroll="0" (scrolls up);
	///   EditTextView: maxlen, lines.
	/// - ScrollView, AutoScrollView: vtrack, htrack (track parts), vbar, hbar (thumb parts),
	///   wrap (items per row).
	/// - SwfView: swf.
	/// Children of a MaskView are moved by half the mask's size when added (MaskView.AddView).
	/// </summary>
	public static class LayoutXml
	{
		/// <summary>
		/// One parsed element: the template of the view plus the attributes the template has no
		/// field for.
		/// </summary>
		public class Node
		{
			public string Kind;
			public LayoutCacheCommon Cache;
			public Dictionary<string, string> Att = new Dictionary<string, string>();
			public List<Node> Children = new List<Node>();
		}

		public static string DecodeText(byte[] data)
		{
			if (data == null)
			{
				return string.Empty;
			}
			string s = Encoding.UTF8.GetString(data);
			if (s.Length > 0 && s[0] == '\uFEFF')
			{
				s = s.Substring(1);
			}
			return s;
		}

		public static float Num(string s, float def)
		{
			if (string.IsNullOrEmpty(s))
			{
				return def;
			}
			float v;
			if (float.TryParse(s.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out v))
			{
				return v;
			}
			return def;
		}

		public static bool Flag(string s)
		{
			return s == "1" || s == "true" || s == "yes";
		}

		public static bool TryParseColor(string str, out Color col)
		{
			col = Color.white;
			if (string.IsNullOrEmpty(str))
			{
				return false;
			}
			str = str.Trim();
			if (str[0] == '#')
			{
				string h = str.Substring(1);
				if (h.Length != 6 && h.Length != 8)
				{
					return false;
				}
				int[] c = new int[4] { 255, 255, 255, 255 };
				for (int i = 0; i < h.Length / 2; i++)
				{
					int v;
					if (!int.TryParse(h.Substring(i * 2, 2), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out v))
					{
						return false;
					}
					c[i] = v;
				}
				col = new Color(c[0] / 255.0f, c[1] / 255.0f, c[2] / 255.0f, c[3] / 255.0f);
				return true;
			}
			string[] f = str.Split(',');
			if (f.Length < 3)
			{
				return false;
			}
			bool unit = str.IndexOf('.') >= 0;
			float[] n = new float[4] { 1, 1, 1, 1 };
			for (int i = 0; i < f.Length && i < 4; i++)
			{
				float v = Num(f[i], unit ? 1.0f : 255.0f);
				n[i] = unit ? v : v / 255.0f;
			}
			col = new Color(n[0], n[1], n[2], n[3]);
			return true;
		}

		/// <summary>The enum value written by its name ("center", "add", ...), else dflt.</summary>
		private static T Named<T>(string s, T dflt) where T : struct
		{
			T v;
			return s != null && Enum.IsDefined(typeof(T), s) && Enum.TryParse(s, out v) ? v : dflt;
		}

		/// <summary>Reads a layout file into its node tree (the root is an AbsoluteLayout).</summary>
		public static Node Parse(byte[] data, FontInfo font)
		{
			XmlDocument doc = new XmlDocument();
			doc.LoadXml(DecodeText(data));
			return ParseElement(doc.DocumentElement, font);
		}

		private static Node ParseElement(XmlElement e, FontInfo font)
		{
			Node node = new Node();
			node.Kind = e.Name;
			if (node.Kind == "view" && e.HasAttribute("type"))
			{
				node.Kind = e.GetAttribute("type");
			}
			foreach (XmlAttribute a in e.Attributes)
			{
				node.Att[a.Name] = a.Value;
			}
			node.Cache = MakeCache(node, font);
			foreach (XmlNode c in e.ChildNodes)
			{
				XmlElement ce = c as XmlElement;
				if (ce != null)
				{
					node.Children.Add(ParseElement(ce, font));
				}
			}
			return node;
		}

		private static string Get(Node n, string key)
		{
			string v;
			return n.Att.TryGetValue(key, out v) ? v : null;
		}

		private static float GetNum(Node n, string key, float def)
		{
			return Num(Get(n, key), def);
		}

		private static LayoutCacheCommon MakeCache(Node n, FontInfo font)
		{
			LayoutCacheCommon cache;
			switch (n.Kind)
			{
				case "ImageView":
					{
						ImageViewCache c = new ImageViewCache();
						c.ImageName = Get(n, "image");
						c.IsFlipX = Flag(Get(n, "flipx"));
						c.IsFlipY = Flag(Get(n, "flipy"));
						c.ColorAtt = Get(n, "color");
						cache = c;
					}
					break;
				case "ImageButton":
					{
						ImageButtonCache c = new ImageButtonCache();
						c.ImageName = Get(n, "image");
						c.IsFlipX = Flag(Get(n, "flipx"));
						c.IsFlipY = Flag(Get(n, "flipy"));
						c.ColorAtt = Get(n, "color");
						cache = c;
					}
					break;
				case "TextView":
				case "ScrollText":
				case "EditTextView":
					{
						TextViewCache c;
						if (n.Kind == "ScrollText")
						{
							ScrollTextCache s = new ScrollTextCache();
							s.IsXScroll = (Get(n, "xscroll") == null) || Flag(Get(n, "xscroll"));
							s.WordWrap = Flag(Get(n, "wrap"));
							c = s;
						}
						else if (n.Kind == "EditTextView")
						{
							EditTextViewCache ed = new EditTextViewCache();
							ed.TextLength = (int)GetNum(n, "maxlen", 1024);
							ed.LineMax = (int)GetNum(n, "lines", 10);
							c = ed;
						}
						else
						{
							c = new TextViewCache();
						}
						c.ColorAtt = Get(n, "color");
						c.TextSize = (int)GetNum(n, "size", 0);
						c.TextAlignH = Named(Get(n, "talign"), ViewBase.EAlignH.left);
						c.TextAlignV = Named(Get(n, "tvalign"), ViewBase.EAlignV.top);
						c.TextId = Get(n, "textid");
						c.Spacing = GetNum(n, "spacing", 0);
						cache = c;
					}
					break;
				case "ScrollView":
				case "AutoScrollView":
					{
						ScrollViewCache c = (n.Kind == "AutoScrollView") ? new AutoScrollViewCache() : new ScrollViewCache();
						c.VBarImageName = Get(n, "vbar");
						c.HBarImageName = Get(n, "hbar");
						c.VImageName = Get(n, "vtrack");
						c.HImageName = Get(n, "htrack");
						cache = c;
					}
					break;
				case "MaskView":
					cache = new MaskViewCache();
					break;
				case "ModelView":
					cache = new ModelViewCache();
					break;
				case "SwfView":
					{
						SwfViewCache c = new SwfViewCache();
						c.SwfId = Get(n, "swf");
						c.ScaleX = GetNum(n, "sx", 1);
						c.ScaleY = GetNum(n, "sy", 1);
						cache = c;
					}
					break;
				default:
					{
						AbsoluteLayoutCache c = new AbsoluteLayoutCache();
						c.ColorAtt = Get(n, "color");
						c.BaseX = GetNum(n, "basex", 0);
						c.BaseY = GetNum(n, "basey", 0);
						c.IsApplyColor = Flag(Get(n, "applycolor"));
						cache = c;
					}
					break;
			}
			cache.ID = Get(n, "id");
			cache.EXID = Get(n, "exid");
			cache.AnimID = Get(n, "anim");
			cache.Label = Get(n, "label");
			cache.X = GetNum(n, "x", 0);
			cache.Y = GetNum(n, "y", 0);
			cache.Width = GetNum(n, "w", 0);
			cache.Height = GetNum(n, "h", 0);
			cache.MoveX = GetNum(n, "movex", 0);
			cache.MoveY = GetNum(n, "movey", 0);
			cache.CenterX = GetNum(n, "cx", 0);
			cache.CenterY = GetNum(n, "cy", 0);
			cache.Rot = GetNum(n, "rot", 0);
			cache.ScaleX = GetNum(n, "sx", 1);
			cache.ScaleY = GetNum(n, "sy", 1);
			Color col;
			if (!TryParseColor(Get(n, "color"), out col))
			{
				col = Color.white;
			}
			cache.Col = col;
			cache.CurrentCol = col;
			cache.fontInfo = font;
			cache.AlignH = Named(Get(n, "alignh"), ViewBase.EAlignH.left);
			cache.AlignV = Named(Get(n, "alignv"), ViewBase.EAlignV.top);
			cache.BlendType = Named(Get(n, "blend"), ViewBase.EBlendType.normal);
			return cache;
		}

		/// <summary>
		/// Builds the views of a node tree under parent (null for the root) and returns the
		/// node's view. Each call gives new views, so one parse serves many panels.
		/// </summary>
		public static ViewBase Build(Node node, AbsoluteLayout parent)
		{
			ViewBase view;
			if (parent == null && !(node.Cache is AbsoluteLayoutCache))
			{
				// A root must be a layout: a single view file gets one around it.
				AbsoluteLayout holder = new AbsoluteLayout();
				Build(node, holder);
				return holder;
			}
			view = node.Cache.Create(parent);
			if (parent != null && view.Parent == null)
			{
				// ScrollText templates do not attach themselves.
				parent.AddView(view);
				parent.AddXmlChildView(view);
			}
			Apply(node, view);
			AbsoluteLayout al = view as AbsoluteLayout;
			if (al != null)
			{
				for (int i = 0; i < node.Children.Count; i++)
				{
					Build(node.Children[i], al);
				}
			}
			return view;
		}

		/// <summary>The attributes the templates do not carry.</summary>
		private static void Apply(Node n, ViewBase view)
		{
			if (Get(n, "visible") == "0")
			{
				view.Show = false;
			}
			if (Get(n, "enabled") == "0")
			{
				view.enabled = false;
			}
			if (Flag(Get(n, "outscreen")))
			{
				view.IsOutScreenUpdate = true;
			}
			view.Diff_W = GetNum(n, "diffw", 0);
			view.Diff_H = GetNum(n, "diffh", 0);
			if (view.AnimID == null)
			{
				view.AnimID = view.ID;
			}
			AbsoluteLayout al = view as AbsoluteLayout;
			if (al != null)
			{
				al.IsInLayout = Flag(Get(n, "inlayout"));
				al.AnimeLayoutState = Get(n, "animelayout");
				if (Get(n, "touch") == "0")
				{
					al.EnableTouchCheck(false);
				}
				al.IsTouchSimple = Flag(Get(n, "touchsimple"));
			}
			ImageView iv = view as ImageView;
			if (iv != null && Get(n, "render") == "0")
			{
				iv.IsRender = false;
			}
			TextView tv = view as TextView;
			if (tv != null)
			{
				tv.WordWrap = Flag(Get(n, "wrap"));
				string text = Get(n, "text");
				if (text != null)
				{
					tv.Text = text;
				}
			}
			ScrollView sv = view as ScrollView;
			if (sv != null)
			{
				sv.WrapContent = (int)GetNum(n, "wrap", 0);
			}
		}
	}
}
