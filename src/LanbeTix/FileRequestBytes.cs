/*
 * Same request flow as FileRequestBase, but a success copies the WWW's bytes into the result
 * before the callback, which is skipped when a FileLoadInfo supplied the result; Unload only drops
 * the bytes reference.
 */
using System.Collections.Generic;

namespace LanbeTix {

	public class FileRequestBytes : FileRequestBase {

		public FileRequestBytes(string url_
			,FileLoadedPostProcess loadedPostProcess_
			,FileLoadedPostProcess failedPostProcess_
			,Dictionary<string,string> args_
			,int argValue_
			,FileLoadInfo fi_
			,bool loadedDispose) : base(url_,loadedPostProcess_,failedPostProcess_,args_,argValue_,fi_, loadedDispose) {
		}

		protected override bool DoSuccess(){
			if (!isThrough) {
				resultObject.bytes = www.bytes;
			}
			return base.DoSuccess();
		}

		public override void Unload() {
			resultObject.bytes = null;
		}
	}
}
