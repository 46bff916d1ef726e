using System.Collections.Generic;
using UnityEngine;

namespace LanbeTix {
	/// <summary>
	/// What one file load produced. Which field is filled depends on the loader: bytes, texture
	/// or assetBundle for downloads, unityObject for assets read from the app's Resources (a
	/// TextAsset or a Texture2D). error stays null on success.
	/// </summary>
	public class FileResultObject {
		public string url;
		public Dictionary<string,string> args;
		// 呼び出し側の任意の値 (e.g. the index the result belongs to)
		public int argValue;

		public byte[] bytes;
		public Texture2D texture;
		public AssetBundle assetBundle;
		public Object unityObject;
		public string error;

		public FileResultObject(string url_, Dictionary<string,string> args_, int argValue_) {
			url = url_;
			args = args_;
			argValue = argValue_;
		}
	}
}
