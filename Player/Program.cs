// The start: reads its settings, starts the game server stand-in unless a config address is given,
// boots the game and reads typed commands on standard input (see README).
using System;

static class Program
{
	static int Main(string[] args)
	{
		string data = null, config = null;
		for (int i = 0; i + 1 < args.Length; i += 2)
		{
			if (args[i] == "--data") data = args[i + 1];
			else if (args[i] == "--config") config = args[i + 1];
		}
		using (var player = new GamePlayer(data, config, Console.Out))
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
