/*
 * Drives a percentage bar built from sliced sprites: a border, a full-width fill, an optional span
 * and a loss sprite whose width stands for the missing share. Setup lays out the parts and leaves
 * the bar at 0%, so a ChangeTo or Change call must follow. Both tween the loss width through
 * iTween on this GameObject, and with isHPSpan a drop also spawns a fading HpSpan copy over the
 * lost stretch. Fades and value tweens each call iTween.Stop on the same object, so they cancel
 * each other.
 */
using UnityEngine;
using System;

public class ProgressBar : iMonoBehaviour
{	
	private static ProgressBar _instance;
	
	public tk2dSprite decor_Sprite;
	public tk2dSlicedSprite border_9Sprite;
	public tk2dSlicedSprite hp_9Sprtie;
	public tk2dSlicedSprite hpSpan_9Sprtie;
	public tk2dSlicedSprite loss_9Sprite;

    /// <summary>
    /// Holds the fill's x offset, its downward y offset stored as a positive number, and its width
    /// and height; every width calculation scales this width.
    /// </summary>
    private Rect _progressRect;
    private Vector2 _borderVect2;
	/// <summary>
	/// _currentPercentage is the last requested target; _ongoingPercentage is the value shown right
	/// now, which lags behind while a tween runs.
	/// </summary>
	private float _currentPercentage;
	private float _ongoingPercentage;

