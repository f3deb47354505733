public static class ElementLib
{
	public const int Water = Element.WATER;
	public const int Fire = Element.FIRE;
	public const int Heart = Element.HEART;
}
