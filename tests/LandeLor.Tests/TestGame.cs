using System;
using System.Collections;
using System.IO;
using System.Runtime.CompilerServices;
using LanbeTix;
using LandeLor.Core;
using LandeLor.Game;
using LandeLor.Net;
using LandeLor.Server;
using UnityEngine;
using Xunit;

namespace LandeLor.Tests
{
	/// <summary>
	/// What the program's host does, for the tests: one game server stand-in for the whole run
	/// (AppEnvAlt reads LANDELOR_SERVER once, so it is set before anything reads it), serving the
	/// repository's bundles and the tests' own; and a fresh engine with a scene root loaded.
	/// </summary>
	static class TestGame
	{
		public static readonly string Root = Path.GetFullPath(Path.Combine(SourceDir(), "..", ".."));
		public static readonly string Data = Path.Combine(Path.GetTempPath(), "landelor-tests-" + Environment.ProcessId);
		public static GameServer Server;

		static string SourceDir([CallerFilePath] string file = "") { return Path.GetDirectoryName(file); }

		[ModuleInitializer]
		internal static void StartServer()
		{
			string bundles = Path.Combine(Data, "bundles");
			Directory.CreateDirectory(Path.Combine(bundles, "Lua_TestsNet"));
			string real = Path.Combine(Root, "Assets", "Bundles");
			if (Directory.Exists(real))
				foreach (string d in Directory.GetDirectories(real))
					Directory.CreateSymbolicLink(Path.Combine(bundles, Path.GetFileName(d)), d);
			// The script the Lua test runs: asset "Probe.lua", key "Lua/TestsNet/Probe.lua".
			File.WriteAllText(Path.Combine(bundles, "Lua_TestsNet", "Probe.lua.txt"),
				"function Twice(n) result = n * 2; scene.enableFade = false end\n" +
				"function Update(dt) updates = (updates or 0) + 1 end\n");
			Server = new GameServer(Path.Combine(Root, "stubs", "GameServer", "Content"), bundles, 0, null);
			Server.Start();
			Environment.SetEnvironmentVariable("LANDELOR_SERVER", Server.Url);
			AppDomain.CurrentDomain.ProcessExit += (s, e) => { Server.Dispose(); try { Directory.Delete(Data, true); } catch (Exception) { } };
		}

		/// <summary>A fresh engine with scene "A" (a MainSceneBase root) loaded and one frame run.</summary>
		public static void NewEngine()
		{
			EngineHost.Reset();
			EngineHost.Init(Root, 640, 960, Data);
			EngineHost.Quiet = true;
			EngineHost.RegisterScene("A", typeof(MainSceneBase));
			EngineHost.RegisterScene("B", typeof(MainSceneBase));
			EngineHost.LoadScene("A");
			EngineHost.RunFrame();
		}

		/// <summary>Reads the CDN's list and loads the tests' Lua bundle, as the data download does.</summary>
		public static void LoadScripts()
		{
			IEnumerator setup = DataCacheControler.Instance.SetupInternal(AppEnvAlt.DataVer.ToString("D04"));
			Assert.True(EngineHost.RunUntil(() => !setup.MoveNext(), 300));
			BelratorGlobal global = Singleton<BelratorGlobal>.Instance;
			global.LoadLuaScript(new[] { "Lua_TestsNet.xab" });
			Assert.True(EngineHost.RunUntil(() => global.IsReadyLuaScript(), 300));
			Assert.NotNull(global.GetLuaScript("Lua/TestsNet/Probe.lua"));
		}

		/// <summary>Sends the command and runs frames until the session has accepted its reply.</summary>
		public static T Run<T>(T cmd) where T : NetBase
		{
			cmd.Send();
			Assert.True(EngineHost.RunUntil(() => !cmd.IsRun(), 300), cmd.SubUrl + " did not finish");
			return cmd;
		}

		/// <summary>What a new process of the program has: a fresh engine and none of the game's singletons;
		/// then the start program runs the commands with data as its persistent data. Gives what it printed.</summary>
		public static string Play(string data, params string[] commands)
		{
			return PlayFrom("TitleScene", data, commands);
		}

		/// <summary>Play, with scene as the first scene (--scene; "Boot" is the debug start).</summary>
		public static string PlayFrom(string scene, string data, params string[] commands)
		{
			string script = data + ".txt";
			File.WriteAllLines(script, commands);
			return Run(data, null, "--scene", scene, "--script", script);
		}

		/// <summary>Play from the title, each command chosen by next from what the program has printed so far
		/// (null ends the input).</summary>
		public static string Drive(string data, Func<string, string> next)
		{
			return Run(data, next);
		}

		static string Run(string data, Func<string, string> next, params string[] args)
		{
			EngineHost.Reset();
			clQGuiBase.layoutXmlCache.Clear();   // a new process reads its layouts anew, none left from another test
			foreach (Type t in typeof(BelratorGlobal).Assembly.GetTypes())
			{
				Type b = t.BaseType;
				if (b != null && b.IsGenericType && b.GetGenericTypeDefinition() == typeof(Singleton<>) && b.GetProperty("Instance").GetValue(null) != null)
					b.GetMethod("Release").Invoke(null, null);
			}
			Environment.SetEnvironmentVariable("LANDELOR_DATA", data);
			TextWriter console = Console.Out;
			TextReader input = Console.In;
			StringWriter output = new StringWriter();
			Console.SetOut(output);
			if (next != null) Console.SetIn(new Driven(output, next));
			try
			{
				string[] all = new string[args.Length + 2];
				all[0] = "--root";
				all[1] = Root;
				args.CopyTo(all, 2);
				Assert.Equal(0, PlayerHost.PlayerProgram.Main(all));
			}
			finally
			{
				Console.SetOut(console);
				Console.SetIn(input);
				Environment.SetEnvironmentVariable("LANDELOR_DATA", null);
				foreach (Type t in typeof(BelratorGlobal).Assembly.GetTypes())   // the program's process ends: the next one is not quitting
					if (t.BaseType != null && t.BaseType.IsGenericType && t.BaseType.GetGenericTypeDefinition() == typeof(SingletonMonoBehaviour<>))
						t.BaseType.GetField("mApplicationIsQuitting", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, false);
			}
			return output.ToString();
		}

		/// <summary>The program's standard input, answering from what it has printed.</summary>
		sealed class Driven : TextReader
		{
			readonly StringWriter m_Output;
			readonly Func<string, string> m_Next;

			public Driven(StringWriter output, Func<string, string> next) { m_Output = output; m_Next = next; }

			public override string ReadLine() { return m_Next(m_Output.ToString()); }
		}
	}
}
