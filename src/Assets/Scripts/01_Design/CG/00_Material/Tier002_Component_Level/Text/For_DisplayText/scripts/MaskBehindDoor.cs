using UnityEngine;

/// <summary>
/// Unity still invokes the empty Update every frame while this is enabled.
/// </summary>
public class MaskBehindDoor : MonoBehaviour {
	
	// Update is called once per frame
	void Update () {
		
	}
}
