// Stand-in module for a seller's closed Yahoo! Auctions listings, as the program's import and
// change-state threads (Form1.ClosedItem.cs, Form1.ChangeStateCopyItem.cs) read them:
//   Web API on auctions.yahooapis.jp (XML, UTF-8):
//     GET /AuctionWebService/V1/myCloseList?list=sold|not_sold&page=<n>   OAuth-signed; one page of
//         the signed-in account's closed listings: ResultSet totalResultsReturned=..., a Result per
//         listing with AuctionID, Title, HighestPrice, EndTime, AuctionItemUrl; a page past the end
//         has 0 results.
//     GET /AuctionWebService/V2/auctionItem?appid=<id>&auctionID=<id>     a listing's details (the
//         Result stored for it); an unknown appid 400 with an Error, an unknown auction 404.
//     GET /AuctionWebService/V1/deleteMyCloseList?auctionID=<id>          OAuth-signed; removes the
//         listing from the account's closed list (kept in Server.State "auctions.deleted") and
//         answers <result>true</result>, or false when the account has no such closed listing.
//   The closed-listing status page (EUC-JP, needs the login cookie of YahooLogin):
//     GET http://closeduser.auctions.yahoo.co.jp/jp/show/mystatus?select=closed&hasWinner=1|0&apg=<n>
//         a table row per listing of that page (same pages as myCloseList) with the auction ID in
//         its own cell and the relist link <a href=".../jp/show/resubmit?aID=<id>"><img alt="再出品">.
//   Image files: GET http://auctions.c.yimg.jp/images.auctions.yahoo.co.jp/image/<Yahoo ID>/<file>
// Data: data/auctions/<Yahoo ID>/closed.txt ("<auction ID><TAB>sold|not_sold", newest first),
// data/auctions/<Yahoo ID>/items/<auction ID>.xml (the auctionItem Result of the listing) and
// data/auctions/<Yahoo ID>/images/<file>; data/auctions/settings.txt gives page_size.
using System;
using System.Collections.Generic;
using System.IO;
using System.Security;
using System.Text;
using System.Xml;

namespace StandIn
{
	public static class Auctions
	{
		public const string ApiHost = "auctions.yahooapis.jp";
		public const string StatusHost = "closeduser.auctions.yahoo.co.jp";
		public const string ImageHost = "auctions.c.yimg.jp";
		public const string ImagePath = "/images.auctions.yahoo.co.jp/image/";

		public static void Register(Server s)
		{
			s.Route(ApiHost, "/AuctionWebService/V1/myCloseList", MyCloseList);
			s.Route(ApiHost, "/AuctionWebService/V2/auctionItem", AuctionItem);
			s.Route(ApiHost, "/AuctionWebService/V1/deleteMyCloseList", DeleteMyCloseList);
			s.Route(StatusHost, "/jp/show/mystatus", MyStatus);
			s.Route(ImageHost, ImagePath, Image);
		}

		class Listing
		{
			public string Id, Title, Price, EndTime;
			public bool Sold;
		}

		static string Dir(Server s, string user)
		{
			return Path.Combine(s.DataDir, "auctions", user);
		}

		static HashSet<string> Deleted(Server s)
		{
			lock (s.State)
			{
				object o;
				if (!s.State.TryGetValue("auctions.deleted", out o))
					s.State["auctions.deleted"] = o = new HashSet<string>();
				return (HashSet<string>)o;
			}
		}

		static int PageSize(Server s)
		{
			string path = Path.Combine(s.DataDir, "auctions", "settings.txt");
			if (File.Exists(path))
				foreach (string line in File.ReadAllLines(path))
					if (line.StartsWith("page_size=")) return int.Parse(line.Substring(10));
			return 20;
		}

