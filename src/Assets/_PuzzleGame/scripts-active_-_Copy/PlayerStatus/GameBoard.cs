// The runestone board's size.
public class GameBoard
{
	public const int TOTAL_GEMS = 30;
}
