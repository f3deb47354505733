// Stand-in for UnityEngine's Mathf: float maths helpers with Unity's semantics (clamped Lerp, banker's RoundToInt, tolerant Approximately).
using System;

namespace UnityEngine;

public static class Mathf
{
	public const float PI = MathF.PI;
	public const float Infinity = float.PositiveInfinity;
	public const float Deg2Rad = MathF.PI / 180f;
	public const float Rad2Deg = 180f / MathF.PI;
	public static readonly float Epsilon = float.Epsilon;

	public static float Abs(float f) => MathF.Abs(f);
	public static int Abs(int i) => Math.Abs(i);
	public static float Sign(float f) => f >= 0f ? 1f : -1f;
	public static float Sqrt(float f) => MathF.Sqrt(f);
	public static float Pow(float f, float p) => MathF.Pow(f, p);
	public static float Sin(float f) => MathF.Sin(f);
	public static float Cos(float f) => MathF.Cos(f);
	public static float Tan(float f) => MathF.Tan(f);
	public static float Atan(float f) => MathF.Atan(f);

	public static float Ceil(float f) => MathF.Ceiling(f);
	public static int FloorToInt(float f) => (int)MathF.Floor(f);
	public static int CeilToInt(float f) => (int)MathF.Ceiling(f);
	public static int RoundToInt(float f) => (int)MathF.Round(f);

	public static float Min(float a, float b) => a < b ? a : b;
	public static int Min(int a, int b) => a < b ? a : b;
	public static float Min(params float[] v) { float m = v.Length > 0 ? v[0] : 0f; foreach (float f in v) if (f < m) m = f; return m; }
	public static int Min(params int[] v) { int m = v.Length > 0 ? v[0] : 0; foreach (int i in v) if (i < m) m = i; return m; }
	public static float Max(float a, float b) => a > b ? a : b;
	public static int Max(int a, int b) => a > b ? a : b;
	public static float Max(params float[] v) { float m = v.Length > 0 ? v[0] : 0f; foreach (float f in v) if (f > m) m = f; return m; }
	public static int Max(params int[] v) { int m = v.Length > 0 ? v[0] : 0; foreach (int i in v) if (i > m) m = i; return m; }

	public static float Clamp(float v, float min, float max) => v < min ? min : v > max ? max : v;
	public static int Clamp(int v, int min, int max) => v < min ? min : v > max ? max : v;
	public static float Clamp01(float v) => v < 0f ? 0f : v > 1f ? 1f : v;
	public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp01(t);
	public static float LerpUnclamped(float a, float b, float t) => a + (b - a) * t;
	public static float Repeat(float t, float length) => Clamp(t - MathF.Floor(t / length) * length, 0f, length);
	public static float MoveTowards(float current, float target, float maxDelta) =>
		MathF.Abs(target - current) <= maxDelta ? target : current + Sign(target - current) * maxDelta;
	public static bool Approximately(float a, float b) =>
		MathF.Abs(b - a) < MathF.Max(1e-6f * MathF.Max(MathF.Abs(a), MathF.Abs(b)), Epsilon * 8f);
}
