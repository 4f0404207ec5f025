// Stand-in for the game's server (Evrario): the console program.
//   dotnet run --project stubs/GameServer -- <port> [data folder]
// listens on http://127.0.0.1:<port>/ until Ctrl+C or the process is stopped.
using System;
using System.Threading;

namespace GameServer
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			int port;
			if (args.Length < 1 || !int.TryParse(args[0], out port))
			{
				Console.Error.WriteLine("usage: GameServer <port> [data folder]");
				return 2;
			}

			string dataFolder = args.Length > 1 ? args[1] : StandInServer.DefaultDataFolder;

			using (StandInServer server = StandInServer.Start(port, dataFolder))
			{
				server.OnRequest = r => Console.WriteLine("[GameServer] " + r.Method + " /" + r.Path + (string.IsNullOrEmpty(r.PlayerId) ? "" : " (" + r.PlayerId + ")"));
				Console.WriteLine("[GameServer] listening on " + server.BaseUrl + " (data: " + dataFolder + ")");

				ManualResetEvent stop = new ManualResetEvent(false);
				Console.CancelKeyPress += (sender, e) => { e.Cancel = true; stop.Set(); };
				AppDomain.CurrentDomain.ProcessExit += (sender, e) => stop.Set();
				stop.WaitOne();
			}

			return 0;
		}
	}
}
