// Stand-in module for Yahoo! JAPAN's OAuth 1.0 service on https://auth.login.yahoo.co.jp/oauth/v2/:
// get_request_token, request_auth (the authorisation page: needs the login cookie of YahooLogin,
// shows the application and the button 同意する, then the verifier in <span id="verifier">),
// get_token (request token + oauth_verifier -> access token with oauth_session_handle; or an
// access token + oauth_session_handle -> a new access token). Every signed request is checked
// with this file's own HMAC-SHA1 code (RFC 5849; parameters from the Authorization header, the
// query and a form body). Applications are data/yahoo/applications.txt; token lifetimes are
// data/yahoo/settings.txt. Issued tokens live in Server.State["yahoo.oauth"].
// Web API modules call OAuthService.Check(req, out error) and OAuthService.KnownAppId(appid).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Web;

namespace StandIn
{
	/// <summary>
	/// Serves the OAuth 1.0 token steps from per-server state: a request token is issued, then
	/// marked with a user and a verifier once the user agrees, then traded once for a grant plus an
	/// access token. A grant keeps exactly one access token valid, and each refresh with the
	/// session handle removes the old token. applications.txt and settings.txt are read again on
	/// every call, so editing them takes effect without a restart.
	/// </summary>
	public static class OAuthService
	{
		public const string Host = "auth.login.yahoo.co.jp";
		const string Base = "https://auth.login.yahoo.co.jp/oauth/v2/";

		class Token
		{
			public bool access;             // false: request token
			public string key, secret, consumerKey, callback, verifier, user;
			public DateTime expires;
			public Grant grant;             // access tokens: the grant behind the session handle
		}

		class Grant
		{
			public string handle, user, consumerKey;
			public DateTime expires;
			public bool revoked;
			public Token current;           // the one access token that is valid
		}

		class Store
		{
			public Dictionary<string, Token> tokens = new Dictionary<string, Token>();
			public Dictionary<string, Grant> grants = new Dictionary<string, Grant>();
		}

		static Server current;

		public static void Register(Server s)
		{
			current = s;
			s.Route(Host, "/oauth/v2/get_request_token", GetRequestToken);
			s.Route(Host, "/oauth/v2/request_auth", RequestAuth);
			s.Route(Host, "/oauth/v2/get_token", GetToken);
		}

		// ---- contract for the Web API modules ----

		// The Yahoo ID of a correctly signed request with a valid access token; otherwise null and
		// error = 401 with WWW-Authenticate: OAuth oauth_problem="..." (token_expired,
		// permission_denied, signature_invalid, consumer_key_unknown, parameter_absent).
		public static string Check(Request req, out Response error)
		{
			var p = Params(req);
			string[] app;
			error = Verify(req, p, out app);
			if (error != null) return null;
			Store st = StoreOf(req.Server);
			lock (st)
			{
				Token t;
				if (!st.tokens.TryGetValue(Get(p, "oauth_token") ?? "", out t) || !t.access)
				{
					error = Problem("permission_denied");
					return null;
				}
				if ((error = Signature(req, p, app[2], t.secret)) != null) return null;
				if (t.grant.revoked || t.grant.current != t || t.consumerKey != app[1])
				{
					error = Problem("permission_denied");
					return null;
				}
				if (DateTime.UtcNow >= t.expires)
				{
					error = Problem("token_expired");
					return null;
				}
				return t.user;
			}
		}

		// An application ID of data/yahoo/applications.txt (of the server s, or the one made last).
		public static bool KnownAppId(string appid)
		{
			return current != null && KnownAppId(appid, current);
		}

		public static bool KnownAppId(string appid, Server s)
		{
			return Apps(s).Any(a => a[0] == appid);
		}

		// The user withdraws an application's permission (as on Yahoo's account page): every grant of
		// that Yahoo ID to that consumer key ends, and its tokens are answered permission_denied.
		public static void Revoke(Server s, string yahooId, string consumerKey)
		{
			Store st = StoreOf(s);
			lock (st)
				foreach (Grant g in st.grants.Values)
					if (string.Equals(g.user, yahooId, StringComparison.OrdinalIgnoreCase) && g.consumerKey == consumerKey)
						g.revoked = true;
		}

