/*
 * Writes a scale-and-translation matrix to the material's _Movement property. The translation
 * starts at (0.6, -0.6) and moves by MovementSpeed each second until x drops below 0.3, then waits
 * aimWait seconds and restarts. The component removes itself when the material lacks the expected
 * shader.
 */
using UnityEngine;

public class RareIndicateFlashBackPusher : MonoBehaviour {
	public Vector3  Scale;
	public Vector3  Movement;
	public Vector3	MovementSpeed;
	public Matrix4x4 theMatrix;
	
	public float aimWait;
	public float waitTime;
	bool  flash=true;
	
	void Start()
	{	
		if (renderer.material.shader != Shader.Find("Mitarix/PuzzleMyth/RareIndicateFlashBack"))
		{
			Destroy(this);
		}
		
		Movement.x=0.6f;
		Movement.y=-0.6f;
		Movement.z=0;
		
		// Indices 12 to 14 hold the matrix's translation and 0, 5, 10 its diagonal scale.
		theMatrix[12] = Movement.x;
		theMatrix[13] = Movement.y;
		theMatrix[14] = Movement.z;
		
		theMatrix[0] = Scale.x;
		theMatrix[5] = Scale.y;
		theMatrix[10]= Scale.z;
		theMatrix[15]= 1;
		renderer.material.SetMatrix("_Movement",theMatrix);
	}
	
	void Update()
	{
		if(flash){
			Movement+=MovementSpeed* Time.deltaTime;
			if(Movement.x<0.3){
				flash=false;
			}
			theMatrix[12] = Movement.x;
			theMatrix[13] = Movement.y;
			theMatrix[14] = Movement.z;
			
			theMatrix[0] = Scale.x;
			theMatrix[5] = Scale.y;
			theMatrix[10]= Scale.z;
			theMatrix[15]= 1;
			renderer.material.SetMatrix("_Movement",theMatrix);
			
		}
		if(!flash){
			waitTime+=Time.deltaTime;
			if(waitTime>aimWait){
				waitTime=0;
				Movement.x=0.6f;
				Movement.y=-0.6f;
				Movement.z=0;
				flash=true;
			}
			
		}
		
		
	}
}
