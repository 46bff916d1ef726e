using UnityEngine;

namespace LanbeTix
{
	/// <summary>
	/// ライフタイマー。
	/// </summary>
	/// <remarks></remarks>
	public class LifeTimer
	{
		private float mLife; //!< 継続時間.
		private float mStartTime; //!< 生存時間をはかる際の起動時間.



		/// <summary>
		/// The default life is 1 second.
		/// </summary>
		public LifeTimer():this(1.0f){

		}

		public LifeTimer(float life){
			Begin(life);
		}

		public void Begin(float life)
		{
			mLife = life;
			// Time.time is scaled game time, so a timeScale of 0 freezes this timer, unlike
			// ElapsedTimer.
			mStartTime = Time.time;
		}
		/// <summary>
		/// ライフが終わったかどうか.
		/// </summary>
		/// <returns>ライフが終わったらtrue。そうでなければfalse。</returns>
		/// <remarks></remarks>
		public bool IsEnd(){
			if(Diff() >=  mLife)return true;
			return false;
		}

		/// <summary>
		///  "生存時間 / 継続時間"を返す。有効値は0から1.
		///  ただしIsEndの挙動により継続時間以上の時間を返却可能性があります。
		///  有効値でよい時はGetElapsedRate01を使ってください。
		/// </summary>
		/// <returns></returns>
		/// <remarks></remarks>
		public float GetElapsedRate(){
			// A life of 0 gives Infinity, or NaN when no time has passed yet.
			float diff = Diff () / mLife;
			return diff;
		}
		/// <summary>
		/// GetElapsedRateを01でclampして返す。
		/// </summary>
		/// <returns>GetElapsedRateを01でclampした値</returns>
		/// <remarks></remarks>
		public float GetElapsedRate01(){
			return  Mathf.Clamp01(GetElapsedRate());
		}
		
		
		/// <summary>
		/// 今とレートを間隔を差分.
		/// </summary>
		/// <returns>現在と設定時間の差分</returns>
		/// <remarks></remarks>
		private float Diff(){
			return Time.time - mStartTime;
		}
	}
}
