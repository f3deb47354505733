/*
 * Fits the camera viewport to a width-by-height area by the same aspect test, keeping the camera's
 * own y on both branches and its height on wide screens, then removes itself.
 */
using UnityEngine;

public class CameraAdjust_Dialog : MonoBehaviour {
	
	public float width = 640f;
	public float height = 960f;
	
	void Start(){
		float heightPerWidth = 0f;
		heightPerWidth = (float)(Screen.height) / (float)(Screen.width);
		
		if(heightPerWidth < 1.5f)
		{
			// height cancels out, so this is Screen.height/960.
			float screenRatio = height*Screen.height/960f/ height;
			float correctWidthPercent = width* screenRatio / Screen.width;
			camera.rect = new Rect((1 - correctWidthPercent) / 2, camera.rect.y, correctWidthPercent, camera.rect.height);
		}
		else if(heightPerWidth > 1.5f)
		{
			float screenRatio = width*Screen.width/640 / width;
			float correctHeightPercent = height * screenRatio / Screen.height;
			camera.rect = new Rect(0f, camera.rect.y, 1f, correctHeightPercent);
		}	
		
		Destroy(this);
	}
}
