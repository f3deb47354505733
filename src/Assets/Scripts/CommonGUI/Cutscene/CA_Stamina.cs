/*
 * Cutscene reveal for a stamina icon and bottle: each grows from zero to 1.2 scale with an
 * overshoot ease while the overlay alpha pulses between 1 and 0.5. onComplete is tied to the icon,
 * which finishes at 0.6 s; the bottle finishes at 0.75 s and then drifts diagonally without end.
 */
using UnityEngine;
using System;

public class CA_Stamina : CutsceneAnimation 
{

	public tk2dSprite stamina_Sprite;
	public tk2dSprite staminaBottle_Sprite;
	
	public tk2dSprite staminaOverlay_Sprite;
	
	public override void PlayMainAnimation(System.Action onComplete)
	{
		//set the initial scale to 0%
		stamina_Sprite.transform.localScale = Vector3.zero;
		staminaBottle_Sprite.transform.localScale = Vector3.zero;
		
		//set the overlays
		iTween.ValueTo(this.gameObject, iTween.Hash("from", 1.0f, "to", 0.5f, "time", 0.8f,
		                                            "looptype", iTween.LoopType.pingPong, "onupdate", (Action<object>)(i =>{
			
			float alpha = (float) i;
			
			staminaOverlay_Sprite.color = new Color(1, 1,1, alpha);
		})));
		
		//Show the stamina
		iTween.ValueTo(stamina_Sprite.gameObject, iTween.Hash("from", 0f, "to", 1.2f, "time", 0.4f,"delay", 0.2f, "easetype", iTween.EaseType.easeOutBack, "onupdate", (Action<object>) (i=> {
			
			stamina_Sprite.transform.localScale = new Vector3 ((float) i, (float) i, (float) i);
			
		}),"oncomplete",(Action<object>)(i =>
		                                 {
			// The bottle may still be growing when the caller is notified, since only the icon's
			// tween signals completion.
			if(onComplete!=null)
			{
				onComplete();
			}
			
		})));
		
		iTween.ValueTo(staminaBottle_Sprite.gameObject, iTween.Hash("from", 0f, "to", 1.2f, "time", 0.35f,"delay", 0.4f, "easetype", iTween.EaseType.easeOutBack, "onupdate", (Action<object>) (i=> {
			
			staminaBottle_Sprite.transform.localScale = new Vector3 ((float) i, (float) i, (float) i);
			
		}),"oncomplete",(Action<object>)(i =>
		                                 {
			// Bobs 1.5 left and 5 down over 2.5 s and back, from the bottle's position at the end
			// of its grow tween.
			iTween.MoveTo(staminaBottle_Sprite.gameObject,iTween.Hash("x", staminaBottle_Sprite.transform.position.x -1.5f,"y", staminaBottle_Sprite.transform.position.y -5,  "time", 2.5f,
			                                                          "looptype", iTween.LoopType.pingPong,
			                                                          "easetype", iTween.EaseType.linear));
		})));
		
		
	}
}