		// ---- endpoints ----

		static Response GetRequestToken(Request req)
		{
			var p = Params(req);
			string[] app;
			Response e = Verify(req, p, out app);
			if (e != null) return e;
			if ((e = Signature(req, p, app[2], "")) != null) return e;
			string callback = Get(p, "oauth_callback");
			if (string.IsNullOrEmpty(callback)) return Problem("parameter_absent");
			var t = new Token
			{
				key = NewKey(), secret = NewKey(), consumerKey = app[1], callback = callback,
				expires = DateTime.UtcNow.AddSeconds(Setting(req.Server, "request_token_lifetime", 600)),
			};
			Store st = StoreOf(req.Server);
			lock (st) st.tokens[t.key] = t;
			return Text("oauth_token=" + Enc(t.key) + "&oauth_token_secret=" + Enc(t.secret)
				+ "&oauth_expires_in=" + Setting(req.Server, "request_token_lifetime", 600)
				+ "&xoauth_request_auth_url=" + Enc(Base + "request_auth?oauth_token=" + t.key)
				+ "&oauth_callback_confirmed=true");
		}

		// GET: the authorisation page for the logged-in user; POST (同意する): the verifier.
		static Response RequestAuth(Request req)
		{
			var form = req.Method == "POST" ? req.Form(YahooLogin.Euc) : req.Query;
			string key = form["oauth_token"] ?? "";
			Store st = StoreOf(req.Server);
			Token t;
			lock (st)
			{
				if (!st.tokens.TryGetValue(key, out t) || t.access || DateTime.UtcNow >= t.expires)
					return Page("エラー", "<p id=\"error\">このリクエストは無効か、有効期限が切れています。</p>");
			}
			string user = YahooLogin.User(req);
			if (user == null)
				return Response.Redirect(YahooLogin.LoginPage(Base + "request_auth?oauth_token=" + HttpUtility.UrlEncode(key)));
			string[] app = Apps(req.Server).First(a => a[1] == t.consumerKey);
			if (req.Method != "POST" || form["accept"] == null)
			{
				return Page("アクセスの許可",
					"<p>アプリケーション「" + HttpUtility.HtmlEncode(app.Length > 3 ? app[3] : app[0]) + "」が Yahoo! JAPAN ID "
					+ HttpUtility.HtmlEncode(user) + " の情報にアクセスすることを許可しますか？</p>\n"
					+ "<form name=\"auth_form\" method=\"post\" action=\"" + Base + "request_auth\">\n"
					+ "<input type=\"hidden\" name=\"oauth_token\" value=\"" + HttpUtility.HtmlAttributeEncode(key) + "\">\n"
					+ "<input type=\"submit\" name=\"accept\" value=\"同意する\">\n</form>");
			}
			lock (st)
			{
				t.user = user;
				t.verifier = NewKey().Substring(0, 8);
			}
			if (t.callback != "oob")
				return Response.Redirect(t.callback + (t.callback.Contains("?") ? "&" : "?")
					+ "oauth_token=" + Enc(t.key) + "&oauth_verifier=" + Enc(t.verifier));
			return Page("認証コード", "<p>次の認証コードをアプリケーションに入力してください。</p>\n"
				+ "<p><span id=\"verifier\">" + t.verifier + "</span></p>");
		}

