using System;
using System.IO;
using UnityEngine;

namespace LanbeTix {
	/// <summary>
	/// Small helpers: reading packed table records, unix times as display strings, file saving
	/// and object search.
	/// </summary>
	public static class Utility {
		//============================================================
		// バイナリ読み出し: little-endian, index advances past the value read.
		//============================================================
		public static byte GetValueByte(byte[] data, ref int index) {
			byte v = data[index];
			index += 1;
			return v;
		}

		public static short GetValueInt16(byte[] data, ref int index) {
			short v = (short)(data[index] | (data[index + 1] << 8));
			index += 2;
			return v;
		}

		public static ushort GetValueUInt16(byte[] data, ref int index) {
			ushort v = (ushort)(data[index] | (data[index + 1] << 8));
			index += 2;
			return v;
		}

		public static int GetValueInt32(byte[] data, ref int index) {
			int v = data[index] | (data[index + 1] << 8) | (data[index + 2] << 16) | (data[index + 3] << 24);
			index += 4;
			return v;
		}

		public static uint GetValueUInt32(byte[] data, ref int index) {
			return (uint)GetValueInt32(data, ref index);
		}

		//============================================================
		// 時刻: unix seconds, shown in the device's local time.
		//============================================================
		public static long GetCurrentUnixTime() {
			return DateTimeOffset.UtcNow.ToUnixTimeSeconds();
		}

		private static DateTime ToLocal(long unixTime) {
			return DateTimeOffset.FromUnixTimeSeconds(unixTime).ToLocalTime().DateTime;
		}

		/// <summary>
		/// "2015/04/01"
		/// </summary>
		public static string GetDayStringFromUNIXTime(long unixTime) {
			return ToLocal(unixTime).ToString("yyyy/MM/dd");
		}

		/// <summary>
		/// "2015/04/01 09:05"
		/// </summary>
		public static string GetDayTimeStringFromUNIXTime(long unixTime) {
			return ToLocal(unixTime).ToString("yyyy/MM/dd HH:mm");
		}

		/// <summary>
		/// "09:05"
		/// </summary>
		public static string GetTimeStringFromUNIXTime(long unixTime) {
			return ToLocal(unixTime).ToString("HH:mm");
		}

		//============================================================
		// ファイル
		//============================================================
		/// <summary>
		/// Writes data to path, replacing any file there. With makeDirectory the missing folders
		/// of the path are created first. Returns false when the write fails.
		/// </summary>
		public static bool SaveToStorage(string path, byte[] data, bool makeDirectory) {
			try {
				if (makeDirectory) {
					string dir = Path.GetDirectoryName(path);
					if (!string.IsNullOrEmpty(dir) && !Directory.Exists(dir)) {
						Directory.CreateDirectory(dir);
					}
				}
				File.WriteAllBytes(path, data);
				return true;
			} catch (IOException e) {
				Debug.LogError("SaveToStorage " + path + " : " + e.Message);
			} catch (UnauthorizedAccessException e) {
				Debug.LogError("SaveToStorage " + path + " : " + e.Message);
			}
			return false;
		}

		//============================================================
		// オブジェクト検索
		//============================================================
		/// <summary>
		/// Depth-first search of the children under parent (parent itself excluded) for an
		/// object with this name; null when there is none.
		/// </summary>
		public static GameObject SearchGameObjectRecursively(string name, Transform parent) {
			if (parent == null) {
				return null;
			}
			for (int i = 0; i < parent.childCount; i++) {
				Transform child = parent.GetChild(i);
				if (child.gameObject.name == name) {
					return child.gameObject;
				}
				GameObject found = SearchGameObjectRecursively(name, child);
				if (found != null) {
					return found;
				}
			}
			return null;
		}
	}
}
