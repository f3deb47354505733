/*
 * Animates an object's scale up and then down before destroying its GameObject. Init(int) starts
 * it at scale 0.2 and lets it settle at exactly 1. Init(int, bool) with true makes it grow
 * briefly, spawn two short-lived particle effects, then shrink away.
 */
using UnityEngine;

public class Animate_ChangeElementAnimation : AnimateEffect {
	public Transform myT;
	private bool fakeInited;
	public int element;
	public int element2;
	private bool oldElement =false;
	private float _timePassed;
	private Vector3 _enlargeRate;
	private float _stage;
	private float ENLARGE_TIME = 0.1f;
	private float INIT_FAKE_TIME = 0.05f;
	private bool _isEnlarging = true;
	void Awake()
	{
		myT = transform;
		// Computed with the field default 0.1, giving 8 per second per axis, and later changes to
		// ENLARGE_TIME in Init do not alter it.
		_enlargeRate = new Vector3(0.8f, 0.8f , 0.8f) / ENLARGE_TIME;
	}
	
	public void Init(int element)
	{
		this.element = element;
		myT.localScale = new Vector3(0.2f, 0.2f , 0.2f);
		ENLARGE_TIME = 0.15f;
		INIT_FAKE_TIME = 0.1f;
		// Starting at -0.4 stretches growth to 0.55 s, and at 8/5 = 1.6 per second the scale goes
		// from 0.2 to about 1.08 before shrinking back.
		_timePassed = -0.4f;
		oldElement = false;
	}
	
	public void Init(int element, bool oldElement )
	{
		this.element2 = element;
		
		this.oldElement = oldElement;
		
	}
	
	void Update()
	{
		_timePassed += Time.deltaTime;
		if(oldElement == true)
		{
			if(_timePassed > ENLARGE_TIME)
			{
				_isEnlarging = false;
			}
			if(_timePassed > INIT_FAKE_TIME && fakeInited == false)
			{
				fakeInited = true;
				// Both effects spawn one unit nearer on z and are destroyed after 1 and 0.5
				// seconds.
				Destroy(Instantiate(AssetBank.changeElementParticleGO, myT.position - new Vector3(0,0,1), Quaternion.identity) as GameObject , 1);
				Destroy(Instantiate(BriviriaParticleBank.instance.ChangeEle_Prefab, myT.position - new Vector3(0,0,1), Quaternion.identity) as GameObject , 0.5f);
			}
			if(_isEnlarging)
			{
				myT.localScale += _enlargeRate * Time.deltaTime / 5;
			}
			else
			{
				// This branch shrinks at the full 8 per second, five times faster than it grew,
				// until x drops below 0.3.
				myT.localScale -= _enlargeRate * Time.deltaTime;
				if(myT.localScale.x < 0.3f)
				{
					Destroy(gameObject);
				}
			}
		}
		else
		{
			if(_timePassed > ENLARGE_TIME)
			{
				_isEnlarging = false;
			}
			if(_timePassed + 0.3f > INIT_FAKE_TIME && fakeInited == false)
			{
				fakeInited = true;
				
			}
			if(_isEnlarging)
			{
				myT.localScale += _enlargeRate * Time.deltaTime / 5;
			}
			else
			{
				if(myT.localScale.x < 1)
				{
					// An overshoot below 1 is snapped to exactly 1, which the check just below
					// treats as finished.
					myT.localScale = new Vector3(1,1,1);
				}
				else
				{
					myT.localScale -= _enlargeRate * Time.deltaTime / 5;
				}
				if(myT.localScale.x == 1)
				{
					Destroy(gameObject);
				}
			}
		}
		
	}
}
