/*
 * Cutscene reveal for a book: after 0.4 s it grows from zero to 0.75 scale with an overshoot ease
 * while its overlay alpha pulses between 0.8 and 0. Once grown, onComplete is called and the book
 * drifts 5 units down and back over 5 s, forever.
 */
using UnityEngine;

public class CA_FriendPoint : CutsceneAnimation 
{
	public tk2dSprite book_Sprite;
	public tk2dSprite bookOverlay_Sprite;

	public override void PlayMainAnimation(System.Action onComplete)
	{
		//set the initial scale to 0%
		book_Sprite.transform.localScale = Vector3.zero;

		iTween.ValueTo(bookOverlay_Sprite.gameObject, iTween.Hash("from", 1.0f, "to", 0.0f, "time", 0.8f,
		                                          "looptype", iTween.LoopType.pingPong, "onupdate", (System.Action<object>)(i =>{
			
			float alpha = (float) i*0.8f;
			
			// Only alpha changes; the overlay's own RGB is kept.
			bookOverlay_Sprite.color = new Color(bookOverlay_Sprite.color.r, bookOverlay_Sprite.color.g, bookOverlay_Sprite.color.b, alpha);
		})));

		iTween.ValueTo(book_Sprite.gameObject, iTween.Hash("from", 0f, "to", 0.75f, "time", 0.4f,"delay", 0.4f, "easetype", iTween.EaseType.easeOutBack, "onupdate", (System.Action<object>) (i=> {
			
			book_Sprite.transform.localScale = new Vector3 ((float) i, (float) i, (float) i);
			
		}),"oncomplete",(System.Action<object>)(i =>
		                                        {
			if(onComplete!=null)
			{
				onComplete();
			}
			
			
			// The target is read at completion, so the drift starts from wherever the book sits
			// then.
			iTween.MoveTo(book_Sprite.gameObject,iTween.Hash("y", book_Sprite.transform.position.y -5, "time", 5f,
			                                        "looptype", iTween.LoopType.pingPong,
			                                         "easetype", iTween.EaseType.linear));
		})));
	}

}
