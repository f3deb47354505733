/*
 * Cutscene reveal for a gold sprite: after 0.4 s it grows from zero to 0.8 scale with an overshoot
 * ease, then calls onComplete. Two overlays pulse on independent ping-pong loops that are never
 * stopped here.
 */
using UnityEngine;
using System;

public class CA_Gold : CutsceneAnimation 
{
	public tk2dSprite gold_Sprite;
	public tk2dSprite goldOverlay1_Sprite;
	public tk2dSprite goldOverlay2_Sprite;

	public override void PlayMainAnimation(System.Action onComplete)
	{
		//set the initial scale to 0%
		gold_Sprite.transform.localScale = Vector3.zero;

		//set the overlays
		iTween.ValueTo(goldOverlay1_Sprite.gameObject, iTween.Hash("from", 0.7f, "to", 0.2f, "time", 0.7f,
		                                                           "looptype", iTween.LoopType.pingPong,
		                                                           "onupdate", (Action<object>)(i =>{
			// Alpha runs from 0.7 to 0.2 and back, 0.7 s each way.
			goldOverlay1_Sprite.color = new Color(1, 1,1, (float) i);
		})));
		
		// A slower, fainter pulse, 0.3 to 0 over 1.5 s, so the two overlays drift out of phase.
		iTween.ValueTo(goldOverlay2_Sprite.gameObject, iTween.Hash("from", 0.3f, "to", 0.0f, "time", 1.5f,
		                                                           "looptype", iTween.LoopType.pingPong,
		                                                           "onupdate", (Action<object>)(i =>{
			goldOverlay2_Sprite.color = new Color(1, 1,1, (float) i);
		})));
		
		iTween.ValueTo(gold_Sprite.gameObject, iTween.Hash("from", 0f, "to", 0.8f, "time", 0.4f,"delay", 0.4f, "easetype", iTween.EaseType.easeOutBack, "onupdate", (Action<object>) (i=> {
			
			gold_Sprite.transform.localScale = new Vector3 ((float) i, (float) i, (float) i);
			
		}),"oncomplete",(Action<object>)(i =>
		                                 {
			if(onComplete!=null) {
				onComplete();
			}
		})));
	}
}
