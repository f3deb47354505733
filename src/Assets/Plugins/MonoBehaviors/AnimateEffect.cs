using UnityEngine;
using System.Collections;

// Base of the animation components: their clock, how an animation ends (aniEndAction, then functionCalledWhenFinish),
// the curves of CurveMode and the colour of the animated object.
public class AnimateEffect : MonoBehaviour {
	public AniEndAction aniEndAction = AniEndAction.doNothing;
	public VoidDelegateT functionCalledWhenFinish;
	public tk2dTextMesh tmpTKText;
	
	protected float timePassed;
	/// <summary>
	/// 0 or less means the animation has no end.
	/// </summary>
	protected float timeUntilEnd = -1;
	
	public IEnumerator endBehavior(float time)
	{
		yield return new WaitForSeconds(time);
		endBehaviour();
	}
	
	public void endBehaviour()
	{
		// The script actions only stop this component. All other values go to EndObject, and the
		// callback follows in every case.
		if(aniEndAction == AniEndAction.destroyScript)
			Destroy(this);
		else if(aniEndAction == AniEndAction.disableScript)
			enabled = false;
		else
			EndObject(aniEndAction, transform);
		
		if(functionCalledWhenFinish != null)
		{
			// Destroy takes effect at the end of the frame, so the transform is still valid here
			// after destroyGO.
			functionCalledWhenFinish(transform);
		}
	}
	
	// What an end action does to the animated object itself (the script ones only stop the animation).
	public static void EndObject(AniEndAction aniEndAction, Transform t)
	{
		switch(aniEndAction)
		{
			case AniEndAction.destroyGO: Destroy(t.gameObject); break;
			case AniEndAction.disableGO: t.gameObject.SetActive(false); break;
			case AniEndAction.disableR: t.renderer.enabled = false; break;
		}
	}
	
	// Starts the clock; at timeUntilEnd (if above 0) the animation ends.
	protected void Begin(float timeUntilEnd, AniEndAction aniEndAction, VoidDelegateT functionCalledWhenFinish)
	{
		this.timeUntilEnd = timeUntilEnd;
		this.aniEndAction = aniEndAction;
		this.functionCalledWhenFinish = functionCalledWhenFinish;
		timePassed = 0;
		// Re-enables the component, so a finished or disabled animation runs again.
		enabled = true;
	}
	
	// Moves the clock on; true on the frame it reaches timeUntilEnd, where it then stands.
	protected bool Tick()
	{
		float last = timePassed;
		timePassed += Time.deltaTime;
		// A time within 0.0001 of the end counts as the end. For example, end 1 with 0.98 passed
		// and a step of 0.03 clamps to 1 and returns true. The next frame finds last == 1 and
		// returns false.
		if(timeUntilEnd <= 0 || timePassed < timeUntilEnd - 0.0001f)
			return false;
		timePassed = timeUntilEnd;
		return last < timeUntilEnd;
	}
	
	// Where a looping animation through count values stands at a time: one period runs by the curve from the first value
	// to the last, the next runs back. Returns the value before that place and gives the fraction towards the next one.
	protected static int LoopIndex(float time, float period, CurveMode curveMode, int count, out float fraction)
	{
		float p = time / period;
		int n = Mathf.FloorToInt(p);
		float f = p - n;
		// An exact multiple of the period ends the last period rather than starting the next. With
		// period 1, time 1 gives the last value and time 2 gives the first.
		if(f < 0.0001f && n > 0)
		{
			n--;
			f = 1;
		}
		if(n % 2 == 1)
			f = 1 - f;
		// count must be at least 2. The cap on i keeps the index below count - 1, so the end gives
		// i = count - 2 and a fraction of 1.
		float place = Curve(curveMode, f) * (count - 1);
		int i = Mathf.Min((int)place, count - 2);
		fraction = place - i;
		return i;
	}
	
	// The curves, from 0 to 1 as f goes from 0 to 1 (pulse goes there and back).
	protected static float Curve(CurveMode curveMode, float f)
	{
		switch(curveMode)
		{
			case CurveMode.vertical: return f < 0.5f ? 0 : 1;
			case CurveMode.normalCurve: return (1 - Mathf.Cos(f * Mathf.PI)) / 2;
			case CurveMode.smoothDampY: return 1 - (1 - f) * (1 - f);
			case CurveMode.pulse: return Mathf.Sin(f * Mathf.PI);
		}
		return f;
	}
	
	// The colour of an object: its tk2d text's or sprite's own colour, otherwise its renderer's material colour.
	public static Color GetColor(Transform t)
	{
		tk2dTextMesh text = t.GetComponent<tk2dTextMesh>();
		if(text != null)
			return text.color;
		tk2dBaseSprite sprite = t.GetComponent<tk2dBaseSprite>();
		if(sprite != null)
			return sprite.color;
		// Reading renderer.material gives this renderer its own material instance.
		return t.renderer.material.color;
	}
	
	public static void SetColor(Transform t, Color c)
	{
		tk2dTextMesh text = t.GetComponent<tk2dTextMesh>();
		tk2dBaseSprite sprite = t.GetComponent<tk2dBaseSprite>();
		// A text mesh wins over a sprite. Its colour shows only after Commit.
		if(text != null)
		{
			text.color = c;
			text.Commit();
		}
		else if(sprite != null)
			sprite.color = c;
		else
			t.renderer.material.color = c;
	}
	
	public static void SetAlpha(Transform t, float alpha)
	{
		Color c = GetColor(t);
		c.a = alpha;
		SetColor(t, c);
	}
}
