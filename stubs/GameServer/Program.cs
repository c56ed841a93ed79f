// Plain stand-in for the game's server (the real server is not rebuilt): the console entry point.
using System;
using System.Threading;

namespace GameServer
{
	public static class Program
	{
		/// <summary>
		/// dotnet run --project stubs/GameServer -- [--port 9933] [--data seed.json]
		/// </summary>
		public static int Main(string[] args)
		{
			int port = 9933;
			string data = null;
			for (int i = 0; i < args.Length; i++)
			{
				if (args[i] == "--port" && i + 1 < args.Length && int.TryParse(args[i + 1], out port))
				{
					i++;
				}
				else if (args[i] == "--data" && i + 1 < args.Length)
				{
					data = args[++i];
				}
				else
				{
					Console.Error.WriteLine("usage: GameServer [--port PORT] [--data FILE]");
					return 2;
				}
			}
			var server = new Server(Seed.Load(data));
			server.Start(port);
			var stop = new ManualResetEventSlim();
			Console.CancelKeyPress += (sender, e) =>
			{
				e.Cancel = true;
				stop.Set();
			};
			AppDomain.CurrentDomain.ProcessExit += (sender, e) => stop.Set();
			stop.Wait();
			server.Stop();
			return 0;
		}
	}
}
