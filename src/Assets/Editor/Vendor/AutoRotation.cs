/*
 * Rotates by degree updatePerSecond times per second (10 gives one step every 0.1 s); no steps
 * happen while timeScale is 0, and none ever happen when updatePerSecond is 0.
 */
using UnityEngine;

public class AutoRotation : iMonoBehaviour {
	public int updatePerSecond;
	public Vector3 degree;
	private int updateCursor;
	
	// Update is called once per frame
	void Update () {
		int index = (int)(Time.timeSinceLevelLoad * updatePerSecond ) % 2;
		if (Time.timeScale > 0 && updateCursor != index) {
			transform.Rotate(new Vector3(degree.x, degree.y, degree.z));
			updateCursor = index;
		}
	}
}
