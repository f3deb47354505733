// Seeded random numbers in separate streams (the last argument picks one), so that a restored
// gameplay, seeded again with RestoreGameplay.randomSeed, draws the same numbers as before.
public class RandLib
{
	/// <summary>
	/// Each stream is its own System.Random, so draws from one stream never shift the numbers of
	/// another.
	/// </summary>
	const int streamCount = 5;
	static System.Random[] streams;

	static RandLib()
	{
		SetSeedForAll(0);
	}

	public static void SetSeedForAll(int seed)
	{
		streams = new System.Random[streamCount];
		for (int i = 0; i < streamCount; i++)
		{
			// The seeds are seed to seed + 4. For a seed near int.MaxValue the sum wraps in
			// unchecked arithmetic.
			streams[i] = new System.Random(seed + i);
		}
	}

	// min inclusive, max exclusive, as UnityEngine.Random.Range for ints.
	public static int Range(int min, int max, int stream)
	{
		return streams[stream].Next(min, max);
	}

	public static float Range(float min, float max, int stream)
	{
		return min + (float)streams[stream].NextDouble() * (max - min);
	}

	public static bool Bool(int stream)
	{
		return streams[stream].Next(2) == 0;
	}

	// Two different numbers from [min, max) (the same one twice when the range holds only one).
	public static int[] Rand2Num(int min, int max, int stream)
	{
		int range = max - min;
		int first = Range(min, max, stream);
		// For min 0, max 5 and first 2: Next(4) gives 0..3, so second is 3, 4, 0 or 1, never 2.
		// When range is 1, Next(0) is 0 and second equals first.
		int second = min + (first - min + 1 + streams[stream].Next(range - 1)) % range;
		return new int[] { first, second };
	}

	// count different items picked from the first poolSize items of pool.
	public static int[] Rand(int[] pool, int poolSize, int count, int stream)
	{
		int[] items = new int[poolSize];
		System.Array.Copy(pool, items, poolSize);
		for (int i = 0; i < count; i++)
		{
			// This is a partial Fisher-Yates shuffle, so count must not exceed poolSize.
			int j = streams[stream].Next(i, poolSize);
			int t = items[i];
			items[i] = items[j];
			items[j] = t;
		}
		int[] result = new int[count];
		System.Array.Copy(items, result, count);
		return result;
	}
}
