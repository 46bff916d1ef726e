/*
 * Static pass-through to UnityEngine.Time. Every property reads the matching Time value, and
 * fixedDeltaTime, timeScale and captureFramerate also write it, so time queries can go through one
 * class.
 */
using UnityEngine;

/// <summary>
/// Unity標準ライブラリのTimeをラップします.
/// 使い道
/// エフェクト再生中の時間処理停止。ロード画面の特殊演出.
/// </summary>
namespace LanbeTix {
	public sealed class TimeWrapper {
		public static float time { get { return Time.time; } }
		public static float timeSinceLevelLoad { get { return Time.timeSinceLevelLoad; } }
		public static float deltaTime { get { return Time.deltaTime; } }
		public static float fixedTime { get { return Time.fixedTime; } }
		public static float fixedDeltaTime { get { return Time.fixedDeltaTime; } set { Time.fixedDeltaTime = value; } }
		public static float maximumDeltaTime { get { return Time.maximumDeltaTime; } }
		public static float smoothDeltaTime { get { return Time.smoothDeltaTime; } }
		/// <summary>
		/// Setting this scales Time.time and deltaTime for the whole game.
		/// </summary>
		public static float timeScale { get { return Time.timeScale; } set { Time.timeScale = value; } }
		public static int frameCount { get { return Time.frameCount; } }
		public static int renderedFrameCount { get { return Time.renderedFrameCount; } }
		/// <summary>
		/// This value is not affected by timeScale, which is why the elapsed-time measurements
		/// built on it keep running while timeScale is zero.
		/// </summary>
		public static float realtimeSinceStartup { get { return Time.realtimeSinceStartup; } }
		public static int captureFramerate { get { return Time.captureFramerate; } set { Time.captureFramerate = value; } }

	}
}
