/*
 * Wraps a Java storage-access class through Unity's Android bridge, writing, reading and deleting
 * string data by path with static calls. Init must run first: it loads the class and sets enable
 * from the plugin's external-storage check, and the other calls do nothing while enable is false.
 */
using System;
using UnityEngine;
using LanbeTix;

namespace NativePlugin
{
	public class clKeyChain : LanbeTix.Singleton<clKeyChain>, IDisposable
	{
		// Fields
		private AndroidJavaClass mPluginClass;
		private AndroidJavaObject mPluginObj;
		private AndroidJavaClass mUnityPlayerClass;
		private AndroidJavaObject mUnityCurrentActivity;
		/// <summary>
		/// Starts true and is changed only by Init.
		/// </summary>
		private bool enable = true;
		
		// Methods
		public clKeyChain ()
		{
		}
		
		public void Dispose ()
		{
		}
		
		public void Init ()
		{
			this.mUnityPlayerClass = new AndroidJavaClass ("com.unity3d.player.UnityPlayer");
			this.mUnityCurrentActivity = this.mUnityPlayerClass.GetStatic<AndroidJavaObject> ("currentActivity");
			this.mPluginClass = new AndroidJavaClass ("jp.co.belletra.asdk.sdcard.SDCardAccess");
			this.mPluginObj = new AndroidJavaObject ("jp.co.belletra.asdk.sdcard.SDCardAccess", new object[0]);
			this.enable = this.mPluginClass.CallStatic<bool> ("CanUseExternalStorage", new object[0]);
		}
		
		public bool CanUse ()
		{
			return this.enable;
		}
		
		public void Write (string str, string path)
		{
			if (this.enable) {
				// The Java method gets the path first and the data second, the reverse of this
				// method's parameters.
				this.mPluginClass.CallStatic ("Write", new object[]{
					path,
					str
				});
			}
		}
		
		/// <summary>
		/// Returns an empty string when storage is disabled, when the plugin returns null or when
		/// the call throws, so callers cannot tell a missing entry from a failure.
		/// </summary>
		public string Read (string path)
		{
			string store_data = string.Empty;
			try {
				if (this.enable) {
					store_data = this.mPluginClass.CallStatic<string> ("Get", new object[]{
						path
					});
					if (store_data == null) {
						store_data = string.Empty;
					}
				}
			} catch {
				store_data = string.Empty;
			}
			return store_data;
		}
		
		public void Delete (string path)
		{
			if (this.enable) {
				this.mPluginClass.CallStatic ("Delete", new object[]{
					path
				});
			}
		}
	}
}
