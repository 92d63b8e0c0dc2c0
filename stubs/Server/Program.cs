// Stands in for the game's server: starts GameServer on 127.0.0.1 and runs until stopped (Ctrl+C).
using System;
using System.Threading;

namespace Server
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			int port = 5080;
			string setting = args.Length > 0 ? args[0] : Environment.GetEnvironmentVariable("BINGO_SERVER_PORT");
			if (!string.IsNullOrEmpty(setting) && !int.TryParse(setting, out port))
			{
				Console.Error.WriteLine("usage: Server [port]   (else env BINGO_SERVER_PORT, else 5080)");
				return 2;
			}

			GameServer server = new GameServer(port);
			server.Start();
			ManualResetEvent stop = new ManualResetEvent(false);
			Console.CancelKeyPress += (sender, e) => { e.Cancel = true; stop.Set(); };
			stop.WaitOne();
			server.Stop();
			return 0;
		}
	}
}
