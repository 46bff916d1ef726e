using System;

namespace LanbeTix
{
	/// <summary>
	/// 日時タイマー.
	/// 時差でタイマー更新
	/// </summary>
	public class DateTimeTimer
	{
		///========================
		/// private variables
		///========================
		private bool mRun = false;
		private TimeSpan mLife;
		private DateTime mStartTime;

		public DateTimeTimer()
		{
		}

		/// <summary>
		/// 起動
		/// </summary>
		/// <param name="life">去る時間</param>
		public void Start(int life)
		{
			// life is in seconds, e.g. 90 gives 1 minute 30 seconds.
			this.Start(new TimeSpan(0, 0, 0, life));
		}

		/// <summary>
		/// 起動
		/// </summary>
		/// <param name="life">去る時間</param>
		public void Start(TimeSpan life)
		{
			this.mRun = true;
			this.mLife = life;
			// UtcNow keeps time-zone and daylight-saving shifts out of the timer, though changes
			// to the system clock still move it.
			this.mStartTime = DateTime.UtcNow;
		}

		/// <summary>
		/// 停止
		/// </summary>
		public void Stop() 
		{
			this.mRun = false;
		}

		/// <summary>
		/// 起動中の確認
		/// </summary>
		/// <returns>起動中</returns>
		public bool IsRun()
		{
			return this.mRun;
		}

		/// <summary>
		/// 残り時間
		/// </summary>
		/// <returns>残り時間</returns>
		public TimeSpan GetPassTime()
		{
			// Despite the name, this returns the remaining time. It goes negative after expiry,
			// e.g. life 10 s with 12 s elapsed gives -2 s.
			return (this.mLife - this.Diff());
		}

		/// <summary>
		/// 経過時間
		/// </summary>
		/// <returns>経過時間</returns>
		public TimeSpan Diff()
		{
			return (DateTime.UtcNow - this.mStartTime);
		}

		/// <summary>
		/// 更新
		/// </summary>
		/// <returns>タイムアウト</returns>
		public bool Update()
		{
			if(!this.mRun)return false;
			// Returns true once: Stop makes later calls return false until Start runs again. A
			// zero life expires on the first Update.
			if(this.GetPassTime().Ticks <= 0) {
				this.Stop();
				return true;
			}
			return false;
		}
	}
}
