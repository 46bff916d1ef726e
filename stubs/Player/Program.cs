// The start program, standing in for the engine's host/player (what the Unity player does on the
// device): it sets up the engine stand-in (UnityEngine.EngineHost), starts the game server stand-in
// in-process when nothing listens on the server port, registers the scenes (name -> root component),
// loads the first scene, runs frames and reads typed commands.
//
// usage: Player [--scene NAME] [--script FILE] [--frames N] [--no-server] [--log] [--root DIR]
//   --scene NAME   first scene (default TitleScene; Boot = the debug start, DebugScene)
//   --script FILE  read the commands from FILE instead of standard input
//   --frames N     with no commands: frames to run at most (default 600); also the default limit of `wait`
//   --no-server    do not start the game server stand-in
//   --log          show the game's Debug.Log output on standard error
//   --root DIR     the repository root (folder holding Assets/Resources; default: searched upward)
// Environment: LANDELOR_DATA (persistent data path, default ./.player-data),
//              LANDELOR_SERVER (default http://127.0.0.1:18080; the port the server stand-in takes).
//
// Commands, one per line (blank lines and lines starting with # are skipped); each runs one frame at least:
//   tap X Y         a touch at screen pixel X,Y (origin top-left): begins this frame, ends the next
//   tap ID          a touch at the middle of the drawn view with that id (from the last dump's list)
//   back            the Android back key (KeyCode.Escape)
//   type TEXT       finishes the open soft keyboard with TEXT (the rest of the line)
//   page MESSAGE    the shown web page sends MESSAGE (the rest of the line) to the game, as its links do
//   frames N        run N frames
//   wait SCENE [N]  run frames until SCENE is the loaded level (at most N frames)
//   dump            what is on screen: every drawn view (layer, kind, id, place, text or image),
//                   the scene, and the GUI calls of the last OnGUI
//   scene           print the loaded scene
//   quit            stop
// At the end of the input the program quits. With no commands at all it runs until Application.Quit
// or the frame limit and prints a final dump.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net.Sockets;
using System.Reflection;
using LanbeTix.Gfx;
using UnityEngine;

namespace PlayerHost
{
	public static class PlayerProgram
	{
		const int ScreenW = 640, ScreenH = 960;   // the aspect of SystemManager.BaseScreenSize

		static int s_ErrorsShown, s_UrlsShown, s_Limit = 600;
		static string s_LastScene = "";
		static LandeLor.Server.GameServer s_Server;

		public static int Main(string[] args)
		{
			string first = "TitleScene", script = null, root = null;
			bool server = true, log = false;
			s_ErrorsShown = s_UrlsShown = 0; s_LastScene = ""; s_Server = null;   // a second run in the same process
			for (int i = 0; i < args.Length; i++)
			{
				string next = i + 1 < args.Length ? args[i + 1] : null;
				if (next == null && args[i] != "--no-server" && args[i] != "--log") args[i] = "?";
				switch (args[i])
				{
					case "--scene": first = next; i++; break;
					case "--script": script = next; i++; break;
					case "--frames": s_Limit = Int(next, 600); i++; break;
					case "--root": root = next; i++; break;
					case "--no-server": server = false; break;
					case "--log": log = true; break;
					default:
						Console.Error.WriteLine("usage: Player [--scene NAME] [--script FILE] [--frames N] [--no-server] [--log] [--root DIR]");
						return 2;
				}
			}
			root = Path.GetFullPath(root ?? FindRoot());
			string data = Environment.GetEnvironmentVariable("LANDELOR_DATA");
			data = Path.GetFullPath(string.IsNullOrEmpty(data) ? ".player-data" : data);
			EngineHost.Init(root, ScreenW, ScreenH, data);
			EngineHost.Quiet = !log;
			Say("root " + root + ", data " + data + ", screen " + ScreenW + "x" + ScreenH);

			if (server) StartServer(root, data);
			RegisterScenes();
			if (Array.IndexOf(EngineHost.SceneNames(), first) < 0)
			{
				Console.Error.WriteLine("no scene named " + first);
				return 2;
			}

			TextReader input = script != null ? File.OpenText(script) : Console.In;
			try
			{
				EngineHost.LoadScene(first);
				AfterFrame();
				string line = input.ReadLine();
				if (line == null)
				{
					Step(s_Limit);
					Dump();
				}
				for (; line != null && !EngineHost.QuitRequested; line = input.ReadLine())
				{
					if (!Exec(line.Trim())) break;
				}
				if (EngineHost.QuitRequested) Say("Application.Quit at frame " + EngineHost.FrameCount);
				EngineHost.ApplicationQuit();
				PlayerPrefs.Save();
				AfterFrame();
			}
			finally
			{
				if (script != null) input.Dispose();
				if (s_Server != null) s_Server.Dispose();
			}
			return 0;
		}

