/*
 * Plays a full-screen celebration in stages and then removes its own GameObject. PlayStep1 stores
 * the callback, sizes the dialog to its text, plays a sound and fades out a white flash, while the
 * middle sprites pop in and spin. The end of that fade starts PlayStep2, which waits for a tap or
 * five seconds. PlayStep4 then pulses the flares, fades the title, shrinks the container, runs the
 * callback and destroys the object. PlayStep1 has to be the entry point, because it sets the
 * callback that PlayStep4 reads.
 */
using System;
using System.Linq;
using UnityEngine;

public class BreakRecordAnimation : iMonoBehaviour
{
	/// <summary>
	/// Callback saved by PlayStep1 and run at the end of PlayStep4, just before the object is
	/// destroyed; null is allowed.
	/// </summary>
	Action onComplete;
	
	public GameObject background_GO;
	public GameObject lightOverlay_GO;
	public tk2dSprite top_Sprite;
	public tk2dSprite[] middle_Sprites;
	public tk2dSprite flare01_Sprite;
	public tk2dSprite flare02_Sprite;
	public tk2dSprite title_Sprite;
	
	public Button tapDetection_Btn;

	public tk2dSlicedSprite dialogSprite;
	public TextContent dialogMessage;
	public GameObject container;
	
	public void PlayStep1 (Action onComplete)
	{
		this.onComplete = onComplete;

		dialogMessage.Text = Locale.t("LABEL_183");
		// Keeps the width and sets the height to the rendered text height plus 50 units, so the
		// text has to be assigned first for its bounds to be current.
		dialogSprite.dimensions = new Vector2(dialogSprite.dimensions.x, dialogMessage.renderer.bounds.size.y + 50f);
		
		AudioController.sfx.Play(TOS.SfxId.BREAK_RECORD);
		
		lightOverlay_GO.renderer.material.color = new Color(1f, 1f, 1f, 0.7f);
		
		iTween.FadeTo(lightOverlay_GO, iTween.Hash(
			"alpha", 0f,
			"time", 0.2f,
			"delay", 0.1f,
			"oncomplete", (Action<object>)(
				(newVal) => {
					lightOverlay_GO.renderer.enabled = false;
					PlayStep2();
				}
			)
		));

		for (int i = 0; i < middle_Sprites.Count(); i++) {
			// Each lambda captures its own copy of the index, not the shared loop variable.
			int index = i;

			// Random peak scale from 0.65 to 1.09, because the integer Range excludes its upper
			// bound of 110.
			float maxSize = UnityEngine.Random.Range(65, 110) / 100f;
			
			// Range(0, 2) yields 0 or 1, so each sprite spins one way or the other with even odds.
			float toAngle = UnityEngine.Random.Range(0, 2) == 1 ? 359f : -359f;

			// Прыжок
			iTween.ValueTo(middle_Sprites[index].gameObject, iTween.Hash(
				"delay", index * 0.03f,
				"from", 0f,
				"to", 1f,
				"time", 0.7f,
				"easetype", iTween.EaseType.easeOutExpo,
				"onupdate", (Action<object>)(
					(newVal) => {
						// Eases from 0 up to this sprite's peak, with a 0.03 s stagger per index;
						// for example, index 3 starts at 0.09 s.
						float spriteNewSize = (float)newVal * maxSize;
						
						middle_Sprites[index].scale = new Vector3(spriteNewSize, spriteNewSize, spriteNewSize);
					}
					)
			));
			
			// Вращение
			iTween.ValueTo(middle_Sprites[index].gameObject, iTween.Hash(
				"from", 0f,
				"to", toAngle,
				"looptype", iTween.LoopType.loop,
				"time", 200f,
				"onupdate", (Action<object>)(
					(newVal) => {
						(middle_Sprites[index].transform).localEulerAngles = new Vector3(0f, 0f, (float)newVal);
					}
					)
			));
		}
	}
	
	public void PlayStep2 ()
	{
		// Fallback timer, called by name: if no tap comes within five seconds, PlayStep4 runs on
		// its own.
		Invoke ("PlayStep4", 5f);
		
		// A tap clears the handlers and cancels the timer, so the timer cannot start PlayStep4 a
		// second time.
		tapDetection_Btn.onTap += () => {
			tapDetection_Btn.CleanEvents();
			CancelInvoke("PlayStep4");
			PlayStep4 ();
		};
	}
	
	public void PlayStep4 ()
	{
		// flare
		iTween.ValueTo(flare01_Sprite.gameObject, iTween.Hash(
			"from", 1f,
			"to", 1.5f,
			"time", 0.4f,
			"onupdate", (Action<object>)(newVal => {
				float scale = (float)newVal;
				flare01_Sprite.scale = new Vector3(scale, scale, 1f);
				flare02_Sprite.scale = new Vector3(scale, scale, 1f);
			}),
			"oncomplete", (Action<object>)(newVal => {
				// Only flare01 carries the tween, but both flares follow its value from 1.5 down
				// to 0.5.
				iTween.Stop(flare01_Sprite.gameObject);
				
				iTween.ValueTo(flare01_Sprite.gameObject, iTween.Hash(
					"from", 1.5f,
					"to", 0.5f,
					"time", 0.2f,
					"onupdate", (Action<object>)(newVal2 => {
						float scale = (float)newVal2;
						flare01_Sprite.scale = new Vector3(scale, scale, 1f);
						flare02_Sprite.scale = new Vector3(scale, scale, 1f);
					})
				));
				
				// Runs on this object; one value falling from 1 to 0 drives both the title alpha
				// and the container scale over 0.15 s.
				iTween.ValueTo(gameObject, iTween.Hash(
					"from", 1f,
					"to", 0f,
					"time", 0.15f,
					"onupdate", (Action<object>)(newVal2 => {
						title_Sprite.color = new Color(1f, 1f, 1f, (float)newVal2);
						container.transform.localScale = new Vector3((float)newVal2, (float)newVal2, 1f);
					}),
					"oncomplete", (Action<object>)(newVal2 => {
						if(onComplete != null) {
							onComplete();
						}
						
						// Destroy comes after the callback, so the callback runs while this object
						// still exists.
						Destroy(gameObject);
					})
				));
			})
		));	
	}
}
