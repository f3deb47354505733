// The runestone elements the scripted tutorial boards name. Their numbers are what the boards need: FirstTutorial's
// first row reads 1 to 5 in order, and its second shown move (21 down to 27) lines up 26, 27 and 28 only with Water = 2.
public static class ElementLib
{
	public const int Water = 2;
	public const int Fire = 1;
	public const int Heart = Element.HEART;
}
