using UnityEngine;

// Runs the colour of its renderer's shared material (so of every object drawn with it) through a list of colours,
// there and back period after period, until timeUntilEnd (or, when that is -1, until it is ended).
public class Animate_ColorMat : AnimateEffect {
	public Color[] colors;
	public float period;
	public CurveMode curveMode;
	private Material mat;
	
	public Animate_ColorMat init(Color[] colors, float period, CurveMode curveMode, float timeUntilEnd, AniEndAction aniEndAction, VoidDelegateT functionCalledWhenFinish = null) {
		this.colors = colors;
		this.period = period;
		this.curveMode = curveMode;
		mat = renderer.sharedMaterial;
		Begin(timeUntilEnd, aniEndAction, functionCalledWhenFinish);
		return this;
	}
	
	void Update() {
		bool ending = Tick();
		float f;
		int i = LoopIndex(timePassed, period, curveMode, colors.Length, out f);
		mat.color = Color.Lerp(colors[i], colors[i + 1], f);
		if (ending) {
			endBehaviour();
		}
	}
}
