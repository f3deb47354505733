/*
 * Fades sprites in and out one at a time, tracking the shown one in currentDisplay. FadeIn on an
 * empty slot raises material alpha from 0 to 1 over 0.5 s. Otherwise it first fades the current
 * sprite out, runs fadeOutOnComplete, and then calls FadeIn again, which now finds the slot empty.
 */
using UnityEngine;

public static class TextureDisplay
{
	public static tk2dSprite currentDisplay = null;

	public static void FadeIn(tk2dSprite sprite, System.Action onComplete = null, System.Action fadeOutOnComplete = null) {
		if(currentDisplay == null) {
			currentDisplay = sprite;
			iTween.ValueTo (currentDisplay.gameObject, iTween.Hash ("from", 0f, "to", 1f, "time", 0.5f, "onupdate", (System.Action<object>)((object newVal) => {
				float val = (float)newVal;
				sprite.renderer.material.color = new Color(1f, 1f, 1f, val);

			} ), "oncomplete", (System.Action<object>)((object newVal) => {
				if(onComplete != null) {
					onComplete();
				}
			})));
		} else {
			FadeOut(currentDisplay, false, () => {
				if(fadeOutOnComplete != null) {
					fadeOutOnComplete();
				}
				FadeIn(sprite, onComplete);
			});
		}
	}

	/// <summary>
	/// Lowers alpha from 1 to 0 over 0.5 s. On completion it clears currentDisplay before running
	/// onComplete, which is what lets the chained FadeIn start.
	/// </summary>
	public static void FadeOut(tk2dSprite sprite, bool autoDestroy, System.Action onComplete = null) {
		iTween.ValueTo (sprite.gameObject, iTween.Hash ("from", 1f, "to", 0f, "time", 0.5f, "onupdate", (System.Action<object>)((object newVal) => {
			float val = (float)newVal;
			sprite.renderer.material.color = new Color(1f, 1f, 1f, val);
		}), "oncomplete", (System.Action<object>)((object newVal) => {
			if(autoDestroy) {
				GameObject.Destroy(currentDisplay.gameObject);
			}
			currentDisplay = null;
			if(onComplete != null) {
				onComplete();
			}
		} )));
	}
}
