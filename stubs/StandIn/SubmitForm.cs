// Stand-in module for Yahoo! Auctions' listing pages on host auctions.yahoo.co.jp (EUC-JP), as the
// program's submit thread (Form1.SubmitItem.cs) walks them:
//   GET  /jp/show/submit?category=<id>&cc=jp  the listing form of a leaf category of
//        data/auctions/categories.txt, with the 確認画面へ button, the hidden auction_server
//        ("auctions.yahoo.co.jp/jp"), uploadserver, submit_description, Image1..3 fields and
//        the item fields; POST to the same path shows the form again with the posted values.
//   GET  /jp/show/resubmit?aID=<id>  the relist link of the closed-listing page (Auctions.cs): the
//        same form filled from the signed-in account's closed listing
//        (data/auctions/<ID>/items/<id>.xml), its images in ImageFullPath1..3; refused for a
//        listing of another account or one deleted from the closed list.
//   POST /jp/show/preview   checks the posted listing; when complete, the preview with the
//        利用規約とガイドラインに同意して出品する button whose tag names the submit URL, else the
//        form again with what is missing.
//   POST /jp/config/submit  checks again, records the listing in State "auctions.submitted"
//        (Yahoo ID, auction ID, the posted fields) and answers 出品：完了 with the auction ID.
// The image upload pages, on the host that the form's uploadserver names (this one):
//   POST /f/imgup/        the posted item fields: a multipart form carrying them, with a file
//        field ImageFile1..3 and the 確認する button.
//   POST /f/imgup/index   multipart: each non-empty ImageFile<n> is kept as
//        data/auctions/<ID>/images/up<k>.<ext>, served by Auctions.cs's image host; the answer
//        carries the fields with slot n's Image, ImageViewServer, ImageWidth, ImageHeight (read
//        from the file), ImageFullPath and Image<n>Uploaded set, and the 終了して戻る button. Without
//        an image: an error page with no button.
//   POST /f/imgup/back    the posted fields with the 商品情報入力に戻る button, whose form posts to
//        auction_server + /show/submit.
// Every page needs the session cookie that login.yahoo.co.jp sets (YahooLogin.User); without it
// the request is sent to the login page.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Web;
using System.Xml;

namespace StandIn
{
	public static class SubmitForm
	{
		public const string Host = "auctions.yahoo.co.jp";
		static readonly Encoding Euc = YahooLogin.Euc;

		public static void Register(Server s)
		{
			s.Route(Host, "/jp/show/submit", Form);
			s.Route(Host, "/jp/show/resubmit", Resubmit);
			s.Route(Host, "/jp/show/preview", Preview);
			s.Route(Host, "/jp/config/submit", Submit);
			s.Route(Host, "/f/imgup/", Upload);
			s.Route(Host, "/f/imgup/index", UploadFiles);
			s.Route(Host, "/f/imgup/back", UploadBack);
		}

		static Response Form(Request req)
		{
			if (YahooLogin.User(req) == null) return Response.Redirect(YahooLogin.LoginPage(req.Url.AbsoluteUri));
			NameValueCollection v = req.Method == "POST" ? req.Form(Euc) : new NameValueCollection();
			string cat = req.Method == "POST" ? v["category"] : req.Query["category"];
			if (!IsLeaf(req.Server, cat))
				return Page("エラー", "<p class=\"error\">このカテゴリには出品できません。</p>");
			return FormPage(cat, v, null);
		}

