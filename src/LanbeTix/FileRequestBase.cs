using System.Collections.Generic;

using LanbeTix.Net;
using UnityEngine;

namespace LanbeTix {
	public abstract class FileRequestBase : UrlRequest {

		/// <summary>
		/// Gets the hash code.
		/// </summary>
		/// <returns>The hash code.</returns>
		public int hashCode {
			// Hash of url, or 0 when url is null. Equal urls give equal values, but different urls
			// may collide.
			get;
			private set;
		}

		/// <summary>
		/// Gets or sets the loaded post process.
		/// </summary>
		/// <value>The loaded post process.</value>
		public FileLoadedPostProcess loadedPostProcess {
			get;
			set;
		}
		/// <summary>
		/// Gets or sets the failed post process.
		/// </summary>
		/// <value>The failed post process.</value>
		public FileLoadedPostProcess failedPostProcess {
			get;
			set;
		}
		/// <summary>
		/// Gets the result object.
		/// </summary>
		/// <value>The result object.</value>
		protected FileResultObject resultObject {
			get;
			private set;
		}

		/// <summary>
		/// Each subclass releases whatever its DoSuccess stored in resultObject.
		/// </summary>
		public abstract void Unload();

		//============================================================
		//============================================================
		public FileRequestBase(): this(null,null,null,null,0,null,true) {
		}

		/// <summary>
		/// With fi_, the request shares fi_'s resultObject and sets isThrough, which subclasses
		/// check before writing or disposing; args_ and argValue_ are then ignored. Without fi_, a
		/// new result object is built from url, args_ and argValue_.
		/// </summary>
		public FileRequestBase(string url
			,FileLoadedPostProcess loadedPostProcess_
			,FileLoadedPostProcess failedPostProcess_
			,Dictionary<string,string> args_
			,int argValue_
			,FileLoadInfo fi_
			,bool loadedDispose) {

			Url = url;
			loadedPostProcess = loadedPostProcess_;
			failedPostProcess = failedPostProcess_;
			
			if (fi_ != null) {
				resultObject = fi_.resultObject;
				isThrough = true;
			} else {
				resultObject = new FileResultObject(url, args_, argValue_); 
				isThrough = false;
			}

			hashCode = (url != null) ? url.GetHashCode() : 0;

		}

		//============================================================
		//============================================================
		/// <summary>
		/// 基底の処理の後、WWWのエラーを結果に写す。
		/// </summary>
		public override void ResultPreProcess() {
			base.ResultPreProcess();
			// resultObject may be shared through FileLoadInfo, so error is always overwritten and
			// never left over from an earlier load.
			if (www != null) {
				resultObject.error = www.error;
			} else {
				resultObject.error = null;
			}
		}
		//============================================================
		//============================================================
		/// <summary>
		/// Dos the success.
		/// </summary>
		protected override bool DoSuccess() {
			// A missing callback counts as success; otherwise the callback's return value is the
			// result.
			if (loadedPostProcess == null) {
				return true;
			}
			return loadedPostProcess(resultObject);
		}
		//============================================================
		//============================================================
		/// <summary>
		/// Dos the failure.
		/// </summary>
		protected override bool DoFailure() {
			// A missing failure callback also returns true; otherwise the callback decides the
			// result.
			if (failedPostProcess == null) {
				return true;
			}
			return failedPostProcess(resultObject);
		}
		//============================================================
		//============================================================
		/// <summary>
		/// Dos the dispose.
		/// </summary>
		protected override void DoDispose() {
		}
	}
}
