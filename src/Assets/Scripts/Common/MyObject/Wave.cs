using System.Collections.Generic;
using System.Linq;

// A wave of a floor: the enemies the player meets together, built from the server's GameJSON.Wave.
public class Wave
{
	public List<Enemy> enemies;

	public Wave(GameJSON.Wave wave)
	{
		enemies = wave.enemies == null ? new List<Enemy>() : wave.enemies.Select(enemy => new Enemy(enemy)).ToList();
	}

	public static explicit operator Wave(GameJSON.Wave wave)
	{
		return new Wave(wave);
	}
}
