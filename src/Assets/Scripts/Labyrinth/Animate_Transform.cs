using UnityEngine;

// Moves its object through a list of world positions, there and back period after period, until timeUntilEnd
// (or, when that is -1, until it is ended).
public class Animate_Transform : AnimateEffect {
	public Vector3[] positions;
	public float period;
	public CurveMode curveMode;
	
	public Animate_Transform Init(Vector3[] positions, float period, CurveMode curveMode, float timeUntilEnd, AniEndAction aniEndAction, VoidDelegateT functionCalledWhenFinish = null) {
		this.positions = positions;
		this.period = period;
		this.curveMode = curveMode;
		Begin(timeUntilEnd, aniEndAction, functionCalledWhenFinish);
		return this;
	}
	
	void Update() {
		bool ending = Tick();
		float f;
		int i = LoopIndex(timePassed, period, curveMode, positions.Length, out f);
		transform.position = Vector3.Lerp(positions[i], positions[i + 1], f);
		if (ending) {
			endBehaviour();
		}
	}
}
