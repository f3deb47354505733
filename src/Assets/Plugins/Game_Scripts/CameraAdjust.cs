/*
 * Fits the camera viewport to a centred 640x960 design area by letterboxing or pillarboxing, keeps
 * the pixel scale in the shared screenRatio, then removes itself.
 */
using UnityEngine;

public class CameraAdjust : MonoBehaviour {
	
	public static float screenRatio = 0;
	
	void Start(){
		float heightPerWidth = 0f;
		heightPerWidth = (float)(Screen.height) / (float)(Screen.width);
		
		if(heightPerWidth < 1.5f)
		{
			screenRatio = Screen.height/960f;
			// A 1536x2048 screen gives ratio 2.13 and width 0.889, centred at x 0.056.
			float correctWidthPercent = (640 * screenRatio) / Screen.width;
			camera.rect = new Rect((1 - correctWidthPercent) / 2, 0f, correctWidthPercent, 1.0f);
		}
		else if(heightPerWidth > 1.5f)
		{
			screenRatio = Screen.width/640f;
			float correctHeightPercent = (960 * screenRatio) / Screen.height;
			camera.rect = new Rect(0f, (1 - correctHeightPercent) / 2, 1f, correctHeightPercent);
		} else {
			screenRatio = Screen.height/960f;
		}
		
		Destroy(this);
	}
	
}
