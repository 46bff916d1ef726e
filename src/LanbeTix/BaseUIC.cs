using System.Collections.Generic;
using Gfx = LanbeTix.Gfx;

namespace LanbeTix {
	/// <summary>
	/// Base of a UI control driven by UICManager. A control watches one or more view ids of its
	/// layout (SetTouchedInfo); every frame UICManager passes the touch and the id of the view under
	/// the finger (empty when none), and the control moves each watched id through eTouchState and
	/// calls the matching event method, which subclasses override.
	/// </summary>
	public class BaseUIC {
		public enum eTouchState {
			None,
			TouchIn,	// 押した (on this view)
			TouchOut,	// 押した (elsewhere)
			PressIn,	// 押したまま、上にいる
			PressOut,	// 押したまま、外に出た
			ReleaseIn,	// 上で離した
			ReleaseOut,	// 外で離した
		}

		/// <summary>
		/// State of one watched view id. is_touch is true while the finger that began on it stays
		/// down.
		/// </summary>
		public class TouchedInfo {
			public string id;
			public eTouchState state = eTouchState.None;
			public eTouchState last_state = eTouchState.None;
			public bool is_touch = false;

			public TouchedInfo(string id_) {
				id = id_;
			}

			public void ResetState() {
				state = eTouchState.None;
				is_touch = false;
			}
		}

		protected Gfx.Layout m_layout;
		protected bool m_is_enable = true;
		protected List<TouchedInfo> mTouchedInfoList = new List<TouchedInfo>();

		public Gfx.Layout Layout {
			get { return m_layout; }
			set { m_layout = value; }
		}

		protected void SetTouchedInfo(string id) {
			mTouchedInfoList.Add(new TouchedInfo(id));
		}

		//============================================================
		// UICManagerから呼ばれる
		//============================================================
		/// <summary>
		/// touch: a finger is down this frame; info: that touch; root_lay and id: the layout and
		/// the view id it hit (id empty when no view was hit). Only hits in this control's own
		/// layout count.
		/// </summary>
		public virtual void updateTouchInfo(bool touch, TouchInfo info, Gfx.Layout root_lay, string id) {
			for (int i = 0; i < mTouchedInfoList.Count; i++) {
				TouchedInfo ti = mTouchedInfoList[i];
				ti.last_state = ti.state;
				if (!m_is_enable) {
					ti.ResetState();
					continue;
				}
				bool on = touch && root_lay == m_layout && id == ti.id;
				if (!touch) {
					// 指が離れていた: a press still held counts as released where it was.
					if (ti.state == eTouchState.TouchIn || ti.state == eTouchState.PressIn) {
						ti.state = eTouchState.ReleaseIn;
						ti.is_touch = false;
						eventTouchReleaseIn(ti.id, info);
					} else if (ti.state == eTouchState.PressOut) {
						ti.state = eTouchState.ReleaseOut;
						ti.is_touch = false;
						eventTouchReleaseOut(ti.id, info);
					} else {
						ti.ResetState();
					}
					continue;
				}
				switch (info.state) {
				case TouchState.BEGAN:
					if (on) {
						ti.state = eTouchState.TouchIn;
						ti.is_touch = true;
						eventTouchIn(ti.id, info);
					} else {
						ti.state = eTouchState.TouchOut;
						ti.is_touch = false;
						eventTouchOut(ti.id, info);
					}
					break;
				case TouchState.MOVED:
					if (!ti.is_touch) {
						break;
					}
					if (on) {
						ti.state = eTouchState.PressIn;
						eventPressMove(ti.id, info);
					} else {
						ti.state = eTouchState.PressOut;
						eventPressMoveOut(ti.id, info);
					}
					break;
				case TouchState.ENDED:
					if (!ti.is_touch) {
						ti.ResetState();
						break;
					}
					ti.is_touch = false;
					if (on) {
						ti.state = eTouchState.ReleaseIn;
						eventTouchReleaseIn(ti.id, info);
					} else {
						ti.state = eTouchState.ReleaseOut;
						eventTouchReleaseOut(ti.id, info);
					}
					break;
				}
			}
		}

		/// <summary>
		/// Every frame, even while input is off.
		/// </summary>
		public virtual void eventBaseUpdate() {
		}

		public virtual void eventUpdate() {
		}

		/// <summary>
		/// The network data the screen waited for has arrived.
		/// </summary>
		public virtual void eventCompleteRequestNetData() {
		}

		public void ResetState() {
			for (int i = 0; i < mTouchedInfoList.Count; i++) {
				mTouchedInfoList[i].ResetState();
			}
		}

		//============================================================
		// イベント (overridden by controls)
		//============================================================
		public virtual void eventTouchIn(string id, TouchInfo info) {
		}

		public virtual void eventTouchOut(string id, TouchInfo info) {
		}

		public virtual void eventPressMove(string id, TouchInfo info) {
		}

		public virtual void eventPressMoveOut(string id, TouchInfo info) {
		}

		public virtual void eventTouchReleaseIn(string id, TouchInfo info) {
		}

		public virtual void eventTouchReleaseOut(string id, TouchInfo info) {
		}
	}
}
