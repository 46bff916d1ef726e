using System.Collections.Generic;

namespace LandeLor
{
	/// <summary>
	/// What one asset bundle request gives back (AssetBundleRequest.Response.Objects): the name of
	/// the bundle and every object loaded from it, in bundle order. Objects are reached by index
	/// or by name; a name that is not in the bundle gives null.
	/// </summary>
	public class AssetObjects
	{
		private string m_name;
		private List<UnityEngine.Object> m_objects;

		public AssetObjects(string name, IEnumerable<UnityEngine.Object> objects)
		{
			m_name = name;
			m_objects = new List<UnityEngine.Object>(objects);
		}

		/// <summary>
		/// Name of the bundle the objects came from (used as a prefix for the pack names of its
		/// textures).
		/// </summary>
		public string Name
		{
			get { return m_name; }
		}

		public List<UnityEngine.Object> Objects
		{
			get { return m_objects; }
		}

		public int Count
		{
			get { return m_objects.Count; }
		}

		public UnityEngine.Object this[int index]
		{
			get { return m_objects[index]; }
		}

		/// <summary>
		/// The object with this name, compared without regard to case; null if there is none.
		/// </summary>
		public UnityEngine.Object this[string name]
		{
			get
			{
				for (int i = 0; i < m_objects.Count; i++)
				{
					if (m_objects[i] != null && string.Equals(m_objects[i].name, name, System.StringComparison.OrdinalIgnoreCase))
					{
						return m_objects[i];
					}
				}
				return null;
			}
		}
	}
}
