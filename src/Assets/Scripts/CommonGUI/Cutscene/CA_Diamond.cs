/*
 * Cutscene reveal for a diamond and two stones: each sprite pops from zero scale to full with an
 * overshoot ease while three overlay tints pulse in an endless ping-pong. onComplete fires when
 * the main diamond finishes growing, 0.8 s after the call; the stones finish earlier and the
 * overlay loop never ends.
 */
using UnityEngine;

public class CA_Diamond : CutsceneAnimation
{
	public tk2dSprite mainDiamond_Sprite;
	public tk2dSprite stone01_Sprite;
	public tk2dSprite stone02_Sprite;

	public tk2dSprite mainDiamondOverlay_Sprite;
	public tk2dSprite stone01Overlay_Sprite;
	public tk2dSprite stone02Overlay_Sprite;

	public override void PlayMainAnimation(System.Action onComplete)
	{
		//set the initial scale to 0%
		mainDiamond_Sprite.transform.localScale = Vector3.zero;
		// Zero scale hides the stones until their 0.1 s-delayed tweens start.
		stone01_Sprite.transform.localScale = Vector3.zero;
		stone02_Sprite.transform.localScale = Vector3.zero;
		
		//set the overlays
		iTween.ValueTo(this.gameObject, iTween.Hash("from", 1.0f, "to", 0.0f, "time", 0.8f,
			"looptype", iTween.LoopType.pingPong, "onupdate", (System.Action<object>)(i =>{
			
			// The shared 1-to-0 value is scaled per overlay, so alphas peak at 0.25, 0.45 and 0.6.
			float alpha = (float) i*0.25f;
			float mainAlpha = (float) i*0.45f;
			float offAlpha = (float) i*0.6f;
			
			mainDiamondOverlay_Sprite.color = new Color(1, 1,1, mainAlpha);
			stone01Overlay_Sprite.color = new Color(1, 1,1, alpha);
			stone02Overlay_Sprite.color = new Color(1, 1,1, offAlpha);
		})));
		
		//Show main diamond
		iTween.ValueTo(mainDiamond_Sprite.gameObject, iTween.Hash("from", 0f, "to", 1f, "time", 0.4f,"delay", 0.4f, "easetype", iTween.EaseType.easeOutBack, "onupdate", (System.Action<object>) (i=> {
			
			mainDiamond_Sprite.transform.localScale = new Vector3 ((float) i, (float) i, (float) i);
			
		}),"oncomplete",(System.Action<object>)(i =>
		                                        {
			// onComplete is optional; null just skips the callback.
			if(onComplete!=null)
			{
				onComplete();
			}
		})));
		
		// Stone one takes 0.35 s against 0.4 s for stone two, so it lands 0.05 s sooner.
		iTween.ValueTo(stone01_Sprite.gameObject, iTween.Hash("from", 0f, "to", 1f, "time", 0.35f,"delay", 0.1f, "easetype", iTween.EaseType.easeOutBack, "onupdate", (System.Action<object>) (i=> {
			
			stone01_Sprite.transform.localScale = new Vector3 ((float) i, (float) i, (float) i);
			
		})));
		
		iTween.ValueTo(stone02_Sprite.gameObject, iTween.Hash("from", 0f, "to", 1f, "time", 0.4f,"delay", 0.1f, "easetype", iTween.EaseType.easeOutBack, "onupdate", (System.Action<object>) (i=> {
			
			stone02_Sprite.transform.localScale = new Vector3 ((float) i, (float) i, (float) i);
			
		})));
	}
}
