/*
 * Integer tile coordinates with component-wise addition; dividing by a float returns a fractional
 * Vector3, not an Int3.
 */
using UnityEngine;

// A tile position of the dungeon map.
public struct Int3
{
	public int x;

	public int y;

	public int z;

	public Int3(int x, int y, int z)
	{
		this.x = x;
		this.y = y;
		this.z = z;
	}

	public static Int3 operator +(Int3 a, Int3 b)
	{
		return new Int3(a.x + b.x, a.y + b.y, a.z + b.z);
	}

	public static Vector3 operator /(Int3 a, float d)
	{
		return new Vector3(a.x / d, a.y / d, a.z / d);
	}
}
