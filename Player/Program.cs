// The start: reads its settings (--data, --config, --development for a development build), starts the game server stand-in unless a config address is given,
// boots the game and reads typed commands on standard input (see README).
using System;

static class Program
{
	static int Main(string[] args)
	{
		string data = null, config = null;
		bool development = false;
		for (int i = 0; i < args.Length; i++)
		{
			if (args[i] == "--development") development = true;
			else if (args[i] == "--data" && i + 1 < args.Length) data = args[++i];
			else if (args[i] == "--config" && i + 1 < args.Length) config = args[++i];
		}
		using (var player = new GamePlayer(data, config, Console.Out) { Development = development })
		{
			player.Boot();
			string line;
			while ((line = Console.ReadLine()) != null)
			{
				if (!player.Command(line) || UnityEngine.Host.QuitRequested) break;
			}
		}
		return 0;
	}
}
