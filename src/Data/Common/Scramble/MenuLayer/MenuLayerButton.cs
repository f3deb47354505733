/*
 * A MonoBehaviour whose Start and Update methods are empty.
 */
using UnityEngine;

public class MenuLayerButton : MonoBehaviour {

	void Start () {
	
	}

	void Update () {
	
	}
}
