/*
 * Declares a component whose Start and Update callbacks do nothing.
 */
using UnityEngine;

public class particalsSystem : MonoBehaviour {
	
	void Start () {
	
	}
	
	void Update () {
	
	}
}
