// Stand-in for UnityEngine's Color (RGBA floats 0..1) and Color32 (RGBA bytes), convertible into each other and Vector4.
using System;
using System.Globalization;

namespace UnityEngine;

public struct Color
{
	public float r, g, b, a;

	public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
	public Color(float r, float g, float b) : this(r, g, b, 1f) { }

	public static Color white => new Color(1f, 1f, 1f, 1f);
	public static Color black => new Color(0f, 0f, 0f, 1f);
	public static Color red => new Color(1f, 0f, 0f, 1f);
	public static Color green => new Color(0f, 1f, 0f, 1f);
	public static Color blue => new Color(0f, 0f, 1f, 1f);
	public static Color yellow => new Color(1f, 0.921568632f, 0.0156862754f, 1f);
	public static Color magenta => new Color(1f, 0f, 1f, 1f);

	public static Color Lerp(Color x, Color y, float t)
	{
		t = Mathf.Clamp01(t);
		return new Color(x.r + (y.r - x.r) * t, x.g + (y.g - x.g) * t, x.b + (y.b - x.b) * t, x.a + (y.a - x.a) * t);
	}

	public static Color operator +(Color x, Color y) => new Color(x.r + y.r, x.g + y.g, x.b + y.b, x.a + y.a);
	public static Color operator -(Color x, Color y) => new Color(x.r - y.r, x.g - y.g, x.b - y.b, x.a - y.a);
	public static Color operator *(Color x, Color y) => new Color(x.r * y.r, x.g * y.g, x.b * y.b, x.a * y.a);
	public static Color operator *(Color x, float d) => new Color(x.r * d, x.g * d, x.b * d, x.a * d);
	public static Color operator *(float d, Color x) => x * d;
	public static Color operator /(Color x, float d) => new Color(x.r / d, x.g / d, x.b / d, x.a / d);
	public static bool operator ==(Color x, Color y) => (Vector4)x == (Vector4)y;
	public static bool operator !=(Color x, Color y) => !(x == y);
	public override bool Equals(object o) => o is Color c && r.Equals(c.r) && g.Equals(c.g) && b.Equals(c.b) && a.Equals(c.a);
	public override int GetHashCode() => HashCode.Combine(r, g, b, a);

	public static implicit operator Vector4(Color c) => new Vector4(c.r, c.g, c.b, c.a);
	public static implicit operator Color(Vector4 v) => new Color(v.x, v.y, v.z, v.w);

	public override string ToString()
	{
		CultureInfo c = CultureInfo.InvariantCulture;
		return "RGBA(" + r.ToString("F3", c) + ", " + g.ToString("F3", c) + ", " + b.ToString("F3", c) + ", " + a.ToString("F3", c) + ")";
	}
}

public struct Color32
{
	public byte r, g, b, a;

	public Color32(byte r, byte g, byte b, byte a) { this.r = r; this.g = g; this.b = b; this.a = a; }

	static byte ToByte(float f) => (byte)MathF.Round(Mathf.Clamp01(f) * 255f);
	public static implicit operator Color32(Color c) => new Color32(ToByte(c.r), ToByte(c.g), ToByte(c.b), ToByte(c.a));
	public static implicit operator Color(Color32 c) => new Color(c.r / 255f, c.g / 255f, c.b / 255f, c.a / 255f);

	public override string ToString() => "RGBA(" + r + ", " + g + ", " + b + ", " + a + ")";
}