		// The account's closed listings of one kind that are not deleted, in the file's order.
		static List<Listing> Closed(Server s, string user, bool sold)
		{
			var list = new List<Listing>();
			string path = Path.Combine(Dir(s, user), "closed.txt");
			if (!File.Exists(path)) return list;
			HashSet<string> del = Deleted(s);
			foreach (string line in File.ReadAllLines(path))
			{
				if (line.Trim() == "" || line.StartsWith("#")) continue;
				string[] f = line.Split('\t');
				bool isSold = f[1].Trim() == "sold";
				if (isSold != sold) continue;
				lock (del) if (del.Contains(user + "/" + f[0])) continue;
				XmlDocument doc = new XmlDocument();
				doc.Load(Path.Combine(Dir(s, user), "items", f[0] + ".xml"));
				XmlElement r = doc.DocumentElement;
				list.Add(new Listing
				{
					Id = f[0], Sold = isSold,
					Title = r["Title"].InnerText,
					Price = r["Price"] != null ? r["Price"].InnerText : "",
					EndTime = r["EndTime"].InnerText
				});
			}
			return list;
		}

		static List<Listing> Page(List<Listing> all, int page, int size)
		{
			var list = new List<Listing>();
			for (int i = (page - 1) * size; i >= 0 && i < all.Count && list.Count < size; i++)
				list.Add(all[i]);
			return list;
		}

		static int PageNo(string s)
		{
			int n;
			return int.TryParse(s, out n) && n > 0 ? n : 1;
		}

		static string Error(string message)
		{
			return "<?xml version=\"1.0\" encoding=\"UTF-8\"?>\n<Error><Message>" + SecurityElement.Escape(message) + "</Message></Error>\n";
		}

		static string Head(string api, int available, int returned, int first)
		{
			return "<?xml version=\"1.0\" encoding=\"UTF-8\"?>\n<ResultSet xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\""
				+ " xmlns=\"urn:yahoo:jp:auc:" + api + "\" totalResultsAvailable=\"" + available
				+ "\" totalResultsReturned=\"" + returned + "\" firstResultPosition=\"" + first + "\">\n";
		}

		static Response MyCloseList(Request req)
		{
			Response err;
			string user = OAuthService.Check(req, out err);
			if (user == null) return err;
			string kind = req.Query["list"];
			if (kind != "sold" && kind != "not_sold")
			{
				Response r = Response.Xml(Error("list の指定が正しくありません。"));
				r.Code = 400;
				return r;
			}
			List<Listing> all = Closed(req.Server, user, kind == "sold");
			int size = PageSize(req.Server);
			int page = PageNo(req.Query["page"]);
			List<Listing> items = Page(all, page, size);
			var sb = new StringBuilder(Head("myCloseList", all.Count, items.Count, (page - 1) * size + 1));
			foreach (Listing l in items)
			{
				sb.Append("<Result>\n");
				sb.Append("<AuctionID>").Append(l.Id).Append("</AuctionID>\n");
				sb.Append("<Title>").Append(SecurityElement.Escape(l.Title)).Append("</Title>\n");
				if (l.Price != "") sb.Append("<HighestPrice>").Append(l.Price).Append("</HighestPrice>\n");
				sb.Append("<EndTime>").Append(l.EndTime).Append("</EndTime>\n");
				sb.Append("<AuctionItemUrl>http://").Append(ApiHost).Append("/AuctionWebService/V2/auctionItem?auctionID=")
					.Append(l.Id).Append("</AuctionItemUrl>\n");
				sb.Append("</Result>\n");
			}
			sb.Append("</ResultSet>\n");
			return Response.Xml(sb.ToString());
		}

		// The account holding the auction, found by its item file.
		static string Owner(Server s, string auctionId)
		{
			if (string.IsNullOrEmpty(auctionId) || auctionId.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0) return null;
			string root = Path.Combine(s.DataDir, "auctions");
			foreach (string dir in Directory.GetDirectories(root))
				if (File.Exists(Path.Combine(dir, "items", auctionId + ".xml"))) return Path.GetFileName(dir);
			return null;
		}

