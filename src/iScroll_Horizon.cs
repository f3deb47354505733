using UnityEngine;
using System;
using Object = UnityEngine.Object;

#if NGUI
using Vector2 = UnityEngine.Vector2;
using Vector3 = UnityEngine.Vector3;
#endif

public class iScroll_Horizon {
	#region Variables
	//PARAMS
	private float _canvasWidth; //tk2d render mSize.X
	private float _scrollContainerWidth; //container size;
	
	private float _DECAY 					= 0.85f;
	private float _MOUSE_DOWN_DECAY 		= 0.6f;
	private float _SPEED_SPRINGNESS 		= 4f;
	private float _REPOSITION_BOUNCING 	= 0.5f;
	
	//MOUSE VARIAVLE
	private Vector2 _mouseStartPosition = Vector2.zero;
	private Vector2 _mouseLastPosition = Vector2.zero;
	
	//MOVE VARIABLE
	private Vector3 _containerPosition = Vector3.zero;
	private Vector2 _velocity = Vector2.zero;
	
	//SCROLL CONTAINER
	private GameObject _scrollContainer;
	private Transform _scrollContainer_T;
	
	//HANDLER
	private System.Action _onPositionChange;
	
	//STATUS
	private bool __started = false;
	
	public bool isAutoMoving;
	private bool _mouseDown = false;
	private bool _moving = false;
	
	private float referenceX;
	private int moved;
	#endregion
	
	//CONSTRUCTOR
	public iScroll_Horizon(GameObject scrollContainer, float scrollContainerWidth, float canvasWidth, System.Action onPositionChange) {
		this._scrollContainer = scrollContainer;
		this._scrollContainer_T = scrollContainer.transform;
		
		this._scrollContainerWidth = scrollContainerWidth;
		this._canvasWidth = canvasWidth;
		
		this._onPositionChange += onPositionChange;
	}
	
	//GETTERS SETTERS
	private bool _started {
		
		get { return __started; }
		set {
			__started = value;
			
			if(value == false)
				_moving = false;
		}
	} 
	public bool moving {
		get { return _moving; }
	}
	
	//ACTIONS
	public void OnFingerDown(Vector2 fingerPos) {
		if(this._scrollContainer == null)
			return;;
		
		this._started = true;
		this._moving = false;
		
		this._mouseDown = true;
		this._mouseStartPosition = fingerPos;
		this._mouseLastPosition = fingerPos;
		this._containerPosition = this._scrollContainer_T.localPosition;
	}
	public void OnFingerMove(Vector2 fingerPos) {
		
		//input
		if(this._mouseDown == false)
			return;
		//(mouse down)
		
		//ANTI TAPPING
			float xPathingOnAntiTapping = this._mouseStartPosition.x - fingerPos.x;
			float yPathingOnAntiTapping = this._mouseStartPosition.y - fingerPos.y;
			
			if(Mathf.Abs(xPathingOnAntiTapping) < 2.0f)
				return;
		//(real moving)
		
		this._moving = true;
		
		//PATHING
		float xPathing = this._mouseStartPosition.x - fingerPos.x;
		float yPathing = this._mouseStartPosition.y - fingerPos.y;
		
		//CONTAINER'S GROW
		float x = this._containerPosition.x - xPathing;
		float y = this._containerPosition.y + yPathing;
		
		//VELOCITY
		float diffVelocityX = this._velocity.x + (this._mouseLastPosition.x - fingerPos.x) * this._SPEED_SPRINGNESS;
		float diffVelocityY = this._velocity.y + (this._mouseLastPosition.y - fingerPos.y) * this._SPEED_SPRINGNESS;
		
		//MOVING CONTAINER
		this._AdjustContainerPosition(new Vector2(x, y));
		
		//SETVEDLCOITY
		this._velocity -= new Vector2(diffVelocityX, diffVelocityY);
		
		//ENDQCTION
		this._mouseLastPosition = fingerPos;
	}
	public void OnFingerUp() {
		if(this._mouseDown == true)
		{
			this._mouseDown = false;
		}
	}
	
