// The enemy's element turns between light and dark at the end of every round in which the player moved,
// starting from dark if startDark.
public class LightDarkAttribute : ThreeElementsAttribute
{
	public LightDarkAttribute(bool startDark)
	{
		elements = new int[] {Element.LIGHT, Element.DARK};
		index = startDark ? 1 : 0;
	}
}
