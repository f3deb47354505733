using UnityEngine;

// Turns its object round its z axis, clockwise, once a period, while enabled (the hand of the time-bar clock).
public class Animate_PeriodicRotation : AnimateEffect
{
	public float period = 1;
	
	// Starts disabled: the owner enables it while the clock shows.
	public AnimateEffect Init()
	{
		timePassed = 0;
		enabled = false;
		return this;
	}
	
	void Update()
	{
		// Wraps so the angle stays within one turn. With period 2, 2.5 s wraps to 0.5, a quarter
		// turn (-90°). period must not be 0.
		timePassed = (timePassed + Time.deltaTime) % period;
		transform.localEulerAngles = new Vector3(0, 0, -360 * timePassed / period);
	}
}
