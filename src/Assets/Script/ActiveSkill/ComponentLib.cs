/*
 * Hides each renderer in the array, skipping null entries.
 */
using UnityEngine;

public class ComponentLib {
	public static void Disable(Renderer[] renderers) {
		foreach (Renderer r in renderers) {
			if (r != null) r.enabled = false;
		}
	}
}