		static Response AuctionItem(Request req)
		{
			if (!OAuthService.KnownAppId(req.Query["appid"] ?? ""))
			{
				Response r = Response.Xml(Error("Your Request was Forbidden"));
				r.Code = 400;
				return r;
			}
			string id = req.Query["auctionID"];
			string owner = Owner(req.Server, id);
			if (owner == null)
			{
				Response r = Response.Xml(Error("指定されたオークションは存在しません。"));
				r.Code = 404;
				return r;
			}
			string item = File.ReadAllText(Path.Combine(Dir(req.Server, owner), "items", id + ".xml"), Encoding.UTF8);
			return Response.Xml(Head("auctionItem", 1, 1, 1) + item.Trim() + "\n</ResultSet>\n");
		}

		static Response DeleteMyCloseList(Request req)
		{
			Response err;
			string user = OAuthService.Check(req, out err);
			if (user == null) return err;
			string id = req.Query["auctionID"] ?? "";
			bool found = false;
			foreach (bool sold in new[] { true, false })
				foreach (Listing l in Closed(req.Server, user, sold))
					if (l.Id == id) found = true;
			if (found)
			{
				HashSet<string> del = Deleted(req.Server);
				lock (del) del.Add(user + "/" + id);
			}
			return Response.Xml(Head("deleteMyCloseList", 1, 1, 1)
				+ "<result>" + (found ? "true" : "false") + "</result>\n</ResultSet>\n");
		}

		static Response MyStatus(Request req)
		{
			string user = YahooLogin.User(req);
			if (user == null) return Response.Redirect(YahooLogin.LoginPage(req.Url.AbsoluteUri));
			bool sold = req.Query["hasWinner"] == "1";
			int page = PageNo(req.Query["apg"]);
			List<Listing> items = Page(Closed(req.Server, user, sold), page, PageSize(req.Server));
			var sb = new StringBuilder();
			sb.Append("<html>\n<head>\n<meta http-equiv=\"Content-Type\" content=\"text/html; charset=EUC-JP\">\n");
			sb.Append("<title>Yahoo!オークション - マイ・オークション 終了分</title>\n</head>\n<body>\n");
			sb.Append("<h1>").Append(sold ? "落札者あり" : "落札者なし").Append("</h1>\n");
			sb.Append("<table border=\"1\">\n<tr><th>商品ID</th><th>商品名</th><th>最高額</th><th>終了日時</th><th>操作</th></tr>\n");
			foreach (Listing l in items)
			{
				sb.Append("<tr><td>").Append(l.Id).Append("</td>");
				sb.Append("<td><a href=\"http://page.auctions.yahoo.co.jp/jp/auction/").Append(l.Id).Append("\">")
					.Append(SecurityElement.Escape(l.Title)).Append("</a></td>");
				sb.Append("<td>").Append(l.Price == "" ? "-" : l.Price.Split('.')[0] + " 円").Append("</td>");
				sb.Append("<td>").Append(l.EndTime).Append("</td>");
				sb.Append("<td><a href=\"http://auctions.yahoo.co.jp/jp/show/resubmit?aID=").Append(l.Id)
					.Append("\"><img src=\"http://").Append(StatusHost).Append("/img/resubmit.gif\" alt=\"再出品\" width=\"60\" height=\"20\" border=\"0\"></a></td></tr>\n");
			}
			sb.Append("</table>\n");
			if (items.Count == 0) sb.Append("<p>該当するオークションはありません。</p>\n");
			sb.Append("</body>\n</html>\n");
			return Response.Html(sb.ToString(), YahooLogin.Euc);
		}

		// /images.auctions.yahoo.co.jp/image/<Yahoo ID>/<file> -> data/auctions/<Yahoo ID>/images/<file>
		static Response Image(Request req)
		{
			string[] p = Uri.UnescapeDataString(req.Url.AbsolutePath.Substring(ImagePath.Length)).Split('/');
			if (p.Length != 2 || p[0] == "" || p[1] == "" || p[0].Contains("..") || p[1].Contains(".."))
				return Response.Status(404, "Not Found");
			string path = Path.Combine(Dir(req.Server, p[0]), "images", p[1]);
			return Response.File(path, Server.ContentTypeOf(path));
		}
	}
}
