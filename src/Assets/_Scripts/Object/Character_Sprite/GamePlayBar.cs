/*
 * Drives an HP-style bar built from tk2d sliced sprites: a border, a fill strip, a loss strip
 * whose width is the empty share, and a white span. The drawn fraction v (0 to 1) shows as loss
 * width = rect width × (1 − v), set through SetLossPercentage on iTween steps or directly by
 * ChangeToInstantly. Setup should run first, since every size comes from the rect it stores. Fades
 * are handlers added to UpdateControl.myEvent that step alpha each frame and remove themselves
 * when done.
 */
using UnityEngine;
using System.Collections;

public class GamePlayBar : MonoBehaviour
{
	public Transform myT;
	public Transform heartIconT;
	public GameObject myGO;
	/// <summary>
	/// Cached in Awake so Setup can place it; its placed position is kept in hpWhiteCoverOriPos,
	/// the origin ChangeTo offsets each spawned span from.
	/// </summary>
	Transform hpWhiteCoverT;
	Vector3 hpWhiteCoverOriPos;
	float timePassed;
    float alphaVelocity;
    float currentAlpha;
    /// <summary>
    /// True while a fade handler is subscribed; FadeIn and FadeOut then drop both handlers before
    /// adding theirs, so two fades never run at once.
    /// </summary>
    bool isFading;
	bool isAddingHP;
	bool isMinusingHP;
	private static GamePlayBar _instance;
	
	public tk2dSprite decor_Sprite;
	
	public tk2dSlicedSprite border_9Sprite;
	public tk2dSlicedSprite hp_9Sprtie;
	public tk2dSlicedSprite hpSpan_9Sprtie;
	public tk2dSlicedSprite loss_9Sprite;
	
	//Track some components of the above sprite
	public Renderer border_9SpriteR;
	public Renderer hp_9SprtieR;
	public Renderer loss_9SpriteR;
	
	public GameObject hpSpan_9SprtieGO;

	Rect _progressRect;
	Vector2 _borderVect2;
	/// <summary>
	/// _finalValue is the last requested target fraction; animatingValue is the fraction currently
	/// drawn and is rewritten on each tween step.
	/// </summary>
	public float _finalValue;
	public float animatingValue;
	
	public bool isHPSpan;
	
	private void Awake()
	{
		hpWhiteCoverT = hpSpan_9Sprtie.transform;
		border_9Sprite.transform.localPosition = Vector3.zero;
		if(decor_Sprite != null)
		{
			heartIconT = decor_Sprite.transform;
		}
	}
	
	public void ChangeDecorSprite(string spriteName)
	{
		if(decor_Sprite != null)
		{
			decor_Sprite.spriteId = decor_Sprite.GetSpriteIdByName(spriteName);
		}
	}
	
	public void ChangeHpSprite(string spriteName)
	{
		if(hp_9Sprtie != null)
		{
			hp_9Sprtie.spriteId = hpSpan_9Sprtie.GetSpriteIdByName(spriteName);
		}
	}
	
	/// <summary>
	/// Sizes the border and a full-width fill, starts the span and loss strips at zero width and
	/// resets both values to 0. The rect's y is negated for local position, the loss strip is
	/// anchored at the rect's right edge, and z of 5, 3 and 2 give fill, loss and span separate
	/// depths.
	/// </summary>
	public void Setup( Rect progressRect, Vector2 borderVect2 )
	{
		_borderVect2 = borderVect2;
		_progressRect = progressRect;
		
		border_9Sprite.dimensions = new Vector2(_borderVect2.x, _borderVect2.y);
		hp_9Sprtie.dimensions = new Vector2(progressRect.width, progressRect.height);
		hpSpan_9Sprtie.dimensions = new Vector2(0, progressRect.height);
		loss_9Sprite.dimensions = new Vector2(0, progressRect.height);
		
		hp_9Sprtie.transform.localPosition = new Vector3(progressRect.x, -progressRect.y, 5);
		hpWhiteCoverT.localPosition = hpWhiteCoverOriPos = new Vector3(progressRect.x, -progressRect.y, 2);
		loss_9Sprite.transform.localPosition = new Vector3(progressRect.x + progressRect.width, -progressRect.y, 3);

		_finalValue = 0;
		animatingValue = 0;
		loss_9Sprite.dimensions = new Vector2(0, loss_9Sprite.dimensions.y);
	}

