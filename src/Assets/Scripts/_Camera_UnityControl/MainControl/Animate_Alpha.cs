using UnityEngine;

// Runs the alpha of its object through a list of values, there and back period after period, until timeUntilEnd
// (or, when that is -1, until it is ended).
public class Animate_Alpha : AnimateEffect {
	public float[] alphas;
	public float period;
	public CurveMode curveMode;
	
	public Animate_Alpha init(float[] alphas, float period, CurveMode curveMode, float timeUntilEnd, AniEndAction aniEndAction, VoidDelegateT functionCalledWhenFinish = null) {
		this.alphas = alphas;
		this.period = period;
		this.curveMode = curveMode;
		Begin(timeUntilEnd, aniEndAction, functionCalledWhenFinish);
		return this;
	}
	
	void Update () {
		bool ending = Tick();
		float f;
		int i = LoopIndex(timePassed, period, curveMode, alphas.Length, out f);
		SetAlpha(transform, Mathf.Lerp(alphas[i], alphas[i + 1], f));
		if (ending) {
			endBehaviour();
		}
	}
}
