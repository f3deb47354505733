using UnityEngine;

// Runs the colour of its object through a list of colours, there and back period after period, until timeUntilEnd
// (or, when that is -1, until it is ended).
public class Animate_Color : AnimateEffect {
	public Color[] colors;
	public float period;
	public CurveMode curveMode;
	
	void Awake() {
		enabled = false;
	}
	
	public Animate_Color init(Color[] colors, float period, CurveMode curveMode, float timeUntilEnd, AniEndAction aniEndAction, VoidDelegateT functionCalledWhenFinish = null) {
		this.colors = colors;
		this.curveMode = curveMode;
		reInit(period, timeUntilEnd, aniEndAction, functionCalledWhenFinish);
		return this;
	}
	
	public void reInit(float period, float timeUntilEnd, AniEndAction aniEndAction, VoidDelegateT functionCalledWhenFinish) {
		this.period = period;
		Begin(timeUntilEnd, aniEndAction, functionCalledWhenFinish);
	}
	
	// Puts the first colour back and ends.
	public void end() {
		SetColor(transform, colors[0]);
		endBehaviour();
	}
	
	void Update() {
		bool ending = Tick();
		float f;
		int i = LoopIndex(timePassed, period, curveMode, colors.Length, out f);
		SetColor(transform, Color.Lerp(colors[i], colors[i + 1], f));
		if (ending) {
			endBehaviour();
		}
	}
}
