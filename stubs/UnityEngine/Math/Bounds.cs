// Stand-in for UnityEngine's Bounds, Ray and Plane: an axis-aligned box, a half-line and an infinite plane.

namespace UnityEngine;

public struct Bounds
{
	public Vector3 center, extents;

	public Bounds(Vector3 center, Vector3 size) { this.center = center; extents = size * 0.5f; }

	public Vector3 size { get => extents * 2f; set => extents = value * 0.5f; }
	public Vector3 min => center - extents;
	public Vector3 max => center + extents;

	public override string ToString() => "Center: " + center + ", Extents: " + extents;
}

public struct Ray
{
	Vector3 dir;
	public Vector3 origin;

	public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; dir = direction.normalized; }

	public Vector3 direction => dir;
	public override string ToString() => "Origin: " + origin + ", Dir: " + dir;
}

public struct Plane
{
	public Vector3 normal;
	public float distance;
}
