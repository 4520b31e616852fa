// Stand-in server core: a small HTTP proxy on 127.0.0.1 that stands in for every web host the
// program talks to (Yahoo! login, OAuth, Auctions pages and Web API, and the maker's server
// www.vendor.example). Plain requests arrive with absolute URLs in the request line; https arrives
// as CONNECT host:443, is answered 200 and then spoken as TLS with the stand-in's own certificate
// (Cert.cs). Each request is routed by host and the longest path prefix to a module's Handler.
// Modules are static classes with `public static void Register(Server s)`, found by reflection.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Reflection;
using System.Security.Authentication;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading;
using System.Web;

namespace StandIn
{
	public delegate Response Handler(Request req);

	public class Request
	{
		public string Method;
		public Uri Url;                       // absolute: scheme, host, path and query
		public NameValueCollection Headers;
		public byte[] Body;
		public NameValueCollection Query;     // query string decoded as UTF-8
		public Server Server;

		public string Text(Encoding enc) { return Body == null ? "" : enc.GetString(Body); }

		// x-www-form-urlencoded body, decoded with enc
		public NameValueCollection Form(Encoding enc)
		{
			return HttpUtility.ParseQueryString(Body == null ? "" : Encoding.ASCII.GetString(Body), enc);
		}

		public string Cookie(string name)
		{
			foreach (string h in Headers.GetValues("Cookie") ?? new string[0])
				foreach (string part in h.Split(';'))
				{
					int i = part.IndexOf('=');
					if (i > 0 && part.Substring(0, i).Trim() == name) return part.Substring(i + 1).Trim();
				}
			return null;
		}
	}

	public class Response
	{
		// NOTE: C# does not allow an instance field and a static method of one name, so the status
		// code is the field `Code`; `Response.Status(code, text)` makes a response with that code.
		public int Code = 200;
		public string ContentType = "text/html";
		public NameValueCollection Headers = new NameValueCollection();
		public byte[] Body;

		public static Response Html(string text, Encoding enc)
		{
			return new Response { ContentType = "text/html; charset=" + enc.WebName, Body = enc.GetBytes(text) };
		}

		public static Response Xml(string text)
		{
			return new Response { ContentType = "text/xml; charset=utf-8", Body = new UTF8Encoding(false).GetBytes(text) };
		}

		public static Response Status(int code, string text)
		{
			return new Response { Code = code, ContentType = "text/plain; charset=utf-8", Body = Encoding.UTF8.GetBytes(text ?? "") };
		}

		public static Response Redirect(string url)
		{
			var r = new Response { Code = 302, Body = new byte[0] };
			r.Headers["Location"] = url;
			return r;
		}

		public static Response File(string path, string contentType)
		{
			if (!System.IO.File.Exists(path)) return Status(404, "Not Found");
			return new Response { ContentType = contentType, Body = System.IO.File.ReadAllBytes(path) };
		}
	}

	public class Server
	{
		public const string MakerHost = "www.vendor.example";
		readonly Dictionary<string, List<KeyValuePair<string, Handler>>> routes =
			new Dictionary<string, List<KeyValuePair<string, Handler>>>(StringComparer.OrdinalIgnoreCase);
		readonly List<TcpClient> clients = new List<TcpClient>();
		TcpListener listener;
		X509Certificate2 cert;

		public string DataDir { get; private set; }
		public int Port { get; private set; }
		public Dictionary<string, object> State { get; private set; }
		// folder of cert.pem / cert.pfx (Cert.cs); made there if missing
		public string CertDir = Cert.DefaultDir;
		public TextWriter Log;                // null: no request log

		public Server(string dataDir)
		{
			DataDir = Path.GetFullPath(dataDir);
			State = new Dictionary<string, object>();
			Route(MakerHost, "/", MakerFile);
			foreach (Type t in typeof(Server).Assembly.GetTypes().OrderBy(x => x.FullName))
			{
				if (!(t.IsAbstract && t.IsSealed)) continue;
				MethodInfo m = t.GetMethod("Register", BindingFlags.Public | BindingFlags.Static, null, new[] { typeof(Server) }, null);
				if (m != null) m.Invoke(null, new object[] { this });
			}
		}

		public void Route(string host, string pathPrefix, Handler h)
		{
			lock (routes)
			{
				List<KeyValuePair<string, Handler>> l;
				if (!routes.TryGetValue(host, out l)) routes[host] = l = new List<KeyValuePair<string, Handler>>();
				l.RemoveAll(p => p.Key == pathPrefix);
				l.Add(new KeyValuePair<string, Handler>(pathPrefix, h));
				l.Sort((a, b) => b.Key.Length.CompareTo(a.Key.Length));
			}
		}