	public void Stop() {
		this._velocity = Vector2.zero;
		this._started = false;
	}
	
	public void ResetVelocity()
	{
		this._velocity = Vector2.zero;
	}
	
	public void OnUpdate(float targetX, bool forceUpdate = false) {
		
		if(this._scrollContainer == null)
			return;

		if(!this._started && !forceUpdate)
			return;
		
		float pushBackValue = 0;
		if(forceUpdate)
		{
			//MOVE THE CONTROL
			this._containerPosition = this._scrollContainer_T.localPosition;
			
			//GET THE SCROLLABLE HEIGHT
			float scrollableWidth = this._scrollContainerWidth < this._canvasWidth ? this._canvasWidth : this._scrollContainerWidth;
			
			//CHECKING HIT THE REF./CANVAS
			if(this._containerPosition.x < 0)
				pushBackValue = - this._containerPosition.x;
			else
			if((scrollableWidth - Mathf.Abs(this._containerPosition.x)) < this._canvasWidth)
				pushBackValue = this._canvasWidth - (scrollableWidth - Mathf.Abs(this._containerPosition.x));

			float x = this._containerPosition.x + pushBackValue;
			float y = this._containerPosition.y;

			this._AdjustContainerPosition(new Vector2(x, y));
		}
		else
		{		
			//MOUSE DOWN
			if(this._mouseDown) 
			{ 
				referenceX = 0;
				moved = 0;
				
				this._velocity = new Vector2(this._velocity.x * this._MOUSE_DOWN_DECAY,
												this._velocity.y * this._MOUSE_DOWN_DECAY);
				
				if( this._velocity.x > 420)
					this._velocity = new Vector2(420,this._velocity.y);
				
				if(this._velocity.x < -420)
					this._velocity = new Vector2(-420, this._velocity.y);
			}

			//UNTOUCHED ## MOVING with decending speed
			if(!this._mouseDown)
			{
				isAutoMoving = true;
				
				if(moved == 0)
				{
					referenceX = targetX;
					moved++;
				}
				else 
				if(referenceX != targetX)
				{
					this._velocity = new Vector2(0,this._velocity.y);
					moved++;
				}
					
				
				//MOVE THE CONTROL
				this._containerPosition = this._scrollContainer_T.localPosition;
				
				this._velocity = new Vector2(this._velocity.x * this._DECAY,
												this._velocity.y * this._DECAY);
				
				//CHECKING HIT THE REF./CANVAS
				if((int)this._containerPosition.x < targetX)
					pushBackValue = (targetX - this._containerPosition.x) * this._REPOSITION_BOUNCING;
				else if ((int)this._containerPosition.x > targetX)
					pushBackValue = -(this._containerPosition.x - targetX) * this._REPOSITION_BOUNCING;
				else
				{
					this._started = false;
					this._velocity = Vector2.zero;
					isAutoMoving = false;
				}
				
				if(System.Math.Floor(System.Math.Abs(pushBackValue)) == 0)
				{
					this._started = false;
					this._velocity = Vector2.zero;
					isAutoMoving = false;
				}

				float x = this._containerPosition.x + this._velocity.x + pushBackValue;
				float y = this._containerPosition.y - this._velocity.y ;
				
				this._AdjustContainerPosition(new Vector2(x, y));
			}
		}
	}
	
	//CUSTOM METHODS
	private void _AdjustContainerPosition(Vector2 newPosition) {
		
		if(this._scrollContainer == null)
			return;

		//MOVING
		Vector3 newPos = this._scrollContainer_T.localPosition;

		//LEAN
		newPos.x = (int)newPosition.x;

		//APPLY
		this._scrollContainer_T.localPosition = newPos;

		//to update new index if exist
		if(this._onPositionChange != null)
			this._onPositionChange();
	}
}
