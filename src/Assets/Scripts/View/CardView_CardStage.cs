using UnityEngine;

/// <summary>
/// Unity still calls this empty Update every frame.
/// </summary>
public class CardView_CardStage : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
