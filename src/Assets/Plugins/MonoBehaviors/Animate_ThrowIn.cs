using UnityEngine;

// Throws its object in at the viewer: its scale falls from startScale times its own, faster and faster, to a little
// under its own (by squash) in the time, then comes back up to its own in half that time. With timeUntilEnd above 0
// the end action comes then; with -1 there is none, and the script only removes itself once it has landed.
public class Animate_ThrowIn : AnimateEffect {
	private Vector3 oriScale;
	private float time;
	private float squash;
	private float startScale;
	
	public Animate_ThrowIn init(float time, float squash, float timeUntilEnd, float startScale, AniEndAction aniEndAction, VoidDelegateT functionCalledWhenFinish = null)
	{
		this.time = time;
		this.squash = squash;
		this.startScale = startScale;
		oriScale = transform.localScale;
		if(timeUntilEnd > 0)
			Begin(timeUntilEnd, aniEndAction, functionCalledWhenFinish);
		else
			Begin(time * 1.5f, AniEndAction.destroyScript, functionCalledWhenFinish);
		return this;
	}
	
	void Update()
	{
		bool ending = Tick();
		float u = timePassed / time;
		float k = u < 1 ? Mathf.Lerp(startScale, 1 - squash, u * u) : Mathf.Lerp(1 - squash, 1, (u - 1) * 2);
		transform.localScale = oriScale * k;
		if(ending)
		{
			endBehaviour();
		}
	}
}
