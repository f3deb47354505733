/*
 * When any collider enters this trigger, starts AniLib animations on the door (a 180-degree Y
 * rotation) and on the mask, then destroys its own GameObject.
 */
using UnityEngine;

public class OneSideDoorOpen : MonoBehaviour {
	public Animation a;
	public Transform door_T;
	public Transform mask_T;
	
	void OnTriggerEnter (Collider c) {
		AniLib.RotateOnce_ConstVelocity(door_T, new Vector3(0, 180, 0))
			.CreateEnd(0.5f, AniEndAction.destroyGO, null);
		
		AniLib.ColorOnce_ConstVelocity(mask_T, -2)
			.CreateEnd(0.5f, AniEndAction.destroyGO, null);
		
		Destroy (this.gameObject);
	}
}