		static Response GetToken(Request req)
		{
			var p = Params(req);
			string[] app;
			Response e = Verify(req, p, out app);
			if (e != null) return e;
			Store st = StoreOf(req.Server);
			lock (st)
			{
				Token t;
				if (!st.tokens.TryGetValue(Get(p, "oauth_token") ?? "", out t) || t.consumerKey != app[1])
					return Problem("token_rejected");
				if ((e = Signature(req, p, app[2], t.secret)) != null) return e;
				Grant g;
				string handle = Get(p, "oauth_session_handle");
				if (handle != null)
				{
					// refresh: the latest access token of a live grant, expired or not
					if (!t.access || t.grant.handle != handle || t.grant.current != t)
						return Problem("permission_denied");
					g = t.grant;
					if (g.revoked) return Problem("permission_denied");
					if (DateTime.UtcNow >= g.expires) return Problem("permission_denied");
				}
				else
				{
					if (t.access || DateTime.UtcNow >= t.expires) return Problem("token_rejected");
					if (t.verifier == null) return Problem("permission_unknown");
					if (Get(p, "oauth_verifier") != t.verifier) return Problem("verifier_invalid");
					st.tokens.Remove(t.key);
					g = new Grant
					{
						handle = NewKey(), user = t.user, consumerKey = app[1],
						expires = DateTime.UtcNow.AddSeconds(Setting(req.Server, "authorization_lifetime", 2592000)),
					};
					st.grants[g.handle] = g;
				}
				int life = Setting(req.Server, "token_lifetime", 3600);
				var a = new Token
				{
					access = true, key = NewKey(), secret = NewKey(), consumerKey = app[1], user = g.user,
					expires = DateTime.UtcNow.AddSeconds(life), grant = g,
				};
				// Removing the previous access token here means an application that refreshes and
				// then retries with its old token is answered permission_denied rather than
				// token_expired.
				if (g.current != null) st.tokens.Remove(g.current.key);
				g.current = a;
				st.tokens[a.key] = a;
				return Text("oauth_token=" + Enc(a.key) + "&oauth_token_secret=" + Enc(a.secret)
					+ "&oauth_expires_in=" + life + "&oauth_session_handle=" + Enc(g.handle)
					+ "&oauth_authorization_expires_in=" + (int)(g.expires - DateTime.UtcNow).TotalSeconds
					+ "&xoauth_yahoo_guid=" + Enc(g.user));
			}
		}

		// ---- helpers ----

		static Store StoreOf(Server s)
		{
			lock (s.State)
			{
				object o;
				if (!s.State.TryGetValue("yahoo.oauth", out o)) s.State["yahoo.oauth"] = o = new Store();
				return (Store)o;
			}
		}

		// appid, consumer key, consumer secret, name
		static List<string[]> Apps(Server s)
		{
			return File.ReadAllLines(Path.Combine(s.DataDir, "yahoo", "applications.txt"))
				.Where(l => l.Trim() != "" && !l.StartsWith("#"))
				.Select(l => l.Split('\t').Select(x => x.Trim()).ToArray())
				.Where(f => f.Length >= 3).ToList();
		}

		static int Setting(Server s, string name, int def)
		{
			string path = Path.Combine(s.DataDir, "yahoo", "settings.txt");
			if (File.Exists(path))
				foreach (string l in File.ReadAllLines(path))
				{
					int i = l.IndexOf('=');
					int v;
					if (!l.StartsWith("#") && i > 0 && l.Substring(0, i).Trim() == name && int.TryParse(l.Substring(i + 1).Trim(), out v))
						return v;
				}
			return def;
		}

		// protocol parameters and method, and a known consumer key
		static Response Verify(Request req, List<KeyValuePair<string, string>> p, out string[] app)
		{
			app = null;
			// Only the presence of oauth_timestamp and oauth_nonce is checked here. Neither is
			// compared with the clock or with earlier requests, so a replayed request is accepted.
			// RFC 5849 leaves both checks to the server.
			if (Get(p, "oauth_signature_method") != "HMAC-SHA1" || Get(p, "oauth_signature") == null
				|| Get(p, "oauth_timestamp") == null || Get(p, "oauth_nonce") == null)
				return Problem("parameter_absent");
			string ck = Get(p, "oauth_consumer_key") ?? "";
			app = Apps(req.Server).FirstOrDefault(a => a[1] == ck);
			return app == null ? Problem("consumer_key_unknown") : null;
		}

