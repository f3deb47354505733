// Stand-in for UnityEngine's Vector4: a 4D vector, convertible to and from Vector3 and Color.
using System;
using System.Globalization;

namespace UnityEngine;

public struct Vector4
{
	public float x, y, z, w;

	public Vector4(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
	public Vector4(float x, float y, float z) : this(x, y, z, 0f) { }

	public static Vector4 zero => new Vector4(0f, 0f, 0f, 0f);
	public static Vector4 one => new Vector4(1f, 1f, 1f, 1f);
	public float sqrMagnitude => x * x + y * y + z * z + w * w;
	public float magnitude => MathF.Sqrt(sqrMagnitude);

	public static Vector4 operator +(Vector4 a, Vector4 b) => new Vector4(a.x + b.x, a.y + b.y, a.z + b.z, a.w + b.w);
	public static Vector4 operator -(Vector4 a, Vector4 b) => new Vector4(a.x - b.x, a.y - b.y, a.z - b.z, a.w - b.w);
	public static Vector4 operator *(Vector4 a, float d) => new Vector4(a.x * d, a.y * d, a.z * d, a.w * d);
	public static Vector4 operator /(Vector4 a, float d) => new Vector4(a.x / d, a.y / d, a.z / d, a.w / d);
	public static bool operator ==(Vector4 a, Vector4 b) => (a - b).sqrMagnitude < 9.99999944E-11f;
	public static bool operator !=(Vector4 a, Vector4 b) => !(a == b);
	public override bool Equals(object o) => o is Vector4 v && x.Equals(v.x) && y.Equals(v.y) && z.Equals(v.z) && w.Equals(v.w);
	/// <summary>
	/// HashCode.Combine is seeded per process, so hashes here differ between runs and from Unity's.
	/// </summary>
	public override int GetHashCode() => HashCode.Combine(x, y, z, w);

	public static implicit operator Vector4(Vector3 v) => new Vector4(v.x, v.y, v.z, 0f);
	public static implicit operator Vector3(Vector4 v) => new Vector3(v.x, v.y, v.z);

	public override string ToString()
	{
		CultureInfo c = CultureInfo.InvariantCulture;
		return "(" + x.ToString("F1", c) + ", " + y.ToString("F1", c) + ", " + z.ToString("F1", c) + ", " + w.ToString("F1", c) + ")";
	}
}
