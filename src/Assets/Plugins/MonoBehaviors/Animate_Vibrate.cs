/*
 * Shakes the transform through out-and-back moves in random directions, then returns it to its
 * start position and disables itself. init precomputes one velocity per leg but leaves the
 * component disabled, as Awake set it. reInit enables it and restarts the optional end timer.
 */
using UnityEngine;

public class Animate_Vibrate : AnimateEffect {
	public Transform myT;
	public float timePerPeriod;
	
	
	private float timePassed;
	private Vector3[] velocityInPeriod;
	
	public Vector3 oriPos;
	public int numOfVibration;
	
	private int velocityCounter;
	
	private float timeUntilDestroy;
	
	void Awake()
	{
		enabled = false;
	}
	//Vibrates around the original position and ends up at the original position.
	public Animate_Vibrate init(float velocity, int numOfVibration, float overHowMuchTime, float timeUntilDestroy = -1, AniEndAction AniEndAction = AniEndAction.disableGO, VoidDelegateT functionCalledWhenFinish = null)
	{
		// Each vibration is two legs, out and back, so 3 vibrations over 0.6 s give six legs of
		// 0.1 s each.
		numOfVibration*=2;
		this.timeUntilDestroy = timeUntilDestroy;
		this.numOfVibration = numOfVibration;
		timePerPeriod = overHowMuchTime / numOfVibration;
		myT = transform;
		oriPos = myT.position;
		velocityInPeriod = new Vector3[numOfVibration];
		
		JO.gamePlay = GamePlay.getInstance();

		for(int i = 0; i < numOfVibration/2 ; i++)
		{
			// x lies in [-1, 0] and y in [-1, 1], so moves lean left, and velocity sets each leg's
			// length rather than its speed.
			Vector2 vect2 = new Vector2(0 - Random.value, Random.value * 2 - 1);
			vect2 = vect2.normalized * velocity;
			Vector3 vect3 = oriPos + new Vector3(vect2.x, vect2.y, 0);
			
			velocityInPeriod[velocityCounter++] = (vect3 - oriPos) / timePerPeriod;
			velocityInPeriod[velocityCounter++] = (oriPos - vect3) / timePerPeriod;
		}
		
		velocityCounter = 0;
		
		if(timeUntilDestroy > 0)
		{
			this.aniEndAction = AniEndAction;
			StartCoroutine(endBehavior(timeUntilDestroy));
			// When the end timer is used, OriPos becomes the finish callback and puts the
			// transform back at oriPos.
			this.functionCalledWhenFinish = OriPos;
		}
		
		return this;
	}
	
	private void OriPos(Transform t)
	{
		velocityCounter = 0;
		myT.position = oriPos;
	}

	void Update()
	{
	
	
		timePassed += Time.deltaTime;
		
		myT.position += velocityInPeriod[velocityCounter] * Time.deltaTime;

		if(timePassed > timePerPeriod)
		{
			
			timePassed = 0;
			
		
			if(velocityCounter == numOfVibration - 1)
			{
				velocityCounter = 0;
				// Frame overshoot leaves small drift, so the last leg snaps back to oriPos
				// exactly.
				myT.position = oriPos;
				enabled = false;
			}
			else
			{
				velocityCounter++;
			}
		}
	}
	
	public void reInit()
	{
		enabled = true;
		if(timeUntilDestroy > 0)
		{
			StartCoroutine(endBehavior(timeUntilDestroy));
		}
		
	}
	
	
}
