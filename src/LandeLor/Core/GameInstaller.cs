/*
 * Brings locally stored files up to date from a server-side CSV install list. Begin creates a
 * single component on a new GameObject; its Update calls whichever step is held in the update
 * delegate, and each step hands over to a coroutine that sets isNext once its work ends. The
 * coroutines load and parse the list, queue rows whose timestamp is newer than the one saved in
 * PlayerPrefs, then download each queued file and save its timestamp. The static flags and
 * progress values can be polled by callers, and the object destroys itself once it has completed
 * or failed.
 */
using UnityEngine;
using System;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using System.Xml.Serialization;

/// <summary>
/// Empty subclass in the global namespace; everything it does comes from
/// LandeLor.Core.GameInstaller.
/// </summary>
public class GameInstaller : LandeLor.Core.GameInstaller
{
}

namespace LandeLor.Core
{
	public class GameInstaller : MonoBehaviour
	{
		/// <summary>
		/// Column indices in each CSV row; a row with fewer than COL_COUNT columns is skipped.
		/// </summary>
		const int COL_CLIENT_NAME = 0;
		const int COL_SERVER_NAME = 1;
		const int COL_UNIX_TIME   = 2;
		const int COL_COUNT       = 6;

		/// <summary>
		/// Non-null while an install is running, so Begin cannot start a second one at the same
		/// time.
		/// </summary>
		private static GameInstaller mInstance = null;
		private static float mTotalProgress    = 0f;
		private static float mCurrentProgress  = 0f;
		private static bool mIsCompleted       = false;
		private static bool mIsFailed          = false;

		private Action update      { get; set; }
		private bool isNext        { get; set; }
		private WWW www            { get; set; }
		private ArrayList installArrayList { get; set; }
		private List<InstallInfo> installTargetList { get; set; }
		public string installListUrl { get; set; }
		public Func<byte[], byte[]> installListDecryptor { get; set; }

		/// <summary>
		/// Runs inside AddComponent in Begin, so these resets happen before Begin assigns the paths
		/// and URL.
		/// </summary>
		void Awake() {
			mInstance = this;
			mCurrentProgress  = 0f;
			mTotalProgress    = 0f;
			mIsCompleted      = false;
			mIsFailed         = false;
			installListDecryptor = null;

			update = Update_Idle;

			installTargetList = new List<InstallInfo>(512);
		}

		// Use this for initialization
		void Start () {
		}
	
		// Update is called once per frame
		void Update () {

			update();

			// Checked after the step runs, so the frame that sets either flag also tears the
			// object down, which stops any running coroutine.
			if(mIsCompleted || mIsFailed ) End();
		}

		void End() {
			if(www != null) { www.Dispose(); www = null; }
			if(installArrayList != null) { installArrayList.Clear(); installArrayList = null; }

			installTargetList.Clear();
			installTargetList = null;

			mInstance = null;

			Destroy(gameObject);
		}

		void Update_Idle() {}
		void Update_LoadInstallList() {
			if(!isNext) return;
			isNext = false;
			update = Update_MakeInstallList;
			StartCoroutine("Co_MakeInstallList");
		}

		void Update_MakeInstallList() {
			if(!isNext) return;

			// An empty queue means everything is current, so the install finishes without
			// downloading anything.
			if(0 < installTargetList.Count) {
				isNext = false;
				update = Update_Install;
				StartCoroutine("Co_Install");
			} else {
				update = Update_Idle;
				mIsCompleted = true;
			}
		}

		void Update_Install() {
			if(!isNext) return;

			update = Update_Idle;

			// A failure keeps mIsCompleted false; Update still ends the object through the
			// mIsFailed check.
			if(mIsFailed) return;

			mIsCompleted = true;
		}

		/// <summary>
		/// アップデートチェック
		/// </summary>
		public static bool CheckUpdateList(int installListId) {
			return true;
		}

		private static string clientPath = "E:/MC2/TestClient/";
		private static string serverPath = "file://E:/MC2/TestServer/";

		/// <summary>
		/// The paths are static and shared by every InstallInfo; a call made while an install is
		/// running returns without changing anything.
		/// </summary>
		public static void Begin(string installListUrl, string serverPath, string clientPath) {
			if(null != mInstance) return;

			var obj = new GameObject("GameInstaller");
			var inst = obj.AddComponent<GameInstaller>();

			GameInstaller.clientPath = clientPath;
			GameInstaller.serverPath = serverPath;
			inst.installListUrl = installListUrl;
			inst.BeginLocal();
		}

		private void BeginLocal() {
			mCurrentProgress = 0f;
			mTotalProgress   = 0f;
			mIsCompleted     = false;
			mIsFailed        = false;

			isNext = false;
			update = Update_LoadInstallList;

			StartCoroutine("Co_LoadInstallList");
		}

		public static bool IsCompleted() { return mIsCompleted; }
		public static bool IsFailed() { return mIsFailed; }
		public static float GetInstalledFileProgress()      { return mTotalProgress; }
		public static float GetCurrentInstallFileProgress() { return mCurrentProgress; }

