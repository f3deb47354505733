using UnityEngine;

// Eases its object towards an aimed world position: each second each axis closes the gap at its rate (0 keeps the axis).
// With timeUntilEnd above 0 the end action comes then; with -1 there is none, and the script only removes itself on arrival.
public class Animate_TransformTarget : AnimateEffect
{
	private Vector3 rate;
	private Vector3 aimPos;
	
	public Animate_TransformTarget Init(Vector3 rate, Vector3 aimPos, float timeUntilEnd, AniEndAction aniEndAction, VoidDelegateT functionCalledWhenFinish = null)
	{
		this.rate = rate;
		this.aimPos = aimPos;
		Begin(timeUntilEnd, aniEndAction, functionCalledWhenFinish);
		return this;
	}
	
	void Update()
	{
		bool ending = Tick();
		Vector3 step = Vector3.Scale(aimPos - transform.position, rate) * Time.deltaTime;
		transform.position += step;
		if (ending)
		{
			endBehaviour();
		}
		else if (timeUntilEnd <= 0 && step.magnitude < 0.00001f)
		{
			aniEndAction = AniEndAction.destroyScript;
			endBehaviour();
		}
	}
}
