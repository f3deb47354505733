/*
 * Bounces an object up from where it was when added, growing slightly as it rises and shrinking as
 * it falls. Each bounce launches at 70% of the previous speed, and after numOfBounce landings the
 * component removes itself.
 */
using UnityEngine;

public class PrivateAnimate_ObjectJump : MonoBehaviour {
	public Transform myT;
	public float initVelocity;
	public float velocity;
	public float constantDecceleration;
	public int numOfBounce;
	public Vector3 oriPos;
	public Vector3 oriScale;
	void Awake()
	{
		enabled = false;
		myT = transform;
		oriPos = myT.position;
		oriScale = myT.localScale;
	}
	
	public void Init(float initVelocity, float constantDecceleration, int numOfBounce = 2)
	{
		
		enabled = true;
		this.constantDecceleration = constantDecceleration;
		this.initVelocity = initVelocity;
		velocity = initVelocity;
		this.numOfBounce = numOfBounce;
	}
	
	void Update()
	{
		velocity -= constantDecceleration * Time.deltaTime;
		
		// Landing is when downward speed reaches the launch speed: launch 2 with deceleration 6
		// rises for 1/3 s, peaks 0.33 up, lands after 2/3 s and relaunches at 1.4.
		if(velocity * -1 > initVelocity)
		{
			myT.position = oriPos;
			myT.localScale = oriScale;
			// numOfBounce 2 gives two jumps.
			if(--numOfBounce <= 0)
			{
				Destroy(this);
				return;
			}
			initVelocity *= 0.7f;
			
			velocity = initVelocity;
		}
		
		myT.position = new Vector3(myT.position.x, myT.position.y + velocity * Time.deltaTime, myT.position.z);
		myT.localScale *= (1 + velocity * 0.2f * Time.deltaTime);
	}
}
