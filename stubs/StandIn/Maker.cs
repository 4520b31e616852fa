// Stand-in module for the maker's server www.vendor.example: its licence server, trial server,
// default-application-ID service and access statistics. (Its configuration XML, property page,
// home page and other pages are plain files under data/maker/, served by Server.cs.)
// The licence server refuses every key, the trial server answers that the trial has expired,
// and the default-application-ID service answers no parameters: no key, date or setting changes that.
using System.Text;

namespace StandIn
{
	public static class Maker
	{
		public static void Register(Server s)
		{
			s.Route(Server.MakerHost, "/dotnet/license", License);
			s.Route(Server.MakerHost, "/dotnet/trial", Trial);
			s.Route(Server.MakerHost, "/dotnet/ydn", Ydn);
			s.Route(Server.MakerHost, "/dotnet/access", Access);
		}

		// POST ver=<product>_<version>&key=<key>&mode=<0 register | 1 check a stored key>
		// No key is registered here: registering answers ERROR2 (key not registered), checking a
		// stored key answers ERROR3 (authentication failed).
		static Response License(Request req)
		{
			string mode = req.Form(Encoding.UTF8)["mode"];
			return Response.Xml("<?xml version=\"1.0\" encoding=\"utf-8\"?>\n<ActivationResult>"
				+ (mode == "1" ? "ERROR3" : "ERROR2") + "</ActivationResult>\n");
		}

		// POST ver=<product>_<version>&userid=<id>&limit=<days>&mode=<0 new | 1 remainder>
		// The trial of the built-in application ID has expired: ERROR1 for every request.
		static Response Trial(Request req)
		{
			return Response.Xml("<?xml version=\"1.0\" encoding=\"utf-8\"?>\n<Expire><result>ERROR1</result></Expire>\n");
		}

		// POST ver=<product>_<version>&key=<licence key>: answers no ApplicationId, ConsumerKey
		// or ConsumerSecret.
		static Response Ydn(Request req)
		{
			return Response.Xml("<?xml version=\"1.0\" encoding=\"utf-8\"?>\n<YDNParams></YDNParams>\n");
		}

		// GET /dotnet/access?kind=def|org: counts the visits per kind (State "maker.access.<kind>").
		static Response Access(Request req)
		{
			string kind = req.Query["kind"] ?? "";
			string key = "maker.access." + kind;
			int n;
			lock (req.Server.State)
			{
				object o;
				n = (req.Server.State.TryGetValue(key, out o) ? (int)o : 0) + 1;
				req.Server.State[key] = n;
			}
			return Response.Html("<html><head><meta charset=\"utf-8\"><title>アクセス統計</title></head>"
				+ "<body><p>アクセス統計 (" + System.Net.WebUtility.HtmlEncode(kind) + "): " + n + "</p></body></html>",
				Encoding.UTF8);
		}
	}
}
