using UnityEngine;

namespace LanbeTix {
	/// <summary>
	/// Screen geometry and the system object group. The game is laid out on a fixed base screen
	/// of 640x960 (portrait); the real screen is fitted to it. Aspects are width / height.
	/// </summary>
	public class SystemManager {
		private static readonly Vector2 mBaseScreenSize = new Vector2(640f, 960f);

		private static SystemManager mInstance;
		private GameObject mSystemGroup;

		public static SystemManager Instance {
			get {
				if (mInstance == null) {
					mInstance = new SystemManager();
				}
				return mInstance;
			}
		}

		/// <summary>
		/// 基準画面サイズ (layout coordinates).
		/// </summary>
		public static Vector2 BaseScreenSize {
			get { return mBaseScreenSize; }
		}

		/// <summary>
		/// 端末画面サイズ in pixels, read each time so it follows the window.
		/// </summary>
		public static Vector2 ScreenSize {
			get { return new Vector2((float)Screen.width, (float)Screen.height); }
		}

		public static float BaseAspect {
			get { return mBaseScreenSize.x / mBaseScreenSize.y; }
		}

		/// <summary>
		/// A zero-sized screen reports the base aspect.
		/// </summary>
		public static float ScreenAspect {
			get {
				Vector2 s = ScreenSize;
				if (s.x <= 0f || s.y <= 0f) {
					return BaseAspect;
				}
				return s.x / s.y;
			}
		}

		/// <summary>
		/// Screen pixels per base unit, per axis.
		/// </summary>
		public static Vector2 AdjustScale {
			get {
				Vector2 s = ScreenSize;
				if (s.x <= 0f || s.y <= 0f) {
					return Vector2.one;
				}
				return new Vector2(s.x / mBaseScreenSize.x, s.y / mBaseScreenSize.y);
			}
		}

		/// <summary>
		/// Base units per screen pixel, per axis (the inverse of AdjustScale).
		/// </summary>
		public static Vector2 AdjustInvScale {
			get {
				Vector2 a = AdjustScale;
				return new Vector2(1f / a.x, 1f / a.y);
			}
		}

		/// <summary>
		/// Puts obj under the system group, an object that survives scene loads.
		/// </summary>
		public void AddToSystemGroup(GameObject obj) {
			if (mSystemGroup == null) {
				mSystemGroup = new GameObject("SystemGroup");
				GameObject.DontDestroyOnLoad(mSystemGroup);
			}
			obj.transform.parent = mSystemGroup.transform;
		}
	}
}
