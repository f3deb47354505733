using System.Collections.Generic;
using UnityEngine;

// The GUI objects made between GUILib.start and GUILib.end, on one GUI layer: shown or hidden together.
public class GUIGroup
{
	public int layer;
	public List<GameObject> objects = new List<GameObject>();

	public GUIGroup(int layer)
	{
		this.layer = layer;
	}

	public void SetActive(bool active)
	{
		// Drops objects destroyed since they were added (Unity compares them equal to null) before
		// touching the rest.
		objects.RemoveAll(go => go == null);
		foreach (GameObject go in objects)
		{
			go.SetActive(active);
		}
	}
}
