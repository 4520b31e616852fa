// Own replacement for OAuth.OAuthBase, an outside OAuth 1.0 signing helper that the program
// names (ClosedItem, ChangeState and the Yahoo session in Form1.Session.cs) and that no package
// registry serves. Written from its callers and RFC 5849 (OAuth 1.0): only the members called.
// GenerateSignature signs every parameter of the URL's query together with the protocol
// parameters made from its arguments (HMAC-SHA1, key = consumerSecret&tokenSecret), and hands
// back the normalized URL and the sorted, percent-encoded parameter string it signed.
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;

namespace OAuth
{
	public class OAuthBase
	{
		public enum SignatureTypes
		{
			HMACSHA1,
		}

		private static readonly Random random = new Random();

		public string GenerateNonce()
		{
			lock (random)
			{
				return random.Next(123400, 9999999).ToString() + random.Next(1000, 9999).ToString();
			}
		}

		// seconds since 1970-01-01 UTC
		public string GenerateTimeStamp()
		{
			TimeSpan ts = DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
			return Convert.ToInt64(ts.TotalSeconds).ToString();
		}

		public string GenerateSignature(Uri url, string consumerKey, string consumerSecret, string token,
			string tokenSecret, string httpMethod, string timeStamp, string nonce, SignatureTypes signatureType,
			out string normalizedUrl, out string normalizedRequestParameters)
		{
			List<KeyValuePair<string, string>> prm = new List<KeyValuePair<string, string>>();
			foreach (string part in url.Query.TrimStart('?').Split('&'))
			{
				if (part == "")
					continue;
				int i = part.IndexOf('=');
				string name = FormDecode(i < 0 ? part : part.Substring(0, i));
				string value = i < 0 ? "" : FormDecode(part.Substring(i + 1));
				if (name != "oauth_signature")
					prm.Add(new KeyValuePair<string, string>(name, value));
			}
			prm.Add(new KeyValuePair<string, string>("oauth_consumer_key", consumerKey));
			prm.Add(new KeyValuePair<string, string>("oauth_nonce", nonce));
			prm.Add(new KeyValuePair<string, string>("oauth_signature_method", "HMAC-SHA1"));
			prm.Add(new KeyValuePair<string, string>("oauth_timestamp", timeStamp));
			if (!string.IsNullOrEmpty(token))
				prm.Add(new KeyValuePair<string, string>("oauth_token", token));
			prm.Add(new KeyValuePair<string, string>("oauth_version", "1.0"));

			// RFC 5849 3.4.1.3.2: encode, then sort by name and value (byte order)
			List<KeyValuePair<string, string>> enc = prm.ConvertAll(p => new KeyValuePair<string, string>(UrlEncode(p.Key), UrlEncode(p.Value)));
			enc.Sort((a, b) =>
			{
				int c = string.CompareOrdinal(a.Key, b.Key);
				return c != 0 ? c : string.CompareOrdinal(a.Value, b.Value);
			});
			StringBuilder sb = new StringBuilder();
			foreach (KeyValuePair<string, string> p in enc)
			{
				if (sb.Length > 0)
					sb.Append('&');
				sb.Append(p.Key).Append('=').Append(p.Value);
			}
			normalizedRequestParameters = sb.ToString();

			// RFC 5849 3.4.1.2: lower-case scheme and host, the port only when not the default
			normalizedUrl = url.Scheme.ToLowerInvariant() + "://" + url.Host.ToLowerInvariant();
			if (!url.IsDefaultPort)
				normalizedUrl += ":" + url.Port.ToString();
			normalizedUrl += url.AbsolutePath;

			string basestr = httpMethod.ToUpperInvariant() + "&" + UrlEncode(normalizedUrl) + "&" + UrlEncode(normalizedRequestParameters);
			string key = UrlEncode(consumerSecret) + "&" + UrlEncode(tokenSecret ?? "");
			using (HMACSHA1 hmac = new HMACSHA1(Encoding.ASCII.GetBytes(key)))
			{
				return Convert.ToBase64String(hmac.ComputeHash(Encoding.ASCII.GetBytes(basestr)));
			}
		}

		// RFC 5849 3.6: every byte of the UTF-8 form but the unreserved characters as %XX
		private static string UrlEncode(string value)
		{
			StringBuilder sb = new StringBuilder();
			foreach (byte b in Encoding.UTF8.GetBytes(value ?? ""))
			{
				char c = (char)b;
				if ((c >= 'A' && c <= 'Z') || (c >= 'a' && c <= 'z') || (c >= '0' && c <= '9') || c == '-' || c == '.' || c == '_' || c == '~')
					sb.Append(c);
				else
					sb.Append('%').Append(((int)b).ToString("X2"));
			}
			return sb.ToString();
		}

		private static string FormDecode(string s)
		{
			return Uri.UnescapeDataString(s.Replace('+', ' '));
		}
	}
}
