using UnityEngine;

// Turns its object evenly to an aimed rotation (Euler degrees) over a time. With timeUntilEnd above 0 the end action
// comes then; with -1 there is none, and the script only removes itself once the turn is done.
public class AnimateOnce_Rotation_Target : AnimateEffect
{
	private Quaternion startRot;
	private Quaternion aimRot;
	private float time;
	
	public AnimateOnce_Rotation_Target Init(Vector3 aimEulerAngles, float time, float timeUntilEnd, AniEndAction aniEndAction, VoidDelegateT functionCalledWhenFinish = null)
	{
		this.time = time;
		startRot = transform.localRotation;
		aimRot = Quaternion.Euler(aimEulerAngles);
		// A timeUntilEnd of 0 or below (the -1 case) ignores aniEndAction and ends after the turn
		// time with destroyScript.
		if (timeUntilEnd > 0)
			Begin(timeUntilEnd, aniEndAction, functionCalledWhenFinish);
		else
			Begin(time, AniEndAction.destroyScript, functionCalledWhenFinish);
		return this;
	}
	
	void Update()
	{
		bool ending = Tick();
		// timePassed / time runs from 0 to 1. Slerp clamps it, so with a longer timeUntilEnd the
		// object holds aimRot until the end.
		transform.localRotation = Quaternion.Slerp(startRot, aimRot, timePassed / time);
		if (ending)
		{
			endBehaviour();
		}
	}
}
