// Stand-in for the iTween tweening library: each call adds an iTween component that animates its GameObject frame by frame.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class iTween : MonoBehaviour
{
	public enum EaseType { linear, easeInQuad, easeInOutQuad, easeInCubic, easeOutCubic, easeInSine, easeOutSine, easeInExpo, easeOutExpo, easeOutCirc, easeOutBack, easeInOutBack, easeInBounce, easeOutBounce, easeInOutBounce, easeInOutElastic }
	public enum LoopType { none, loop, pingPong }

	enum Kind { Move, Scale, Rotate, RotateBy, Color, Value }

	const float Eps = 1e-4f;

	Kind kind;
	bool from, local, started, stopped, backward;
	Hashtable args;
	float time, delay, waited, run;
	EaseType ease;
	LoopType loop;
	Vector3 v0, v1;
	object a, b;
	readonly List<Action<Color>> setters = new List<Action<Color>>();
	readonly List<Color> c0 = new List<Color>(), c1 = new List<Color>();

	public static Hashtable Hash(params object[] pairs)
	{
		Hashtable h = new Hashtable();
		for (int i = 0; i + 1 < pairs.Length; i += 2)
			h[pairs[i]] = pairs[i + 1];
		return h;
	}

	public static void MoveTo(GameObject target, Hashtable args) { Launch(target, args, Kind.Move, false); }
	public static void MoveFrom(GameObject target, Hashtable args) { Launch(target, args, Kind.Move, true); }
	public static void ScaleTo(GameObject target, Hashtable args) { Launch(target, args, Kind.Scale, false); }
	public static void ScaleTo(GameObject target, Vector3 scale, float time) { ScaleTo(target, Hash("scale", scale, "time", time)); }
	public static void ScaleFrom(GameObject target, Hashtable args) { Launch(target, args, Kind.Scale, true); }
	public static void RotateTo(GameObject target, Hashtable args) { Launch(target, args, Kind.Rotate, false); }
	public static void RotateBy(GameObject target, Hashtable args) { Launch(target, args, Kind.RotateBy, false); }
	public static void ColorTo(GameObject target, Hashtable args) { Launch(target, args, Kind.Color, false); }
	public static void FadeTo(GameObject target, Hashtable args) { Launch(target, args, Kind.Color, false); }
	public static void FadeTo(GameObject target, float alpha, float time) { FadeTo(target, Hash("alpha", alpha, "time", time)); }
	public static void ValueTo(GameObject target, Hashtable args) { Launch(target, args, Kind.Value, false); }

	public static void Stop(GameObject target)
	{
		foreach (iTween t in target.GetComponents<iTween>())
			t.Halt();
	}

	static void Launch(GameObject target, Hashtable args, Kind kind, bool from)
	{
		Hashtable clean = new Hashtable();
		foreach (DictionaryEntry e in args)
			clean[e.Key.ToString().ToLowerInvariant()] = e.Value;
		iTween t = target.AddComponent<iTween>();
		t.kind = kind;
		t.from = from;
		t.args = clean;
		// A "speed" key is ignored here, so the tween still runs for "time" or 1 s, whereas iTween
		// derives the duration from the speed.
		t.time = clean.Contains("time") ? Convert.ToSingle(clean["time"]) : 1f;
		t.delay = clean.Contains("delay") ? Convert.ToSingle(clean["delay"]) : 0f;
		t.local = clean.Contains("islocal") && (bool)clean["islocal"];
		t.ease = clean.Contains("easetype") ? Parse<EaseType>(clean["easetype"]) : EaseType.easeOutExpo;
		t.loop = clean.Contains("looptype") ? Parse<LoopType>(clean["looptype"]) : LoopType.none;
	}

	static T Parse<T>(object v)
	{
		// Ease names outside this shorter enum, such as spring or punch, are accepted by iTween
		// but make Enum.Parse throw here.
		return v is T ? (T)v : (T)Enum.Parse(typeof(T), v.ToString(), true);
	}

	void Halt()
	{
		stopped = true;
		enabled = false;
		Destroy(this);
	}

	void Update()
	{
		if (args == null)
			Halt(); // a copy made by Instantiate: its arguments were not copied, so it stops, as a tween has no saved state
		if (stopped)
			return;
		if (!started)
		{
			// Time.deltaTime is always scaled here; an "ignoretimescale" key is ignored, unlike
			// iTween, which then advances by real time.
			waited += Time.deltaTime;
			if (waited + Eps < delay)
				return;
			Begin();
			if (stopped)
				return;
			run = waited - delay < Eps ? 0f : waited - delay;
		}
		else
			run += Time.deltaTime;
		bool done = run + Eps >= time;
		float p = done ? 1f : run / time;
		object value = Apply(Ease(ease, backward ? 1f - p : p));
		Call("onupdate", kind == Kind.Value ? value : args["onupdateparams"]);
		if (!done || stopped)
			return;
		if (loop == LoopType.none)
			Halt();
		else
		{
			run = 0f;
			if (loop == LoopType.pingPong)
				backward = !backward;
		}
		Call("oncomplete", args["oncompleteparams"]);
	}

	void Begin()
	{
		started = true;
		foreach (iTween t in GetComponents<iTween>())
			if (t != this && t.started && !t.stopped && t.kind == kind && kind != Kind.Value)
				t.Halt();
		Call("onstart", args["onstartparams"]);
		Transform tr = transform;
		switch (kind)
		{
			case Kind.Move:
				v0 = local ? tr.localPosition : tr.position;
				// A Transform given as "position" (or as "rotation" below) throws on this cast
				// here, while iTween accepts a Transform and uses its position or rotation.
				v1 = args.Contains("position") ? (Vector3)args["position"] : Axes(v0);
				break;
			case Kind.Scale:
				v0 = tr.localScale;
				v1 = args.Contains("scale") ? (Vector3)args["scale"] : Axes(v0);
				break;
			case Kind.Rotate:
				v0 = local ? tr.localEulerAngles : tr.eulerAngles;
				Vector3 to = args.Contains("rotation") ? (Vector3)args["rotation"] : Axes(v0);
				v1 = new Vector3(v0.x + Turn(v0.x, to.x), v0.y + Turn(v0.y, to.y), v0.z + Turn(v0.z, to.z));
				break;
			case Kind.RotateBy:
				v0 = tr.localEulerAngles;
				Vector3 by = args.Contains("amount") ? (Vector3)args["amount"] : Axes(new Vector3(0f, 0f, 0f));
				v1 = new Vector3(v0.x + by.x * 360f, v0.y + by.y * 360f, v0.z + by.z * 360f);
				break;
			case Kind.Color:
				bool children = !args.Contains("includechildren") || (bool)args["includechildren"];
				CollectColors(tr, children);
				break;
			case Kind.Value:
				a = args["from"];
				b = args["to"];
				break;
		}
		if (from)
		{
			Vector3 swap = v0;
			v0 = v1;
			v1 = swap;
		}
	}

	Vector3 Axes(Vector3 v)
	{
		return new Vector3(Axis("x", v.x), Axis("y", v.y), Axis("z", v.z));
	}

	// The shortest signed turn from one angle to another, in degrees.
	static float Turn(float from, float to)
	{
		float d = (to - from) % 360f;
		if (d > 180f)
			d -= 360f;
		if (d < -180f)
			d += 360f;
		return d;
	}

	float Axis(string key, float current)
	{
		return args.Contains(key) ? Convert.ToSingle(args[key]) : current;
	}

	void CollectColors(Transform tr, bool children)
	{
		tk2dBaseSprite sprite = tr.GetComponent<tk2dBaseSprite>();
		tk2dTextMesh text = tr.GetComponent<tk2dTextMesh>();
		Renderer r = tr.GetComponent<Renderer>();
		if (sprite != null)
			AddColor(sprite.color, c => sprite.color = c);
		else if (text != null)
			AddColor(text.color, c => text.color = c);
		else if (r != null && r.material != null)
			AddColor(r.material.color, c => r.material.color = c);
		if (children)
			for (int i = 0; i < tr.childCount; i++)
				CollectColors(tr.GetChild(i), true);
	}

	void AddColor(Color current, Action<Color> set)
	{
		Color to = args.Contains("color") ? (Color)args["color"] : current;
		to = new Color(Axis("r", to.r), Axis("g", to.g), Axis("b", to.b), Axis("a", Axis("alpha", Axis("amount", to.a))));
		setters.Add(set);
		c0.Add(current);
		c1.Add(to);
	}

	object Apply(float e)
	{
		Transform tr = transform;
		Vector3 v = Vector3.LerpUnclamped(v0, v1, e);
		switch (kind)
		{
			case Kind.Move:
				if (local)
					tr.localPosition = v;
				else
					tr.position = v;
				break;
			case Kind.Scale:
				tr.localScale = v;
				break;
			case Kind.Rotate:
				if (local)
					tr.localEulerAngles = v;
				else
					tr.eulerAngles = v;
				break;
			case Kind.RotateBy:
				tr.localEulerAngles = v;
				break;
			case Kind.Color:
				for (int i = 0; i < setters.Count; i++)
					setters[i](Mix(c0[i], c1[i], e));
				break;
			case Kind.Value:
				if (b is Color)
					return Mix((Color)a, (Color)b, e);
				if (b is Vector3)
					return Vector3.LerpUnclamped((Vector3)a, (Vector3)b, e);
				if (b is Vector2)
					return (Vector2)a + ((Vector2)b - (Vector2)a) * e;
				return Mathf.LerpUnclamped(Convert.ToSingle(a), Convert.ToSingle(b), e);
		}
		return null;
	}

	static Color Mix(Color p, Color q, float e)
	{
		return p + (q - p) * e;
	}

	void Call(string key, object value)
	{
		object callback = args[key];
		if (callback == null)
			return;
		Action<object> action = callback as Action<object>;
		if (action != null)
		{
			action(value);
			return;
		}
		GameObject target = args[key + "target"] as GameObject ?? gameObject;
		if (value == null)
			target.SendMessage(callback.ToString(), SendMessageOptions.DontRequireReceiver);
		else
			target.SendMessage(callback.ToString(), value, SendMessageOptions.DontRequireReceiver);
	}

	static float Ease(EaseType type, float t)
	{
		const float back = 1.70158f, backInOut = back * 1.525f;
		switch (type)
		{
			case EaseType.easeInQuad: return t * t;
			case EaseType.easeInOutQuad: return t < 0.5f ? 2f * t * t : 1f - (2f - 2f * t) * (2f - 2f * t) / 2f;
			case EaseType.easeInCubic: return t * t * t;
			case EaseType.easeOutCubic: return 1f - (1f - t) * (1f - t) * (1f - t);
			case EaseType.easeInSine: return 1f - (float)Math.Cos(t * Math.PI / 2);
			case EaseType.easeOutSine: return (float)Math.Sin(t * Math.PI / 2);
			case EaseType.easeInExpo: return t <= 0f ? 0f : (float)Math.Pow(2, 10 * t - 10);
			case EaseType.easeOutExpo: return t >= 1f ? 1f : 1f - (float)Math.Pow(2, -10 * t);
			case EaseType.easeOutCirc: return (float)Math.Sqrt(1f - (t - 1f) * (t - 1f));
			case EaseType.easeOutBack: return 1f + (back + 1f) * (t - 1f) * (t - 1f) * (t - 1f) + back * (t - 1f) * (t - 1f);
			case EaseType.easeInOutBack:
				float u = 2f * t;
				return t < 0.5f
					? u * u * ((backInOut + 1f) * u - backInOut) / 2f
					: ((u - 2f) * (u - 2f) * ((backInOut + 1f) * (u - 2f) + backInOut) + 2f) / 2f;
			case EaseType.easeInBounce: return 1f - Bounce(1f - t);
			case EaseType.easeOutBounce: return Bounce(t);
			case EaseType.easeInOutBounce: return t < 0.5f ? (1f - Bounce(1f - 2f * t)) / 2f : (1f + Bounce(2f * t - 1f)) / 2f;
			case EaseType.easeInOutElastic:
				if (t <= 0f || t >= 1f)
					return t <= 0f ? 0f : 1f;
				double wave = Math.Sin((20 * t - 11.125) * (2 * Math.PI / 4.5));
				return t < 0.5f ? (float)(-Math.Pow(2, 20 * t - 10) * wave / 2) : (float)(Math.Pow(2, -20 * t + 10) * wave / 2 + 1);
			default: return t;
		}
	}

	static float Bounce(float t)
	{
		const float n = 7.5625f, d = 2.75f;
		if (t < 1f / d)
			return n * t * t;
		if (t < 2f / d)
			return n * (t -= 1.5f / d) * t + 0.75f;
		if (t < 2.5f / d)
			return n * (t -= 2.25f / d) * t + 0.9375f;
		return n * (t -= 2.625f / d) * t + 0.984375f;
	}
}
