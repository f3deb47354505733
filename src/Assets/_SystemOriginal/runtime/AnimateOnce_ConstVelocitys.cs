using UnityEngine;

// Pieces that move at steady velocities of their own; the owner hooks UpdatePosition into UpdateControl.myEvent,
// sets it as updateFunction and gives the end with CreateEnd (which unhooks it).
public class AnimateOnce_ConstVelocitys : Ani {
	private Vector3[] velocity;
	
	public AnimateOnce_ConstVelocitys(Transform[] pieces, Vector3[] velocity){
		myT = pieces;
		this.velocity = velocity;
	}
	
	public void UpdatePosition(){
		for(int i = 0; i < myT.Length; i++){
			myT[i].position += velocity[i] * Time.deltaTime;
		}
	}
}
