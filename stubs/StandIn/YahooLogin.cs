// Stand-in module for Yahoo! JAPAN's login page https://login.yahoo.co.jp/config/login.
// GET shows the login form (fields login, passwd, hidden .done; button ログイン), and with
// ?logout=1 ends the session. POST checks login/passwd against data/yahoo/accounts.txt
// ("<Yahoo ID><TAB><password>") and only then sets the session cookie Y (domain .yahoo.co.jp),
// going on to .done if given; a wrong pair gets the form again with an error. The pages are
// EUC-JP, as Yahoo's are. Other modules learn the logged-in ID with YahooLogin.User(req).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Web;

namespace StandIn
{
	public static class YahooLogin
	{
		public const string Host = "login.yahoo.co.jp";
		public const string LoginUrl = "https://login.yahoo.co.jp/config/login";
		public static readonly Encoding Euc = Encoding.GetEncoding("EUC-JP");

		public static void Register(Server s)
		{
			s.Route(Host, "/config/login", Login);
		}

		// Yahoo ID -> password
		public static Dictionary<string, string> Accounts(Server s)
		{
			var d = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
			foreach (string line in File.ReadAllLines(Path.Combine(s.DataDir, "yahoo", "accounts.txt")))
			{
				if (line.Trim() == "" || line.StartsWith("#")) continue;
				string[] f = line.Split('\t');
				if (f.Length >= 2) d[f[0].Trim()] = f[1].Trim();
			}
			return d;
		}

		static Dictionary<string, string> Sessions(Server s)
		{
			lock (s.State)
			{
				object o;
				if (!s.State.TryGetValue("yahoo.sessions", out o))
					s.State["yahoo.sessions"] = o = new Dictionary<string, string>();
				return (Dictionary<string, string>)o;
			}
		}

		// The Yahoo ID whose session cookie the request carries, or null when not logged in.
		public static string User(Request req)
		{
			string key = req.Cookie("Y");
			if (string.IsNullOrEmpty(key)) return null;
			var ses = Sessions(req.Server);
			lock (ses)
			{
				string id;
				return ses.TryGetValue(key, out id) ? id : null;
			}
		}

		// the login page's address that comes back to done after logging in
		public static string LoginPage(string done)
		{
			return LoginUrl + "?.src=auc&.done=" + HttpUtility.UrlEncode(done ?? "");
		}

		static Response Login(Request req)
		{
			if (req.Method == "POST")
			{
				var form = req.Form(Euc);
				string id = form["login"] ?? "", pw = form["passwd"] ?? "", done = form[".done"] ?? "";
				string right;
				if (id == "" || !Accounts(req.Server).TryGetValue(id, out right) || right != pw)
					return Page(id, done, "ID またはパスワードが正しくありません。");
				string key = Guid.NewGuid().ToString("N");
				var ses = Sessions(req.Server);
				lock (ses) ses[key] = id.ToLowerInvariant();
				Response r = IsYahoo(done) ? Response.Redirect(done)
					: Response.Html("<html><head><title>Yahoo! JAPAN</title></head><body><p>" + HttpUtility.HtmlEncode(id)
						+ " さん、ログインしました。</p></body></html>", Euc);
				r.Headers.Add("Set-Cookie", "Y=" + key + "; domain=.yahoo.co.jp; path=/");
				return r;
			}
			if (req.Query["logout"] == "1")
			{
				string key = req.Cookie("Y");
				var ses = Sessions(req.Server);
				if (key != null) lock (ses) ses.Remove(key);
				Response r = Response.Html("<html><head><title>Yahoo! JAPAN</title></head><body><p>ログアウトしました。</p></body></html>", Euc);
				r.Headers.Add("Set-Cookie", "Y=; domain=.yahoo.co.jp; path=/; expires=Thu, 01-Jan-1970 00:00:00 GMT");
				return r;
			}
			return Page("", req.Query[".done"] ?? "", "");
		}

		static bool IsYahoo(string url)
		{
			Uri u;
			return url != "" && Uri.TryCreate(url, UriKind.Absolute, out u)
				&& (u.Host == "yahoo.co.jp" || u.Host.EndsWith(".yahoo.co.jp"));
		}

		static Response Page(string id, string done, string error)
		{
			var sb = new StringBuilder();
			sb.Append("<html><head><meta http-equiv=\"Content-Type\" content=\"text/html; charset=EUC-JP\">");
			sb.Append("<title>Yahoo! JAPAN - ログイン</title></head><body>\n");
			if (error != "") sb.Append("<p id=\"error\" style=\"color:red\">" + error + "</p>\n");
			sb.Append("<form name=\"login_form\" method=\"post\" action=\"" + LoginUrl + "\">\n");
			sb.Append("<input type=\"hidden\" name=\".done\" value=\"" + HttpUtility.HtmlAttributeEncode(done) + "\">\n");
			sb.Append("Yahoo! JAPAN ID: <input type=\"text\" id=\"username\" name=\"login\" value=\"" + HttpUtility.HtmlAttributeEncode(id) + "\"><br>\n");
			sb.Append("パスワード: <input type=\"password\" id=\"passcode\" name=\"passwd\" value=\"\"><br>\n");
			sb.Append("<input type=\"submit\" name=\".save\" value=\"ログイン\">\n");
			sb.Append("</form></body></html>\n");
			return Response.Html(sb.ToString(), Euc);
		}
	}
}
