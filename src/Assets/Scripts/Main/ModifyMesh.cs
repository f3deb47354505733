using UnityEngine;

// Edits meshes in place: moves their pivot, mirrors them, bakes a transform's rotation or scale into them, cuts one into pieces.
public class ModifyMesh
{
	// Moves every vertex by offset, so the object's pivot ends up at the point that was at -offset.
	public static void ChangePivotPoint(Mesh mesh, Vector3 offset)
	{
		Vector3[] vertices = mesh.vertices;
		for (int i = 0; i < vertices.Length; i++)
		{
			vertices[i] += offset;
		}
		mesh.vertices = vertices;
		mesh.RecalculateBounds();
	}

	// Puts the pivot on the anchor point of the mesh's box (UpperLeft: its top left corner).
	public static void ChangePivotPoint(Mesh mesh, TextAnchor anchor, bool recalculateBounds = true)
	{
		Vector3[] vertices = mesh.vertices;
		if (vertices.Length == 0)
		{
			return;
		}
		Vector3 min = vertices[0], max = vertices[0];
		foreach (Vector3 v in vertices)
		{
			min = Vector3.Min(min, v);
			max = Vector3.Max(max, v);
		}
		string name = anchor.ToString();
		Vector3 pivot = new Vector3(name.EndsWith("Left") ? min.x : name.EndsWith("Right") ? max.x : (min.x + max.x) / 2,
			name.StartsWith("Upper") ? max.y : name.StartsWith("Lower") ? min.y : (min.y + max.y) / 2, 0);
		for (int i = 0; i < vertices.Length; i++)
		{
			vertices[i] -= pivot;
		}
		mesh.vertices = vertices;
		if (recalculateBounds)
		{
			mesh.RecalculateBounds();
		}
	}

	// Mirrors the mesh left to right about its pivot (the triangles are turned so they still face the same way).
	public static void FlipHorizontal(Mesh mesh)
	{
		Vector3[] vertices = mesh.vertices;
		for (int i = 0; i < vertices.Length; i++)
		{
			vertices[i].x = -vertices[i].x;
		}
		mesh.vertices = vertices;
		mesh.triangles = ReverseTriangleFace(mesh.triangles);
	}

	public static int[] ReverseTriangleFace(int[] triangles)
	{
		int[] reversed = (int[])triangles.Clone();
		for (int i = 0; i + 2 < reversed.Length; i += 3)
		{
			reversed[i + 1] = triangles[i + 2];
			reversed[i + 2] = triangles[i + 1];
		}
		return reversed;
	}

	// Bakes the local rotation into the mesh and clears it; the object looks the same.
	public static void FreezeRotation(Transform t)
	{
		Mesh mesh = t.GetComponent<MeshFilter>().mesh;
		Vector3 s = t.localScale;
		Vector3[] vertices = mesh.vertices;
		for (int i = 0; i < vertices.Length; i++)
		{
			Vector3 v = t.localRotation * Vector3.Scale(s, vertices[i]);
			vertices[i] = new Vector3(v.x / s.x, v.y / s.y, v.z / s.z);
		}
		mesh.vertices = vertices;
		mesh.RecalculateBounds();
		t.localRotation = Quaternion.identity;
	}

	// Bakes the local rotation and scale into the mesh and clears them; only the position stays on the transform.
	public static void FreezeLocalTransform(Transform t)
	{
		Mesh mesh = t.GetComponent<MeshFilter>().mesh;
		Vector3[] vertices = mesh.vertices;
		for (int i = 0; i < vertices.Length; i++)
		{
			vertices[i] = t.localRotation * Vector3.Scale(t.localScale, vertices[i]);
		}
		mesh.vertices = vertices;
		mesh.RecalculateBounds();
		t.localRotation = Quaternion.identity;
		t.localScale = Vector3.one;
	}

	// Cuts the box of t's mesh into columns x rows quads, each its own object with its part of the uv rect (t's own uv range when
	// none is given). Every piece keeps t's pivot, so all of them placed at t's position make up the whole; layer >= 0 sets their layer.
	public static Transform[] Split(Transform t, int columns, int rows, Material mat, Float4 uv = null, int layer = -1)
	{
		Mesh source = t.GetComponent<MeshFilter>().sharedMesh;
		Vector3[] vertices = source.vertices;
		Vector2[] sourceUV = source.uv;
		Vector3 min = vertices[0], max = vertices[0];
		foreach (Vector3 v in vertices)
		{
			min = Vector3.Min(min, v);
			max = Vector3.Max(max, v);
		}
		if (uv == null)
		{
			Vector2 uvMin = sourceUV.Length > 0 ? sourceUV[0] : Vector2.zero, uvMax = sourceUV.Length > 0 ? sourceUV[0] : Vector2.one;
			foreach (Vector2 u in sourceUV)
			{
				uvMin = new Vector2(Mathf.Min(uvMin.x, u.x), Mathf.Min(uvMin.y, u.y));
				uvMax = new Vector2(Mathf.Max(uvMax.x, u.x), Mathf.Max(uvMax.y, u.y));
			}
			uv = new Float4(uvMin.x, uvMin.y, uvMax.x - uvMin.x, uvMax.y - uvMin.y);
		}
		float w = (max.x - min.x) / columns, h = (max.y - min.y) / rows, z = (min.z + max.z) / 2;
		Transform[] pieces = new Transform[columns * rows];
		for (int r = 0; r < rows; r++)
		{
			for (int c = 0; c < columns; c++)
			{
				float x0 = min.x + c * w, y0 = min.y + r * h;
				GameObject go = CreateRect.Create(new Vector3[] { new Vector3(x0, y0, z), new Vector3(x0, y0 + h, z), new Vector3(x0 + w, y0 + h, z), new Vector3(x0 + w, y0, z) },
					MathLib.FindUV(new Float4(uv.x + uv.z * c / columns, uv.y + uv.w * r / rows, uv.z / columns, uv.w / rows)), mat);
				if (layer >= 0)
				{
					go.layer = layer;
				}
				Transform piece = go.transform;
				piece.position = t.position;
				piece.localScale = t.lossyScale;
				pieces[r * columns + c] = piece;
			}
		}
		return pieces;
	}
}
