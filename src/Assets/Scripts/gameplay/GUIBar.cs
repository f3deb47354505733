// A bar drawn by GUILib (the puzzle's time bar): the game keeps a reference to it and draws nothing else on it.
public class GUIBar
{
}
