/*
 * Builds a single mesh of light shafts. The constructor finds each piece's outline edges, gives
 * every edge a quad with fixed triangle indices, fills in vertices and colours, and hands the mesh
 * to DisplayMeshes. Update moves the quads to follow the pieces and the light, and
 * ChangeDeltaAlpha fades the lit ends. UpdateVertices writes the quads in the same order and count
 * that the constructor allotted: four vertices per edge pair.
 */
using System.Collections.Generic;
using UnityEngine;

// Light shafts from a light source past the pieces of an exploding enemy: a quad on each outline edge of each piece, lit at the piece and clear at its far end.
public class VolumetricLightEffectControlV2
{
	const float shaftLength = 10f;

	public DisplayMeshes displayMeshes;

	private MyMesh[] _pieces;
	private Transform _lightT;
	private List<int>[] _edges;
	private Vector3[] _vertices;
	private Color[] _colors;
	private float _alpha = 1;

	public VolumetricLightEffectControlV2(MyMesh[] pieces, Material material, Transform lightT)
	{
		_pieces = pieces;
		_lightT = lightT;
		_edges = new List<int>[pieces.Length];
		int quads = 0;
		for (int i = 0; i < pieces.Length; i++)
		{
			_edges[i] = OutlineEdges(pieces[i].triangles);
			// Each edge takes two list entries, so there are Count / 2 quads. For example, a lone
			// triangle has 3 outline edges (6 entries), giving 3 quads, 12 vertices and 18
			// indices.
			quads += _edges[i].Count / 2;
		}
		_vertices = new Vector3[quads * 4];
		_colors = new Color[quads * 4];
		int[] triangles = new int[quads * 6];
		for (int q = 0; q < quads; q++)
		{
			// Quad q uses vertices 4q to 4q+3 and is drawn as the triangles (0,1,2) and (0,2,3) of
			// those four.
			triangles[q * 6] = triangles[q * 6 + 3] = q * 4;
			triangles[q * 6 + 1] = q * 4 + 1;
			triangles[q * 6 + 2] = triangles[q * 6 + 4] = q * 4 + 2;
			triangles[q * 6 + 5] = q * 4 + 3;
		}
		UpdateVertices();
		UpdateColors();

		GameObject shaftGO = new GameObject();
		Mesh mesh = shaftGO.AddComponent<MeshFilter>().mesh;
		mesh.vertices = _vertices;
		mesh.colors = _colors;
		// The uv array is all zeros and is only sized to match the vertex count.
		mesh.uv = new Vector2[_vertices.Length];
		mesh.triangles = triangles;
		displayMeshes = new DisplayMeshes(new Transform[] { shaftGO.transform }, material);
		// The temporary object is destroyed right after DisplayMeshes has been built from its
		// transform and mesh.
		GameObject.Destroy(shaftGO);
	}

	// Follows the pieces and the light source.
	public void Update()
	{
		UpdateVertices();
		displayMeshes.mesh.vertices = _vertices;
	}

	public void ChangeDeltaAlpha(float deltaAlpha)
	{
		// The alpha is clamped to 0..1, so 0.8 plus 0.5 stays at 1 and a later -0.5 gives 0.5.
		_alpha = Mathf.Clamp01(_alpha + deltaAlpha);
		UpdateColors();
		displayMeshes.mesh.colors = _colors;
	}

	// Vertex pairs of the edges that belong to one triangle only; an inner edge comes twice, in opposite directions.
	private static List<int> OutlineEdges(int[] triangles)
	{
		List<int> edges = new List<int>();
		for (int t = 0; t < triangles.Length; t += 3)
		{
			for (int k = 0; k < 3; k++)
			{
				int a = triangles[t + k], b = triangles[t + (k + 1) % 3];
				int shared = -1;
				// Only the reversed direction counts as shared, which relies on neighbouring
				// triangles having the same winding. The same edge met twice in the same direction
				// is kept twice.
				for (int e = 0; e < edges.Count; e += 2)
				{
					if (edges[e] == b && edges[e + 1] == a)
						shared = e;
				}
				if (shared < 0)
				{
					edges.Add(a);
					edges.Add(b);
				}
				else
				{
					edges.RemoveRange(shared, 2);
				}
			}
		}
		return edges;
	}

	private void UpdateVertices()
	{
		Vector3 light = _lightT.position;
		int v = 0;
		for (int i = 0; i < _pieces.Length; i++)
		{
			Vector3[] pieceVertices = _pieces[i].vertices;
			for (int e = 0; e < _edges[i].Count; e += 2)
			{
				Vector3 a = pieceVertices[_edges[i][e]], b = pieceVertices[_edges[i][e + 1]];
				_vertices[v++] = a;
				_vertices[v++] = b;
				// The far ends sit shaftLength units out, along the ray from the light through
				// each end point of the edge.
				_vertices[v++] = b + (b - light).normalized * shaftLength;
				_vertices[v++] = a + (a - light).normalized * shaftLength;
			}
		}
	}

	private void UpdateColors()
	{
		Color lit = new Color(1, 1, 1, _alpha), clear = new Color(1, 1, 1, 0);
		for (int v = 0; v < _colors.Length; v += 4)
		{
			// The two vertices at the piece get alpha _alpha and the two far ones get 0, so each
			// shaft fades along its length.
			_colors[v] = _colors[v + 1] = lit;
			_colors[v + 2] = _colors[v + 3] = clear;
		}
	}
}