	/// <summary>
	/// Stops any tween on this GameObject first so two never drive the loss strip at once. On a
	/// drop with isHPSpan set, a span copy covers the lost slice and the tween starts from
	/// _finalValue after 0.05 s; otherwise it starts from animatingValue, so an interrupted
	/// animation continues from what is on screen.
	/// </summary>
	public void ChangeTo( float changeTo, float animationDuration = 0.4f )
	{
		iTween.Stop(this.gameObject);
		float dif = (changeTo - _finalValue);
		Hashtable hash;
		if( isHPSpan
		&& dif < 0
		&& hpSpan_9Sprtie != null )
		{
			GameObject hpSpanGO = (GameObject)Instantiate(hpSpan_9SprtieGO);
			WhiteHPSpan hpSpanScript = hpSpanGO.GetComponent<WhiteHPSpan>();
			
			// Example: width 200, _finalValue 0.8 and changeTo 0.5 give dif -0.3, so the span
			// starts 100 units right of the origin and is 60 wide.
			Vector3 startPos = hpWhiteCoverOriPos;
			startPos.x += (changeTo * _progressRect.width);
			
			hpSpanScript.Play(myT, startPos, _progressRect.width * -dif);
			
			hash = iTween.Hash("from", _finalValue,
								"to", changeTo,
								"time", animationDuration,
								"delay", 0.05f,
								"onupdate", (System.Action<object>)( (newVal2) => {
			    animatingValue = (float)newVal2;
				this.SetLossPercentage(1 - (float)newVal2);
			}));

			timePassed = 0;
		}
		else
		{
			hash = iTween.Hash("from", animatingValue,
			                   "to", changeTo,
			                   "time", animationDuration,
			                   "onupdate", (System.Action<object>)( (newVal2) => {
				animatingValue = (float)newVal2;
				this.SetLossPercentage(1 - (float)newVal2);
			}));
		}
		iTween.ValueTo(base.gameObject, hash);
		// Set before the tween ends, so a quick second call measures dif from this target rather
		// than from the drawn value.
		_finalValue = changeTo;
	}
	
	/// <summary>
	/// Jumps with no tween and also drops any per-frame HP handler; e.g. width 200 and 0.25 give a
	/// 150-wide loss strip.
	/// </summary>
	public void ChangeToInstantly( float changeTo )
	{
		iTween.Stop(this.gameObject);
		
		if(isAddingHP)
		{
			UpdateControl.myEvent -= this._AddingHP;
		}
		
		if(isMinusingHP)
		{
			UpdateControl.myEvent -= this._MinusingHP;
		}
		
		animatingValue = changeTo;

		loss_9Sprite.dimensions = new Vector2(_progressRect.width * (1-changeTo), loss_9Sprite.dimensions.y);
		_finalValue = changeTo;
	}

	void _AddingHP()
	{
		if(animatingValue > _finalValue)
		{
			animatingValue = _finalValue;
			UpdateControl.myEvent -= this._AddingHP;
			isAddingHP = false;
		}
		
		loss_9Sprite.dimensions = new Vector2(_progressRect.width * (1-animatingValue), loss_9Sprite.dimensions.y );
	}
	
	/// <summary>
	/// Like _AddingHP for falling values: clamps at _finalValue and unsubscribes, but first waits
	/// until 0.05 s of frame time has built up in timePassed.
	/// </summary>
	void _MinusingHP()
	{	
		if(timePassed < 0.05f)
		{
			timePassed += Time.deltaTime;
			return;
		}
		
		if(animatingValue < _finalValue)
		{
			animatingValue = _finalValue;
			UpdateControl.myEvent -= _MinusingHP;
			isMinusingHP = false;
		}
		
		loss_9Sprite.dimensions = new Vector2(_progressRect.width * (1-animatingValue), loss_9Sprite.dimensions.y );
	}
	
	public void Disable()
	{
		border_9SpriteR.enabled = false;
		hp_9SprtieR.enabled = false;
		loss_9SpriteR.enabled = false;
	}
	
	public void Enable()
	{
		border_9SpriteR.enabled = true;
		hp_9SprtieR.enabled = true;
		loss_9SpriteR.enabled = true;
	}
	
	public void CancelFading()
	{
		if(isFading)
		{
			UpdateControl.myEvent -= this._FadingIn;
			UpdateControl.myEvent -= this._FadingOut;
		}
	}
	