		static Response Resubmit(Request req)
		{
			string user = YahooLogin.User(req);
			if (user == null) return Response.Redirect(YahooLogin.LoginPage(req.Url.AbsoluteUri));
			string aid = req.Query["aID"] ?? "";
			string file = Path.Combine(req.Server.DataDir, "auctions", user, "items", aid + ".xml");
			object o;
			bool gone = false;
			lock (req.Server.State) req.Server.State.TryGetValue("auctions.deleted", out o);
			if (o != null) lock (o) gone = ((HashSet<string>)o).Contains(user + "/" + aid);
			if (aid == "" || aid.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0 || !File.Exists(file) || gone)
				return Page("エラー", "<p class=\"error\">この商品は再出品できません。</p>");
			var doc = new XmlDocument();
			doc.Load(file);
			Func<string, string> get = x => { XmlNode n = doc.SelectSingleNode("/Result/" + x); return n == null ? "" : n.InnerText; };
			var v = new NameValueCollection();
			v["Title"] = get("Title");
			v["Description"] = get("Description");
			v["StartPrice"] = Whole(get("Initprice"));
			v["BidOrBuyPrice"] = Whole(get("Bidorbuy"));
			v["Quantity"] = get("Quantity");
			for (int i = 1; i <= 3; i++)
			{
				XmlElement img = doc.SelectSingleNode("/Result/Img/Image" + i) as XmlElement;
				if (img == null) continue;
				v["Image" + i] = Path.GetFileName(new Uri(img.InnerText).AbsolutePath);
				v["ImageFullPath" + i] = img.InnerText;
				v["ImageWidth" + i] = img.GetAttribute("width");
				v["ImageHeight" + i] = img.GetAttribute("height");
				v["Image" + i + "Uploaded"] = "1";
			}
			return FormPage(get("CategoryID"), v, null);
		}

		// "15000.00" -> "15000"
		static string Whole(string price)
		{
			int dot = price.IndexOf('.');
			return dot < 0 ? price : price.Substring(0, dot);
		}

		static Response Preview(Request req)
		{
			if (YahooLogin.User(req) == null) return ToLogin();
			NameValueCollection v = req.Form(Euc);
			string missing = Check(req.Server, v);
			if (missing != null) return FormPage(v["category"], v, missing + "を入力してください。");
			var sb = new StringBuilder();
			sb.Append("<form method=\"post\" action=\"http://" + Host + "/jp/show/submit\">\n<table>\n");
			foreach (string k in v.AllKeys)
			{
				if (k == null) continue;
				sb.Append("<tr><th>" + Enc(k) + "</th><td>" + Enc(v[k]) + "</td></tr>\n");
			}
			sb.Append("</table>\n");
			HiddenAll(sb, v);
			sb.Append("<input type=\"submit\" value=\"利用規約とガイドラインに同意して出品する\" onclick=\"this.form.action='http://" + Host + "/jp/config/submit'\">\n");
			sb.Append("<input type=\"submit\" value=\"修正する\">\n</form>\n");
			return Page("出品：確認", sb.ToString());
		}

		static Response Submit(Request req)
		{
			string user = YahooLogin.User(req);
			if (user == null) return ToLogin();
			NameValueCollection v = req.Form(Euc);
			string missing = Check(req.Server, v);
			if (missing != null) return FormPage(v["category"], v, missing + "を入力してください。");
			string aid;
			lock (req.Server.State)
			{
				object o;
				if (!req.Server.State.TryGetValue("auctions.submitted", out o))
					req.Server.State["auctions.submitted"] = o = new List<NameValueCollection>();
				var list = (List<NameValueCollection>)o;
				aid = "s" + (1000000000 + list.Count + 1);
				var rec = new NameValueCollection(v);
				rec["YahooID"] = user;
				rec["AuctionID"] = aid;
				list.Add(rec);
			}
			return Page("出品：完了", "<p>出品：完了</p>\n<p>オークションID: <span id=\"auctionid\">" + aid + "</span></p>\n<p>"
				+ Enc(v["Title"]) + "</p>");
		}

		static Response Upload(Request req)
		{
			if (YahooLogin.User(req) == null) return ToLogin();
			var sb = new StringBuilder();
			sb.Append("<form method=\"post\" enctype=\"multipart/form-data\" action=\"http://" + req.Url.Host + "/f/imgup/index\">\n");
			HiddenAll(sb, req.Form(Euc));
			for (int i = 1; i <= 3; i++)
				sb.Append("<p>画像" + i + " <input type=\"file\" name=\"ImageFile" + i + "\"></p>\n");
			sb.Append("<input type=\"submit\" value=\"確認する\">\n</form>\n");
			return Page("画像のアップロード", sb.ToString());
		}