		// RFC 5849 3.4: base string from method, URL and every parameter but the signature
		static Response Signature(Request req, List<KeyValuePair<string, string>> p, string consumerSecret, string tokenSecret)
		{
			var enc = p.Where(x => x.Key != "oauth_signature")
				.Select(x => new KeyValuePair<string, string>(Enc(x.Key), Enc(x.Value)))
				.OrderBy(x => x.Key, StringComparer.Ordinal).ThenBy(x => x.Value, StringComparer.Ordinal);
			string norm = string.Join("&", enc.Select(x => x.Key + "=" + x.Value));
			Uri u = req.Url;
			string url = u.Scheme.ToLowerInvariant() + "://" + u.Host.ToLowerInvariant() + (u.IsDefaultPort ? "" : ":" + u.Port) + u.AbsolutePath;
			string bs = req.Method.ToUpperInvariant() + "&" + Enc(url) + "&" + Enc(norm);
			string sig;
			using (var h = new HMACSHA1(Encoding.ASCII.GetBytes(Enc(consumerSecret) + "&" + Enc(tokenSecret))))
				sig = Convert.ToBase64String(h.ComputeHash(Encoding.ASCII.GetBytes(bs)));
			// The signature is compared as one exact Base64 string against the decoded
			// oauth_signature parameter, so a signature sent without percent-encoding that
			// contains '+' fails in the query or form body, where Dec turns '+' into a space.
			return sig == Get(p, "oauth_signature") ? null : Problem("signature_invalid");
		}

		static List<KeyValuePair<string, string>> Params(Request req)
		{
			var p = new List<KeyValuePair<string, string>>();
			string auth = req.Headers["Authorization"] ?? "";
			if (auth.StartsWith("OAuth ", StringComparison.OrdinalIgnoreCase))
				foreach (string part in auth.Substring(6).Split(','))
				{
					int i = part.IndexOf('=');
					if (i <= 0) continue;
					string k = Uri.UnescapeDataString(part.Substring(0, i).Trim());
					if (k == "realm") continue;
					p.Add(new KeyValuePair<string, string>(k, Uri.UnescapeDataString(part.Substring(i + 1).Trim().Trim('"'))));
				}
			AddForm(p, req.Url.Query.TrimStart('?'));
			if ((req.Headers["Content-Type"] ?? "").StartsWith("application/x-www-form-urlencoded", StringComparison.OrdinalIgnoreCase))
				AddForm(p, req.Text(Encoding.ASCII));
			return p;
		}

		static void AddForm(List<KeyValuePair<string, string>> p, string s)
		{
			foreach (string part in s.Split('&'))
			{
				if (part == "") continue;
				int i = part.IndexOf('=');
				p.Add(new KeyValuePair<string, string>(Dec(i < 0 ? part : part.Substring(0, i)), i < 0 ? "" : Dec(part.Substring(i + 1))));
			}
		}

		static string Get(List<KeyValuePair<string, string>> p, string name)
		{
			foreach (var x in p) if (x.Key == name) return x.Value;
			return null;
		}

		static string Dec(string s) { return Uri.UnescapeDataString(s.Replace('+', ' ')); }

		// RFC 5849 3.6 percent-encoding
		static string Enc(string s)
		{
			var sb = new StringBuilder();
			foreach (byte b in Encoding.UTF8.GetBytes(s ?? ""))
			{
				char c = (char)b;
				if (char.IsLetterOrDigit(c) && c < 128 || c == '-' || c == '.' || c == '_' || c == '~') sb.Append(c);
				else sb.Append('%').Append(b.ToString("X2"));
			}
			return sb.ToString();
		}

		static string NewKey() { return Guid.NewGuid().ToString("N"); }

		static Response Text(string body) { return Response.Status(200, body); }

		static Response Problem(string problem)
		{
			Response r = Response.Status(401, "oauth_problem=" + problem);
			r.Headers.Add("WWW-Authenticate", "OAuth oauth_problem=\"" + problem + "\", realm=\"yahooapis.jp\"");
			return r;
		}

		static Response Page(string title, string body)
		{
			return Response.Html("<html><head><meta http-equiv=\"Content-Type\" content=\"text/html; charset=EUC-JP\">"
				+ "<title>Yahoo! JAPAN - " + title + "</title></head><body>\n" + body + "\n</body></html>\n", YahooLogin.Euc);
		}
	}
}