	public bool isHPSpan;
	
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
            hp_9Sprtie.spriteId = hp_9Sprtie.GetSpriteIdByName(spriteName);
        }
	}

	/// <summary>
	/// Reads the layout as placed in the scene: the fill's absolute local position as offset, the
	/// fill's dimensions as size and the border's dimensions, keeping the current parent.
	/// </summary>
	public void Setup()
	{
		Rect progressRect = new Rect(
			Mathf.Abs(hp_9Sprtie.transform.localPosition.x), Mathf.Abs (hp_9Sprtie.transform.localPosition.y),
			hp_9Sprtie.dimensions.x, hp_9Sprtie.dimensions.y);
		Vector2 borderVect2 = new Vector2 (border_9Sprite.dimensions.x, border_9Sprite.dimensions.y);

		Setup (gameObject.transform.parent,progressRect, borderVect2);	
	}

    public void Setup(Transform parent, Rect progressRect,Vector2 borderVect2)
    {
        _borderVect2 = borderVect2;
		_progressRect = progressRect;
        
        border_9Sprite.dimensions = new Vector2(_borderVect2.x,_borderVect2.y);
        border_9Sprite.transform.parent = this.transform;
        border_9Sprite.transform.localPosition = Vector3.zero;
       
        hp_9Sprtie.dimensions = new Vector2(progressRect.width, progressRect.height);
		hp_9Sprtie.transform.parent = this.transform;
		hp_9Sprtie.transform.localPosition = new Vector3(progressRect.x,-progressRect.y,5);

        if (hpSpan_9Sprtie != null)
        {
			hpSpan_9Sprtie.dimensions = new Vector2(0, progressRect.height);
			hpSpan_9Sprtie.transform.parent = this.transform;
			hpSpan_9Sprtie.transform.localPosition = new Vector3(progressRect.x,-progressRect.y,2);
        }

		// The loss sprite starts at zero width at the fill's right end (x + width); the fill keeps
		// full width, so only this sprite's width shows the value.
		loss_9Sprite.dimensions = new Vector2(0, progressRect.height);	
		loss_9Sprite.transform.parent = this.transform;
		loss_9Sprite.transform.localPosition = new Vector3(progressRect.x + progressRect.width,-progressRect.y,3);
       
        this.transform.parent = parent;
        this.transform.localPosition = Vector3.zero;

		// Marking both values 100 and then jumping to 0 without animation leaves the loss sprite
		// at full width, so a fresh bar reads empty.
		_currentPercentage = 100;
		_ongoingPercentage = 100;

		this.ChangeTo (0,false);		
    }

    public void ChangeTo(float changeTo, bool animation = true,float animationDuration = 0.4f)
    {
        if (changeTo > 100) { changeTo = 100; }
        if (changeTo < 0) { changeTo = 0; }

		// Cancels any running value or fade tween here; an HpSpan already spawned lives on its own
		// object and keeps fading.
		iTween.Stop(gameObject);

		if (!animation) {
			_ongoingPercentage = changeTo;
			SetLossPercentage(100 - changeTo);
		} 
		else
		{
			float percentage = changeTo - _currentPercentage;
			if (isHPSpan && percentage < 0 && hpSpan_9Sprtie != null) {
				HpSpan span = (Instantiate(hpSpan_9Sprtie.gameObject) as GameObject).GetComponent<HpSpan>();
				Vector3 pos = hpSpan_9Sprtie.transform.localPosition;
				// On a 200-wide bar dropping from 80 to 50, the span starts 100 units past the
				// fill offset and is 60 wide, covering exactly the lost stretch.
				pos.x = pos.x + (changeTo / 100) * _progressRect.width;
				span.Play(transform, pos, _progressRect.width * (-percentage / 100));
				// This tween starts from the previous target, not the shown value, and waits 0.05
				// s, the length of the span's fade-in.
				iTween.ValueTo(gameObject, iTween.Hash (
					"from", _currentPercentage,
					"to", changeTo,
					"time",animationDuration,
					"delay",0.05f,
					"onupdate",(Action<System.Object>)((newVal) => {
					_ongoingPercentage = (float)newVal;
					SetLossPercentage(100- (float)newVal);
				})));
			}
			else{
	            // Starting from _ongoingPercentage lets an interrupted tween carry on from where
	            // the bar stands, without a jump.
	            iTween.ValueTo(gameObject, iTween.Hash(
	                "from", _ongoingPercentage,
	                "to", changeTo,
	                "time", animationDuration,
	                "onupdate", (Action<System.Object>)((newVal) =>
	                {
	                    _ongoingPercentage = (float)newVal;
	                    SetLossPercentage(100 - (float)newVal);
	                })));
			}
		}
        // The target is recorded at once, before any tween ends, so later calls measure against
        // it.
        _currentPercentage = changeTo;
    }

    public void Change(float change, bool animation = true,float animationDuration = 0.4f)
    {
        // The delta is trimmed to keep the target within 0 to 100: at 90, +20 becomes +10; at 30,
        // -50 becomes -30.
        if (_currentPercentage + change > 100) { change = 100.0f - _currentPercentage; }
        if (_currentPercentage + change < 0) { change = 0.0f - _currentPercentage; }

		var hpFrom = _currentPercentage;
		iTween.Stop(gameObject);

        if(!animation)
        {
            _ongoingPercentage = _currentPercentage + change;
            SetLossPercentage(100 - (hpFrom + change));            
        }
		else if (isHPSpan && change < 0 && hpSpan_9Sprtie != null) {
			HpSpan span = (Instantiate(hpSpan_9Sprtie.gameObject) as GameObject).GetComponent<HpSpan>();
			Vector3 pos = hpSpan_9Sprtie.transform.localPosition;
			// Mirrors ChangeTo: from 80 with change -30 on a 200-wide bar, the span sits 100 units
			// in and is 60 wide.
			pos.x = pos.x + ((hpFrom + change) / 100) * _progressRect.width;
			span.Play(transform, pos, _progressRect.width * (-change / 100));
			iTween.ValueTo(gameObject, iTween.Hash 
			               (
				"from", hpFrom,
				"to", hpFrom+change,
				"time",animationDuration,
				"delay",isHPSpan? 0.05f:0f,
				"onupdate",(Action<System.Object>)((newVal) => {
							_ongoingPercentage = (float)newVal;
							SetLossPercentage(100- (float)newVal);
						})));
		}
        else
        {
            iTween.ValueTo(gameObject, iTween.Hash
            (
                "from", _ongoingPercentage,
                "to", hpFrom + change,
                "time", animationDuration,
                "onupdate", (Action<System.Object>)((newVal) =>
                    {
                        _ongoingPercentage = (float)newVal;
                        SetLossPercentage(100 - (float)newVal);
                    })
                )
            );
        }

		this._currentPercentage += change;
    }

    private void SetLossPercentage(float percentage)
    {
        // Width is a share of the fill width, so 25 on a 200-wide bar gives 50; the height is left
        // unchanged.
        loss_9Sprite.dimensions = new Vector2(_progressRect.width * (percentage/100),loss_9Sprite.dimensions.y);
    }

    /// <summary>
    /// Maps 0 to 100 linearly onto the fill's x range; with x 10 and width 200, 50 gives 110.
    /// </summary>
    private float relativeX(float percentageX)
    {
		float start = _progressRect.x;
		float end = _progressRect.x + _progressRect.width ;
		return start + (end - start) * (percentageX / 100f);
    }

	public void Hide()
	{
		border_9Sprite.renderer.enabled = false;
		hp_9Sprtie.renderer.enabled = false;
		loss_9Sprite.renderer.enabled = false;
        if (hpSpan_9Sprtie != null)
        {
		    hpSpan_9Sprtie.renderer.enabled = false;
        }
	}

	public void Show()
	{
		border_9Sprite.renderer.enabled = true;
		hp_9Sprtie.renderer.enabled = true;
		loss_9Sprite.renderer.enabled = true;
        if (hpSpan_9Sprtie != null)
        {
		    hpSpan_9Sprtie.renderer.enabled = true;
        }
	}

    /// <summary>
    /// Reports the border's alpha as the bar's alpha, or -1 when there is no border sprite.
    /// </summary>
    public float _tempAlpha
    {
        get 
        {
            if (border_9Sprite == null) { return -1; }
            return border_9Sprite.color.a;
        }
    }

    public void AlphaChange(float alpha)
    {
        border_9Sprite.color = new Color(border_9Sprite.color.r, border_9Sprite.color.g, border_9Sprite.color.b, alpha);
        hp_9Sprtie.color = new Color(hp_9Sprtie.color.r, hp_9Sprtie.color.g, hp_9Sprtie.color.b, alpha);
        if (hpSpan_9Sprtie != null)
        {
            hpSpan_9Sprtie.color = new Color(hpSpan_9Sprtie.color.r, hpSpan_9Sprtie.color.g, hpSpan_9Sprtie.color.b, alpha);
        }
        loss_9Sprite.color = new Color(loss_9Sprite.color.r, loss_9Sprite.color.g, loss_9Sprite.color.b, alpha);
    }

	public void FadeIn(Action onComplete)
	{
		FadeIn (1f, onComplete);
	}

	public void FadeOut(Action onComplete)
	{
		FadeOut (1f, onComplete);
	}
    
    /// <summary>
    /// Renderers are switched on before alpha rises from 0, so the fade shows from its first frame.
    /// </summary>
    public void FadeIn(float time = 1f, Action onComplete = null)
    {
        Show();
        _Fade(0,1,time,onComplete);
    }

    public void FadeOut(float time = 1f, Action onComplete = null)
    {
        // Hide runs after the caller's callback, so renderers end up off; a null callback becomes
        // Hide alone.
        onComplete += Hide;
        _Fade(border_9Sprite.color.a,0,time,onComplete);
    }

    private void _Fade(float alphaFrom, float alphaTo, float time, Action onComplete)
    {
        // Resetting to full width first means a fade cut short by iTween.Stop doesn't leave the
        // fill trimmed twice.
        hp_9Sprtie.dimensions = new Vector2(_progressRect.width, _progressRect.height);
        
        iTween.Stop(gameObject);

        // During the fade the fill is trimmed by the loss width, e.g. 200 minus 50 leaves 150, so
        // the two translucent sprites don't overlap; oncomplete restores the full width.
        float length = hp_9Sprtie.dimensions.x;
        float adjust = length - loss_9Sprite.dimensions.x;
        hp_9Sprtie.dimensions = new Vector2(adjust, hp_9Sprtie.dimensions.y);

        iTween.ValueTo(gameObject, iTween.Hash
            (
            "from", alphaFrom,
            "to", alphaTo,
            "time", time,
            "onupdate", (Action<System.Object>)((alpha) =>
            {
                AlphaChange((float)alpha);
            }),
            "oncomplete", (Action<System.Object>)((newVal) =>
                {
                    hp_9Sprtie.dimensions = new Vector2(length, hp_9Sprtie.dimensions.y);
                    if (onComplete != null) { onComplete(); }
                })));
    }
}