		// ------------------------------------------------------------------ setup
		/// <summary>The folder holding Assets/Resources (or src/LandeLor.csproj), from the current folder or the program's, upward.</summary>
		static string FindRoot()
		{
			foreach (string start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
			{
				for (DirectoryInfo d = new DirectoryInfo(start); d != null; d = d.Parent)
				{
					if (Directory.Exists(Path.Combine(d.FullName, "Assets", "Resources")) || File.Exists(Path.Combine(d.FullName, "src", "LandeLor.csproj")))
						return d.FullName;
				}
			}
			return Directory.GetCurrentDirectory();
		}

		static void StartServer(string root, string data)
		{
			string url = Environment.GetEnvironmentVariable("LANDELOR_SERVER");
			if (string.IsNullOrEmpty(url)) url = "http://127.0.0.1:18080";
			Uri u;
			if (!Uri.TryCreate(url, UriKind.Absolute, out u) || (u.Host != "127.0.0.1" && u.Host != "localhost"))
			{
				Say("server " + url + " is not on 127.0.0.1: not started");
				return;
			}
			if (Listening(u.Port))
			{
				Say("server: something already listens on port " + u.Port + ", using it");
				return;
			}
			string content = Path.Combine(root, "stubs", "GameServer", "Content");
			s_Server = new LandeLor.Server.GameServer(Directory.Exists(content) ? content : null,
				Path.Combine(root, "Assets", "Bundles"), u.Port, Path.Combine(data, "server"));
			s_Server.Start();
			Say("server stand-in started on " + s_Server.Url);
		}

		static bool Listening(int port)
		{
			try
			{
				using (TcpClient c = new TcpClient())
				{
					return c.ConnectAsync("127.0.0.1", port).Wait(500) && c.Connected;
				}
			}
			catch (Exception)
			{
				return false;
			}
		}

		/// <summary>Scene name -> root component. Engine scenes are not written, so: the table below, then every
		/// MonoBehaviour of the game named like the scene (global namespace first, then LandeLor.Game, LandeLor.Test).</summary>
		static void RegisterScenes()
		{
			Type[] types;
			try { types = typeof(PostRenderManager).Assembly.GetTypes(); }
			catch (ReflectionTypeLoadException e) { types = e.Types; }
			string[] spaces = { null, "LandeLor.Game", "LandeLor.Test" };
			Dictionary<string, Type> byName = new Dictionary<string, Type>();
			foreach (string ns in spaces)
			{
				foreach (Type t in types)
				{
					if (t == null || t.Namespace != ns || t.IsAbstract || t.IsNested || t.IsGenericTypeDefinition || !typeof(MonoBehaviour).IsAssignableFrom(t)) continue;
					if (!byName.ContainsKey(t.Name)) byName.Add(t.Name, t);
				}
			}
			string[,] table = { { "TitleScene", "TitleScene2" }, { "Boot", "DebugScene" }, { "TestEtc", "EtcScene" } };
			for (int i = 0; i < table.GetLength(0); i++)
			{
				Type t;
				if (byName.TryGetValue(table[i, 1], out t)) EngineHost.RegisterScene(table[i, 0], t);
				else Say("scene " + table[i, 0] + ": no class " + table[i, 1]);
			}
			foreach (KeyValuePair<string, Type> kv in byName)
			{
				if (Array.IndexOf(EngineHost.SceneNames(), kv.Key) < 0) EngineHost.RegisterScene(kv.Key, kv.Value);
			}
		}

		// ------------------------------------------------------------------ commands
		static bool Exec(string line)
		{
			if (line.Length == 0 || line[0] == '#') return true;
			Console.WriteLine("> " + line);
			string[] a = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
			switch (a[0])
			{
				case "tap":
				{
					float x, y;
					if (a.Length >= 3 && float.TryParse(a[1], NumberStyles.Float, CultureInfo.InvariantCulture, out x)
						&& float.TryParse(a[2], NumberStyles.Float, CultureInfo.InvariantCulture, out y)) { }
					else if (a.Length == 2 && FindView(a[1], out x, out y)) Say("tap " + a[1] + " at " + Fmt(x) + " " + Fmt(y));
					else { Say("tap: give X Y, or the id of a drawn view"); Step(1); return true; }
					EngineHost.Tap(x, Screen.height - y);
					Step(2);
					return true;
				}
				case "hold":
				{
					// hold X Y SECONDS, or hold ID SECONDS: the finger stays down that long.
					float x, y, s;
					bool byId = a.Length == 3;
					if (!(byId ? FindView(a[1], out x, out y) : a.Length == 4
						&& float.TryParse(a[1], NumberStyles.Float, CultureInfo.InvariantCulture, out x)
						&& float.TryParse(a[2], NumberStyles.Float, CultureInfo.InvariantCulture, out y))
						|| !float.TryParse(a[a.Length - 1], NumberStyles.Float, CultureInfo.InvariantCulture, out s))
					{ Say("hold: give X Y SECONDS, or the id of a drawn view and SECONDS"); Step(1); return true; }
					EngineHost.InjectTouchBegin(x, Screen.height - y);
					Step(Math.Max(1, (int)Math.Ceiling(s / EngineHost.FrameTime)));
					EngineHost.InjectTouchEnd(x, Screen.height - y);
					Step(1);
					return true;
				}
				case "back":
					EngineHost.PressKey(KeyCode.Escape);
					Step(2);
					return true;
				case "type":
				{
					string text = line.Length > 4 ? line.Substring(5) : "";
					if (!EngineHost.KeyboardType(text)) Say("type: no soft keyboard is open");
					Step(1);
					return true;
				}
				case "page":
				{
					WebViewObject page = WebViewObject.Last;
					if (page == null || !page.Visible) Say("page: no web page is shown");
					else page.CallFromJS(line.Length > 4 ? line.Substring(5) : "");
					Step(1);
					return true;
				}
				case "frames":
					Step(a.Length > 1 ? Math.Max(1, Int(a[1], 1)) : 1);
					return true;
				case "wait":
				{
					if (a.Length < 2) { Say("wait: give a scene name"); Step(1); return true; }
					int max = a.Length > 2 ? Int(a[2], s_Limit) : s_Limit, n = 0;
					do { Step(1); n++; }
					while (Application.loadedLevelName != a[1] && n < max && !EngineHost.QuitRequested);
					Say(Application.loadedLevelName == a[1] ? "in " + a[1] + " after " + n + " frames"
						: "wait: still in " + Application.loadedLevelName + " after " + n + " frames");
					return true;
				}
				case "dump":
					Step(1);
					Dump();
					return true;
				case "scene":
					Step(1);
					Say("scene " + Application.loadedLevelName + " at frame " + EngineHost.FrameCount);
					return true;
				case "quit":
					return false;
				default:
					Say("unknown command: " + a[0] + " (tap, hold, back, type, page, frames, wait, dump, scene, quit)");
					Step(1);
					return true;
			}
		}

		static int Int(string s, int dflt)
		{
			int v;
			return int.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out v) ? v : dflt;
		}

