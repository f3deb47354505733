using UnityEngine;

// Spins its object at a steady angular velocity (Euler degrees a second) for a time, then ends.
public class AnimateOnce_Rotation : AnimateEffect
{
	private Quaternion startRot;
	private Vector3 angularVelocity;
	
	public AnimateOnce_Rotation Init(Vector3 angularVelocity, float time, AniEndAction aniEndAction, VoidDelegateT functionCalledWhenFinish = null)
	{
		this.angularVelocity = angularVelocity;
		startRot = transform.localRotation;
		Begin(time, aniEndAction, functionCalledWhenFinish);
		return this;
	}
	
	void Update()
	{
		bool ending = Tick();
		// Built from startRot rather than added each frame, so frame jitter never accumulates. At
		// 90°/s, 0.5 s in gives 45°. It is set before endBehaviour, so the last pose is applied.
		transform.localRotation = startRot * Quaternion.Euler(angularVelocity * timePassed);
		if (ending)
		{
			endBehaviour();
		}
	}
}
