// Plain stand-in for the Unity engine (no renderer): Time, Screen, Application, Debug, Input,
// PlayerPrefs (a text file under persistentDataPath), SystemInfo, Profiler, QualitySettings,
// TouchScreenKeyboard and the enums that go with them.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
	/// <summary>Frame-driven: every EngineHost.RunFrame advances the clocks by one frame time, so runs repeat.</summary>
	public static class Time
	{
		internal static float s_Time;
		internal static float s_DeltaTime;
		internal static float s_Realtime;
		internal static int s_FrameCount;
		internal static float s_LevelLoadTime;
		static float s_TimeScale = 1f;

		internal static void Advance(float frameTime)
		{
			s_FrameCount++;
			s_DeltaTime = frameTime * s_TimeScale;
			s_Time += s_DeltaTime;
			s_Realtime += frameTime;
		}
		internal static void Reset()
		{
			s_Time = 0f; s_DeltaTime = 0f; s_Realtime = 0f; s_FrameCount = 0; s_LevelLoadTime = 0f;
			s_TimeScale = 1f; captureFramerate = 0; fixedDeltaTime = 0.02f;
		}

		public static float time { get { return s_Time; } }
		public static float deltaTime { get { return s_DeltaTime; } }
		/// <summary>
		/// Returns the raw frame time, unlike Unity, which gives a smoothed average of recent frame
		/// times.
		/// </summary>
		public static float smoothDeltaTime { get { return s_DeltaTime; } }
		/// <summary>
		/// Same as time in this stub; Unity reports the time of the latest fixed step, which moves
		/// in fixedDeltaTime increments.
		/// </summary>
		public static float fixedTime { get { return s_Time; } }
		public static float fixedDeltaTime { get; set; } = 0.02f;
		/// <summary>
		/// A fixed value with no setter, unlike Unity, where maximumDeltaTime can be set.
		/// </summary>
		public static float maximumDeltaTime { get { return 0.3333333f; } }
		/// <summary>Unscaled frame time summed (not the wall clock).</summary>
		public static float realtimeSinceStartup { get { return s_Realtime; } }
		public static float timeSinceLevelLoad { get { return s_Time - s_LevelLoadTime; } }
		public static int frameCount { get { return s_FrameCount; } }
		public static int renderedFrameCount { get { return s_FrameCount; } }
		public static float timeScale
		{
			get { return s_TimeScale; }
			set { if (value < 0f) throw new ArgumentException("Time.timeScale is out of range."); s_TimeScale = value; }
		}
		/// <summary>When above 0, a frame lasts 1/captureFramerate seconds instead of EngineHost.FrameTime.</summary>
		public static int captureFramerate { get; set; }
	}

	public static class Screen
	{
		internal static int s_Width = 640;
		internal static int s_Height = 960;
		/// <summary>
		/// Fixed at 640 by 960 in this stub, through internal fields only; Unity reports the actual
		/// screen size.
		/// </summary>
		public static int width { get { return s_Width; } }
		public static int height { get { return s_Height; } }
		/// <summary>
		/// Only stored in this stub; Unity also applies the value to the device's screen dimming.
		/// </summary>
		public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
	}

	public sealed class SleepTimeout
	{
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}

	public enum RuntimePlatform { IPhonePlayer = 8, Android = 11 }

	public enum NetworkReachability { NotReachable = 0, ReachableViaLocalAreaNetwork = 2 }

	public static class Application
	{
		/// <summary>RuntimePlatform.Android: the code is built with UNITY_ANDROID.</summary>
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
		public static string persistentDataPath { get { return EngineHost.PersistentDataPath; } }
		public static string temporaryCachePath
		{
			// Placed under persistentDataPath/cache and created on each read; Unity returns a
			// separate cache folder of the platform.
			get { string p = Path.Combine(EngineHost.PersistentDataPath, "cache"); Directory.CreateDirectory(p); return p; }
		}
		public static string dataPath { get { return Path.Combine(EngineHost.DataRoot, "Assets"); } }
		/// <summary>Settable by the host/tests to simulate being offline.</summary>
		public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
		/// <summary>Kept only: frames run at EngineHost.FrameTime.</summary>
		public static int targetFrameRate { get; set; } = 30;

		public static string loadedLevelName { get { return EngineHost.s_LoadedLevelName; } }

		/// <summary>The scene (EngineHost.RegisterScene table) changes at the end of the current frame.</summary>
		public static void LoadLevel(string name) { EngineHost.RequestLoad(name); }
		public static AsyncOperation LoadLevelAsync(string levelName) { return EngineHost.RequestLoad(levelName); }

		/// <summary>Sets EngineHost.QuitRequested; the host ends the run.</summary>
		public static void Quit() { EngineHost.QuitRequested = true; }
		/// <summary>Recorded in EngineHost.OpenedUrls; nothing is opened.</summary>
		public static void OpenURL(string url) { EngineHost.OpenedUrls.Add(url); }

		internal static void ResetStandIn() { internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork; targetFrameRate = 30; }
	}

	/// <summary>Writes to standard error (long messages cut), unless EngineHost.Quiet.</summary>
	public static class Debug
	{
		/// <summary>False, as in a release build on a device (settable by the host/tests).</summary>
		public static bool isDebugBuild { get; set; }

		static void Write(string prefix, object message)
		{
			if (EngineHost.Quiet) return;
			string text = message == null ? "Null" : message.ToString();
			if (text.Length > 2000) text = text.Substring(0, 2000) + "...";
			try { Console.Error.WriteLine(prefix + text); } catch (Exception) { }
		}

		public static void Log(object message) { Write("", message); }
		public static void LogWarning(object message) { Write("warning: ", message); }
		public static void LogError(object message) { Write("error: ", message); }
		public static void LogException(Exception exception) { Write("exception: ", exception); }
		/// <summary>
		/// Does nothing, unlike Unity, which pauses the editor.
		/// </summary>
		public static void Break() { }
	}

	public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }

	public struct Touch
	{
		public int fingerId { get; internal set; }
		public Vector2 position { get; internal set; }
		public TouchPhase phase { get; internal set; }
	}

	/// <summary>Input fed by EngineHost's injection calls. Screen coordinates as in Unity: origin bottom-left,
	/// y up. Mouse button 0 mirrors finger 0 (down on its Began frame, up on its Ended frame).</summary>
	public static class Input
	{
		static readonly List<Touch> s_Touches = new List<Touch>();
		static readonly List<KeyValuePair<int, KeyValuePair<Vector2, TouchPhase>>> s_Pending = new List<KeyValuePair<int, KeyValuePair<Vector2, TouchPhase>>>();
		static readonly HashSet<KeyCode> s_KeysHeld = new HashSet<KeyCode>();
		static readonly List<KeyCode> s_KeyQueue = new List<KeyCode>();
		static Vector3 s_MousePosition;
		static bool s_MouseHeld, s_MouseDown, s_MouseUp;

		internal static void Inject(int finger, Vector2 pos, TouchPhase phase)
		{
			lock (s_Pending) s_Pending.Add(new KeyValuePair<int, KeyValuePair<Vector2, TouchPhase>>(finger, new KeyValuePair<Vector2, TouchPhase>(pos, phase)));
		}
		internal static void InjectKey(KeyCode key) { lock (s_Pending) s_KeyQueue.Add(key); }

		/// <summary>Applies at most one queued event per finger; keys queued since the last frame are held for this frame.</summary>
		internal static void BeginFrame()
		{
			// Ended/cancelled touches of the last frame go away; began/moved ones become stationary.
			s_Touches.RemoveAll(t => t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled);
			for (int i = 0; i < s_Touches.Count; i++)
			{
				Touch t = s_Touches[i];
				t.phase = TouchPhase.Stationary;
				s_Touches[i] = t;
			}
			s_MouseDown = false; s_MouseUp = false;
			lock (s_Pending)
			{
				HashSet<int> used = new HashSet<int>();
				for (int i = 0; i < s_Pending.Count; i++)
				{
					int finger = s_Pending[i].Key;
					if (!used.Add(finger)) continue;
					Vector2 pos = s_Pending[i].Value.Key;
					TouchPhase ph = s_Pending[i].Value.Value;
					s_Pending.RemoveAt(i); i--;
					int idx = s_Touches.FindIndex(t => t.fingerId == finger);
					if (ph == TouchPhase.Began)
					{
						Touch t = new Touch { fingerId = finger, position = pos, phase = TouchPhase.Began };
						if (idx >= 0) s_Touches[idx] = t; else s_Touches.Add(t);
					}
					else if (idx >= 0)
					{
						Touch t = s_Touches[idx];
						t.position = pos;
						t.phase = ph;
						s_Touches[idx] = t;
					}
				}
				s_KeysHeld.Clear();
				foreach (KeyCode k in s_KeyQueue) s_KeysHeld.Add(k);
				s_KeyQueue.Clear();
			}
			int f0 = s_Touches.FindIndex(t => t.fingerId == 0);
			if (f0 >= 0)
			{
				Touch t = s_Touches[f0];
				s_MousePosition = new Vector3(t.position.x, t.position.y, 0f);
				if (t.phase == TouchPhase.Began) { s_MouseDown = true; s_MouseHeld = true; }
				else if (t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled) { s_MouseUp = s_MouseHeld; s_MouseHeld = false; }
			}
		}
		internal static void Reset()
		{
			lock (s_Pending) { s_Pending.Clear(); s_KeyQueue.Clear(); }
			s_Touches.Clear(); s_KeysHeld.Clear();
			s_MouseHeld = s_MouseDown = s_MouseUp = false;
			s_MousePosition = Vector3.zero;
			multiTouchEnabled = true;
		}

		public static int touchCount { get { return s_Touches.Count; } }
		public static Touch[] touches { get { return s_Touches.ToArray(); } }
		public static Touch GetTouch(int index) { return s_Touches[index]; }
		public static bool multiTouchEnabled { get; set; } = true;
		public static Vector3 mousePosition { get { return s_MousePosition; } }
		/// <summary>A device lying still, face up.</summary>
		public static Vector3 acceleration { get { return new Vector3(0f, 0f, -1f); } }

		public static bool GetMouseButton(int button) { return button == 0 && s_MouseHeld; }
		public static bool GetMouseButtonDown(int button) { return button == 0 && s_MouseDown; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && s_MouseUp; }
		/// <summary>A key given to EngineHost.PressKey is held for exactly one frame.</summary>
		public static bool GetKey(KeyCode key) { return s_KeysHeld.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return s_KeysHeld.Contains(key); }
		/// <summary>No axes on the device: always 0.</summary>
		public static float GetAxis(string axisName) { return 0f; }
	}

	public enum KeyCode { None = 0, Escape = 27 }

	/// <summary>Kept in memory and written to persistentDataPath/PlayerPrefs.txt on Save (and by
	/// EngineHost.ApplicationQuit, as the engine does on quit). Format: one "key\ttype\tvalue" line per
	/// entry, type i/f/s, key and value with \\, \t, \n, \r escaped.</summary>
	public static class PlayerPrefs
	{
		static Dictionary<string, object> s_Values;
		static readonly object s_Lock = new object();

		static string FilePath { get { return Path.Combine(EngineHost.PersistentDataPath, "PlayerPrefs.txt"); } }

		internal static void Unload() { lock (s_Lock) s_Values = null; }

		static Dictionary<string, object> Values
		{
			get
			{
				if (s_Values != null) return s_Values;
				s_Values = new Dictionary<string, object>();
				string path = FilePath;
				if (!File.Exists(path)) return s_Values;
				foreach (string line in File.ReadAllLines(path, Encoding.UTF8))
				{
					string[] p = line.Split('\t');
					if (p.Length != 3) continue;
					string key = Unescape(p[0]), val = Unescape(p[2]);
					if (p[1] == "i" && int.TryParse(val, NumberStyles.Integer, CultureInfo.InvariantCulture, out int iv)) s_Values[key] = iv;
					else if (p[1] == "f" && float.TryParse(val, NumberStyles.Float, CultureInfo.InvariantCulture, out float fv)) s_Values[key] = fv;
					else if (p[1] == "s") s_Values[key] = val;
				}
				return s_Values;
			}
		}

		static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r"); }
		static string Unescape(string s)
		{
			StringBuilder sb = new StringBuilder(s.Length);
			for (int i = 0; i < s.Length; i++)
			{
				char c = s[i];
				if (c == '\\' && i + 1 < s.Length)
				{
					char n = s[++i];
					sb.Append(n == 't' ? '\t' : n == 'n' ? '\n' : n == 'r' ? '\r' : n);
				}
				else sb.Append(c);
			}
			return sb.ToString();
		}

		static void Set(string key, object value)
		{
			if (key == null) throw new ArgumentNullException("key");
			lock (s_Lock) Values[key] = value;
		}
		static T Get<T>(string key, T defaultValue)
		{
			lock (s_Lock) return key != null && Values.TryGetValue(key, out object v) && v is T t ? t : defaultValue;
		}

		public static void SetInt(string key, int value) { Set(key, value); }
		public static void SetFloat(string key, float value) { Set(key, value); }
		public static void SetString(string key, string value) { Set(key, value ?? ""); }
		public static int GetInt(string key, int defaultValue) { return Get(key, defaultValue); }
		public static float GetFloat(string key, float defaultValue) { return Get(key, defaultValue); }
		public static string GetString(string key, string defaultValue) { return Get(key, defaultValue); }
		public static bool HasKey(string key) { lock (s_Lock) return key != null && Values.ContainsKey(key); }
		public static void DeleteKey(string key) { lock (s_Lock) Values.Remove(key); }

		public static void Save()
		{
			lock (s_Lock)
			{
				StringBuilder sb = new StringBuilder();
				foreach (KeyValuePair<string, object> kv in Values)
				{
					string type = kv.Value is int ? "i" : kv.Value is float ? "f" : "s";
					string val = kv.Value is float f ? f.ToString("R", CultureInfo.InvariantCulture) : Convert.ToString(kv.Value, CultureInfo.InvariantCulture);
					sb.Append(Escape(kv.Key)).Append('\t').Append(type).Append('\t').Append(Escape(val)).Append('\n');
				}
				string path = FilePath;
				File.WriteAllText(path + ".tmp", sb.ToString(), new UTF8Encoding(false));
				File.Move(path + ".tmp", path, true);
			}
		}
	}

	public static class SystemInfo
	{
		static string s_DeviceId;
		/// <summary>Made once from a new Guid and kept in persistentDataPath/device_id.txt.</summary>
		public static string deviceUniqueIdentifier
		{
			get
			{
				if (s_DeviceId != null) return s_DeviceId;
				string path = Path.Combine(EngineHost.PersistentDataPath, "device_id.txt");
				if (File.Exists(path)) s_DeviceId = File.ReadAllText(path).Trim();
				if (string.IsNullOrEmpty(s_DeviceId))
				{
					s_DeviceId = Guid.NewGuid().ToString("N");
					File.WriteAllText(path, s_DeviceId);
				}
				return s_DeviceId;
			}
		}
		internal static void Reset() { s_DeviceId = null; }
	}

	/// <summary>Figures from the .NET runtime.</summary>
	public static class Profiler
	{
		public static uint GetMonoHeapSize() { return (uint)Math.Min(uint.MaxValue, GC.GetGCMemoryInfo().HeapSizeBytes); }
		public static uint GetMonoUsedSize() { return (uint)Math.Min(uint.MaxValue, GC.GetTotalMemory(false)); }
		public static uint GetTotalAllocatedMemory() { return (uint)Math.Min(uint.MaxValue, GC.GetTotalMemory(false)); }
		public static uint GetTotalReservedMemory() { return (uint)Math.Min(uint.MaxValue, Environment.WorkingSet); }
	}

	public static class QualitySettings
	{
		/// <summary>Kept only (nothing is rendered).</summary>
		public static void SetQualityLevel(int index, bool applyExpensiveChanges) { }
	}

	public enum TouchScreenKeyboardType { Default = 0 }

	/// <summary>The soft keyboard. Nobody types on it unless the host does (EngineHost.KeyboardType /
	/// KeyboardCancel finish the open keyboard).</summary>
	public class TouchScreenKeyboard
	{
		static TouchScreenKeyboard s_Open;

		public string text { get; set; }
		public bool done { get; private set; }

		TouchScreenKeyboard(string text) { this.text = text ?? ""; }

		public static TouchScreenKeyboard Open(string text) { return Open(text, TouchScreenKeyboardType.Default); }
		/// <summary>
		/// keyboardType is ignored and any previous keyboard is replaced; Unity uses the type to
		/// pick the keyboard layout.
		/// </summary>
		public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType)
		{
			s_Open = new TouchScreenKeyboard(text);
			return s_Open;
		}

		internal static bool StandInFinish(string typed)
		{
			TouchScreenKeyboard k = s_Open;
			if (k == null || k.done) return false;
			if (typed != null) k.text = typed;
			k.done = true;
			return true;
		}
		internal static bool StandInIsOpen { get { return s_Open != null && !s_Open.done; } }
		internal static void Reset() { s_Open = null; }
	}
}
