using UnityEngine;

namespace LandeLor.Game
{
	/// <summary>
	/// Holder of the objects taken out of asset bundles. Collect lets go of those nothing uses any
	/// more (after the data cache was emptied).
	/// </summary>
	public class AssetObjectsCache : MonoBehaviour
	{
		public void Collect()
		{
			Resources.UnloadUnusedAssets();
			System.GC.Collect();
		}
	}
}
