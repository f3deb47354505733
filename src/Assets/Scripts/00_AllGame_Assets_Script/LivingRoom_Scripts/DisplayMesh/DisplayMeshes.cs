/*
 * Merges several MyMesh pieces into the mesh of one new GameObject, so they all draw with a single
 * material. Both constructors first total the pieces' vertex and triangle counts and allocate
 * combined arrays. They then record where each piece's vertices start and copy every piece's
 * triangles, shifted by that start. UpdateVerticesAndColor and UpdateUV copy per-piece data into
 * the combined arrays in that same piece order, so the shifted indices stay valid. Call
 * UpdateVerticesAndColor again after the pieces change to refresh the shared mesh.
 */
using UnityEngine;

	public class DisplayMeshes
	{
		public Renderer myR;
		public Transform myT;
		public GameObject myGO;
		public Mesh mesh;
		
		private int[] startTriIndex;
		private int[] startVertexIndex;
		
		public MyMesh[] myMeshes;
		
		private int totalPoint = 0;
		private int totalTri = 0;
		
		public Vector3[] vertices;
		Color[] colors;
		int[] triangles;
		Vector2[] uv;
		
		public DisplayMeshes(Transform[] t, Material material)
		{
			myGO = new GameObject();
			myT = myGO.transform;
			myR = myGO.AddComponent<MeshRenderer>();
			mesh = myGO.AddComponent<MeshFilter>().mesh;
			myR.sharedMaterial = material;
			
			
			myMeshes = new MyMesh[t.Length];
			for(int i=0; i<myMeshes.Length; i++)
			{
				myMeshes[i] = new MyMesh();
				// Every Transform passed in must carry a MeshFilter, since its mesh seeds the
				// matching MyMesh.
				myMeshes[i].Init(t[i].GetComponent<MeshFilter>().mesh, t[i]);
				totalPoint += myMeshes[i].vertices.Length;
				totalTri += myMeshes[i].triangles.Length;
			}
			
			vertices = new Vector3[totalPoint];
			colors = new Color[totalPoint];
			triangles = new int[totalTri];
			uv = new Vector2[totalPoint];
			
			startVertexIndex = new int[totalPoint];
			// Reset so the loop below can reuse it as a running offset; it finishes back at the
			// full vertex count.
			totalPoint = 0;
			for(int i=0; i<myMeshes.Length; i++)
			{
				startVertexIndex[i] = totalPoint;
				totalPoint += myMeshes[i].vertices.Length;
			}
			
			int index = 0;
			for(int i=0; i<myMeshes.Length; i++)
			{
				for(int j=0; j<myMeshes[i].triangles.Length; j++)
				{
					// Shifts local indices into the combined array: if piece 0 has 4 vertices,
					// piece 1's local index 2 becomes 6.
					triangles[index++] =  myMeshes[i].triangles[j]+startVertexIndex[i];
				}
			}
			UpdateVerticesAndColor();
			UpdateUV ();
			
			// Assigned only after UpdateVerticesAndColor has filled mesh.vertices, because Unity
			// rejects triangle indices beyond the current vertex count.
			mesh.triangles = triangles;
			mesh.RecalculateBounds();
		}
		
		/// <summary>
		/// Same build as above, but takes MyMesh pieces that are already initialised and keeps the
		/// caller's array rather than copying it.
		/// </summary>
		public DisplayMeshes(MyMesh[] myMesh, Material material)
		{
			myGO = new GameObject();
			myT = myGO.transform;
			myR = myGO.AddComponent<MeshRenderer>();
			mesh = myGO.AddComponent<MeshFilter>().mesh;
			myR.sharedMaterial = material;
			
			myMeshes = myMesh;
			for(int i=0; i<myMeshes.Length; i++)
			{
				totalPoint += myMeshes[i].vertices.Length;
				totalTri += myMeshes[i].triangles.Length;
			}
			
			vertices = new Vector3[totalPoint];
			colors = new Color[totalPoint];
			triangles = new int[totalTri];
			uv = new Vector2[totalPoint];
			
			startVertexIndex = new int[totalPoint];
			totalPoint = 0;
			for(int i=0; i<myMeshes.Length; i++)
			{
				startVertexIndex[i] = totalPoint;
				totalPoint += myMeshes[i].vertices.Length;
			}
			
			int index = 0;
			for(int i=0; i<myMeshes.Length; i++)
			{
				for(int j=0; j<myMeshes[i].triangles.Length; j++)
				{
					triangles[index++] =  myMeshes[i].triangles[j]+startVertexIndex[i];
				}
			}
			UpdateVerticesAndColor();
			UpdateUV ();
			
			mesh.triangles = triangles;
			mesh.RecalculateBounds();
		}
		
		public void UpdateUV()
		{
			int index = 0;
			for(int i=0; i<myMeshes.Length; i++)
			{
				for(int j=0; j<myMeshes[i].vertices.Length; j++)
				{
					uv[index] = myMeshes[i].uv[j];
					index++;
				}
			}
			
			mesh.uv = uv;
		}
		
		/// <summary>
		/// Each piece's colors array must be at least as long as its vertices, because both are
		/// read with the same index.
		/// </summary>
		public void UpdateVerticesAndColor()
		{
			int index = 0;
			for(int i=0; i<myMeshes.Length; i++)
			{
				for(int j=0; j<myMeshes[i].vertices.Length; j++)
				{
					vertices[index] = myMeshes[i].vertices[j];
					colors[index] = myMeshes[i].colors[j];
					index++;
				}
				
				myMeshes[i].SetTransform();
			}
			
			// The vertex count is fixed at construction, so reassigning these keeps the existing
			// triangles valid.
			mesh.vertices = vertices;
			mesh.colors = colors;
		}
	}
