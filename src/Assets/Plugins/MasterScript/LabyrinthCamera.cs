using UnityEngine;

public class LabyrinthCamera : MonoBehaviour 
{
	
	public int currentStep;// the step of each move
	
	
	/// <summary>
	/// These statics are set only in Awake, so ResetPos and _UpdateCameraDirection need an instance
	/// to have woken first.
	/// </summary>
	public static Transform myT;
	public static Transform parent;
	public static Camera thisCamera;
	
	
	
	public Animate_Vibrate animateVibrate;
	
	
	
	
	
	//the direction of the point of camera and the target
	public static int cameraDirection = 1; 
	/// <summary>
	/// Yaw bands are: within 10 degrees of 0 gives 1, 80–100 gives 2, 170–190 gives 3. What is left
	/// of 160–280 after those gives 4. An angle outside every band keeps the previous direction.
	/// </summary>
	public static void _UpdateCameraDirection(){//use in playerMove and monster forward. cause monser forward often, it cost the most time in this
		// when dirYaw ==  0, it's moving from down to up, when direction = 45,90,-90,-45, it's turn right, when 180, -180 it's from upd to down
		if(myT.eulerAngles.y < 10 || myT.eulerAngles.y > 350){
			cameraDirection = 1;
		}
		else if( myT.eulerAngles.y < 100 && myT.eulerAngles.y > 80){
			cameraDirection = 2;
		}
		else if( myT.eulerAngles.y < 190 && myT.eulerAngles.y > 170){
			cameraDirection = 3;
		}
		else if( myT.eulerAngles.y < 280 && myT.eulerAngles.y > 160){//280 is hard to distinguish, so  change it to 160
			cameraDirection = 4;
		}
	}
	
	
	
	
	void Awake () 
	{
		thisCamera = camera;
		myT = transform;
		parent = myT.parent;
		
		// Same start pose as ResetPos; change both together.
		parent.position = new Vector3(-10, 10, 3.2845f);
		parent.rotation = Quaternion.identity;
		myT.localPosition = Vector3.zero;
		myT.localEulerAngles = new Vector3(10, 0, 0);
		
		// The viewport is the top 44.444% of the GUI camera rect. For a full rect (y 0, height 1)
		// that becomes y 0.55556, height 0.44444.
		Rect mRect = GUILibObject.guiCamera.rect;
		mRect.y += 0.55556f * mRect.height;
		mRect.height *= 0.44444f;
		thisCamera.rect = mRect;
		
		GUI3DLib.setCamera(thisCamera, 5);
		
		
		parent.gameObject.AddComponent<Animate_Vibrate>().init(0.2f, 10, 0.4f, -1, AniEndAction.disableGO);//forward a bit, backward a bit, to 0 default
	}
	
	
	public static void ResetPos(){
		
		parent.position = new Vector3(-10, 10, 3.2845f);
		parent.rotation = Quaternion.identity;
		myT.localPosition = Vector3.zero;
		myT.localEulerAngles = new Vector3(10, 0, 0);
		
		GUI3DLib.ResetCamera();
		
	}
	public void ProcessMove() {
		
		currentStep = 0;
		
	}
	
	private void EndMove() {
		
		myT.position = new Vector3(myT.position.x, 0, myT.position.z);
		currentStep = 0;
	}
}