		static Response UploadFiles(Request req)
		{
			string user = YahooLogin.User(req);
			if (user == null) return ToLogin();
			var v = new NameValueCollection();
			var files = new List<KeyValuePair<string, HttpContent>>();     // slot number, file part
			var body = new ByteArrayContent(req.Body ?? new byte[0]);
			body.Headers.TryAddWithoutValidation("Content-Type", req.Headers["Content-Type"]);
			foreach (HttpContent part in body.ReadAsMultipartAsync().Result.Contents)
			{
				string name = part.Headers.ContentDisposition.Name.Trim('"');
				if (name.StartsWith("ImageFile")) files.Add(new KeyValuePair<string, HttpContent>(name.Substring("ImageFile".Length), part));
				else v[name] = Euc.GetString(part.ReadAsByteArrayAsync().Result);
			}
			// the files come before the fields, so the slots are set once the fields are read
			int stored = 0;
			foreach (var file in files)
			{
				string n = file.Key;
				HttpContent part = file.Value;
				byte[] data = part.ReadAsByteArrayAsync().Result;
				if (data.Length == 0) continue;
				string dir = Path.Combine(req.Server.DataDir, "auctions", user, "images"), name;
				lock (req.Server.State)
				{
					object o;
					req.Server.State.TryGetValue("auctions.uploaded", out o);
					req.Server.State["auctions.uploaded"] = o = (o == null ? 0 : (int)o) + 1;
					name = "up" + o + Path.GetExtension(part.Headers.ContentDisposition.FileName.Trim('"')).ToLowerInvariant();
				}
				Directory.CreateDirectory(dir);
				File.WriteAllBytes(Path.Combine(dir, name), data);
				using (var img = System.Drawing.Image.FromStream(new MemoryStream(data)))
				{
					v["ImageWidth" + n] = img.Width.ToString();
					v["ImageHeight" + n] = img.Height.ToString();
				}
				v["Image" + n] = name;
				v["ImageViewServer" + n] = "http://" + Auctions.ImageHost;
				v["ImageFullPath" + n] = v["ImageViewServer" + n] + Auctions.ImagePath + user + "/" + name;
				v["Image" + n + "Uploaded"] = "1";
				stored++;
			}
			if (stored == 0)
				return Page("エラー", "<p class=\"error\">アップロードする画像を選んでください。</p>");
			var sb = new StringBuilder();
			sb.Append("<form method=\"post\" action=\"http://" + req.Url.Host + "/f/imgup/back\">\n");
			HiddenAll(sb, v);
			sb.Append("<p>" + stored + " 枚の画像をアップロードしました。</p>\n<input type=\"submit\" value=\"終了して戻る\">\n</form>\n");
			return Page("画像のアップロード：確認", sb.ToString());
		}

		static Response UploadBack(Request req)
		{
			if (YahooLogin.User(req) == null) return ToLogin();
			NameValueCollection v = req.Form(Euc);
			var sb = new StringBuilder();
			sb.Append("<form method=\"post\" action=\"http://" + Enc(Val(v, "auction_server", Host + "/jp")) + "/show/submit\">\n");
			HiddenAll(sb, v);
			sb.Append("<input type=\"submit\" value=\"商品情報入力に戻る\">\n</form>\n");
			return Page("画像のアップロード：完了", sb.ToString());
		}

		// the login page, back to the listing form once signed in
		static Response ToLogin()
		{
			return Response.Redirect(YahooLogin.LoginPage("http://" + Host + "/jp/show/submit"));
		}

		// The first thing a listing lacks, as the form names it, or null when it is complete.
		static string Check(Server s, NameValueCollection v)
		{
			if (!IsLeaf(s, v["category"])) return "カテゴリ";
			if (Empty(v["Title"])) return "商品名";
			if (!IsNumber(v["StartPrice"])) return "開始価格";
			if (!IsNumber(v["Quantity"])) return "数量";
			int d;
			if (!int.TryParse(v["Duration"], out d) || d < 1 || d > 8) return "開催期間";
			if (!IsNumber(v["ClosingTime"])) return "終了時間";
			if (Empty(v["loc_cd"])) return "商品発送元の地域";
			if (Empty(v["shipping"])) return "送料負担";
			if (Empty(v["shiptime"])) return "代金支払い";
			if (Empty(v["aspj14"]) && Empty(v["ypmOK"]) && Empty(v["aspj1"]) && Empty(v["aspj3"]) && Empty(v["aspj4"]))
				return "支払い方法";
			if (Empty(v["istatus"])) return "商品の状態";
			if (Empty(v["retpolicy"])) return "返品の可否";
			return null;
		}

		static bool Empty(string s) { return string.IsNullOrEmpty(s); }

