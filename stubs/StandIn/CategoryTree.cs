// Stand-in module for the Yahoo! Auctions Web API categoryTree
// (GET http://auctions.yahooapis.jp/AuctionWebService/V2/categoryTree?appid=<id>&category=<id>),
// read by Form1.GetCategory: a Result with the category's own fields, then ChildCategoryNum and one
// ChildCategory per child, with the element names GetCategory reads. The tree is the file
// data/auctions/categories.txt. An unknown appid is answered 400 with an Error; an unknown
// category 200 with an Error, which GetCategory reads as "not found".
using System;
using System.Collections.Generic;
using System.IO;
using System.Security;
using System.Text;

namespace StandIn
{
	public static class CategoryTree
	{
		public const string Host = "auctions.yahooapis.jp";

		public static void Register(Server s)
		{
			s.Route(Host, "/AuctionWebService/V2/categoryTree", Handle);
		}

		class Node
		{
			public string Id, Parent, Name;
			public int Auctions;
			public List<Node> Children = new List<Node>();
		}

		// categories.txt: "id<TAB>parent id<TAB>name<TAB>number of auctions", '#' starts a comment line.
		static Dictionary<string, Node> Load(string dataDir)
		{
			var tree = new Dictionary<string, Node>();
			var order = new List<Node>();
			foreach (string line in File.ReadAllLines(Path.Combine(dataDir, "auctions", "categories.txt"), Encoding.UTF8))
			{
				if (line.Trim() == "" || line.StartsWith("#")) continue;
				string[] f = line.Split('\t');
				var n = new Node { Id = f[0], Parent = f[1], Name = f[2], Auctions = int.Parse(f[3]) };
				tree[n.Id] = n;
				order.Add(n);
			}
			foreach (Node n in order)
				if (n.Parent != "") tree[n.Parent].Children.Add(n);
			return tree;
		}

		static int CountAuctions(Node n)
		{
			if (n.Children.Count == 0) return n.Auctions;
			int sum = 0;
			foreach (Node c in n.Children) sum += CountAuctions(c);
			return sum;
		}

		// The fields of one category, as the Result and each ChildCategory carry them.
		static void AppendFields(StringBuilder sb, Dictionary<string, Node> tree, Node n)
		{
			var names = new List<string>();
			var ids = new List<string>();
			for (Node p = n; p != null; p = p.Parent == "" ? null : tree[p.Parent])
			{
				names.Insert(0, p.Name);
				ids.Insert(0, p.Id);
			}
			int auctions = CountAuctions(n);
			sb.Append("<CategoryId>").Append(n.Id).Append("</CategoryId>\n");
			sb.Append("<CategoryName>").Append(SecurityElement.Escape(n.Name)).Append("</CategoryName>\n");
			sb.Append("<CategoryPath>").Append(SecurityElement.Escape(string.Join(" > ", names))).Append("</CategoryPath>\n");
			sb.Append("<CategoryIdPath>").Append(string.Join(",", ids)).Append("</CategoryIdPath>\n");
			sb.Append("<NumOfAuctions>").Append(auctions).Append("</NumOfAuctions>\n");
			sb.Append("<IsLeaf>").Append(n.Children.Count == 0 ? "true" : "false").Append("</IsLeaf>\n");
			sb.Append("<IsLink>").Append(auctions > 0 ? "true" : "false").Append("</IsLink>\n");
		}

		static string Error(string message)
		{
			return "<?xml version=\"1.0\" encoding=\"UTF-8\"?>\n<Error><Message>" + SecurityElement.Escape(message) + "</Message></Error>\n";
		}

		static Response Handle(Request req)
		{
			if (!OAuthService.KnownAppId(req.Query["appid"], req.Server))
			{
				Response r = Response.Xml(Error("Your Request was Forbidden"));
				r.Code = 400;
				return r;
			}
			Dictionary<string, Node> tree = Load(req.Server.DataDir);
			string id = req.Query["category"] ?? "0";
			Node n;
			if (!tree.TryGetValue(id, out n))
				return Response.Xml(Error("指定されたカテゴリは存在しません。"));

			var sb = new StringBuilder();
			sb.Append("<?xml version=\"1.0\" encoding=\"UTF-8\"?>\n");
			sb.Append("<ResultSet totalResultsAvailable=\"1\" totalResultsReturned=\"1\" firstResultPosition=\"1\">\n<Result>\n");
			AppendFields(sb, tree, n);
			sb.Append("<ChildCategoryNum>").Append(n.Children.Count).Append("</ChildCategoryNum>\n");
			foreach (Node c in n.Children)
			{
				sb.Append("<ChildCategory>\n");
				AppendFields(sb, tree, c);
				sb.Append("</ChildCategory>\n");
			}
			sb.Append("</Result>\n</ResultSet>\n");
			return Response.Xml(sb.ToString());
		}
	}
}
