// Stand-in for the game's server: the console program. Settings (argument, else environment):
//   --port N      LANDELOR_SERVER_PORT     port on 127.0.0.1 (default 18080; 0 = a free one, printed)
//   --bundles DIR LANDELOR_SERVER_BUNDLES  bundle folders (default: the nearest Assets/Bundles upwards)
//   --content DIR LANDELOR_SERVER_CONTENT  JSON content files (default: Content/ beside the program)
//   --state DIR   LANDELOR_SERVER_STATE    keep the state in DIR/state.json (default: memory only)
//   --verbose     LANDELOR_SERVER_LOG=1    one line per request on standard error
using System;
using System.Threading;

namespace LandeLor.Server
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			string port = Environment.GetEnvironmentVariable("LANDELOR_SERVER_PORT");
			string bundles = Environment.GetEnvironmentVariable("LANDELOR_SERVER_BUNDLES");
			string content = Environment.GetEnvironmentVariable("LANDELOR_SERVER_CONTENT");
			string state = Environment.GetEnvironmentVariable("LANDELOR_SERVER_STATE");
			bool verbose = Environment.GetEnvironmentVariable("LANDELOR_SERVER_LOG") == "1";
			for (int i = 0; i < args.Length; i++) {
				string next = i + 1 < args.Length ? args[i + 1] : null;
				switch (args[i]) {
				case "--port": port = next; i++; break;
				case "--bundles": bundles = next; i++; break;
				case "--content": content = next; i++; break;
				case "--state": state = next; i++; break;
				case "--verbose": verbose = true; break;
				default:
					Console.Error.WriteLine("usage: GameServer [--port N] [--bundles DIR] [--content DIR] [--state DIR] [--verbose]");
					return 2;
				}
			}
			int p;
			if (string.IsNullOrEmpty(port)) p = 18080;
			else if (!int.TryParse(port, out p) || p < 0 || p > 65535) {
				Console.Error.WriteLine("bad port: " + port);
				return 2;
			}
			if (string.IsNullOrEmpty(bundles)) bundles = GameServer.FindBundlesRoot();
			using (GameServer server = new GameServer(string.IsNullOrEmpty(content) ? null : content, bundles, p,
				string.IsNullOrEmpty(state) ? null : state)) {
				if (verbose) server.Log = line => Console.Error.WriteLine(line);
				server.Start();
				Console.WriteLine("GameServer listening on " + server.Url);
				Console.Out.Flush();
				ManualResetEventSlim stop = new ManualResetEventSlim();
				Console.CancelKeyPress += (s, e) => { e.Cancel = true; stop.Set(); };
				AppDomain.CurrentDomain.ProcessExit += (s, e) => stop.Set();
				stop.Wait();
			}
			return 0;
		}
	}
}
