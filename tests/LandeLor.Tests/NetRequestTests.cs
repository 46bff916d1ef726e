using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using LanbeTix.Net;
using UnityEngine;
using Xunit;

namespace LandeLor.Tests
{
	/// <summary>
	/// The raw POST every game command goes out by, against a listener of the test's own.
	/// </summary>
	public class NetRequestTests
	{
		[Fact]
		public void PostCarriesBodyAndHeadersAndTheHandlerGetsTheReply()
		{
			// Port 0 lets the system pick a free port, which is read and then released for the
			// HttpListener to take.
			TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			int port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
			using (HttpListener listener = new HttpListener())
			{
				listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
				listener.Start();
				string seen = null;
				Task serve = listener.GetContextAsync().ContinueWith(t =>
				{
					HttpListenerContext c = t.Result;
					using (StreamReader r = new StreamReader(c.Request.InputStream))
						seen = c.Request.HttpMethod + " " + c.Request.Url.AbsolutePath + " " + c.Request.Headers["X-Tfw"] + " " + r.ReadToEnd();
					byte[] reply = Encoding.ASCII.GetBytes("pong");
					c.Response.OutputStream.Write(reply, 0, reply.Length);
					c.Response.Close();
				});

				EngineHost.Reset();
				EngineHost.Init(null, 640, 960, null);
				EngineHost.Quiet = true;
				UrlRequestRawHandler hn = UrlRequestRaw.Create("http://127.0.0.1:" + port + "/quiz/ping",
					Encoding.ASCII.GetBytes("ping"), new Dictionary<string, string> { { "X-Tfw", "7" } });
				Assert.True(EngineHost.RunUntil(hn.IsDone, 300));
				// The continuation sets seen, so waiting on it keeps the comparison below from
				// reading it too early.
				serve.Wait(5000);

				Assert.Equal("POST /quiz/ping 7 ping", seen);
				Assert.False(hn.HasError());
				Assert.Equal("pong", Encoding.ASCII.GetString(hn.data_));
			}
		}
	}
}
