using System.Collections.Generic;

namespace LandeLor
{
	/// <summary>
	/// Download progress shown on the loading screens. Whoever asks for bundles hands the requests
	/// over with Add; they collect in a waiting set. Swap makes the waiting set the one that is
	/// measured (and starts a new, empty waiting set), so a screen calls Swap when it starts
	/// showing progress for what has been asked for so far. Per is the share of the measured
	/// requests that have finished, 0 to 100.
	/// </summary>
	public class AssetBundleProgress : LanbeTix.SingletonMonoBehaviour<AssetBundleProgress>
	{
		private List<AssetBundleRequest> m_waiting = new List<AssetBundleRequest>();
		private List<AssetBundleRequest> m_measured = new List<AssetBundleRequest>();

		/// <summary>
		/// Only makes sure the instance exists (it is created on first access).
		/// </summary>
		public void Touch()
		{
		}

		public void Add(List<AssetBundleRequest> requests)
		{
			if (requests == null)
			{
				return;
			}
			// Finished requests would only count as 100; dropping them keeps the set (and the
			// objects the requests hold) from growing between two Swaps.
			m_waiting.RemoveAll(delegate(AssetBundleRequest r) { return r == null || !r.IsTrying(); });
			m_waiting.AddRange(requests);
		}

		public void Swap()
		{
			m_measured = m_waiting;
			m_waiting = new List<AssetBundleRequest>();
		}

		/// <summary>
		/// The mean of the measured requests' own progress; a request that is no longer running
		/// (done, failed or cancelled) counts as 100. With nothing measured the progress is 100.
		/// </summary>
		public int Per
		{
			get
			{
				if (m_measured.Count == 0)
				{
					return 100;
				}
				int sum = 0;
				for (int i = 0; i < m_measured.Count; i++)
				{
					AssetBundleRequest req = m_measured[i];
					if (req == null || !req.IsTrying())
					{
						sum += 100;
					}
					else
					{
						sum += req.Per;
					}
				}
				return sum / m_measured.Count;
			}
		}
	}
}
