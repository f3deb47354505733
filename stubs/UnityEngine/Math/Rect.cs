// Stand-in for UnityEngine's Rect: an axis-aligned 2D rectangle (x, y = min corner).
using System;
using System.Globalization;

namespace UnityEngine;

public struct Rect
{
	public float x, y, width, height;

	public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
	public Rect(Rect source) : this(source.x, source.y, source.width, source.height) { }

	public float xMin { get => x; set { width += x - value; x = value; } }
	public float yMin { get => y; set { height += y - value; y = value; } }
	public float xMax { get => x + width; set => width = value - x; }
	public float yMax { get => y + height; set => height = value - y; }
	public Vector2 position { get => new Vector2(x, y); set { x = value.x; y = value.y; } }
	public Vector2 size { get => new Vector2(width, height); set { width = value.x; height = value.y; } }
	public Vector2 center => new Vector2(x + width / 2f, y + height / 2f);

	/// <summary>
	/// Negative width or height is always handled here by comparing against the min and max edges;
	/// Unity's Contains does that only when allowInverse is true, and otherwise such a rectangle
	/// contains nothing.
	/// </summary>
	public bool Contains(Vector2 p) =>
		p.x >= MathF.Min(xMin, xMax) && p.x < MathF.Max(xMin, xMax) && p.y >= MathF.Min(yMin, yMax) && p.y < MathF.Max(yMin, yMax);
	public bool Contains(Vector3 p) => Contains((Vector2)p);

	public static bool operator ==(Rect a, Rect b) => a.x == b.x && a.y == b.y && a.width == b.width && a.height == b.height;
	public static bool operator !=(Rect a, Rect b) => !(a == b);
	public override bool Equals(object o) => o is Rect r && this == r;
	public override int GetHashCode() => HashCode.Combine(x, y, width, height);

	public override string ToString()
	{
		CultureInfo c = CultureInfo.InvariantCulture;
		return "(x:" + x.ToString("F2", c) + ", y:" + y.ToString("F2", c) + ", width:" + width.ToString("F2", c) + ", height:" + height.ToString("F2", c) + ")";
	}
}
