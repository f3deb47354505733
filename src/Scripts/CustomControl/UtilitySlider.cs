/*
 * Turns finger drags on a horizontal bar into a value from 0 to 1, and draws that value by
 * resizing a fill sprite and moving a knob sprite. Awake routes finger-down on the detection area
 * and the global move and up events here. FingerDown sets _start, which lets FingerMove act until
 * FingerUp clears it. FingerMove clamps the touch x to the bar's usable span, places the fill and
 * knob through _SetPosition, and reports the value rounded to two places when it changes. SetValue
 * works the other way, from a value to a position.
 */
using UnityEngine;
using System;

public class UtilitySlider : MonoBehaviour {
	public System.Action<float> onValueChanged;
	public tk2dSlicedSprite sliderBar_9Sprite;
	public tk2dSlicedSprite sliderBarFill_9Sprite;
	public tk2dSprite sliderButton_9Sprite;
	public Button detecionArea;
	
	bool _start = false;

	/// <summary>
	/// Inset in pixels at the left end, where value 0 sits; maxX takes it off again at the right
	/// end.
	/// </summary>
	int paddingX = 20;
	
	Vector3 _storedPosition = Vector3.zero;
	Vector2 _storedSliderPosition = Vector3.zero;

	/// <summary>
	/// Starts at -1, outside the 0 to 1 range FingerMove produces, so the first drag always
	/// reports.
	/// </summary>
	float _lastValue = -1;

	/// <summary>
	/// Usable right edge in scaled pixels, for example a bar 200 wide at scale 1.5 gives 300 - 20 =
	/// 280, so values span x 20 to 280.
	/// </summary>
	int maxX
	{
		get
		{
			return (int)((sliderBar_9Sprite.dimensions.x * ratio) - paddingX);
		}
	}

	float ratio
	{
		get
		{
			return sliderBar_9Sprite.scale.x;
		}
	}

	float acceptableMin
	{
		get
		{
			return _sliderPosition.x + paddingX;
		}
	}

	float accptableMax
	{
		get
		{
			return _sliderPosition.x + maxX;
		}
	}
	
	/// <summary>
	/// The bar's screen point in a 640x960 design space: the letterbox offset of a centred 640x960
	/// area scaled by screenRatio is removed, then the result is divided by the ratio. For example,
	/// a screen 1080 wide at ratio 1.5 gives m.x = 540 - 480 = 60, and a screen x of 360 maps to
	/// 200. The result is cached until the bar's world position moves.
	/// </summary>
	Vector2 _sliderPosition
    {
        get
        {
			
			if(_storedPosition != sliderBar_9Sprite.transform.position){
				_storedPosition = sliderBar_9Sprite.transform.position;
				
	            Vector3 p = MenuLayer.getCamera().WorldToScreenPoint (sliderBar_9Sprite.transform.position);
	            Vector2 m = new Vector2 (Screen.width / 2f - (640f * CameraAdjust.screenRatio / 2f), Screen.height / 2f - (960f * CameraAdjust.screenRatio / 2f));

				_storedSliderPosition = new Vector2 ((p.x - m.x) / CameraAdjust.screenRatio, (p.y - m.y) / CameraAdjust.screenRatio);
			}
			
			return _storedSliderPosition;
        }
    }

	public void Setup (float length) {
		// Length is in scaled units, so it is divided by the x scale to keep the drawn width equal
		// to length.
		sliderBar_9Sprite.dimensions = new Vector2(length / ratio, sliderBar_9Sprite.dimensions.y);

		BoxCollider b = detecionArea.GetComponent<BoxCollider> ();
		if (b == null) {
			b = detecionArea.gameObject.AddComponent<BoxCollider> ();
		}

		// The collider is 60 wider and 20 taller than the drawn bar and centred at half its width,
		// which pads the touch area around it.
		b.size = new Vector3 (sliderBar_9Sprite.dimensions.x * ratio + 60, sliderBar_9Sprite.dimensions.y * ratio + 20, 1);
		b.center = new Vector3 (sliderBar_9Sprite.dimensions.x / 2 * ratio, 0, 0);
	}

	public void Awake(){

		detecionArea.onFingerDown = new System.Action<Vector2> (FingerDown);
		// These global subscriptions are removed again in OnDestroy.
		iTouch.onGlobalFingerUp += FingerUp;
		iTouch.onGlobalFingerMove += FingerMove;
	}

	public void OnDestroy(){
		iTouch.onGlobalFingerMove -= FingerMove;
		iTouch.onGlobalFingerUp -= FingerUp;
	}
	
	public void FingerUp () {
		_start = false;
	}

	public void FingerDown (Vector2 currentPos) {
		_start = true;
		FingerMove (currentPos);
	}

	public void FingerMove (Vector2 currentPos) {
		if(!_start){
			return;
		}

		currentPos = SF.getRelativeVector(currentPos);

		float realX = Mathf.Clamp (currentPos.x, acceptableMin , accptableMax );

		_SetPosition (realX - _sliderPosition.x);

		// For example, with maxX 280, padding 20, the bar at x 200 and a touch at 350: (350 - 200
		// - 20) / 260 = 0.5.
		float retVal = (realX -  _sliderPosition.x - paddingX)/ (maxX - paddingX);

		// The unrounded value is compared, but the callback receives it rounded to two decimals.
		if(onValueChanged != null && _lastValue != retVal){
			_lastValue = retVal;
			onValueChanged ((float)Math.Round (_lastValue, 2));
		}
	}

	public void SetValue (float val){
		val = Mathf.Clamp (val, 0, 1);
		
		// Inverse of FingerMove's formula, so 0.5 with maxX 280 gives 0.5 * 260 + 20 = 150.
		float realX = val * (maxX - paddingX) + paddingX;

		_SetPosition (realX);

		if (onValueChanged != null) {
			onValueChanged (val);
		}
	}

	private void _SetPosition (float x){

		// The fill width is stored unscaled, so its scaled width ends exactly at the knob's local
		// x.
		sliderBarFill_9Sprite.dimensions = new Vector2 (x/ratio, sliderBarFill_9Sprite.dimensions.y);

		sliderButton_9Sprite.transform.localPosition = new Vector3(x, sliderButton_9Sprite.transform.localPosition.y, sliderButton_9Sprite.transform.localPosition.z);
	}
}
