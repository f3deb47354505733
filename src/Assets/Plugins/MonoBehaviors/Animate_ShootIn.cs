/*
 * Each frame subtracts the frame time from a counter that starts at 0.5.
 */
using UnityEngine;

public class Animate_ShootIn : AnimateEffect {

	
	private float timePassed = 0.5f;
	void Update()
	{
		
		timePassed -= Time.deltaTime;
	}
}
