using UnityEngine;

// Springs a transform's scale from nothing up to an aimed scale: it swings round the aim at a frequency (radians a
// second) while the swing dies away at a damping rate, and stands at the aim after the given time.
public class AnimateScaleOnce_Spring : Ani
{
	public Ani Init(Transform t, float frequency, float damping, float aimScale, float time, AniEndAction aniEndAction, VoidDelegateT functionCalledWhenFinish)
	{
		Play(s => {
			float k = s >= time ? aimScale : aimScale * (1 - (float)System.Math.Exp(-damping * s) * Mathf.Cos(frequency * s));
			t.localScale = new Vector3(k, k, k);
		}, t);
		CreateEnd(time, aniEndAction, functionCalledWhenFinish);
		return this;
	}
}
