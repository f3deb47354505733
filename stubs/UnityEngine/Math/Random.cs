// Stand-in for UnityEngine's Random: deterministic numbers from a System.Random that setting `seed` starts afresh.
namespace UnityEngine;

public static class Random
{
	static int s;
	static System.Random rng = new System.Random(0);

	public static int seed { get => s; set { s = value; rng = new System.Random(value); } }

	// In [0, 1], both ends included, as in Unity.
	public static float value => rng.Next(16777217) / 16777216f;

	public static float Range(float min, float max) => min + (max - min) * value;

	// min included, max excluded; if max < min the result lies in (max, min].
	public static int Range(int min, int max) =>
		max > min ? min + rng.Next(max - min) : max == min ? min : min - rng.Next(min - max);

	public static Vector3 insideUnitSphere
	{
		get
		{
			while (true)
			{
				Vector3 v = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f));
				if (v.sqrMagnitude <= 1f) return v;
			}
		}
	}
}
