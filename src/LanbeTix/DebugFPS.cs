using UnityEngine;

namespace LanbeTix {
	/// <summary>
	/// Debug overlay showing the frame rate, measured over half-second intervals of real time.
	/// </summary>
	public class DebugFPS : MonoBehaviour {
		protected const float UPDATE_INTERVAL = 0.5f;

		protected float mLastInterval;
		protected int mFrames;
		protected float mFps;

		void Awake() {
			DontDestroyOnLoad(this);
		}

		void Start() {
			mLastInterval = Time.realtimeSinceStartup;
			mFrames = 0;
		}

		void Update() {
			mFrames++;
			float now = Time.realtimeSinceStartup;
			float interval = now - mLastInterval;
			if (UPDATE_INTERVAL <= interval) {
				mFps = mFrames / interval;
				mFrames = 0;
				mLastInterval = now;
			}
			DebugText.DrawUR(string.Format("FPS:{0:f1}", mFps));
		}
	}
}
