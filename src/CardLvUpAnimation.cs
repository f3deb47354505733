/*
 * Plays a level-up reveal for one card, then runs a callback and destroys its own GameObject.
 * PlayStep1 stores the callback, places a card icon under the container and fades out a white
 * flash. When the flash is gone, the icon starts shining and PlayStep2 fades the shield overlay
 * out, then pulses it and waits for a tap or a timer. PlayStep4 fades the shield, pulses the
 * flares and raises the overlay to full. It then plays a sound and fades every visual out before
 * calling back.
 */
using System;
using System.Linq;
using UnityEngine;

public class CardLvUpAnimation : iMonoBehaviour
{
	/// <summary>
	/// Callback saved by PlayStep1 and run once the final fade ends, just before the object is
	/// destroyed; null is allowed.
	/// </summary>
	Action onComplete;
	
	public GameObject background_GO;
	public GameObject lightOverlay_GO;
	public tk2dSprite shield_Sprite;
	public tk2dSprite shieldOverlay_Sprite;
	public tk2dSprite flare01_Sprite;
	public tk2dSprite flare02_Sprite;
	public tk2dSprite skillLvUp_Sprite;
	public Transform cardContainer;
	public Button tapDetection_Btn;
	
	public void PlayStep1 (Action onComplete, Card card)
	{
		this.onComplete = onComplete;

		// The icon is kept only by the flash-completion closure, which starts its shine after the
		// overlay is hidden.
		CardIcon cardIcon = CardIcon.Create(card, cardContainer);
		
		lightOverlay_GO.renderer.material.color = new Color(1f, 1f, 1f, 0.7f);
		
		iTween.FadeTo(lightOverlay_GO, iTween.Hash(
			"alpha", 0f,
			"time", 0.2f,
			"delay", 0.1f,
			"oncomplete", (Action<object>)(
				(newVal) => {
					lightOverlay_GO.renderer.enabled = false;
					cardIcon.PlayAnimationShinning();
					PlayStep2();
				}
			)
		));
	}
	
	public void PlayStep2 ()
	{
		iTween.ValueTo(shieldOverlay_Sprite.gameObject, iTween.Hash(
			"from", 1f,
			"to", 0f,
			"time", 1f,
			"onupdate", (Action<object>)(newVal => {
				shieldOverlay_Sprite.color = new Color(1f, 1f, 1f, (float)newVal);
			}),
			"oncomplete", (Action<object>)(newVal => {
				// Stops the finished fade-out before a looping pulse is started on the same
				// object.
				iTween.Stop(shieldOverlay_Sprite.gameObject);
				
				// The overlay's alpha moves between 0 and 0.5 every second, so it keeps pulsing
				// while the screen waits for input.
				iTween.ValueTo(shieldOverlay_Sprite.gameObject, iTween.Hash(
					"from", 0.0f,
					"to", 0.5f,
					"looptype", iTween.LoopType.pingPong,
					"time", 1f,
					"onupdate", (Action<object>)(newVal2 => {
						shieldOverlay_Sprite.color = new Color(1f, 1f, 1f, (float)newVal2);
					})
				));

				// This wait starts only after the one-second fade-out, so the automatic advance
				// comes five seconds after PlayStep2 begins.
				Invoke("PlayStep4", 4f);
				
				// A tap clears the handlers and cancels the timer, so PlayStep4 is not started
				// again by the timer.
				tapDetection_Btn.onTap += () => {
					tapDetection_Btn.CleanEvents();
					CancelInvoke("PlayStep4");
					PlayStep4 ();
				};
			})
		));
	}
	
	public void PlayStep4 ()
	{
		// Clears any tween on the shield before fading it from opaque to clear over 0.8 s.
		iTween.Stop(shield_Sprite.gameObject);
		iTween.ValueTo(shield_Sprite.gameObject, iTween.Hash(
			"from", 1f,
			"to", 0f,
			"time", 0.8f,
			"onupdate", (Action<object>)(newVal => {
				shield_Sprite.color = new Color(1f, 1f, 1f, (float)newVal);
			})
		));
		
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
				// Only flare01 carries the tween, but both flares follow its value while it
				// shrinks from 1.5 to 0.5.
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
			})
		));
		
		// shieldOverlay
		iTween.ValueTo(shieldOverlay_Sprite.gameObject, iTween.Hash(
			"from", shieldOverlay_Sprite.color.a,
			"to", 1f,
			"time", 0.5f,
			"onupdate", (Action<object>)(newVal => {
				// The rise starts from the overlay alpha at the moment PlayStep4 ran, wherever the
				// pulse left it, so it climbs to full over 0.5 s without a jump.
				shieldOverlay_Sprite.color = new Color(1f, 1f, 1f, (float)newVal);
			}),
			"oncomplete", (Action<object>)(newVal => {
				// The end sound marks the peak; the 0.3 s fade that follows then takes everything
				// out.
				AudioController.sfx.Play (TOS.SfxId.BASE_ANIMATION_END);

				iTween.ValueTo(shieldOverlay_Sprite.gameObject, iTween.Hash(
					"from", 1f,
					"to", 0f,
					"time", 0.3f,
					"onupdate", (Action<object>)(newVal2 => {
						// One white colour with falling alpha, so the flares, overlay, label
						// sprite and background all reach zero together.
						Color newColor = new Color(1f, 1f, 1f, (float)newVal2);
						
						flare01_Sprite.color = newColor;
						flare02_Sprite.color = newColor;
						shieldOverlay_Sprite.color = newColor;
						skillLvUp_Sprite.color = newColor;
						background_GO.renderer.material.color = newColor;
					}),
					"oncomplete", (Action<object>)(newVal2 => {
												if(onComplete != null) {
							onComplete();
						}
						
						// Destroyed only after the callback has run.
						Destroy(gameObject);
					})
				));
			})
		));
	}
}
