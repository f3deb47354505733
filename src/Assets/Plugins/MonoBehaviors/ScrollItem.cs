/*
 * Drags a content transform vertically with the mouse, moving a scroll bar the opposite way, and
 * keeps flicked content coasting until it stops. Init records both start positions, Enable begins
 * tracking from the current mouse y, and MouseUp sets the coasting deceleration.
 */
using UnityEngine;

public class ScrollItem : MonoBehaviour{
	public Transform myT;
	public Transform scrollBarInnerT;
	public float nUpperY;
	public float nLowerY;
	public float nCurrentY;
	public float nLastY;
	public Vector3 oriPos;
	public Vector3 scrollBarOriPos;
	public float scrollBarCanMoveDistance;
	private float nDeltaY;
	
	private float lastDeltaY;
	private float acceleration;
	void Awake()
	{
		enabled = false;
		myT = transform;
	}
	void Update()
	{
		
		if(Input.GetMouseButton(0))
		{
			lastDeltaY = nDeltaY;
			// Movement per frame as a fraction of screen height, so 0.5 is half the screen.
			nDeltaY = (Input.mousePosition.y - nLastY) / GUILibObject.wholeScreenHeightInPixel;
			
		}
		else
		{
			// Coasting stops once the deceleration has reversed the delta's sign.
			if(acceleration > 0 && nDeltaY > 0)
			{
				enabled = false;
			}
			if(acceleration < 0 && nDeltaY < 0)
			{
				enabled = false;
			}
			
			nDeltaY += acceleration * Time.deltaTime;
		}
		
		// nCurrentY is clamped when it would pass -nLowerY or drop below nUpperY, and the bar
		// scales by scrollBarCanMoveDistance over that range, so nUpperY must differ from nLowerY.
		if(nCurrentY + nDeltaY > -nLowerY)
		{
			myT.position = new Vector3(oriPos.x, oriPos.y - nLowerY * GUILibObject.height, oriPos.z);
			scrollBarInnerT.position = new Vector3(scrollBarOriPos.x, scrollBarOriPos.y + nLowerY * (scrollBarCanMoveDistance / (nUpperY - nLowerY)) * GUILibObject.height, scrollBarOriPos.z);
			nCurrentY = -nLowerY;
		}
		else if(nCurrentY + nDeltaY < nUpperY)
		{
			myT.position = oriPos;
			scrollBarInnerT.position = scrollBarOriPos;
			nCurrentY = 0;
		}
		else
		{
			myT.position = new Vector3(myT.position.x, myT.position.y + nDeltaY * GUILibObject.height, myT.position.z);
			scrollBarInnerT.position = new Vector3(scrollBarInnerT.position.x, scrollBarInnerT.position.y - nDeltaY * (scrollBarCanMoveDistance / (nUpperY - nLowerY)) * GUILibObject.height, scrollBarInnerT.position.z);
			nCurrentY += nDeltaY;
		}
		
		
		nLastY = Input.mousePosition.y;
	}
	
	public void Enable(Transform t)
	{
		enabled = true;
		// The first delta then counts only mouse movement after Enable.
		nLastY = Input.mousePosition.y;
	}
	
	public void Disable()
	{
		enabled = false;
	}
	
	public void Init()
	{
		oriPos = myT.position;
		scrollBarOriPos = scrollBarInnerT.position;
	}
	
	public void MouseUp(Transform t)
	{
		
		// Averaging the last two deltas evens out the final frame, so a delta of 0.02 with
		// deceleration 0.03 per second coasts about 0.67 s.
		nDeltaY = (nDeltaY + lastDeltaY) / 2;
		if(nDeltaY > 0)
		{
			acceleration = -0.03f;
		}
		else
		{
			acceleration = 0.03f;
		}
		
	}
	
	
	
}
