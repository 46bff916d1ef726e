using System.Collections.Generic;
using UnityEngine;

namespace LanbeTix {
	/// <summary>
	/// Loads files shipped inside the app (Resources). Request queues a path with its callbacks;
	/// Load reads every queued path in request order and calls loaded (or failed, when nothing is
	/// found) with the result, so callbacks never run inside Request itself. The result carries the
	/// asset in unityObject, plus bytes for a TextAsset and texture for a Texture2D.
	/// </summary>
	public class ResourcesManager : SingletonMonoBehaviour<ResourcesManager> {
		private class RequestInfo {
			public string path;
			public FileLoadedPostProcess loaded;
			public FileLoadedPostProcess failed;
			public int argValue;
		}

		private Queue<RequestInfo> mRequests = new Queue<RequestInfo>();
		private bool mLoading = false;

		/// <summary>
		/// True while queued requests are still to be delivered.
		/// </summary>
		public bool isLoading {
			get { return mLoading || mRequests.Count > 0; }
		}

		public void Request(string path, FileLoadedPostProcess loaded) {
			Request(path, loaded, null, 0);
		}

		/// <summary>
		/// argValue comes back in the result (e.g. the index of the file in the caller's list).
		/// </summary>
		public void Request(string path, FileLoadedPostProcess loaded, FileLoadedPostProcess failed, int argValue) {
			RequestInfo info = new RequestInfo();
			info.path = path;
			info.loaded = loaded;
			info.failed = failed;
			info.argValue = argValue;
			mRequests.Enqueue(info);
		}

		/// <summary>
		/// Requests made by a callback during Load are delivered in the same call.
		/// </summary>
		public void Load() {
			if (mLoading) {
				return;
			}
			mLoading = true;
			try {
				while (mRequests.Count > 0) {
					Deliver(mRequests.Dequeue());
				}
			} finally {
				mLoading = false;
			}
		}

		private void Deliver(RequestInfo info) {
			FileResultObject fro = new FileResultObject(info.path, null, info.argValue);
			Object obj = Resources.Load(info.path);
			if (obj == null) {
				fro.error = "resource not found: " + info.path;
				Log.Error(fro.error);
				if (info.failed != null) {
					info.failed(fro);
				}
				return;
			}
			fro.unityObject = obj;
			TextAsset text = obj as TextAsset;
			if (text != null) {
				fro.bytes = text.bytes;
			}
			Texture2D tex = obj as Texture2D;
			if (tex != null) {
				fro.texture = tex;
			}
			if (info.loaded != null) {
				info.loaded(fro);
			}
		}
	}
}
