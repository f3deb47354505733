/*
 * Single shared scroll indicator drawn beside a scrolling menu. Setup creates the instance from a
 * prefab on first use, parents it to the menu canvas and sizes the thumb to the visible fraction.
 * MoveY then maps the menu's scroll offset to a thumb position and shortens the thumb when
 * scrolling past either end. The bar fades in on movement and fades out 0.5 seconds after the last
 * move. Nothing is drawn when the menu fits in the canvas.
 */
using System;
using UnityEngine;

public class ScrollBar : iMonoBehaviour {
	private static ScrollBar _instance;
	public tk2dSlicedSprite scrollBarBackground_9Sprite;
	public tk2dSlicedSprite scrollBarScroll_9Sprite;

	private float _canvasHeight;
	private float _menuHeight;
	private bool _isAvailable;
	private float _ratio;
	private float _scrollBarScrollHeight;

	private float lastPos = 0;

	public static void Setup(GameObject scrollMenuCanvas_GO,float menuHeight){
		if(_instance == null){
			_instance = ((GameObject)GameObject.Instantiate(Boot_Prefab_Library.instance.ScrollBar)).GetComponent<ScrollBar>();
		}
		_instance._Setup(scrollMenuCanvas_GO,menuHeight);
	}

	private void _Setup(GameObject scrollMenuCanvas_GO,float menuHeight){
		this.lastPos = 0;
		_canvasHeight = scrollMenuCanvas_GO.collider.bounds.size.y;
		// The bar is used only when the content is taller than the canvas. Otherwise MoveY still
		// records positions but draws nothing.
		_isAvailable = _canvasHeight < menuHeight;
		if(_isAvailable){
			// Thumb height is canvas height divided by the ratio. For example, a canvas of 400 and
			// a menu of 1000 give a ratio of 2.5 and a thumb of 160.
			_ratio = menuHeight/_canvasHeight;
			_scrollBarScrollHeight = _canvasHeight/_ratio;
			transform.parent = scrollMenuCanvas_GO.transform;
			transform.localPosition = new Vector3(scrollMenuCanvas_GO.collider.bounds.size.x-20,0,0);
			scrollBarBackground_9Sprite.dimensions = new Vector2(scrollBarBackground_9Sprite.dimensions.x,_canvasHeight);
			SetScrollHeight(_scrollBarScrollHeight);
		}
	}

	private void SetScrollHeight(float height){
		// The thumb never goes below 50 units, so scrolling past an end cannot shrink it away.
		if(height <= 50){
			height = 50;
		}
		scrollBarScroll_9Sprite.dimensions = new Vector2(scrollBarScroll_9Sprite.dimensions.x,(int)height);
	}

	private bool isSeen;
	private void SetScrollPosition(float yPos){
		// Keeps the thumb at least 2 units below the top. Within 2 units of the bottom, it is
		// moved up by 2.
		if(yPos >= -2){
			yPos = -2;
		}
		if(yPos <= -_canvasHeight +2){
			yPos += 2;
		}
			scrollBarScroll_9Sprite.transform.localPosition = new Vector3(scrollBarScroll_9Sprite.transform.localPosition.x,yPos,scrollBarScroll_9Sprite.transform.localPosition.z);
	}

	public static void MoveY(float yPos){
		if(_instance != null){
			_instance._MoveY(yPos);
		}
	}
	private void _MoveY(float yPos){
		// Moves of less than 2 units are ignored, so lastPos updates only on moves of 2 or more.
		if(Mathf.Abs(this.lastPos - yPos) < 2){
			return;
		}
		this.lastPos = yPos;
		if(_isAvailable){
			if(this.lastPos != -1){
				_FadeIn();
			}
			var yPos2 = yPos/_ratio;
			scrollBarScroll_9Sprite.anchor = tk2dBaseSprite.Anchor.UpperLeft;
			// A negative offset means scrolling past the top: the thumb is pinned to the top and
			// shortened by the overshoot. With ratio 2.5, yPos -50 gives -20, so a 160 thumb
			// becomes 140. Past the bottom, the anchor switches to lower-left so the thumb shrinks
			// upward from the bottom edge.
			if(yPos2 < 0){
				SetScrollPosition(0);
				SetScrollHeight(_scrollBarScrollHeight+yPos2);
			}
			else if(yPos2 + _scrollBarScrollHeight > _canvasHeight){
				scrollBarScroll_9Sprite.anchor = tk2dBaseSprite.Anchor.LowerLeft;
				SetScrollPosition(-_canvasHeight);
				SetScrollHeight(_canvasHeight-yPos2);
			}
			else{
				SetScrollPosition(-yPos/_ratio);
				SetScrollHeight(_scrollBarScrollHeight);
			}
			// Each move restarts the 0.5 second fade-out timer.
			CancelInvoke("_FadeOut");
			Invoke("_FadeOut",0.5f);
		}
	}

	public static void FadeOut(){
		if(_instance != null){
			_instance._FadeOut();
		}
	}

	private void _FadeIn(){
		// isSeen stops repeated moves from restarting the fade-in; _FadeOut clears it.
		if(!isSeen){
			isSeen = true;
			iTween.ValueTo(gameObject, iTween.Hash("from", scrollBarScroll_9Sprite.color.a, 
			                                       "to", 1.0f, 
			                                       "time", 0.2f,
			                                       "onupdate", new Action<object>((object newVal) => {
				scrollBarBackground_9Sprite.color = new Color(1,1,1,(float)newVal);
				scrollBarScroll_9Sprite.color = new Color(1,1,1,(float)newVal);
			})));
		}
	}
	private void _FadeOut(){
		isSeen = false;
		iTween.Stop(gameObject);
		iTween.ValueTo(gameObject, iTween.Hash("from", scrollBarScroll_9Sprite.color.a, 
		                                       "to", 0f, 
		                                       "time", 0.2f,
		                                       "onupdate", new Action<object>((object newVal) => {
			scrollBarBackground_9Sprite.color = new Color(1,1,1,(float)newVal);
			scrollBarScroll_9Sprite.color = new Color(1,1,1,(float)newVal);
		})));
	}
}