		private class InstallInfo {
			public InstallInfo(string cName, string sName, string prefKey, string updateTime) {
				clientName = cName;
				serverName = sName;
				this.prefKey = prefKey;
				this.updateTime = updateTime;
			}

			public string clientName { get; private set; }
			public string serverName { get; private set; }
			public string prefKey { get; private set; }
			public string updateTime { get; private set; }

			public string GetStoragePath() { 
				return clientPath + clientName; 
			}

			public string GetServerPath() { 
				return serverPath + serverName; 
			}
		}

		/// <summary>
		/// Example: client name "data/a.bin" gives the key "Install_data/a.bin".
		/// </summary>
		private string GetPrefKey(string filename) {
			string key = "Install_" + filename;
			return key;
		}

		/// <summary>
		/// Keeps the client name inside clientPath: rooted names, invalid characters and any ".."
		/// segment are refused, so "a/../b" returns false while "a/b" returns true; null or empty
		/// returns true.
		/// </summary>
		private static bool IsStorageRelativeName(string name) {
			if(string.IsNullOrEmpty(name)) return true;
			if(name.IndexOfAny(System.IO.Path.GetInvalidPathChars()) >= 0) return false;
			if(System.IO.Path.IsPathRooted(name)) return false;
			foreach(string part in name.Split('/', '\\')) {
				if(part == "..") return false;
			}
			return true;
		}

		private IEnumerator Co_LoadInstallList() {
			
			www = new WWW( installListUrl );
			while( !www.isDone ) yield return new WaitForSeconds( 1f / 60f );
			// On error isNext is never set, so the flow stops here and Update ends the object
			// through mIsFailed.
			if( www.error != null ) {
				mIsFailed = true;
			} else {
				// With no decryptor the downloaded bytes are parsed as CSV directly; otherwise the
				// decryptor's output is parsed.
				if(installListDecryptor == null) {
					installArrayList = LanbeTix.CSV.CsvReader.LoadCsvFromBytes( www.bytes );
				} else {
					installArrayList = LanbeTix.CSV.CsvReader.LoadCsvFromBytes( installListDecryptor(www.bytes) );
				}
				isNext = true;
			}
			www.Dispose(); www = null;
		}

		private IEnumerator Co_MakeInstallList() {

			int listCount = installArrayList.Count;

			for(int i = 0; i < listCount; i++) {
				ArrayList cols = (ArrayList)installArrayList[i];
				if(COL_COUNT <= cols.Count && IsStorageRelativeName((string)cols[COL_CLIENT_NAME])) {

					string prefKey = GetPrefKey((string)cols[COL_CLIENT_NAME]);
					// A file with no saved key counts as time 0; if a string fails to parse,
					// TryParse leaves 0. A row whose time does not parse is therefore never
					// queued.
					string prevUpdateTimeStr = PlayerPrefs.GetString(prefKey, "0");
					long prevUpdateTime;
					long.TryParse(prevUpdateTimeStr, out prevUpdateTime);					

					string newUpdateTimeStr = (string)cols[COL_UNIX_TIME];
					long newUpdateTime;
					long.TryParse(newUpdateTimeStr, out newUpdateTime);

					// Example: saved time 100 and list time 150 queue the file, while 150 against
					// 150 does not.
					if(prevUpdateTime < newUpdateTime) {
						InstallInfo info = new InstallInfo((string)cols[COL_CLIENT_NAME], (string)cols[COL_SERVER_NAME], prefKey, newUpdateTimeStr);
						installTargetList.Add(info);
					}
				}
				// Pauses after every tenth row (i = 9, 19, …) so a long list is spread over
				// several frames.
				if((i % 10) == 9)	// エディタで10000行も処理するのは無理 iOSだと普通によゆー
				yield return new WaitForSeconds( 0.01f );
			}
			isNext = true;
		}

		private IEnumerator Co_Install() {
			int count = 0;
			foreach(InstallInfo info in installTargetList) {
				www = new WWW( info.GetServerPath() );
				mCurrentProgress = 0f;
				while( !www.isDone ) { yield return new WaitForSeconds( 0.01f ); mCurrentProgress = www.progress; }
				mCurrentProgress = 1f;
				if( www.error == null ) {
					LanbeTix.Utility.SaveToStorage(info.GetStoragePath(), www.bytes, true);
					// The timestamp is recorded only after a successful save, so a file that
					// failed is retried on the next run.
					PlayerPrefs.SetString(info.prefKey, info.updateTime);
				} else {
					mIsFailed = true;
				}
				www.Dispose();
				count++;
				// Example: 3 of 4 files processed gives 0.75.
				mTotalProgress = (float)count / (float)installTargetList.Count;
				if(mIsFailed) break; 
			}
			// Runs after a break as well, so the timestamps of files already saved are kept and
			// those files are not downloaded again.
			PlayerPrefs.Save();
			isNext = true;
		}
	}

}
