using UnityEngine;

/// <summary>
/// Rotates a transform about an axis passing through pivot point.
/// </summary>

public class RotateAround : MonoBehaviour
{
	public Vector3 pivotPoint;
	public Vector3 axis;
	public float anglePerSecond;
	public float targetAngle;
	
	public Transform myT;
	public Quaternion oriRotation;
	
	public PuzzleGem nextGem;
	
	public float movedAngle;
	
	public bool disableRendererAfterMove;
	
	public Vector3 finishPos;
	
	public bool isClockwise;
	
	/// <summary>
	/// Calls the two-argument init first, because it resets axis to -Vector3.forward; the axis
	/// given here then replaces it.
	/// </summary>
	public void init(float anglePerSecond, float targetAngle, Vector3 axis){
		init(anglePerSecond,targetAngle);
		this.axis=axis;
	}
	
	public void init(float anglePerSecond, float targetAngle){
		this.axis=-Vector3.forward;
		this.anglePerSecond=anglePerSecond;
		this.targetAngle=targetAngle;
		myT=transform;
		// Left disabled so Update does not run; the caller enables the component to start the
		// move, and oriRotation keeps the orientation captured here.
		enabled=false;
		oriRotation=myT.localRotation;
	}
	
	void Update () {
		// With anglePerSecond 90 and targetAngle 180, the finish branch runs once about two
		// seconds of frames have built up.
		movedAngle+=anglePerSecond*Time.deltaTime;
		
		
		if(movedAngle>=targetAngle){
			movedAngle=0;
			enabled=false;
			myT.localRotation=oriRotation;
			
			if(nextGem && !nextGem.isLockedFromEnableR){
				nextGem.myR.enabled=true;
			}
			
			if(disableRendererAfterMove){
				renderer.enabled=false;
			}
			else{
				myT.position=finishPos;
			}
		}
		else{
			if(isClockwise)
				myT.RotateAround (pivotPoint, axis, anglePerSecond * Time.deltaTime);
			else
				myT.RotateAround (pivotPoint, axis, -anglePerSecond * Time.deltaTime);
			// Restoring localRotation undoes the spin from RotateAround, so the transform orbits
			// the pivot without turning.
			myT.localRotation=oriRotation;
		}
	}
	
	/// <summary>
	/// Does the same finish as Update at once, but enables nextGem's renderer whenever nextGem is
	/// set.
	/// </summary>
	public void end(){
		movedAngle=0;
		enabled=false;
		myT.localRotation=oriRotation;
			
			if(nextGem){
				nextGem.myR.enabled=true;
			}
			
			if(disableRendererAfterMove){
				renderer.enabled=false;
			}
			else{
				myT.position=finishPos;
			}
	}
}
