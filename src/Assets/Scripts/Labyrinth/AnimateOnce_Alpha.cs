using UnityEngine;

// Takes the alpha of its object evenly from where it is to an aim over a time, then ends; init again to run it again.
public class AnimateOnce_Alpha : AnimateEffect {
	private float startAlpha;
	private float aimAlpha;
	
	public AnimateOnce_Alpha init(float aimAlpha, float time, AniEndAction aniEndAction, VoidDelegateT functionCalledWhenFinish = null) {
		this.aimAlpha = aimAlpha;
		startAlpha = GetColor(transform).a;
		Begin(time, aniEndAction, functionCalledWhenFinish);
		return this;
	}
	
	void Update() {
		bool ending = Tick();
		SetAlpha(transform, Mathf.Lerp(startAlpha, aimAlpha, timePassed / timeUntilEnd));
		if (ending) {
			endBehaviour();
		}
	}
}
