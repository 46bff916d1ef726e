using System.Collections.Generic;
using UnityEngine;

namespace LanbeTix.Net {
	/// <summary>
	/// Carries the raw requests started by UrlRequestRaw: each frame it checks their transfers and,
	/// when one is finished, fills its handler (data_ on success, error_ REQUEST_ERROR on a
	/// transport or HTTP error) and sets it to END. With the network emulation on, a reply is held
	/// back until EmulationWait seconds have passed since its request, to imitate a slow line.
	/// </summary>
	public class UrlRequestManager : SingletonMonoBehaviour<UrlRequestManager> {
		private List<UrlRequestRawHandler> mActive = new List<UrlRequestRawHandler>();
		private Dictionary<UrlRequestRawHandler, float> mStarted = new Dictionary<UrlRequestRawHandler, float>();

		public bool Emulation { get; set; }
		public float EmulationWait = 1.0f;

		void Awake() {
			DontDestroyOnLoad(this);
		}

		/// <summary>
		/// A handler already watched is not added twice.
		/// </summary>
		public void Watch(UrlRequestRawHandler hn) {
			if (!mActive.Contains(hn)) {
				mActive.Add(hn);
			}
			mStarted[hn] = Time.realtimeSinceStartup;
		}

		void Update() {
			for (int i = mActive.Count - 1; i >= 0; i--) {
				UrlRequestRawHandler hn = mActive[i];
				if (hn.www_ == null) {
					mActive.RemoveAt(i);
					mStarted.Remove(hn);
					continue;
				}
				if (!hn.www_.isDone || (Emulation && Time.realtimeSinceStartup - mStarted[hn] < EmulationWait)) {
					continue;
				}
				if (hn.www_.error != null) {
					Debug.LogWarning("UrlRequestRaw: " + hn.www_.error);
					hn.error_ = UrlRequestRawHandler.Error.REQUEST_ERROR;
					hn.data_ = null;
				} else {
					hn.error_ = UrlRequestRawHandler.Error.NONE;
					hn.data_ = hn.www_.bytes;
				}
				hn.www_.Dispose();
				hn.www_ = null;
				hn.state_ = UrlRequestRawHandler.State.END;
				mActive.RemoveAt(i);
				mStarted.Remove(hn);
			}
		}
	}
}
