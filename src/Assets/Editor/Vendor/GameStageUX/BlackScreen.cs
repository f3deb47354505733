using UnityEngine;

public class BlackScreen : MonoBehaviour {

	// Use this for initialization
	void Start () {

	}
	
	// Update is called once per frame
	void Update () {
	
	}


	
	/// <summary>
	/// The default of 0.7 leaves the screen partly visible. The fade always lasts 0.2 s after the
	/// delay.
	/// </summary>
	public void fadeIn ( float delay, float a = 0.7f ) {
		iTween.FadeTo ( gameObject, iTween.Hash ( "alpha", a, "time", 0.2f, "delay", delay ) );
	}
	public void fadeOut ( float delay )
	{
		iTween.FadeTo ( gameObject, iTween.Hash ( "alpha", 0, "time", 0.2f, "delay", delay ) );
	}
}
