// The start: does Unity's part of running the game (scenes, frame loop, input) and prints the game's log.
// dotnet run --project example -- --server HOST:PORT [--data DIR] [--platform iphone|android] [--language chinese|english] [--speed N]
using System;

namespace Example
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			Settings settings;
			try
			{
				settings = Settings.Parse(args);
			}
			catch (ArgumentException e)
			{
				Console.Error.WriteLine(e.Message);
				Console.Error.WriteLine(Settings.Usage);
				return 2;
			}
			Scenes.Start(settings);
			int exceptions = Driver.Run(Console.In, Console.Out);
			Console.Out.Flush();
			// The game's Logger writes from a foreground thread that never ends, so the process leaves explicitly.
			Environment.Exit(exceptions == 0 ? 0 : 1);
			return 0;
		}
	}
}
