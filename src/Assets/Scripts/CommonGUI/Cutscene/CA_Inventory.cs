/*
 * Cutscene reveal for an inventory sprite: after 0.2 s it grows from zero to 0.75 scale with an
 * overshoot ease, then calls onComplete and starts bobbing 10 units down and back every 3 s. The
 * card overlay's alpha pulses between 0 and 0.25 endlessly.
 */
using System;
using UnityEngine;

public class CA_Inventory : CutsceneAnimation 
{
	public tk2dSprite Inventory_Sprite;
	public tk2dSprite InventoryCard_Sprite;

	public tk2dSprite InventoryCardOverlay_Sprite;
	
	public override void PlayMainAnimation(System.Action onComplete)
	{
		//set the initial scale to 0%
		Inventory_Sprite.transform.localScale = Vector3.zero;
		
		//set the overlays
		iTween.ValueTo(this.gameObject, iTween.Hash("from", 0f, "to", 0.25f, "time", 0.8f,
		                                            "looptype", iTween.LoopType.pingPong, "onupdate", (Action<object>)(i =>{
			
			float alpha = (float) i;
			
			InventoryCardOverlay_Sprite.color = new Color(1, 1,1, alpha);
		})));
		
		//Show the inventory
		iTween.ValueTo(Inventory_Sprite.gameObject, iTween.Hash("from", 0f, "to", 0.75f, "time", 0.4f,"delay", 0.2f, "easetype", iTween.EaseType.easeOutBack, "onupdate", (Action<object>) (i=> {
			
			Inventory_Sprite.transform.localScale = new Vector3 ((float) i, (float) i, (float) i);
			
		}),"oncomplete",(Action<object>)(i =>
		                                        {
			if(onComplete!=null)
			{
				onComplete();
			}
			
			// x is passed unchanged, so only y moves; the base position is read when the grow
			// tween ends.
			iTween.MoveTo(Inventory_Sprite.gameObject,iTween.Hash("x",Inventory_Sprite.transform.position.x,"y", Inventory_Sprite.transform.position.y -10, "time", 3f,
			                                        "looptype", iTween.LoopType.pingPong,
			                                         "easetype", iTween.EaseType.linear));
		})));
	}
}