	public void AlphaChange( float alpha )
	{
		border_9Sprite.color = new Color(border_9Sprite.color.r, border_9Sprite.color.g, border_9Sprite.color.b, alpha );
		hp_9Sprtie.color = new Color(hp_9Sprtie.color.r, hp_9Sprtie.color.g, hp_9Sprtie.color.b, alpha );
		loss_9Sprite.color = new Color(loss_9Sprite.color.r, loss_9Sprite.color.g, loss_9Sprite.color.b, alpha );
	}
	
	/// <summary>
	/// Speed is (1 − alpha) / time, so the fade ends after time seconds from any start: alpha 0.4
	/// and time 0.5 give 1.2 per second. Unless a fade was already running, the fill is first cut
	/// by the loss strip's width; the finishing handler restores it to full size.
	/// </summary>
	public void FadeIn( float time = 1.0f )
	{
		if(isFading)
		{
			UpdateControl.myEvent -= this._FadingIn;
			UpdateControl.myEvent -= this._FadingOut;
		}
		else
		{			
			hp_9Sprtie.dimensions = new Vector2(_progressRect.width, _progressRect.height);
			hp_9Sprtie.dimensions = new Vector2(_progressRect.width - loss_9Sprite.dimensions.x, hp_9Sprtie.dimensions.y);
		}
		isFading = true;
		Enable();
		
		currentAlpha = border_9Sprite.color.a;
		alphaVelocity = ( 1 - currentAlpha ) / time;
		UpdateControl.myEvent += this._FadingIn;
	}
	
	public void FadeOut( float time = 1.0f )
	{
		if(isFading)
		{
			UpdateControl.myEvent -= this._FadingIn;
			UpdateControl.myEvent -= this._FadingOut;
		}
		else
		{
			hp_9Sprtie.dimensions = new Vector2(_progressRect.width, _progressRect.height);
			hp_9Sprtie.dimensions = new Vector2(_progressRect.width - loss_9Sprite.dimensions.x, hp_9Sprtie.dimensions.y);
		}
		isFading = true;
		currentAlpha = border_9Sprite.color.a;
		alphaVelocity = ( 0 - currentAlpha ) / time;
		UpdateControl.myEvent += this._FadingOut;
	}
	
	/// <summary>
	/// On reaching 0 it also hides the renderers via Disable; unlike _FadingIn it never changes the
	/// span sprite's alpha.
	/// </summary>
	void _FadingOut()
	{
		currentAlpha += alphaVelocity * Time.deltaTime;
		if(currentAlpha <= 0)
		{
			hp_9Sprtie.dimensions = new Vector2(_progressRect.width, _progressRect.height);
			currentAlpha = 0;
			UpdateControl.myEvent -= this._FadingOut;
			isFading = false;
			Disable();
		}
		border_9Sprite.color = new Color(border_9Sprite.color.r, border_9Sprite.color.g, border_9Sprite.color.b, currentAlpha );
		hp_9Sprtie.color = new Color(hp_9Sprtie.color.r, hp_9Sprtie.color.g, hp_9Sprtie.color.b, currentAlpha );
		loss_9Sprite.color = new Color(loss_9Sprite.color.r, loss_9Sprite.color.g, loss_9Sprite.color.b, currentAlpha );
	}
	
	void _FadingIn()
	{		
		currentAlpha += alphaVelocity * Time.deltaTime;
		if(currentAlpha >= 1)
		{
			hp_9Sprtie.dimensions = new Vector2(_progressRect.width, _progressRect.height);
			currentAlpha = 1;
			UpdateControl.myEvent -= this._FadingIn;
			isFading = false;
		}
		border_9Sprite.color = new Color(border_9Sprite.color.r, border_9Sprite.color.g, border_9Sprite.color.b, currentAlpha );
		hp_9Sprtie.color = new Color(hp_9Sprtie.color.r, hp_9Sprtie.color.g, hp_9Sprtie.color.b, currentAlpha );
		hpSpan_9Sprtie.color = new Color(hpSpan_9Sprtie.color.r, hpSpan_9Sprtie.color.g, hpSpan_9Sprtie.color.b, currentAlpha );
		loss_9Sprite.color = new Color(loss_9Sprite.color.r, loss_9Sprite.color.g, loss_9Sprite.color.b, currentAlpha );
	}
	
	void SetLossPercentage(float percentage)
	{
		loss_9Sprite.dimensions = new Vector2(_progressRect.width * percentage, loss_9Sprite.dimensions.y );
	}
}
