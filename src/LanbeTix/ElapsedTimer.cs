using UnityEngine;

namespace LanbeTix
{
	/// <summary>
	/// 時差タイマー
	/// </summary>
	public class ElapsedTimer
	{
		/// <summary>
		/// Based on realtimeSinceStartup, so timeScale does not affect it and it keeps counting
		/// while the game is paused.
		/// </summary>
		private float mStartTime;
		
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public ElapsedTimer (){
			Begin ();
		}
		
		/// <summary>
		/// 起動時間取得
		/// </summary>
		public float TimeSinceStart(){
			return TimeWrapper.realtimeSinceStartup - this.mStartTime;
		}
		
		/// <summary>
		/// タイマー計測開始
		/// </summary>
		public void Begin() {
			this.mStartTime = TimeWrapper.realtimeSinceStartup;
		}

		/// <summary>
		/// 指定時間経過したかどうか
		/// </summary>
		/// <returns>指定時間経過</returns>
		/// <param name="target">指定時間</param>
		public bool IsElapsed(float target) {
			float time = this.TimeSinceStart();
			// A target of 0 or less counts as elapsed immediately.
			if(target <= time)return true;
			return false;
		}

		/// <summary>
		/// 指定時間の残り時間
		/// </summary>
		/// <returns>残り時間</returns>
		/// <param name="target">指定時間</param>
		public float Remain(float target) {
			// Negative once the target has passed.
			float time = target - this.TimeSinceStart();
			return time;
		}

		/// <summary>
		/// 指定時間の経過率
		/// </summary>
		/// <returns>経過率</returns>
		/// <param name="target">指定時間</param>
		public float ElapsedRate(float target) {
			// A non-positive target returns 1 rather than dividing by zero. Other results are not
			// clamped, e.g. 3 s into a 2 s target gives 1.5.
			if(0 >= target) return 1;
			float time = this.TimeSinceStart() / target;
			return time;
		}
		
	}
}
