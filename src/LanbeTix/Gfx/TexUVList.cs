using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace LanbeTix.Gfx
{
	/// <summary>
	/// The parts of one texture pack.
	///
	/// uvlist file format (ASCII/UTF-8 text, lines split on '\n', a trailing '\r' ignored,
	/// fields split on ','; empty lines and lines starting with '#' skipped):
	///
	///   line 0:  packName,width,height        pack name and the pack's size in pixels
	///   then:    partName,x,y,w,h              one part: its rect in pixels, y from the top
	///
	/// width and height may be left out of line 0 (then the texture's size is used, else the
	/// far edge of the parts). A part's TexUVData holds its rect as fractions of the pack size
	/// (u = x / width, v = y / height, width = w / width, height = h / height), so
	/// u * list.width gives back the pixel x.
	/// </summary>
	public class TexUVList
	{
		private UVCacheData m_Data = new UVCacheData();
		private List<string> m_Order = new List<string>();

		/// <summary>Name the pack was registered under.</summary>
		public string Name;
		/// <summary>Pack name written in line 0 of the uvlist.</summary>
		public string HeaderName;
		public Texture2D Tex;

		public TexUVList()
		{
			m_Data.UVDataDictionary = new Dictionary<string, TexUVData>();
			m_Data.UScale = 1.0f;
			m_Data.VScale = 1.0f;
		}

		public int width { get { return m_Data.Width; } }
		public int height { get { return m_Data.Height; } }

		/// <summary>Part names in file order.</summary>
		public IList<string> PartNames { get { return m_Order; } }

		public TexUVData GetUVData(string name)
		{
			TexUVData data;
			if (name != null && m_Data.UVDataDictionary.TryGetValue(name, out data))
			{
				return data;
			}
			return null;
		}

		/// <summary>Reads a uvlist (see the format above).</summary>
		public static TexUVList Parse(byte[] uvlist, Texture2D tex)
		{
			TexUVList list = new TexUVList();
			list.Tex = tex;
			string text = (uvlist != null) ? LayoutXml.DecodeText(uvlist) : string.Empty;
			string[] lines = text.Split('\n');
			bool header = false;
			int w = 0;
			int h = 0;
			List<string[]> parts = new List<string[]>();
			for (int i = 0; i < lines.Length; i++)
			{
				string line = lines[i].Trim();
				if (line.Length == 0 || line[0] == '#')
				{
					continue;
				}
				string[] f = line.Split(',');
				for (int k = 0; k < f.Length; k++)
				{
					f[k] = f[k].Trim();
				}
				if (!header)
				{
					header = true;
					list.HeaderName = f[0];
					if (f.Length >= 3)
					{
						w = (int)LayoutXml.Num(f[1], 0);
						h = (int)LayoutXml.Num(f[2], 0);
					}
					continue;
				}
				if (f.Length >= 5)
				{
					parts.Add(f);
				}
			}
			if ((w <= 0 || h <= 0) && tex != null)
			{
				w = tex.width;
				h = tex.height;
			}
			if (w <= 0 || h <= 0)
			{
				for (int i = 0; i < parts.Count; i++)
				{
					w = Math.Max(w, (int)(LayoutXml.Num(parts[i][1], 0) + LayoutXml.Num(parts[i][3], 0)));
					h = Math.Max(h, (int)(LayoutXml.Num(parts[i][2], 0) + LayoutXml.Num(parts[i][4], 0)));
				}
			}
			list.SetSize(w, h);
			for (int i = 0; i < parts.Count; i++)
			{
				string[] f = parts[i];
				list.AddPart(f[0], LayoutXml.Num(f[1], 0), LayoutXml.Num(f[2], 0), LayoutXml.Num(f[3], 0), LayoutXml.Num(f[4], 0));
			}
			return list;
		}

		/// <summary>One part covering the whole texture.</summary>
		public static TexUVList Whole(Texture2D tex, string name)
		{
			TexUVList list = new TexUVList();
			list.Tex = tex;
			list.HeaderName = name;
			int w = (tex != null) ? tex.width : 1;
			int h = (tex != null) ? tex.height : 1;
			list.SetSize(w, h);
			list.AddPart(name, 0, 0, w, h);
			return list;
		}

		private void SetSize(int w, int h)
		{
			m_Data.Width = (w > 0) ? w : 1;
			m_Data.Height = (h > 0) ? h : 1;
			m_Data.UScale = 1.0f / m_Data.Width;
			m_Data.VScale = 1.0f / m_Data.Height;
		}

		private void AddPart(string name, float x, float y, float w, float h)
		{
			TexUVData d = new TexUVData();
			d.name = name;
			d.u = x * m_Data.UScale;
			d.v = y * m_Data.VScale;
			d.width = w * m_Data.UScale;
			d.height = h * m_Data.VScale;
			if (!m_Data.UVDataDictionary.ContainsKey(name))
			{
				m_Order.Add(name);
			}
			m_Data.UVDataDictionary[name] = d;
		}
	}
}
