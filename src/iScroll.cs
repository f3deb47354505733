using UnityEngine;
#if NGUI
using Vector2 = UnityEngine.Vector2;
using Vector3 = UnityEngine.Vector3;
#endif

public class iScroll {
	#region Variables
	//PARAMS
	private float _canvasHeight; //tk2d render mSize.Y
	private float _scrollContainerHeight; //container size;
	
	private float _DECAY 					= 0.92f;
	private float _MOUSE_DOWN_DECAY 		= 0.6f;
	private float _SPEED_SPRINGNESS 		= 1.5f;
	private float _BOUNCING_SPRINGESS 	= 0.4f;
	
	//MOUSE VARIAVLE
	private Vector2 _mouseStartPosition = Vector2.zero;
	private Vector2 _mouseLastPosition = Vector2.zero;
	
	//MOVE VARIABLE
	private Vector3 _containerStartPosition = Vector3.zero;
	private Vector2 _velocity = Vector2.zero;
	
	//SCROLL CONTAINER
	private GameObject _scrollContainer;
	private Transform _scrollContainer_T;
	
	//HANDLER
	private System.Action _onPositionChange;
	
	//STATUS
	private bool __started = false;
	private bool _mouseDown = false;
	private bool _moving = false;
	#endregion
	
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
	
	//CONSTRUCTOR
	public iScroll(GameObject scrollContainer, float scrollContainerHeight, float canvasHeight, System.Action onPositionChange) {
		this._scrollContainer = scrollContainer;
		this._scrollContainer_T = scrollContainer.transform;
		
		this._scrollContainerHeight = scrollContainerHeight;
		this._canvasHeight = canvasHeight;
		
		this._onPositionChange += onPositionChange;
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
		this._containerStartPosition = this._scrollContainer_T.localPosition;
	}
	public void OnFingerMove(Vector2 fingerPos) {
		//input
		if(this._mouseDown == false)
			return;
		//(mouse down)
		
		//ANTI TAPPING
			float xPathingOnAntiTapping = this._mouseStartPosition.x - fingerPos.x;
			float yPathingOnAntiTapping = this._mouseStartPosition.y - fingerPos.y;
			
			if(Mathf.Abs(yPathingOnAntiTapping) < 2.0f)
				return;
		//(real moving)
		
		this._moving = true;
		
		//PATHING
		float xPathing = this._mouseStartPosition.x - fingerPos.x;
		float yPathing = this._mouseStartPosition.y - fingerPos.y;
		
		//CONTAINER'S GROW
		float x = this._containerStartPosition.x - xPathing;
		float y = this._containerStartPosition.y + yPathing;
		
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
	
	//UPDATE
	public void OnUpdate() {
		this.OnUpdate(false);
	}
	
	public void Stop() {
		this._velocity = Vector2.zero;
		this._started = false;
	}
	
	public void OnUpdate(bool forceUpdate) {
		if(this._scrollContainer == null)
			return;

		if(!this._started && !forceUpdate)
			return;
		
		float pushBackValue = 0;
		if(forceUpdate)
		{
			//MOVE THE CONTROL
			this._containerStartPosition = this._scrollContainer_T.localPosition;
			
			//GET THE SCROLLABLE HEIGHT
			float scrollableHeight = this._scrollContainerHeight < this._canvasHeight ? this._canvasHeight : this._scrollContainerHeight;
			
			//CHECKING HIT THE REF./CANVAS
			if(this._containerStartPosition.y < 0)
				pushBackValue = - this._containerStartPosition.y;
			else
			if((scrollableHeight - this._containerStartPosition.y) < this._canvasHeight)
				pushBackValue = (scrollableHeight - this._containerStartPosition.y) - this._canvasHeight;


				float x = this._containerStartPosition.x;
				float y = this._containerStartPosition.y + pushBackValue;

				this._AdjustContainerPosition(new Vector2(x, y));
		}
		else
		{		
			//MOUSE DOWN
			if(this._mouseDown)
				this._velocity = new Vector2(this._velocity.x * this._MOUSE_DOWN_DECAY,
												this._velocity.y * this._MOUSE_DOWN_DECAY);
			
			//UNTOUCHED ## MOVING with decending speed
			if(!this._mouseDown)
			{
				//MOVE THE CONTROL
				this._containerStartPosition = this._scrollContainer_T.localPosition;
				this._velocity = new Vector2(this._velocity.x * this._DECAY,
												this._velocity.y * this._DECAY);
				
				//GET THE SCROLLABLE HEIGHT
				float scrollableHeight = this._scrollContainerHeight < this._canvasHeight ? this._canvasHeight : this._scrollContainerHeight;
				
				//CHECKING HIT THE REF./CANVAS
				if(this._containerStartPosition.y < 0)
					pushBackValue = -(this._containerStartPosition.y) * this._BOUNCING_SPRINGESS;
				else
				if((scrollableHeight - this._containerStartPosition.y) < this._canvasHeight)
					pushBackValue = (scrollableHeight - this._containerStartPosition.y - this._canvasHeight) * this._BOUNCING_SPRINGESS;
				else
				{
					if(Mathf.Abs(this._velocity.x) < 0.1 && Mathf.Abs(this._velocity.y) < 0.1)
						this._started = false;
				}

				float x = this._containerStartPosition.x + this._velocity.x;
				float y = this._containerStartPosition.y - this._velocity.y + pushBackValue;

				this._AdjustContainerPosition(new Vector2(x, y));
			}
		}
	}
	
	//CUSTOM METHODS
	private void _AdjustContainerPosition(Vector2 newPosition) {
		
		if(this._scrollContainer == null)
			return;
		
		//bounding by using spring
		if(this._canvasHeight < this._scrollContainerHeight)
		{
			if(newPosition.y < 0)
			{
				newPosition = new Vector2(newPosition.x, newPosition.y * 0.5f);
			}
			else
			{
				float threashold = this._scrollContainerHeight - this._canvasHeight;
				float diff = newPosition.y - threashold;
				if(diff > 0)
					newPosition = new Vector2(newPosition.x, threashold + diff*0.5f);
			}
		}
		
		//MOVING
		Vector3 newPos = this._scrollContainer_T.localPosition;
		
		//LEAN
		newPos.y = (int)newPosition.y;
		
		//APPLY
		this._scrollContainer_T.localPosition = newPos;
		
		
		//(?move scroll bar)
		ScrollBar.MoveY(newPosition.y);
		
		//(?update new index if exist)
		if(this._onPositionChange != null)
			this._onPositionChange();
	}
}
