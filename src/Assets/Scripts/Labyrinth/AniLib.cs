using UnityEngine;

// Starts the plain animations (Ani) of transforms; each returns the running Ani, whose end is given by CreateEnd.
public class AniLib {
	
	// Pieces of a square grid (row by row, as cut) fly out from its middle at steady velocities, each going
	// distance piece-widths for each cell it lies from the middle over the time. The caller runs UpdatePosition.
	public static AnimateOnce_ConstVelocitys Animate2DExplodeInit(Transform[] pieces, float distance, float time) {
		int side = Mathf.RoundToInt(Mathf.Sqrt(pieces.Length));
		float middle = (side - 1) / 2f;
		float speed = distance * pieces[0].renderer.bounds.size.x / time;
		Vector3[] velocity = new Vector3[pieces.Length];
		for (int i = 0; i < pieces.Length; i ++) {
			velocity[i] = new Vector3(i % side - middle + Random.value - 0.5f, middle - i / side + Random.value - 0.5f, 0) * speed;
		}
		return new AnimateOnce_ConstVelocitys(pieces, velocity);
	}
	
	// Colour from where it is to an aim in a time, starting at a velocity (colour a second) under a steady acceleration.
	public static Ani ColorOnce_Acceleration(Transform t, Color aimColor, float time, Color initVelocity) {
		Color c0 = AnimateEffect.GetColor(t);
		Color a = (aimColor - c0 - initVelocity * time) * (2 / (time * time));
		return new Ani(s => {
			s = Mathf.Min(s, time);
			AnimateEffect.SetColor(t, c0 + initVelocity * s + a * (s * s / 2));
		}, t);
	}
	
	// Alpha changing at a steady velocity (alpha a second), kept within 0..1.
	public static Ani ColorOnce_ConstVelocity(Transform t, float alphaVelocity) {
		float a0 = AnimateEffect.GetColor(t).a;
		return new Ani(s => AnimateEffect.SetAlpha(t, Mathf.Clamp01(a0 + alphaVelocity * s)), t);
	}
	
	// The alphas of several transforms, each evenly from where it is to an aim over a time.
	public static Ani ColorOnce_ConstVelocity(Transform[] ts, float aimAlpha, float time) {
		float[] a0 = new float[ts.Length];
		for (int i = 0; i < ts.Length; i ++) {
			a0[i] = AnimateEffect.GetColor(ts[i]).a;
		}
		return new Ani(s => {
			for (int i = 0; i < ts.Length; i ++) {
				AnimateEffect.SetAlpha(ts[i], Mathf.Lerp(a0[i], aimAlpha, s / time));
			}
		}, ts);
	}
	
	// World position from where it is to an aim in a time, leaving at a velocity under a steady acceleration (a hop).
	public static Ani PositionOnce_Accelerate(Transform t, Vector3 aimPos, float time, Vector3 initVelocity) {
		Vector3 p0 = t.position;
		Vector3 a = (aimPos - p0 - initVelocity * time) * (2 / (time * time));
		return new Ani(s => {
			s = Mathf.Min(s, time);
			t.position = p0 + initVelocity * s + a * (s * s / 2);
		}, t);
	}
	
	// World position along one curve for each axis (keyframe times in seconds from the start).
	public static Ani Position_AniCurve(Transform t, Keyframe[] x, Keyframe[] y, Keyframe[] z) {
		return new Ani(s => t.position = new Vector3(Evaluate(x, s), Evaluate(y, s), Evaluate(z, s)), t);
	}
	
	// Turning at a steady angular velocity (Euler degrees a second).
	public static Ani RotateOnce_ConstVelocity(Transform t, Vector3 angularVelocity) {
		Quaternion r0 = t.localRotation;
		return new Ani(s => t.localRotation = r0 * Quaternion.Euler(angularVelocity * s), t);
	}
	
	// Local x and y scale along a curve each.
	public static Ani ScaleXY_AniCurve(Transform t, Keyframe[] x, Keyframe[] y) {
		return new Ani(s => t.localScale = new Vector3(Evaluate(x, s), Evaluate(y, s), t.localScale.z), t);
	}
	
	// An end call that puts the scale back to one.
	public static void OneScale(Transform t) {
		t.localScale = Vector3.one;
	}
	
	// A curve through keyframes: cubic Hermite between two keys with their out and in tangents, flat outside the keys.
	private static float Evaluate(Keyframe[] keys, float time) {
		if (time <= keys[0].time) {
			return keys[0].value;
		}
		for (int i = 1; i < keys.Length; i ++) {
			if (time > keys[i].time) {
				continue;
			}
			Keyframe k0 = keys[i - 1], k1 = keys[i];
			float dt = k1.time - k0.time, u = (time - k0.time) / dt, u2 = u * u, u3 = u2 * u;
			return (2 * u3 - 3 * u2 + 1) * k0.value + (u3 - 2 * u2 + u) * dt * k0.outTangent
				+ (3 * u2 - 2 * u3) * k1.value + (u3 - u2) * dt * k1.inTangent;
		}
		return keys[keys.Length - 1].value;
	}
}
