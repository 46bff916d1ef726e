// Plain stand-in for the Unity engine (no renderer): WWW over System.Net.Http on a background task
// (http/https to this machine only; other hosts fail as unreachable) and file:// URLs.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
	/// <summary>
	/// The constructor counts the request as in flight and starts Run on a background task. Run
	/// either reads a local file or sends a GET or POST to a loopback http/https host, streaming
	/// the body while it adds to the received byte count, and each of its paths, failures included,
	/// ends in Finish. Finish stores the bytes and error under the per-request lock, marks the
	/// request done, lowers the in-flight count and wakes WaitAny. The public properties read that
	/// shared state under the same lock, so they give empty bytes and progress below 1 until Finish
	/// has run.
	/// </summary>
	public sealed class WWW : IDisposable
	{
		static readonly HttpClient s_Client = new HttpClient(new SocketsHttpHandler { UseProxy = false, AllowAutoRedirect = true }) { Timeout = TimeSpan.FromSeconds(100) };
		static readonly object s_Lock = new object();
		static int s_InFlight;

		readonly object m_Lock = new object();
		readonly CancellationTokenSource m_Cancel = new CancellationTokenSource();
		volatile bool m_Done;
		byte[] m_Bytes;
		string m_Error;
		Dictionary<string, string> m_ResponseHeaders = new Dictionary<string, string>();
		long m_Expected = -1;
		long m_Received;
		bool m_Disposed;
		Texture2D m_Texture;
		AssetBundle m_Bundle;
		bool m_BundleMade;

		public WWW(string url) : this(url, null, null) { }
		/// <summary>POST of postData with the given headers (GET when postData is null).</summary>
		public WWW(string url, byte[] postData, Dictionary<string, string> headers)
		{
			m_Url = url;
			lock (s_Lock) s_InFlight++;
			Task.Run(() => Run(url, postData, headers));
		}

		readonly string m_Url;

		public bool isDone { get { return m_Done; } }
		/// <summary>Null on success; the HTTP status line text ("404 Not Found") or the failure message otherwise.</summary>
		public string error { get { lock (m_Lock) return m_Error; } }
		public byte[] bytes { get { lock (m_Lock) return m_Done ? (m_Bytes ?? new byte[0]) : new byte[0]; } }
		public string text
		{
			get
			{
				byte[] b = bytes;
				int skip = b.Length >= 3 && b[0] == 0xEF && b[1] == 0xBB && b[2] == 0xBF ? 3 : 0;
				return Encoding.UTF8.GetString(b, skip, b.Length - skip);
			}
		}
		public int bytesDownloaded { get { lock (m_Lock) return (int)m_Received; } }
		public float progress
		{
			get
			{
				if (m_Done) return 1f;
				lock (m_Lock) return m_Expected > 0 ? Math.Min(0.99f, (float)m_Received / m_Expected) : 0f;
			}
		}
		public Dictionary<string, string> responseHeaders { get { lock (m_Lock) return new Dictionary<string, string>(m_ResponseHeaders); } }

		/// <summary>A blank texture with the size from the PNG/JPEG header of the downloaded bytes.</summary>
		public Texture2D texture
		{
			get
			{
				if (!m_Done) return null;
				if (m_Texture == null) m_Texture = Texture2D.FromImageBytes(Path.GetFileNameWithoutExtension(SafePath(m_Url)), bytes);
				return m_Texture;
			}
		}

		/// <summary>The downloaded bytes read as the agreed bundle container (null if they are not one).</summary>
		public AssetBundle assetBundle
		{
			get
			{
				if (!m_Done || m_Error != null) return null;
				if (!m_BundleMade) { m_Bundle = AssetBundle.FromBytes(bytes); m_BundleMade = true; }
				return m_Bundle;
			}
		}

		static string SafePath(string u)
		{
			try { return new Uri(u).AbsolutePath; } catch (Exception) { return u ?? ""; }
		}

		public void Dispose()
		{
			m_Disposed = true;
			if (!m_Done) { try { m_Cancel.Cancel(); } catch (ObjectDisposedException) { } }
		}

		async Task Run(string url, byte[] postData, Dictionary<string, string> headers)
		{
			try
			{
				if (url.StartsWith("file:", StringComparison.OrdinalIgnoreCase))
				{
					// As on the device, any number of slashes may follow "file:" before an absolute path.
					string p = "/" + Uri.UnescapeDataString(url.Substring(5)).TrimStart('/');
					if (!File.Exists(p)) { Finish(null, "Couldn't open file " + p); return; }
					byte[] b = await File.ReadAllBytesAsync(p, m_Cancel.Token).ConfigureAwait(false);
					lock (m_Lock) { m_Expected = b.Length; m_Received = b.Length; }
					Finish(b, null);
					return;
				}
				Uri uri;
				if (!Uri.TryCreate(url, UriKind.Absolute, out uri)) { Finish(null, "Malformed URL: " + url); return; }
				if (uri.Scheme != "http" && uri.Scheme != "https") { Finish(null, "Unsupported URL scheme: " + uri.Scheme); return; }
				// The stand-in talks to this machine only.
				if (!uri.IsLoopback) { Finish(null, "Cannot resolve destination host"); return; }

				HttpRequestMessage req = new HttpRequestMessage(postData != null ? HttpMethod.Post : HttpMethod.Get, uri);
				if (postData != null) req.Content = new ByteArrayContent(postData);
				bool contentTypeSet = false;
				if (headers != null)
				{
					foreach (KeyValuePair<string, string> h in headers)
					{
						if (string.Equals(h.Key, "Content-Type", StringComparison.OrdinalIgnoreCase))
						{
							if (req.Content == null) req.Content = new ByteArrayContent(new byte[0]);
							req.Content.Headers.TryAddWithoutValidation("Content-Type", h.Value);
							contentTypeSet = true;
						}
						else if (!req.Headers.TryAddWithoutValidation(h.Key, h.Value) && req.Content != null)
							req.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
					}
				}
				if (postData != null && !contentTypeSet) req.Content.Headers.TryAddWithoutValidation("Content-Type", "application/x-www-form-urlencoded");

				using (HttpResponseMessage resp = await s_Client.SendAsync(req, HttpCompletionOption.ResponseHeadersRead, m_Cancel.Token).ConfigureAwait(false))
				{
					Dictionary<string, string> rh = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
					rh["STATUS"] = "HTTP/" + resp.Version + " " + (int)resp.StatusCode + " " + resp.ReasonPhrase;
					foreach (var h in resp.Headers) rh[h.Key.ToUpperInvariant()] = string.Join(", ", h.Value);
					foreach (var h in resp.Content.Headers) rh[h.Key.ToUpperInvariant()] = string.Join(", ", h.Value);
					lock (m_Lock)
					{
						m_ResponseHeaders = rh;
						m_Expected = resp.Content.Headers.ContentLength ?? -1;
					}
					MemoryStream ms = new MemoryStream();
					using (Stream s = await resp.Content.ReadAsStreamAsync(m_Cancel.Token).ConfigureAwait(false))
					{
						byte[] buf = new byte[16384];
						int n;
						while ((n = await s.ReadAsync(buf, 0, buf.Length, m_Cancel.Token).ConfigureAwait(false)) > 0)
						{
							ms.Write(buf, 0, n);
							lock (m_Lock) m_Received += n;
						}
					}
					if (!resp.IsSuccessStatusCode) Finish(ms.ToArray(), (int)resp.StatusCode + " " + resp.ReasonPhrase);
					else Finish(ms.ToArray(), null);
				}
			}
			catch (OperationCanceledException)
			{
				Finish(null, m_Disposed ? "Aborted" : "Request timeout");
			}
			catch (Exception e)
			{
				Exception inner = e;
				while (inner.InnerException != null) inner = inner.InnerException;
				Finish(null, inner.Message);
			}
		}

		void Finish(byte[] body, string error)
		{
			lock (m_Lock)
			{
				m_Bytes = body;
				m_Error = error;
			}
			m_Done = true;
			lock (s_Lock)
			{
				s_InFlight--;
				Monitor.PulseAll(s_Lock);
			}
		}

		/// <summary>Host side: waits (real time) up to ms for a request in flight to finish; returns at once
		/// when none is in flight.</summary>
		internal static void WaitAny(int ms)
		{
			lock (s_Lock)
			{
				if (s_InFlight <= 0) return;
				Monitor.Wait(s_Lock, ms);
			}
		}
	}
}
