using UnityEngine;

// A plain animation of one or more transforms (no component), run each frame by UpdateControl: `animate` sets the
// transforms for the time since the start. CreateEnd ends it after a time: the state at that time is set, the end
// action is done to each transform and functionCalledWhenFinish is called once, with the first.
public class Ani {
	public VoidDelegate updateFunction;
	protected Transform[] myT;
	private System.Action<float> animate;
	private float timePassed;
	private float endTime;
	private float endTimePassed;
	private AniEndAction aniEndAction;
	private VoidDelegateT functionCalledWhenFinish;
	private bool ended;
	
	public Ani() {
	}
	
	public Ani(System.Action<float> animate, params Transform[] myT) {
		Play(animate, myT);
	}
	
	protected void Play(System.Action<float> animate, params Transform[] myT) {
		this.animate = animate;
		this.myT = myT;
		updateFunction = Step;
		UpdateControl.myEvent += updateFunction;
	}
	
	private void Step() {
		timePassed += Time.deltaTime;
		animate(timePassed);
	}
	
	public void CreateEnd(float time, AniEndAction aniEndAction, VoidDelegateT functionCalledWhenFinish = null) {
		endTime = time;
		endTimePassed = 0;
		this.aniEndAction = aniEndAction;
		this.functionCalledWhenFinish = functionCalledWhenFinish;
		ended = false;
		UpdateControl.myEvent -= CountDown;
		UpdateControl.myEvent += CountDown;
	}
	
	private void CountDown() {
		endTimePassed += Time.deltaTime;
		if (endTimePassed < endTime - 0.0001f) {
			return;
		}
		if (animate != null) {
			animate(endTime);
		}
		End();
	}
	
	// Stops the animation where it stands; the end action and functionCalledWhenFinish happen once.
	public void End() {
		UpdateControl.myEvent -= CountDown;
		UpdateControl.myEvent -= updateFunction;
		if (ended) {
			return;
		}
		ended = true;
		for (int i = 0; i < myT.Length; i ++) {
			AnimateEffect.EndObject(aniEndAction, myT[i]);
		}
		if (functionCalledWhenFinish != null) {
			functionCalledWhenFinish(myT[0]);
		}
	}
}
