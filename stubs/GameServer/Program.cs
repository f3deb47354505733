// The game server stand-in's console start: `GameServer <port> <state file> [game data file]`, running until killed.
using System;
using System.Threading;

namespace GameServer
{
	public static class Program
	{
		public static void Main(string[] args)
		{
			var server = new Server(args.Length > 2 ? args[2] : Server.DefaultDataFile, args[1]);
			server.Start(int.Parse(args[0]));
			Console.WriteLine("Game server stand-in listening on " + server.BaseUrl);
			Thread.Sleep(Timeout.Infinite);
		}
	}
}