		// GET http://www.vendor.example/<path> -> DataDir/maker/<path> (index.html for a folder)
		Response MakerFile(Request req)
		{
			string rel = Uri.UnescapeDataString(req.Url.AbsolutePath).TrimStart('/');
			if (rel == "" || rel.EndsWith("/")) rel += "index.html";
			string root = Path.Combine(DataDir, "maker");
			string path = Path.GetFullPath(Path.Combine(root, rel));
			if (!path.StartsWith(root + Path.DirectorySeparatorChar)) return Response.Status(404, "Not Found");
			return Response.File(path, ContentTypeOf(path));
		}

		public static string ContentTypeOf(string path)
		{
			switch (Path.GetExtension(path).ToLowerInvariant())
			{
				case ".html": case ".htm": return "text/html; charset=utf-8";
				case ".xml": return "text/xml; charset=utf-8";
				case ".txt": return "text/plain; charset=utf-8";
				case ".css": return "text/css";
				case ".js": return "application/javascript";
				case ".jpg": case ".jpeg": return "image/jpeg";
				case ".gif": return "image/gif";
				case ".png": return "image/png";
				default: return "application/octet-stream";
			}
		}

		public Response Dispatch(Request req)
		{
			Handler h = null;
			lock (routes)
			{
				List<KeyValuePair<string, Handler>> l;
				if (routes.TryGetValue(req.Url.Host, out l))
					foreach (var p in l)
						if (req.Url.AbsolutePath.StartsWith(p.Key, StringComparison.Ordinal)) { h = p.Value; break; }
			}
			// A host with no route gets a 404 from this server instead of being forwarded, as a
			// real proxy would do.
			if (h == null) return Response.Status(404, "Not Found");
			try { return h(req) ?? Response.Status(404, "Not Found"); }
			catch (Exception e)
			{
				Console.Error.WriteLine("StandIn: " + req.Method + " " + req.Url + ": " + e);
				return Response.Status(500, e.Message);
			}
		}

		public void Start(int port)
		{
			cert = Cert.Load(CertDir);
			listener = new TcpListener(IPAddress.Loopback, port);
			listener.Start();
			Port = ((IPEndPoint)listener.LocalEndpoint).Port;
			var t = new Thread(AcceptLoop) { IsBackground = true, Name = "StandIn accept" };
			t.Start();
		}

		public void Stop()
		{
			if (listener == null) return;
			listener.Stop();
			listener = null;
			lock (clients) { foreach (var c in clients) c.Close(); clients.Clear(); }
		}

		void AcceptLoop()
		{
			var l = listener;
			while (true)
			{
				TcpClient c;
				try { c = l.AcceptTcpClient(); } catch { return; }
				lock (clients) clients.Add(c);
				new Thread(() => Serve(c)) { IsBackground = true }.Start();
			}
		}

		void Serve(TcpClient c)
		{
			try
			{
				c.ReceiveTimeout = 120000;
				Stream s = c.GetStream();
				string scheme = "http", tunnelHost = null;
				while (true)
				{
					string line = ReadLine(s);
					if (string.IsNullOrEmpty(line)) return;
					string[] rl = line.Split(' ');
					if (rl.Length < 3) return;
					NameValueCollection headers = ReadHeaders(s);
					if (rl[0] == "CONNECT")
					{
						WriteAscii(s, "HTTP/1.1 200 Connection established\r\n\r\n");
						var ssl = new SslStream(s, false);
						// Every tunnelled host is answered with the one certificate from
						// Cert.Load, whereas real hosts present their own, so the client must
						// trust this one.
						ssl.AuthenticateAsServer(cert, false, SslProtocols.Tls12 | SslProtocols.Tls11 | SslProtocols.Tls, false);
						s = ssl;
						scheme = "https";
						tunnelHost = rl[1];
						continue;
					}
					var req = new Request { Method = rl[0], Headers = headers, Server = this };
					string target = rl[1];
					if (target.StartsWith("/"))
					{
						string host = headers["Host"] ?? tunnelHost ?? "localhost";
						if (scheme == "https" && host.EndsWith(":443")) host = host.Substring(0, host.Length - 4);
						target = scheme + "://" + host + target;
					}
					req.Url = new Uri(target);
					req.Query = HttpUtility.ParseQueryString(req.Url.Query, Encoding.UTF8);
					if ((headers["Expect"] ?? "").ToLowerInvariant().Contains("100-continue"))
						WriteAscii(s, "HTTP/1.1 100 Continue\r\n\r\n");
					req.Body = ReadBody(s, headers);
					Response res = Dispatch(req);
					if (Log != null) lock (Log) Log.WriteLine(res.Code + " " + req.Method + " " + req.Url);
					bool close = rl[2] == "HTTP/1.0"
						? !ConnHas(headers, "keep-alive")
						: ConnHas(headers, "close");
					Send(s, req, res, close);
					if (close) return;
				}
			}
			catch (IOException) { }
			catch (ObjectDisposedException) { }
			catch (Exception e) { Console.Error.WriteLine("StandIn: " + e.Message); }
			finally
			{
				lock (clients) clients.Remove(c);
				c.Close();
			}
		}

