// Stand-in for UnityEngine's Quaternion: rotations with Unity's Euler order (Z, then X, then Y) and conversions back.
using System;
using System.Globalization;

namespace UnityEngine;

public struct Quaternion
{
	public float x, y, z, w;

	public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }

	public static Quaternion identity => new Quaternion(0f, 0f, 0f, 1f);

	public static Quaternion AngleAxis(float angle, Vector3 axis)
	{
		Vector3 n = axis.normalized;
		float h = angle * Mathf.Deg2Rad * 0.5f, s = MathF.Sin(h);
		return new Quaternion(n.x * s, n.y * s, n.z * s, MathF.Cos(h));
	}

	public static Quaternion Euler(float x, float y, float z) =>
		AngleAxis(y, Vector3.up) * AngleAxis(x, Vector3.right) * AngleAxis(z, Vector3.forward);
	public static Quaternion Euler(Vector3 e) => Euler(e.x, e.y, e.z);

	public Vector3 eulerAngles
	{
		get
		{
			float m12 = 2f * (y * z - w * x), m02 = 2f * (x * z + w * y), m22 = 1f - 2f * (x * x + y * y);
			float m10 = 2f * (x * y + w * z), m11 = 1f - 2f * (x * x + z * z);
			float m00 = 1f - 2f * (y * y + z * z), m20 = 2f * (x * z - w * y);
			float sx = Mathf.Clamp(-m12, -1f, 1f);
			float ex = MathF.Asin(sx), ey, ez;
			if (MathF.Abs(sx) < 0.9999f) { ey = MathF.Atan2(m02, m22); ez = MathF.Atan2(m10, m11); }
			else { ey = MathF.Atan2(-m20, m00); ez = 0f; }
			return new Vector3(Wrap(ex * Mathf.Rad2Deg), Wrap(ey * Mathf.Rad2Deg), Wrap(ez * Mathf.Rad2Deg));
		}
		set { this = Euler(value); }
	}

	static float Wrap(float a) { a %= 360f; if (a < 0f) a += 360f; return a >= 360f ? 0f : a; }

	public static Quaternion Inverse(Quaternion q)
	{
		float n = Dot(q, q);
		return new Quaternion(-q.x / n, -q.y / n, -q.z / n, q.w / n);
	}

	public static float Dot(Quaternion a, Quaternion b) => a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w;

	public static Quaternion Slerp(Quaternion a, Quaternion b, float t)
	{
		t = Mathf.Clamp01(t);
		float d = Dot(a, b);
		if (d < 0f) { b = new Quaternion(-b.x, -b.y, -b.z, -b.w); d = -d; }
		float ka = 1f - t, kb = t;
		if (d < 0.9995f)
		{
			float th = MathF.Acos(d), s = MathF.Sin(th);
			ka = MathF.Sin((1f - t) * th) / s; kb = MathF.Sin(t * th) / s;
		}
		return Normalized(new Quaternion(a.x * ka + b.x * kb, a.y * ka + b.y * kb, a.z * ka + b.z * kb, a.w * ka + b.w * kb));
	}

	static Quaternion Normalized(Quaternion q)
	{
		float m = MathF.Sqrt(Dot(q, q));
		return m < 1e-12f ? identity : new Quaternion(q.x / m, q.y / m, q.z / m, q.w / m);
	}

	public static Quaternion LookRotation(Vector3 forward) => LookRotation(forward, Vector3.up);
	public static Quaternion LookRotation(Vector3 forward, Vector3 up)
	{
		Vector3 f = forward.normalized;
		// A zero forward vector silently gives identity here; Unity also returns identity but logs
		// that the look rotation viewing vector is zero.
		if (f == Vector3.zero) return identity;
		Vector3 r = Vector3.Cross(up, f).normalized;
		if (r == Vector3.zero) r = Vector3.Cross(MathF.Abs(f.y) < 0.9f ? Vector3.up : Vector3.right, f).normalized;
		Vector3 u = Vector3.Cross(f, r);
		return FromBasis(r, u, f);
	}

	// Rotation whose matrix has the columns r, u, f (each a unit vector).
	internal static Quaternion FromBasis(Vector3 r, Vector3 u, Vector3 f)
	{
		float tr = r.x + u.y + f.z;
		Quaternion q;
		if (tr > 0f)
		{
			float s = MathF.Sqrt(tr + 1f) * 2f;
			q = new Quaternion((u.z - f.y) / s, (f.x - r.z) / s, (r.y - u.x) / s, 0.25f * s);
		}
		else if (r.x > u.y && r.x > f.z)
		{
			float s = MathF.Sqrt(1f + r.x - u.y - f.z) * 2f;
			q = new Quaternion(0.25f * s, (u.x + r.y) / s, (f.x + r.z) / s, (u.z - f.y) / s);
		}
		else if (u.y > f.z)
		{
			float s = MathF.Sqrt(1f + u.y - r.x - f.z) * 2f;
			q = new Quaternion((u.x + r.y) / s, 0.25f * s, (f.y + u.z) / s, (f.x - r.z) / s);
		}
		else
		{
			float s = MathF.Sqrt(1f + f.z - r.x - u.y) * 2f;
			q = new Quaternion((f.x + r.z) / s, (f.y + u.z) / s, 0.25f * s, (r.y - u.x) / s);
		}
		return Normalized(q);
	}

	public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(
		a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
		a.w * b.y + a.y * b.w + a.z * b.x - a.x * b.z,
		a.w * b.z + a.z * b.w + a.x * b.y - a.y * b.x,
		a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);

	public static Vector3 operator *(Quaternion q, Vector3 v)
	{
		Vector3 u = new Vector3(q.x, q.y, q.z);
		Vector3 t = 2f * Vector3.Cross(u, v);
		return v + q.w * t + Vector3.Cross(u, t);
	}

	public static bool operator ==(Quaternion a, Quaternion b) => Dot(a, b) > 0.999999f;
	public static bool operator !=(Quaternion a, Quaternion b) => !(a == b);
	public override bool Equals(object o) => o is Quaternion q && x.Equals(q.x) && y.Equals(q.y) && z.Equals(q.z) && w.Equals(q.w);
	public override int GetHashCode() => HashCode.Combine(x, y, z, w);

	public override string ToString()
	{
		CultureInfo c = CultureInfo.InvariantCulture;
		return "(" + x.ToString("F1", c) + ", " + y.ToString("F1", c) + ", " + z.ToString("F1", c) + ", " + w.ToString("F1", c) + ")";
	}
}
