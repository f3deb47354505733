/*
 * Shared colours: the heart element's colour, and white at zero alpha.
 */
using UnityEngine;

public class ColorLib {
	public static Color pink = Element.ELEMENTCOLOR[Element.HEART];
	public static Color transparent = new Color(1f, 1f, 1f, 0f);
}
