/*
 * Shows a memory overlay in debug builds. Create spawns one copy from a prefab, and Awake keeps it
 * alive across scene loads. Every half second of real time, Update samples the Profiler's Mono and
 * total sizes and raises the two peaks. Each frame it formats the latest sample as text and, when
 * disp is set, draws it through DebugText.DrawLL.
 */
using UnityEngine;

namespace LanbeTix
{
    public class DebugMemory : MonoBehaviour
    {

        /// <summary>
        /// 更新間隔
        /// </summary>
        protected const float UPDATE_INTERVAL = 0.5f;

        /// <summary>
        /// 前回更新時間
        /// </summary>
        protected float mLastInterval;

        /// <summary>
        /// 集計フレーム数
        /// </summary>
        protected int mFrames;

        protected uint monoUsed;

        protected uint monoSize;

        protected uint totalUsed;

        protected uint totalSize;

		protected uint peakMono;

		protected uint peakTotal;

		bool disp;

		protected static DebugMemory mInstance = null;
		public static DebugMemory Instance {
			get {
				return mInstance;
			}
		}

		/// <summary>
		/// Instance always names the most recently constructed DebugMemory.
		/// </summary>
		public DebugMemory () {
			mInstance = this;
		}
		/// <summary>
		/// Returns null outside debug builds and when an object named DebugMemory already exists;
		/// giving the new copy that name is what lets later calls find it and skip.
		/// </summary>
		public static  GameObject Create(DebugMemory prefab ) {
			if (!Debug.isDebugBuild) {
				return null;
			}

			if (!GameObject.Find( "DebugMemory")) {

				DebugMemory mgr = Instantiate (prefab, new Vector3 (0.95f, 0.99f, 0f), Quaternion.identity) as DebugMemory;
				mgr.gameObject.name = "DebugMemory";

				return mgr.gameObject;
			}
			return null;
		}

        void Awake()
        {
            DontDestroyOnLoad(this);
        }
        void Start()
        {
            this.mLastInterval = Time.realtimeSinceStartup;
            this.mFrames = 0;
        }

		void Update()
        {
            this.mFrames++;
            float now = Time.realtimeSinceStartup;
            float interval = now - this.mLastInterval;

            // realtimeSinceStartup is unscaled, so sampling keeps its half-second pace even when
            // Time.timeScale is changed or zero.
            if (UPDATE_INTERVAL <= interval)
            {
                this.monoUsed = Profiler.GetMonoUsedSize();
                this.monoSize = Profiler.GetMonoHeapSize();
                this.totalUsed = Profiler.GetTotalAllocatedMemory();
                this.totalSize = Profiler.GetTotalReservedMemory();

                this.peakMono = (this.monoUsed > this.peakMono) ? this.monoUsed : this.peakMono;
                this.peakTotal = (this.totalUsed > this.peakTotal) ? this.totalUsed : this.peakTotal;

                this.mLastInterval = now;
                this.mFrames = 0;
            }

            // Sizes are integer-divided into kilobytes, so 3,000,000 bytes shows as 2929 kb.
            // Percentages use double arithmetic with one decimal, so 3,000,000 of 4,000,000 shows
            // as 75.0%.
            string allocate_info = string.Format("mono:{0}/{1} kb({2:f1}%)\ntotal:{3}/{4} kb({5:f1}%)\npeakMono:{6} kb\npeakTotal:{7} kb\n",
                    monoUsed / 1024,
                    monoSize / 1024,
                    100.0 * monoUsed / monoSize,
                    totalUsed / 1024,
                    totalSize / 1024,
                    100.0 * totalUsed / totalSize,
                    peakMono / 1024,
                    peakTotal / 1024);

			if (disp)
			{
            	DebugText.DrawLL(allocate_info);
			}
        }
    }

}
