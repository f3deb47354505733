using UnityEngine;

// Moves its object at a steady velocity (world units a second) for a time, then ends.
public class AnimateOnce_Transform : AnimateEffect
{
	private Vector3 startPos;
	private Vector3 velocity;
	
	public AnimateOnce_Transform Init(Vector3 velocity, float time, AniEndAction aniEndAction, VoidDelegateT functionCalledWhenFinish = null)
	{
		this.velocity = velocity;
		startPos = transform.position;
		Begin(time, aniEndAction, functionCalledWhenFinish);
		return this;
	}
	
	void Update()
	{
		bool ending = Tick();
		// Taken from startPos, not stepped per frame. At velocity (2,0,0), 1.5 s gives 3 units
		// moved.
		transform.position = startPos + velocity * timePassed;
		if (ending)
		{
			endBehaviour();
		}
	}
}
