/*
 * Registers itself as the static instance, then starts loading MainScene asynchronously.
 */
using UnityEngine;

public class Landing : MonoBehaviour {
	public static Landing instance;

	// Use this for initialization
	void Awake(){
		instance = this;
	}
	
	void Start()
	{
		Application.LoadLevelAsync("MainScene");
	}
	void Update () {
	
	}
}
