using UnityEngine;

// Makes a GameObject with a quad mesh (vertices, uv, two triangles) and a renderer; the last mesh and renderer made stay in tmpMesh and tmpR.
public class CreateRect
{
	public static Mesh tmpMesh;
	public static Renderer tmpR;

	static readonly int[] quadTriangles = new int[] { 0, 1, 2, 0, 2, 3 };

	public static GameObject Create(float halfSize, Material mat, Vector2[] uv)
	{
		return Create(halfSize, halfSize, mat, uv, 0);
	}

	// The quad is centred on the object; layerMask (a bit per layer, as 1 << layer) picks the object's layer.
	public static GameObject Create(float halfWidth, float halfHeight, Material mat, Vector2[] uv, int layerMask)
	{
		GameObject go = Create(new Vector3[] { new Vector3(-halfWidth, -halfHeight, 0), new Vector3(-halfWidth, halfHeight, 0), new Vector3(halfWidth, halfHeight, 0), new Vector3(halfWidth, -halfHeight, 0) }, uv, mat);
		for (int layer = 0; layer < 32; layer++)
		{
			if ((layerMask & (1 << layer)) != 0)
			{
				go.layer = layer;
				break;
			}
		}
		return go;
	}

	public static GameObject Create(float halfWidth, float halfHeight, Texture tex, Vector2[] uv, int layerMask)
	{
		return Create(halfWidth, halfHeight, GUILibObject.NewMaterial(tex), uv, layerMask);
	}

	// A quad through four given corners, the texture over it whole.
	public static GameObject Create(Vector3[] corners, Texture tex)
	{
		return Create(corners, null, GUILibObject.NewMaterial(tex));
	}

	// A quad through four corners with their four UVs (the whole texture when uv is null).
	public static GameObject Create(Vector3[] corners, Vector2[] uv, Material mat)
	{
		tmpMesh = new Mesh();
		tmpMesh.vertices = corners;
		tmpMesh.uv = uv ?? MathLib.FindUV(new Float4(0, 0, 1, 1));
		tmpMesh.triangles = quadTriangles;
		GameObject go = new GameObject("Rect");
		go.AddComponent<MeshFilter>().mesh = tmpMesh;
		tmpR = go.AddComponent<MeshRenderer>();
		tmpR.sharedMaterial = mat;
		return go;
	}
}