		static bool IsNumber(string s)
		{
			long n;
			return long.TryParse(s, out n) && n >= 0;
		}

		// categories.txt: id<TAB>parent<TAB>name<TAB>auctions; a leaf is a category that is no one's parent
		static bool IsLeaf(Server s, string id)
		{
			if (Empty(id)) return false;
			bool found = false;
			foreach (string line in File.ReadAllLines(Path.Combine(s.DataDir, "auctions", "categories.txt")))
			{
				if (line.StartsWith("#")) continue;
				string[] f = line.Split('\t');
				if (f.Length < 2) continue;
				if (f[1] == id) return false;
				if (f[0] == id) found = true;
			}
			return found && id != "0";
		}

		static Response FormPage(string cat, NameValueCollection v, string error)
		{
			var sb = new StringBuilder();
			if (error != null) sb.Append("<p class=\"error\" style=\"color:red\">" + Enc(error) + "</p>\n");
			sb.Append("<form name=\"auction\" method=\"post\" action=\"http://" + Host + "/jp/show/preview\">\n");
			Hidden(sb, "category", cat);
			Hidden(sb, "auction_server", Val(v, "auction_server", Host + "/jp"));
			Hidden(sb, "uploadserver", Val(v, "uploadserver", Host));
			Hidden(sb, "submit_description", Val(v, "submit_description", "html"));
			Hidden(sb, "salesmode", Val(v, "salesmode", "auction"));
			for (int i = 1; i <= 3; i++)
			{
				string n = i.ToString();
				Hidden(sb, "Image" + n, Val(v, "Image" + n, ""));
				Hidden(sb, "ImageViewServer" + n, Val(v, "ImageViewServer" + n, ""));
				Hidden(sb, "ImageWidth" + n, Val(v, "ImageWidth" + n, "0"));
				Hidden(sb, "ImageHeight" + n, Val(v, "ImageHeight" + n, "0"));
				Hidden(sb, "ImageFullPath" + n, Val(v, "ImageFullPath" + n, ""));
				Hidden(sb, "Image" + n + "Uploaded", Val(v, "Image" + n + "Uploaded", ""));
			}
			sb.Append("<table>\n");
			Text(sb, "商品名", "Title", Val(v, "Title", ""));
			sb.Append("<tr><th>商品説明</th><td><textarea name=\"Description\">" + Enc(Val(v, "Description", "")) + "</textarea></td></tr>\n");
			for (int i = 1; i <= 3; i++)
				Text(sb, "画像" + i + "のコメント", "image_comment" + i, Val(v, "image_comment" + i, ""));
			Text(sb, "開始価格", "StartPrice", Val(v, "StartPrice", ""));
			Text(sb, "即決価格", "BidOrBuyPrice", Val(v, "BidOrBuyPrice", ""));
			Check(sb, "値下げ交渉", "Offer", "1", v);
			Text(sb, "最低落札価格", "ReservePrice", Val(v, "ReservePrice", ""));
			Text(sb, "数量", "Quantity", Val(v, "Quantity", "1"));
			Select(sb, "開催期間", "Duration", Val(v, "Duration", "3"), Range(1, 7, "日間"));
			Select(sb, "終了時間", "ClosingTime", Val(v, "ClosingTime", "0"), Range(0, 23, "時"));
			Select(sb, "商品発送元の地域", "loc_cd", Val(v, "loc_cd", ""), Prefs());
			Text(sb, "市区町村", "city", Val(v, "city", ""));
			Select(sb, "送料負担", "shipping", Val(v, "shipping", ""), new[] { "", "選択してください", "buyer", "落札者", "seller", "出品者" });
			Select(sb, "代金支払い", "shiptime", Val(v, "shiptime", ""), new[] { "", "選択してください", "payment", "先払い", "close", "後払い" });
			Check(sb, "Yahoo!かんたん決済", "aspj14", "yes", v);
			Check(sb, "商品代引", "ypmOK", "1", v);
			Check(sb, "銀行振込", "aspj1", "yes", v);
			Text(sb, "銀行名", "bkname1", Val(v, "bkname1", ""));
			Check(sb, "現金書留", "aspj3", "yes", v);
			Check(sb, "代金引換", "aspj4", "yes", v);
			Text(sb, "その他の支払い方法", "paymethod1", Val(v, "paymethod1", ""));
			Select(sb, "商品の状態", "istatus", Val(v, "istatus", ""), new[] { "", "選択してください", "new", "新品", "used", "中古", "other", "その他" });
			Text(sb, "状態の備考", "istatus_comment", Val(v, "istatus_comment", ""));
			Select(sb, "返品の可否", "retpolicy", Val(v, "retpolicy", ""), new[] { "", "選択してください", "0", "返品不可", "1", "返品可" });
			Text(sb, "返品の備考", "retpolicy_comment", Val(v, "retpolicy_comment", ""));
			Text(sb, "配送方法", "shipname1", Val(v, "shipname1", ""));
			Text(sb, "送料", "shipfee1", Val(v, "shipfee1", ""));
			Check(sb, "自動延長", "AutoExtension", "yes", v);
			Check(sb, "早期終了", "CloseEarly", "yes", v);
			Select(sb, "自動再出品", "numResubmit", Val(v, "numResubmit", "0"), Range(0, 3, "回"));
			sb.Append("</table>\n<input type=\"submit\" value=\"確認画面へ\">\n</form>\n");
			return Page("出品：商品情報入力", sb.ToString());
		}

