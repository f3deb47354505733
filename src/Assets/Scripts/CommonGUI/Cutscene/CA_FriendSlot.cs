/*
 * Cutscene reveal for a sword and flag: both grow from zero to 0.8 scale with an overshoot ease,
 * the sword after 0.1 s and the flag after 0.4 s, while the sword overlay pulses between alpha 0.5
 * and 0. When the flag finishes, onComplete runs and the sword begins an endless diagonal bob.
 */
using UnityEngine;

public class CA_FriendSlot : CutsceneAnimation 
{

	public tk2dSprite sword_Sprite;
	public tk2dSprite flag_Sprite;

	public tk2dSprite swordOverlay_Sprite;
	
	public override void PlayMainAnimation(System.Action onComplete)
	{
		//set the initial scale to 0%
		sword_Sprite.transform.localScale = Vector3.zero;
		// Zero scale keeps both hidden during their start delays.
		flag_Sprite.transform.localScale = Vector3.zero;
		
		//set the overlays
		iTween.ValueTo(this.gameObject, iTween.Hash("from", 1.0f, "to", 0.0f, "time", 0.8f,
		                                            "looptype", iTween.LoopType.pingPong, "onupdate", (System.Action<object>)(i =>{
			
			float alpha = (float) i*0.5f;

			swordOverlay_Sprite.color = new Color(1, 1,1, alpha);
		})));
		
		//Show the flag
		iTween.ValueTo(flag_Sprite.gameObject, iTween.Hash("from", 0f, "to", 0.8f, "time", 0.4f,"delay", 0.4f, "easetype", iTween.EaseType.easeOutBack, "onupdate", (System.Action<object>) (i=> {
			
			flag_Sprite.transform.localScale = new Vector3 ((float) i, (float) i, (float) i);
			
		}),"oncomplete",(System.Action<object>)(i =>
		                                        {
			if(onComplete!=null)
			{
				onComplete();
			}

			// Moves 3 units right and 8 up over 4 s and back, measured from the sword's position
			// when the flag finishes.
			iTween.MoveTo(sword_Sprite.gameObject,iTween.Hash("x", sword_Sprite.transform.position.x +3,"y", sword_Sprite.transform.position.y +8, "time", 4f,
			                                                  "looptype", iTween.LoopType.pingPong,
			                                                  "easetype", iTween.EaseType.linear));
		})));
		
		iTween.ValueTo(sword_Sprite.gameObject, iTween.Hash("from", 0f, "to", 0.8f, "time", 0.35f,"delay", 0.1f, "easetype", iTween.EaseType.easeOutBack, "onupdate", (System.Action<object>) (i=> {
			
			sword_Sprite.transform.localScale = new Vector3 ((float) i, (float) i, (float) i);
			
		})));
	}
}
