/*
 * Loads an AssetBundle through the FileRequestBase flow: on success the WWW's bundle is copied
 * into the result before the success callback runs. When a FileLoadInfo supplied the result, both
 * the copy and disposal are skipped.
 */
using System.Collections.Generic;
using UnityEngine;
using LanbeTix.Net;

namespace LanbeTix {
	public class FileRequestAssetBundle : FileRequestBase {

		public FileRequestAssetBundle(string url_
			,FileLoadedPostProcess loadedPostProcess_
			,FileLoadedPostProcess failedPostProcess_
			,Dictionary<string,string> args_
			,int argValue_
			,FileLoadInfo fi_
			,bool loadedDispose) : base(url_,loadedPostProcess_, failedPostProcess_, args_, argValue_, fi_, loadedDispose) {
		}

		protected override bool DoSuccess(){
			if (!isThrough) {
				resultObject.assetBundle = www.assetBundle;
			}
			return base.DoSuccess();
		}
		protected override void DoDispose(){
			if(isThrough){
				return;
			}
			base.DoDispose();
		}
	
		/// <summary>
		/// Unload(false) frees the bundle data but keeps assets already loaded from it.
		/// </summary>
		public override void Unload() {
			resultObject.assetBundle.Unload(false);
			resultObject.assetBundle=null;
		}
	} //class
} //namespace
