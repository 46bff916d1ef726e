// Stand-in for the game's server: HTTP on 127.0.0.1. POST /quiz/... game commands (signature line
// + MessagePack body in, MessagePack map out) and GET /assets/<ver>/<platform>/<name> (the CDN).
// Usable in-process: new GameServer(contentRoot, bundlesRoot, port).Start().
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace LandeLor.Server
{
	public sealed class GameServer : IDisposable
	{
		private readonly HttpListener listener = new HttpListener();
		private readonly Game game;
		private readonly Cdn cdn;
		private Thread loop;
		private volatile bool running;

		/// <summary>The port listened on (the free port picked when 0 was asked, after Start).</summary>
		public int Port { get; private set; }

		/// <summary>http://127.0.0.1:PORT (no trailing slash), after Start.</summary>
		public string Url { get { return "http://127.0.0.1:" + Port; } }

		/// <summary>One line per request, when set.</summary>
		public Action<string> Log
		{
			get { return log; }
			set { log = value; game.Log = value; }
		}
		private Action<string> log;

		public Game Game { get { return game; } }

		/// <param name="contentRoot">the folder of the JSON content files (null: Content/ beside the program)</param>
		/// <param name="bundlesRoot">the folder holding one folder per bundle (Assets/Bundles)</param>
		/// <param name="port">0 picks a free port</param>
		/// <param name="stateDir">where state.json is kept (null: memory only)</param>
		public GameServer(string contentRoot, string bundlesRoot, int port, string stateDir = null)
		{
			contentRoot = contentRoot ?? DefaultContentRoot();
			game = new Game(Content.Load(contentRoot), stateDir == null ? null : Path.Combine(stateDir, "state.json"));
			cdn = new Cdn(bundlesRoot);
			Port = port;
		}

		public static string DefaultContentRoot()
		{
			string beside = Path.Combine(AppContext.BaseDirectory, "Content");
			if (Directory.Exists(beside)) return beside;
			return Path.Combine(Directory.GetCurrentDirectory(), "Content");
		}

		/// <summary>Assets/Bundles in the current folder or the nearest folder above that has one.</summary>
		public static string FindBundlesRoot()
		{
			for (DirectoryInfo d = new DirectoryInfo(Directory.GetCurrentDirectory()); d != null; d = d.Parent) {
				string p = Path.Combine(d.FullName, "Assets", "Bundles");
				if (Directory.Exists(p)) return p;
			}
			return null;
		}

		public void Start()
		{
			if (Port == 0) {
				TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
				probe.Start();
				Port = ((IPEndPoint)probe.LocalEndpoint).Port;
				probe.Stop();
			}
			listener.Prefixes.Add("http://127.0.0.1:" + Port + "/");
			listener.Start();
			running = true;
			loop = new Thread(Loop) { IsBackground = true, Name = "GameServer" };
			loop.Start();
		}

		private void Loop()
		{
			while (running) {
				HttpListenerContext ctx;
				try {
					ctx = listener.GetContext();
				}
				catch (Exception) {
					if (!running) return;
					continue;
				}
				Task.Run(() => Serve(ctx));
			}
		}

		private void Serve(HttpListenerContext ctx)
		{
			try {
				string path = ctx.Request.Url.AbsolutePath;
				byte[] reply;
				string type = "application/octet-stream";
				int status = 200;
				if (path.StartsWith("/quiz/", StringComparison.Ordinal)) {
					reply = Quiz(path, ReadAll(ctx.Request.InputStream));
					type = "application/x-msgpack";
				}
				else if (path.StartsWith("/assets/", StringComparison.Ordinal)) {
					// /assets/<version>/<platform>/<name>: every version and platform get the same files.
					string name = path.Substring(path.LastIndexOf('/') + 1);
					reply = name == "sum.bytes" ? cdn.SumBytes() : cdn.Bundle(Uri.UnescapeDataString(name));
					if (reply == null) { status = 404; reply = Encoding.ASCII.GetBytes("not found\n"); type = "text/plain"; }
					log?.Invoke("GET " + path + " -> " + status);
				}
				else {
					status = 404;
					reply = Encoding.ASCII.GetBytes("not found\n");
					type = "text/plain";
				}
				ctx.Response.StatusCode = status;
				ctx.Response.ContentType = type;
				ctx.Response.ContentLength64 = reply.Length;
				if (ctx.Request.HttpMethod != "HEAD") ctx.Response.OutputStream.Write(reply, 0, reply.Length);
				ctx.Response.Close();
			}
			catch (Exception e) {
				log?.Invoke("request failed: " + e.Message);
				try { ctx.Response.StatusCode = 500; ctx.Response.Close(); } catch (Exception) { }
			}
		}

		/// <summary>Splits the signature line "//belrator:uid:sid:count:hash\r\n" from the body.</summary>
		public byte[] Quiz(string path, byte[] raw)
		{
			int eol = -1;
			for (int i = 0; i + 1 < raw.Length; i++) if (raw[i] == '\r' && raw[i + 1] == '\n') { eol = i; break; }
			long uid = 0;
			string sid = "", count = null, hash = null;
			int off = 0;
			if (eol >= 0) {
				string[] f = Encoding.ASCII.GetString(raw, 0, eol).Split(':');
				if (f.Length == 5 && f[0] == "//belrator") {
					long.TryParse(f[1], out uid);
					sid = f[2];
					count = f[3];
					hash = f[4].Trim().ToLowerInvariant();
					off = eol + 2;
				}
			}
			return game.Handle(path, uid, sid, count, hash, raw, off, raw.Length - off);
		}

		private static byte[] ReadAll(Stream s)
		{
			using (MemoryStream ms = new MemoryStream()) {
				s.CopyTo(ms);
				return ms.ToArray();
			}
		}

		public void Dispose()
		{
			running = false;
			try { listener.Stop(); listener.Close(); } catch (Exception) { }
			loop?.Join(2000);
		}
	}
}
