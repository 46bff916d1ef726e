using System;
using System.Collections.Generic;
using UnityEngine;

namespace LanbeTix.Gfx
{
	/// <summary>
	/// The texture packs one panel (or texture manager) loaded, looked up by pack name and by
	/// part name. A pack is found by its registered name or the name in its uvlist, exactly, then
	/// as a name ending in the asked one (packs from a bundle are registered as bundle name +
	/// pack name), then as the asked one followed by "_" (a language suffix).
	/// </summary>
	public class TexUVListManager
	{
		private List<TexUVList> m_Lists = new List<TexUVList>();

		public TexUVListManager()
		{
		}

		public IList<TexUVList> Lists { get { return m_Lists; } }

		/// <summary>Adds a pack named by line 0 of its uvlist.</summary>
		public void Initialize(byte[] uvlist, Texture2D tex)
		{
			TexUVList list = TexUVList.Parse(uvlist, tex);
			list.Name = list.HeaderName;
			Add(list);
		}

		/// <summary>Adds a pack under the given name.</summary>
		public void InitializeWithPackName(string packName, byte[] uvlist, Texture2D tex)
		{
			TexUVList list = TexUVList.Parse(uvlist, tex);
			list.Name = packName;
			Add(list);
		}

		/// <summary>Adds a texture as a pack of one part; pack and part are both named id.</summary>
		public void InitializeSimpleTexture(Texture2D tex, string id)
		{
			TexUVList list = TexUVList.Whole(tex, id);
			list.Name = id;
			Add(list);
		}

		private void Add(TexUVList list)
		{
			for (int i = 0; i < m_Lists.Count; i++)
			{
				if (m_Lists[i].Name == list.Name)
				{
					m_Lists[i] = list;
					return;
				}
			}
			m_Lists.Add(list);
		}

		public void Clear()
		{
			m_Lists.Clear();
		}

		public TexUVList GetTexUVList(string name)
		{
			if (string.IsNullOrEmpty(name))
			{
				return null;
			}
			for (int i = 0; i < m_Lists.Count; i++)
			{
				if (m_Lists[i].Name == name || m_Lists[i].HeaderName == name)
				{
					return m_Lists[i];
				}
			}
			for (int i = 0; i < m_Lists.Count; i++)
			{
				if ((m_Lists[i].Name != null && m_Lists[i].Name.EndsWith(name)) || (m_Lists[i].HeaderName != null && m_Lists[i].HeaderName.EndsWith(name)))
				{
					return m_Lists[i];
				}
			}
			string prefix = name + "_";
			for (int i = 0; i < m_Lists.Count; i++)
			{
				if ((m_Lists[i].Name != null && m_Lists[i].Name.StartsWith(prefix)) || (m_Lists[i].HeaderName != null && m_Lists[i].HeaderName.StartsWith(prefix)))
				{
					return m_Lists[i];
				}
			}
			return null;
		}

		/// <summary>The part of that name in the first pack that has it.</summary>
		public TexUVData GetUVData(string name)
		{
			TexUVList list;
			return GetTextureData(name, out list);
		}

		public TexUVData GetTextureData(string name, out TexUVList list)
		{
			for (int i = 0; i < m_Lists.Count; i++)
			{
				TexUVData d = m_Lists[i].GetUVData(name);
				if (d != null)
				{
					list = m_Lists[i];
					return d;
				}
			}
			list = null;
			return null;
		}
	}
}
