// Stand-in for UnityEngine's Bounds, Ray and Plane: an axis-aligned box, a half-line and an infinite plane, with ray hits.
using System;

namespace UnityEngine;

public struct Bounds
{
	public Vector3 center, extents;

	public Bounds(Vector3 center, Vector3 size) { this.center = center; extents = size * 0.5f; }

	public Vector3 size { get => extents * 2f; set => extents = value * 0.5f; }
	public Vector3 min { get => center - extents; set => SetMinMax(value, max); }
	public Vector3 max { get => center + extents; set => SetMinMax(min, value); }

	public void SetMinMax(Vector3 min, Vector3 max) { extents = (max - min) * 0.5f; center = min + extents; }
	public void Encapsulate(Vector3 p) => SetMinMax(Vector3.Min(min, p), Vector3.Max(max, p));
	public void Encapsulate(Bounds b) { Encapsulate(b.min); Encapsulate(b.max); }

	public bool Contains(Vector3 p)
	{
		Vector3 lo = min, hi = max;
		return p.x >= lo.x && p.x <= hi.x && p.y >= lo.y && p.y <= hi.y && p.z >= lo.z && p.z <= hi.z;
	}

	public bool IntersectRay(Ray ray) => IntersectRay(ray, out _);
	public bool IntersectRay(Ray ray, out float distance)
	{
		float near = float.NegativeInfinity, far = float.PositiveInfinity;
		Vector3 lo = min, hi = max;
		for (int i = 0; i < 3; i++)
		{
			float o = ray.origin[i], d = ray.direction[i];
			if (MathF.Abs(d) < 1e-12f)
			{
				if (o < lo[i] || o > hi[i]) { distance = 0f; return false; }
				continue;
			}
			float t1 = (lo[i] - o) / d, t2 = (hi[i] - o) / d;
			if (t1 > t2) (t1, t2) = (t2, t1);
			near = MathF.Max(near, t1); far = MathF.Min(far, t2);
		}
		if (near > far || far < 0f) { distance = 0f; return false; }
		distance = MathF.Max(near, 0f);
		return true;
	}

	public override string ToString() => "Center: " + center + ", Extents: " + extents;
}

public struct Ray
{
	Vector3 dir;
	public Vector3 origin;

	public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; dir = direction.normalized; }

	public Vector3 direction { get => dir; set => dir = value.normalized; }
	public Vector3 GetPoint(float distance) => origin + dir * distance;
	public override string ToString() => "Origin: " + origin + ", Dir: " + dir;
}

public struct Plane
{
	public Vector3 normal;
	public float distance;

	public Plane(Vector3 inNormal, float d) { normal = inNormal.normalized; distance = d; }
	public Plane(Vector3 inNormal, Vector3 inPoint) { normal = inNormal.normalized; distance = -Vector3.Dot(normal, inPoint); }

	public float GetDistanceToPoint(Vector3 p) => Vector3.Dot(normal, p) + distance;
	public bool GetSide(Vector3 p) => GetDistanceToPoint(p) > 0f;

	public bool Raycast(Ray ray, out float enter)
	{
		float d = Vector3.Dot(ray.direction, normal);
		if (MathF.Abs(d) < 1e-12f) { enter = 0f; return false; }
		enter = -(Vector3.Dot(ray.origin, normal) + distance) / d;
		return enter > 0f;
	}
}
