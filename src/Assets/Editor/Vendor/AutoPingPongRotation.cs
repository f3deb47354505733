/*
 * Snaps the local rotation to fromVec, then after 0.2 s swings only the z angle to toVec.z and
 * back with elastic easing, endlessly.
 */
using UnityEngine;

public class AutoPingPongRotation : iMonoBehaviour
{
	public float oneCycleTime = 1.0f;
	public Vector3 fromVec = Vector3.zero;
	public Vector3 toVec = Vector3.zero;
	
	public void Start()
	{
		transform.localEulerAngles = fromVec;
		
		iTween.RotateTo(gameObject, iTween.Hash("z", toVec.z, "time", oneCycleTime, "looptype", iTween.LoopType.pingPong, "easetype", iTween.EaseType.easeInOutElastic, "delay", 0.2f));
	}
}
