/*
 * Holds, for each stage, the resource path of its prefab, an environment tint and a slot for the
 * loaded prefab. StageDataTable lists all stages in one static array. Prefab starts null and is
 * filled in through its setter.
 */
using UnityEngine;

namespace LandeLor.Game
{
	public class StageData
	{
		private GameObject	m_prefab;
		private string		m_resourcePath;
		private Color		m_environmentColor;

		/// <summary>
		/// The path and color are fixed for the object's life; only Prefab can change later.
		/// </summary>
		public StageData(string path, Color color)
		{
			m_prefab = null;
			m_resourcePath = path;
			m_environmentColor = color;
		}

		/// <summary>
		/// The setter lets loading code cache the prefab on the shared table entry.
		/// </summary>
		public GameObject Prefab
		{
			get { return m_prefab; }
			set { m_prefab = value; }
		}
		public string ResourcePath
		{
			get { return m_resourcePath; }
		}
		public Color EnvironmentColor
		{
			get { return m_environmentColor; }
		}
	}

	public class StageDataTable
	{
		/// <summary>
		/// 29 entries: ST001 to ST028 sit at indices 0 to 27, then ST099 at index 28, so index and
		/// stage number stop lining up for the last entry. Every tint has alpha 1. The array and
		/// its objects are static and shared, so a Prefab set on one entry is seen by every reader.
		/// </summary>
		static public StageData[] data = {
			new StageData("Models/Stage/Prefabs/ST001", new Color(0.95f, 1f, 0.95f, 1f)),
			new StageData("Models/Stage/Prefabs/ST002", new Color(0.8f, 1f, 1f, 1f)),
			new StageData("Models/Stage/Prefabs/ST003", new Color(1f, 0.75f, 0.9f, 1f)),
			new StageData("Models/Stage/Prefabs/ST004", new Color(1f, 0.9f, 0.8f, 1f)),
			new StageData("Models/Stage/Prefabs/ST005", new Color(0.85f, 0.85f, 0.9f, 1f)),
			new StageData("Models/Stage/Prefabs/ST006", new Color(0.95f, 1f, 0.9f, 1f)),
			new StageData("Models/Stage/Prefabs/ST007", new Color(0.92f, 1f, 0.95f, 1f)),
			new StageData("Models/Stage/Prefabs/ST008", new Color(0.92f, 1f, 0.95f, 1f)),
			new StageData("Models/Stage/Prefabs/ST009", new Color(0.9f, 0.9f, 1f, 1f)),
			new StageData("Models/Stage/Prefabs/ST010", new Color(0.95f, 1f, 0.95f, 1f)),
			new StageData("Models/Stage/Prefabs/ST011", new Color(1f, 1f, 1f, 1f)),
			new StageData("Models/Stage/Prefabs/ST012", new Color(1f, 1f, 1f, 1f)),
			new StageData("Models/Stage/Prefabs/ST013", new Color(1f, 0.85f, 0.7f, 1f)),
			new StageData("Models/Stage/Prefabs/ST014", new Color(0.9f, 0.7f, 1f, 1f)),
			new StageData("Models/Stage/Prefabs/ST015", new Color(1f, 0.8f, 0.8f, 1f)),
			new StageData("Models/Stage/Prefabs/ST016", new Color(0.85f, 1f, 0.97f, 1f)),
			new StageData("Models/Stage/Prefabs/ST017", new Color(1f, 0.8f, 0.75f, 1f)),
			new StageData("Models/Stage/Prefabs/ST018", new Color(0.8f, 1f, 0.95f, 1f)),
			new StageData("Models/Stage/Prefabs/ST019", new Color(0.8f, 1f, 0.85f, 1f)),
			new StageData("Models/Stage/Prefabs/ST020", new Color(0.95f, 0.85f, 1f, 1f)),
			new StageData("Models/Stage/Prefabs/ST021", new Color(0.92f, 1f, 0.75f, 1f)),
			new StageData("Models/Stage/Prefabs/ST022", new Color(0.85f, 0.75f, 0.9f, 1f)),
			new StageData("Models/Stage/Prefabs/ST023", new Color(0.9f, 0.85f, 1f, 1f)),
			new StageData("Models/Stage/Prefabs/ST024", new Color(0.93f, 0.85f, 1f, 1f)),
			new StageData("Models/Stage/Prefabs/ST025", new Color(1f, 0.8f, 0.85f, 1f)),
			new StageData("Models/Stage/Prefabs/ST026", new Color(1f, 0.75f, 0.75f, 1f)),
			new StageData("Models/Stage/Prefabs/ST027", new Color(1f, 1f, 1f, 1f)),
			new StageData("Models/Stage/Prefabs/ST028", new Color(1f, 1f, 1f, 1f)),
			new StageData("Models/Stage/Prefabs/ST099", new Color(1f, 1f, 1f, 1f))
		};
	}
}
