using System;
using UnityEngine;

namespace LanbeTix.Net {
	/// <summary>
	/// One GET of Url through WWW, driven step by step by a manager (see FileRequestManager):
	/// Request, poll IsDone (or TimeOut), then ResultPreProcess, Result until it returns true,
	/// ResultPostProcess, Dispose. Subclasses read www in DoSuccess / DoFailure.
	/// With emulation on, the request waits the emulation time before it is sent, to imitate a
	/// slow line.
	/// </summary>
	public class UrlRequest : IDisposable {
		public string Url { get; set; }

		/// <summary>
		/// Set when the result object belongs to someone else and must be left as it is.
		/// </summary>
		public bool isThrough { get; set; }

		/// <summary>
		/// Attempts made after the first; kept by the manager.
		/// </summary>
		public int retryCount { get; set; }

		protected WWW www { get; private set; }

		private bool mEmulation = false;
		private float mEmulationWait = 0f;
		private float mEmulationStart = 0f;
		private bool mTimedOut = false;

		public void SetEmulation(bool emulation) {
			mEmulation = emulation;
		}

		public void SetEmulationWait(float wait) {
			mEmulationWait = wait;
		}

		public void Request() {
			DisposeWWW();
			mTimedOut = false;
			if (mEmulation) {
				mEmulationStart = Time.realtimeSinceStartup;
			} else {
				www = new WWW(Url);
			}
		}

		private void StartIfWaited() {
			if (www == null && mEmulation && !mTimedOut
				&& Time.realtimeSinceStartup - mEmulationStart >= mEmulationWait) {
				www = new WWW(Url);
			}
		}

		public bool IsDone() {
			if (mTimedOut) {
				return true;
			}
			StartIfWaited();
			return www != null && www.isDone;
		}

		public bool IsSucceeded() {
			return !mTimedOut && www != null && www.isDone && www.error == null;
		}

		public bool IsTimeOut() {
			return mTimedOut;
		}

		/// <summary>
		/// Gives the request up; the transfer is dropped.
		/// </summary>
		public void TimeOut() {
			mTimedOut = true;
			DisposeWWW();
		}

		public virtual void ResultPreProcess() {
		}

		/// <summary>
		/// Hands the outcome to DoSuccess or DoFailure; false asks to be called again next step.
		/// </summary>
		public bool Result() {
			if (IsSucceeded()) {
				return DoSuccess();
			}
			return DoFailure();
		}

		public void ResultPostProcess() {
		}

		public void Dispose() {
			DoDispose();
			DisposeWWW();
		}

		protected virtual bool DoSuccess() {
			return true;
		}

		protected virtual bool DoFailure() {
			return true;
		}

		protected virtual void DoDispose() {
		}

		private void DisposeWWW() {
			if (www != null) {
				www.Dispose();
				www = null;
			}
		}
	}
}
