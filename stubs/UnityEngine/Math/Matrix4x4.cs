// Stand-in for UnityEngine's Matrix4x4 (column-major index = row + 4 * column) and GeometryUtility's frustum planes.
using System;

namespace UnityEngine;

public struct Matrix4x4
{
	public float m00, m10, m20, m30, m01, m11, m21, m31, m02, m12, m22, m32, m03, m13, m23, m33;

	public float this[int row, int column] { get => this[row + column * 4]; set => this[row + column * 4] = value; }

	public float this[int i]
	{
		get => i switch
		{
			0 => m00, 1 => m10, 2 => m20, 3 => m30, 4 => m01, 5 => m11, 6 => m21, 7 => m31,
			8 => m02, 9 => m12, 10 => m22, 11 => m32, 12 => m03, 13 => m13, 14 => m23, 15 => m33,
			_ => throw new IndexOutOfRangeException()
		};
		set
		{
			switch (i)
			{
				case 0: m00 = value; break; case 1: m10 = value; break; case 2: m20 = value; break; case 3: m30 = value; break;
				case 4: m01 = value; break; case 5: m11 = value; break; case 6: m21 = value; break; case 7: m31 = value; break;
				case 8: m02 = value; break; case 9: m12 = value; break; case 10: m22 = value; break; case 11: m32 = value; break;
				case 12: m03 = value; break; case 13: m13 = value; break; case 14: m23 = value; break; case 15: m33 = value; break;
				default: throw new IndexOutOfRangeException();
			}
		}
	}

	public static Matrix4x4 zero => new Matrix4x4();
	public static Matrix4x4 identity => new Matrix4x4 { m00 = 1f, m11 = 1f, m22 = 1f, m33 = 1f };

	public Vector4 GetRow(int r) => new Vector4(this[r, 0], this[r, 1], this[r, 2], this[r, 3]);

	public static Matrix4x4 TRS(Vector3 pos, Quaternion q, Vector3 s)
	{
		Vector3 x = q * Vector3.right * s.x, y = q * Vector3.up * s.y, z = q * Vector3.forward * s.z;
		return new Matrix4x4
		{
			m00 = x.x, m10 = x.y, m20 = x.z, m01 = y.x, m11 = y.y, m21 = y.z,
			m02 = z.x, m12 = z.y, m22 = z.z, m03 = pos.x, m13 = pos.y, m23 = pos.z, m33 = 1f
		};
	}

	public static Matrix4x4 operator *(Matrix4x4 a, Matrix4x4 b)
	{
		Matrix4x4 m = new Matrix4x4();
		for (int r = 0; r < 4; r++)
			for (int c = 0; c < 4; c++)
				m[r, c] = a[r, 0] * b[0, c] + a[r, 1] * b[1, c] + a[r, 2] * b[2, c] + a[r, 3] * b[3, c];
		return m;
	}
}

public static partial class GeometryUtility
{
	// Planes (inward normals) in Unity's order: left, right, bottom, top, near, far.
	public static Plane[] CalculateFrustumPlanes(Matrix4x4 worldToProjectionMatrix)
	{
		Vector4 r0 = worldToProjectionMatrix.GetRow(0), r1 = worldToProjectionMatrix.GetRow(1);
		Vector4 r2 = worldToProjectionMatrix.GetRow(2), r3 = worldToProjectionMatrix.GetRow(3);
		Vector4[] p = { r3 + r0, r3 - r0, r3 + r1, r3 - r1, r3 + r2, r3 - r2 };
		Plane[] planes = new Plane[6];
		for (int i = 0; i < 6; i++)
		{
			Vector3 n = p[i];
			float len = n.magnitude;
			planes[i] = new Plane { normal = n / len, distance = p[i].w / len };
		}
		return planes;
	}
}
