using UnityEngine;

// UV helpers. A Float4 rect is (x, y, z = width, w = height) in UV space; a quad's UVs run
// (x, y), (x, y + h), (x + w, y + h), (x + w, y), as the meshes of CreateMesh and MaterialLib.GetUV do.
public class MathLib {
	public static Vector2[] FindUV(Float4 rect) {
		return new Vector2[] {
			new Vector2(rect.x, rect.y),
			new Vector2(rect.x, rect.y + rect.w),
			new Vector2(rect.x + rect.z, rect.y + rect.w),
			new Vector2(rect.x + rect.z, rect.y)
		};
	}

	// Maps UVs given over the whole texture into the sub-rect inside.
	public static Vector2[] FindUVInsideUV(Vector2[] uv, Float4 inside) {
		Vector2[] result = new Vector2[uv.Length];
		for (int i = 0; i < uv.Length; i++) {
			result[i] = new Vector2(inside.x + uv[i].x * inside.z, inside.y + uv[i].y * inside.w);
		}
		return result;
	}

	// The rect of a quad's UVs (the inverse of FindUV).
	public static Float4 TransformUV(Vector2[] uv) {
		return new Float4(uv[0].x, uv[0].y, uv[2].x - uv[0].x, uv[2].y - uv[0].y);
	}

	// Reorders a quad's UVs into 2D Toolkit's vertex order: bottom-left, bottom-right, top-left, top-right.
	public static Vector2[] ToTKUV(Vector2[] uv) {
		return new Vector2[] { uv[0], uv[3], uv[1], uv[2] };
	}

	// A texture matrix that scales, then translates.
	public static Matrix4x4 GetSTMatrix(Vector3 scale, Vector3 translate) {
		return Matrix4x4.TRS(translate, Quaternion.identity, scale);
	}

	public static float Normalise(float min, float max, float value) {
		return (value - min) / (max - min);
	}

	public static int GCD(int a, int b) {
		while (b != 0) {
			int t = a % b;
			a = b;
			b = t;
		}
		return a;
	}
}