		static bool ConnHas(NameValueCollection h, string v)
		{
			string s = ((h["Connection"] ?? "") + "," + (h["Proxy-Connection"] ?? "")).ToLowerInvariant();
			return s.Split(',').Any(x => x.Trim() == v);
		}

		static void Send(Stream s, Request req, Response res, bool close)
		{
			byte[] body = res.Body ?? new byte[0];
			var sb = new StringBuilder();
			sb.Append("HTTP/1.1 ").Append(res.Code).Append(' ').Append(Reason(res.Code)).Append("\r\n");
			sb.Append("Content-Type: ").Append(res.ContentType).Append("\r\n");
			sb.Append("Content-Length: ").Append(body.Length).Append("\r\n");
			foreach (string k in res.Headers.AllKeys)
				foreach (string v in res.Headers.GetValues(k))
					sb.Append(k).Append(": ").Append(v).Append("\r\n");
			sb.Append(close ? "Connection: close\r\n" : "Connection: keep-alive\r\n");
			sb.Append("\r\n");
			byte[] head = Encoding.UTF8.GetBytes(sb.ToString());
			s.Write(head, 0, head.Length);
			if (req.Method != "HEAD") s.Write(body, 0, body.Length);
			s.Flush();
		}

		static string Reason(int code)
		{
			switch (code)
			{
				case 200: return "OK";
				case 302: return "Found";
				case 400: return "Bad Request";
				case 401: return "Unauthorized";
				case 403: return "Forbidden";
				case 404: return "Not Found";
				case 500: return "Internal Server Error";
				case 503: return "Service Unavailable";
				// Codes not listed get the phrase 'Status' instead of their standard reason
				// phrase, such as 'Created' for 201.
				default: return "Status";
			}
		}

		static void WriteAscii(Stream s, string text)
		{
			byte[] b = Encoding.ASCII.GetBytes(text);
			s.Write(b, 0, b.Length);
			s.Flush();
		}

		// one CRLF-ended line, read a byte at a time so that nothing past it is taken from the stream
		static string ReadLine(Stream s)
		{
			var b = new List<byte>();
			while (true)
			{
				int x = s.ReadByte();
				if (x < 0) { if (b.Count == 0) return null; break; }
				if (x == '\n') break;
				b.Add((byte)x);
			}
			if (b.Count > 0 && b[b.Count - 1] == '\r') b.RemoveAt(b.Count - 1);
			return Encoding.UTF8.GetString(b.ToArray());
		}

		static NameValueCollection ReadHeaders(Stream s)
		{
			var h = new NameValueCollection(StringComparer.OrdinalIgnoreCase);
			string line;
			while (!string.IsNullOrEmpty(line = ReadLine(s)))
			{
				int i = line.IndexOf(':');
				if (i > 0) h.Add(line.Substring(0, i).Trim(), line.Substring(i + 1).Trim());
			}
			return h;
		}

		static byte[] ReadBody(Stream s, NameValueCollection h)
		{
			var ms = new MemoryStream();
			if ((h["Transfer-Encoding"] ?? "").ToLowerInvariant().Contains("chunked"))
			{
				while (true)
				{
					string sz = ReadLine(s) ?? "0";
					int n = Convert.ToInt32(sz.Split(';')[0].Trim(), 16);
					if (n == 0) { while (!string.IsNullOrEmpty(ReadLine(s))) { } break; }
					Copy(s, ms, n);
					ReadLine(s);
				}
			}
			else if (h["Content-Length"] != null)
				Copy(s, ms, long.Parse(h["Content-Length"]));
			return ms.ToArray();
		}

		static void Copy(Stream s, Stream to, long n)
		{
			var buf = new byte[8192];
			while (n > 0)
			{
				int r = s.Read(buf, 0, (int)Math.Min(buf.Length, n));
				if (r <= 0) throw new IOException("body cut short");
				to.Write(buf, 0, r);
				n -= r;
			}
		}
	}
}
