// Values of RestoreGameplay.gameState: menu is the normal state of play (menu and buttons usable);
// Labyrinth also uses 1 (won), 2 (lost) and 3 (lost, no retry).
public static class GameState
{
	/// <summary>
	/// Puzzle.AniAppear leaves an extra block owed whenever gameState differs from this.
	/// </summary>
	public const int menu = 0;
}
