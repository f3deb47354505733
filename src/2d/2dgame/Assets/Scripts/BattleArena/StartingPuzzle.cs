using UnityEngine;

public class StartingPuzzle : MonoBehaviour {
	
	/// <summary>
	/// Static, so only the first instance to update destroys itself.
	/// </summary>
	static bool firstFrame = true;
	
	// Update is called once per frame
	void Update () {
		
		if (firstFrame)
		{
			firstFrame = false;
			// destory itself as the first frame is passed.
			Destroy(this);			
		}
		
	}
}