		/// <summary>The middle of the top-most drawn view with this id, in screen pixels from the top-left.</summary>
		static bool FindView(string id, out float x, out float y)
		{
			IReadOnlyList<DrawRecord> last = PostRenderManager.LastFrame;
			float rs = PostRenderManager.renderingScale;
			for (int i = last.Count - 1; i >= 0; i--)
			{
				DrawRecord r = last[i];
				if (r.Id != id && r.ExId != id) continue;
				x = (r.Place.x + r.Place.width * 0.5f) / rs;
				y = (r.Place.y + r.Place.height * 0.5f) / rs;
				return true;
			}
			x = y = 0f;
			return false;
		}

		// ------------------------------------------------------------------ frames and output
		static void Step(int n)
		{
			for (int i = 0; i < n && !EngineHost.QuitRequested; i++)
			{
				try { EngineHost.RunFrame(); }
				catch (Exception e) { Console.WriteLine("error [frame " + EngineHost.FrameCount + "]: " + OneLine(e)); }
				AfterFrame();
			}
		}

		/// <summary>Prints what happened in the frame: engine errors, a scene change, URLs opened.</summary>
		static void AfterFrame()
		{
			for (; s_ErrorsShown < EngineHost.Errors.Count; s_ErrorsShown++)
				Console.WriteLine("error [frame " + EngineHost.FrameCount + "]: " + OneLine(EngineHost.Errors[s_ErrorsShown]));
			for (; s_UrlsShown < EngineHost.OpenedUrls.Count; s_UrlsShown++)
				Say("open url " + EngineHost.OpenedUrls[s_UrlsShown]);
			string scene = Application.loadedLevelName;
			if (scene != s_LastScene)
			{
				s_LastScene = scene;
				Say("scene " + scene + " loaded at frame " + EngineHost.FrameCount);
			}
		}

		static string OneLine(Exception e)
		{
			string at = "";
			if (e.StackTrace != null)
			{
				string s = e.StackTrace.TrimStart();
				int nl = s.IndexOf('\n');
				at = " " + (nl >= 0 ? s.Substring(0, nl) : s).Trim();
			}
			return (e.GetType().Name + ": " + e.Message + at).Replace("\r", "").Replace("\n", " | ");
		}

		static void Dump()
		{
			IReadOnlyList<DrawRecord> last = PostRenderManager.LastFrame;
			float rs = PostRenderManager.renderingScale;
			Console.WriteLine("== dump: frame " + EngineHost.FrameCount + ", scene " + Application.loadedLevelName + ", screen "
				+ Screen.width + "x" + Screen.height + ", drawn in frame " + PostRenderManager.LastFrameNumber + ": " + last.Count);
			foreach (DrawRecord r in last)
			{
				string line = r.ToString();
				if (r.View != null && !string.IsNullOrEmpty(r.Id))
					line += "  tap=" + Fmt((r.Place.x + r.Place.width * 0.5f) / rs) + "," + Fmt((r.Place.y + r.Place.height * 0.5f) / rs);
				Console.WriteLine("  " + line);
			}
			foreach (string g in EngineHost.GuiCalls) Console.WriteLine("  gui " + g);
			Console.WriteLine("== end");
		}

		static string Fmt(float v) { return ((int)Math.Round(v)).ToString(CultureInfo.InvariantCulture); }

		static void Say(string s) { Console.WriteLine("-- " + s); }
	}
}
