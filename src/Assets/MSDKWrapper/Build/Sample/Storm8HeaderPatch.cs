/*
 * Turns off its own GameObject in Awake, so the object never shows.
 */
using UnityEngine;

public class Storm8HeaderPatch : MonoBehaviour {
	void Awake () {
		gameObject.SetActive (false);
	}
}
