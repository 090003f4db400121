// Stands in for the game server: `dotnet run --project stubs/GameServer -- --port N` listens on loopback port N until
// stopped (Ctrl+C).
using System;
using System.Threading;

namespace GameServer
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			int port = 0;
			for (int i = 0; i < args.Length - 1; i++)
			{
				if (args[i] == "--port") port = int.Parse(args[i + 1]);
			}
			Server server = new Server();
			server.Start(port);
			System.Console.WriteLine("GameServer listening on loopback port " + server.Port + " (set GAME_SERVER=localhost:" + server.Port + " for the game)");
			ManualResetEvent stop = new ManualResetEvent(false);
			System.Console.CancelKeyPress += (sender, e) => { e.Cancel = true; stop.Set(); };
			stop.WaitOne();
			server.Stop();
			return 0;
		}
	}
}
