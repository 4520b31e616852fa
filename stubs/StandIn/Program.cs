// Stand-in server entry: `mono StandIn.exe DATADIR [PORT]` serves as the HTTP(S) proxy that stands
// in for every web host the program talks to; prints the port it listens on (127.0.0.1 only) and
// runs until Ctrl-C or until its standard input closes.
// `mono StandIn.exe --make-cert [DIR]` makes the certificate (Cert.cs) and prints the cert.pem path.
using System;
using System.Threading;

namespace StandIn
{
	static class Program
	{
		static int Main(string[] args)
		{
			if (args.Length > 0 && args[0] == "--make-cert")
			{
				Console.WriteLine(Cert.Make(args.Length > 1 ? args[1] : Cert.DefaultDir));
				return 0;
			}
			if (args.Length < 1)
			{
				Console.Error.WriteLine("usage: StandIn.exe DATADIR [PORT] | --make-cert [DIR]");
				return 2;
			}
			var server = new Server(args[0]);
			if (Environment.GetEnvironmentVariable("STANDIN_LOG") != null) server.Log = Console.Error;
			server.Start(args.Length > 1 ? int.Parse(args[1]) : 0);
			Console.WriteLine(server.Port);
			Console.Out.Flush();
			var done = new ManualResetEvent(false);
			Console.CancelKeyPress += (s, e) => { e.Cancel = true; done.Set(); };
			new Thread(() => { while (Console.In.ReadLine() != null) { } done.Set(); }) { IsBackground = true }.Start();
			done.WaitOne();
			server.Stop();
			return 0;
		}
	}
}
