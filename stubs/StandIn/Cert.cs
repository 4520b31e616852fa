// Stand-in server core: the TLS certificate that the stand-in makes itself for the https hosts it
// stands in for (Yahoo! login and OAuth, and any other host the program may name over https).
// Made once per folder as cert.pem (to be trusted: `cert-sync --user cert.pem`) and cert.pfx
// (PKCS#12 with the legacy encryption that Mono reads), with Mono.Security's own builder.
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using Mono.Security.X509;
using Mono.Security.X509.Extensions;
using X509Certificate2 = System.Security.Cryptography.X509Certificates.X509Certificate2;

namespace StandIn
{
	public static class Cert
	{
		const string Password = "standin";
		static readonly string[] Hosts = {
			"login.yahoo.co.jp", "auth.login.yahoo.co.jp", "*.login.yahoo.co.jp", "*.yahoo.co.jp",
			"*.auctions.yahoo.co.jp", "yahooapis.jp", "*.yahooapis.jp", "www.vendor.example", "localhost" };

		// STANDIN_CERTDIR, else <temp>/standin-cert (one place for the start script and the tests)
		public static string DefaultDir
		{
			get
			{
				return Environment.GetEnvironmentVariable("STANDIN_CERTDIR")
					?? Path.Combine(Path.GetTempPath(), "standin-cert");
			}
		}

		public static X509Certificate2 Load(string dir)
		{
			Make(dir);
			return new X509Certificate2(Path.Combine(dir, "cert.pfx"), Password);
		}

		// Makes the certificate if missing and has Mono trust it (`cert-sync --user`) for the HOME
		// that this process started with: Mono reads its certificate stores (and ApplicationData)
		// from that HOME even when HOME is changed later in the process.
		public static void Trust(string dir)
		{
			string pem = Make(dir);
			var psi = new System.Diagnostics.ProcessStartInfo("cert-sync", "--user \"" + pem + "\"")
			{ UseShellExecute = false, RedirectStandardOutput = true };
			psi.EnvironmentVariables["HOME"] = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);
			using (var p = System.Diagnostics.Process.Start(psi))
			{
				p.StandardOutput.ReadToEnd();
				p.WaitForExit();
				if (p.ExitCode != 0) throw new InvalidOperationException("cert-sync --user " + pem + " failed");
			}
		}

		// writes dir/cert.pem and dir/cert.pfx unless they are there; answers the path of cert.pem
		public static string Make(string dir)
		{
			string pem = Path.Combine(dir, "cert.pem"), pfx = Path.Combine(dir, "cert.pfx");
			if (File.Exists(pem) && File.Exists(pfx)) return pem;
			var rsa = new RSACryptoServiceProvider(2048);
			var b = new X509CertificateBuilder(3);
			b.SerialNumber = Guid.NewGuid().ToByteArray();
			b.SerialNumber[0] &= 0x7f;
			b.IssuerName = b.SubjectName = "CN=StandIn test server";
			b.NotBefore = DateTime.UtcNow.AddDays(-2);
			b.NotAfter = DateTime.UtcNow.AddYears(10);
			b.SubjectPublicKey = rsa;
			b.Hash = "SHA256";
			b.Extensions.Add(new SubjectAltNameExtension(null, Hosts, null, null));
			byte[] der = b.Sign(rsa);
			var p12 = new PKCS12 { Password = Password };
			p12.AddCertificate(new X509Certificate(der));
			p12.AddPkcs8ShroudedKeyBag(rsa);
			// written into a folder of its own first, so that a process making it at the same
			// time never mixes its pem with another's pfx
			string tmp = Path.GetFullPath(dir).TrimEnd(Path.DirectorySeparatorChar) + "." + Guid.NewGuid().ToString("N");
			Directory.CreateDirectory(tmp);
			File.WriteAllBytes(Path.Combine(tmp, "cert.pfx"), p12.GetBytes());
			File.WriteAllText(Path.Combine(tmp, "cert.pem"), "-----BEGIN CERTIFICATE-----\n"
				+ Convert.ToBase64String(der, Base64FormattingOptions.InsertLineBreaks).Replace("\r\n", "\n")
				+ "\n-----END CERTIFICATE-----\n", Encoding.ASCII);
			try { Directory.Move(tmp, dir); }
			catch (IOException)
			{
				if (!(File.Exists(pem) && File.Exists(pfx)))
				{
					File.Copy(Path.Combine(tmp, "cert.pfx"), pfx, true);
					File.Copy(Path.Combine(tmp, "cert.pem"), pem, true);
				}
				Directory.Delete(tmp, true);
			}
			return pem;
		}
	}
}