		static string Val(NameValueCollection v, string name, string def)
		{
			return v[name] ?? def;
		}

		static string[] Range(int from, int to, string unit)
		{
			var l = new List<string>();
			for (int i = from; i <= to; i++) { l.Add(i.ToString()); l.Add(i + unit); }
			return l.ToArray();
		}

		static string[] Prefs()
		{
			string[] names = ("北海道 青森県 岩手県 宮城県 秋田県 山形県 福島県 茨城県 栃木県 群馬県 埼玉県 千葉県 東京都 神奈川県 山梨県 長野県 "
				+ "新潟県 富山県 石川県 福井県 岐阜県 静岡県 愛知県 三重県 滋賀県 京都府 大阪府 兵庫県 奈良県 和歌山県 鳥取県 島根県 岡山県 広島県 "
				+ "山口県 徳島県 香川県 愛媛県 高知県 福岡県 佐賀県 長崎県 熊本県 大分県 宮崎県 鹿児島県 沖縄県 海外").Split(' ');
			var l = new List<string> { "", "選択してください" };
			for (int i = 0; i < names.Length; i++) { l.Add((i + 1).ToString()); l.Add(names[i]); }
			return l.ToArray();
		}

		static void Hidden(StringBuilder sb, string name, string value)
		{
			sb.Append("<input type=\"hidden\" name=\"" + Enc(name) + "\" value=\"" + Enc(value) + "\">\n");
		}

		static void HiddenAll(StringBuilder sb, NameValueCollection v)
		{
			foreach (string k in v.AllKeys)
				if (k != null) Hidden(sb, k, v[k]);
		}

		static void Text(StringBuilder sb, string label, string name, string value)
		{
			sb.Append("<tr><th>" + label + "</th><td><input type=\"text\" name=\"" + name + "\" value=\"" + Enc(value) + "\"></td></tr>\n");
		}

		static void Check(StringBuilder sb, string label, string name, string value, NameValueCollection v)
		{
			sb.Append("<tr><th>" + label + "</th><td><input type=\"checkbox\" name=\"" + name + "\" value=\"" + value + "\""
				+ (v[name] == value ? " checked" : "") + "></td></tr>\n");
		}

		// options: value, text, value, text, ...
		static void Select(StringBuilder sb, string label, string name, string value, string[] options)
		{
			sb.Append("<tr><th>" + label + "</th><td><select name=\"" + name + "\">");
			for (int i = 0; i + 1 < options.Length; i += 2)
				sb.Append("<option value=\"" + options[i] + "\"" + (options[i] == value ? " selected" : "") + ">" + options[i + 1] + "</option>");
			sb.Append("</select></td></tr>\n");
		}

		static Response Page(string title, string body)
		{
			return Response.Html("<html><head><meta http-equiv=\"Content-Type\" content=\"text/html; charset=EUC-JP\">"
				+ "<title>Yahoo!オークション - " + title + "</title></head><body>\n" + body + "</body></html>\n", Euc);
		}

		static string Enc(string s)
		{
			return HttpUtility.HtmlAttributeEncode(s ?? "");
		}
	}
}
